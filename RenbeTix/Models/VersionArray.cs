using System.Collections.Generic;

namespace RenbeTix.Models
{
    /// <summary>
    /// One node of the version tree, a part of a version with the next parts below it
    /// </summary>
    public class VersionArray
    {
        /// <summary>
        /// Number of this part of the version
        /// </summary>
        public int number { get; set; }


        /// <summary>
        /// The next parts of the versions below this one
        /// </summary>
        public List<VersionArray> subarray { get; set; } = new List<VersionArray>();
    }
}
