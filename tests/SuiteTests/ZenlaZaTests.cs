/*
 * Tests two ZenlaZa pieces: pulling folder names out of an IIS-style HTML directory listing read
 * from a temporary local file, and the rule that disabling the don't-configure option of a
 * workspace folder also clears it. The listing test sets the current culture to invariant while it
 * runs. Its finally block restores the culture and deletes the temp folder, so a failed assertion
 * leaves no changed culture or stray files behind.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Xunit;
using ZenlaZa.Globals;
using ZenlaZa.Models;

namespace SuiteTests
{
    public class ZenlaZaTests
    {
        /// <summary>
        /// Reading the folders of an IIS-style directory listing (the work-area templates of Setup/Update)
        /// </summary>
        [Fact]
        public void GetHtmlFolders_ListsOnlyTheFoldersOfAnIisListing_AndNullWhenUnreadable()
        {
            // Only the two dated <dir> rows should come back; the parent link, the file row with a
            // size and the undated NoDate row must all be skipped.
            string listing =
                "<html><head><title>ftp.cadd-sync.example - /pub/CADD/</title></head><body><H1>ftp.cadd-sync.example - /pub/CADD/</H1><hr>\r\n" +
                "<pre><A HREF=\"/pub/\">[To Parent Directory]</A><br><br>" +
                " 1/15/2024 10:15 AM        &lt;dir&gt; <A HREF=\"/pub/CADD/Standards/\">Standards</A><br>" +
                "  3/2/2024  2:07 PM        &lt;dir&gt; <A HREF=\"/pub/CADD/Work%20Areas/\">Work Areas</A><br>" +
                "  3/2/2024  2:08 PM            12345 <A HREF=\"/pub/CADD/readme.txt\">readme.txt</A><br>" +
                " see AM notes &lt;dir&gt; <A HREF=\"/pub/CADD/NoDate/\">NoDate</A><br>" +
                "</pre><hr></body></html>";

            // A GUID-named folder keeps repeated or parallel runs from colliding.
            string tempDir = Path.Combine(Path.GetTempPath(), "ZenlaZaTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(tempDir);
            string listingFile = Path.Combine(tempDir, "listing.html");
            File.WriteAllText(listingFile, listing);

            // The culture is global to the thread, so it is saved here and restored in finally.
            CultureInfo oldCulture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; // the listing has US dates
            try
            {
                List<string> folders = GlobalMethods.getHtmlFolders(new Uri(listingFile).AbsoluteUri, false);
                Assert.Equal(new List<string> { "Standards", "Work Areas" }, folders);

                // missing.html is never written, so the read fails and null, not an empty list, is
                // expected.
                List<string> unreadable = GlobalMethods.getHtmlFolders(new Uri(Path.Combine(tempDir, "missing.html")).AbsoluteUri, false);
                Assert.Null(unreadable);
            }
            finally
            {
                CultureInfo.CurrentCulture = oldCulture;
                Directory.Delete(tempDir, true);
            }
        }

        /// <summary>
        /// A ProjectWise workspace folder whose "Don't configure" box is disabled (non-admin mode) has to be configured
        /// </summary>
        [Fact]
        public void PWWorkSpaceDir_WithDontConfigureDisabled_IsConfigured()
        {
            PWWorkSpaceDir dir = new PWWorkSpaceDir() { boolDontConfigure = true };
            // The order matters: the flag is already true, and disabling it must clear that
            // earlier value.
            dir.boolEnableDontConfigure = false;
            Assert.False(dir.boolDontConfigure);
        }
    }
}
