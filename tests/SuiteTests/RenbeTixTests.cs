/*
 * Checks that GlobalMethods.findVersion maps a four-part version string to an entry of the offered
 * list and returns that very object rather than a copy, and what it returns for strings below or
 * above every offered entry.
 */
using System.Collections.Generic;
using RenbeTix.Globals;
using Xunit;

namespace SuiteTests
{
    public class RenbeTixTests
    {
        /// <summary>
        /// A workspace's CivilVersionControl (the four numbers after the ~ in SetUpInfo.xml) resolves
        /// to the offered version it belongs to
        /// </summary>
        [Fact]
        public void findVersion_resolves_civil_version_control_to_offered_version()
        {
            List<RenbeTix.Models.Version> offered = new List<RenbeTix.Models.Version>()
            {
                new RenbeTix.Models.Version() { DisplayVersion = "10.10", FirstVersionNum = 10, SecondVersionNum = 10 },
                new RenbeTix.Models.Version() { DisplayVersion = "10.11", FirstVersionNum = 10, SecondVersionNum = 11 },
                new RenbeTix.Models.Version() { DisplayVersion = "10.12", FirstVersionNum = 10, SecondVersionNum = 12 },
                new RenbeTix.Models.Version() { DisplayVersion = "10.12.1", FirstVersionNum = 10, SecondVersionNum = 12, ThirdVersionNum = 1 }
            };

            Assert.Same(offered[3], GlobalMethods.findVersion("10.12.1.5", offered));
            Assert.Same(offered[1], GlobalMethods.findVersion("10.11.0.23", offered));
            // 10.5 sits below every offered entry, yet it still resolves to the first one, 10.10.
            Assert.Same(offered[0], GlobalMethods.findVersion("10.5.0.1", offered));
            // 10.13 lies beyond every entry, so the result is no offered object but one whose
            // DisplayVersion is empty.
            Assert.Equal("", GlobalMethods.findVersion("10.13.0.1", offered).DisplayVersion);
        }
    }
}
