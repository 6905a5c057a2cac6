/*
 * Holds one standards version as its display text plus up to four numeric parts, and can arrange a
 * list of versions into a tree keyed by each dotted part. The numeric parts are set by whoever
 * creates the object, and DisplayVersion is only split here, so the two can disagree; each method
 * reads just one of them. ToString produces the text kept in the workspace setup file, and
 * getNestedArray gives nested nodes in which versions sharing a leading part share a node.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenbeTix.Models
{
    /// <summary>
    /// Defines a civil version of the standards, e.g. 10.10 or 10.12.1
    /// </summary>
    public class Version
    {
        /// <summary>
        /// Version as shown and as named on the server (Standards[DisplayVersion].zip), "" if no version
        /// </summary>
        public string DisplayVersion { get; set; } = "";


        /// <summary>
        /// First (major) part of the version
        /// </summary>
        public int FirstVersionNum { get; set; }


        /// <summary>
        /// Second (minor) part of the version
        /// </summary>
        public int SecondVersionNum { get; set; }


        /// <summary>
        /// Third part of the version
        /// </summary>
        public int ThirdVersionNum { get; set; }


        /// <summary>
        /// Fourth part of the version
        /// </summary>
        public int FourthVersionNum { get; set; }


        /// <summary>
        /// Returns the version as written into SetUpInfo.xml's CivilVersionControl,
        /// number of parts of DisplayVersion ~ the four numbers, e.g. 2~10.10.0.0
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return DisplayVersion.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Length.ToString() + "~" + FirstVersionNum.ToString() + "." + SecondVersionNum.ToString() + "." + ThirdVersionNum.ToString() + "." + FourthVersionNum.ToString();
        }


        /// <summary>
        /// Builds the tree of the passed versions, first parts at the top, each next part of the DisplayVersion below
        /// </summary>
        /// <param name="passedVersions"></param>
        /// <returns></returns>
        public static List<VersionArray> getNestedArray(List<Version> passedVersions)
        {
            List<VersionArray> result = new List<VersionArray>();

            foreach (Version curVersion in passedVersions)
            {
                // Each version walks down from the top level again, so 10.10 and 10.12 end up
                // under one node 10 with children 10 and 12.
                List<VersionArray> curLevel = result;
                foreach (string curPart in curVersion.DisplayVersion.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // A part that is not a whole number makes int.Parse throw and ends the whole
                    // call; an empty DisplayVersion adds no node.
                    int curNumber = int.Parse(curPart);
                    VersionArray curNode = curLevel.FirstOrDefault(x => x.number == curNumber);
                    if (curNode == null)
                    {
                        curNode = new VersionArray() { number = curNumber };
                        curLevel.Add(curNode);
                    }
                    // Descends into the matched or new node so the next part is placed one level
                    // deeper.
                    curLevel = curNode.subarray;
                }
            }

            return result;
        }
    }
}
