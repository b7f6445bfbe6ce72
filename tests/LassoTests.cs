/*
 * Checks the TOC lookup dialog against an XML catalogue written into a fresh temporary folder that
 * ZALNODOR_LASSO_CATALOGUE points at. xUnit builds a new instance for each test, so the
 * constructor sets up the folder and the variable, and Dispose removes both afterwards. Until
 * WriteCatalogue runs, no catalogue file exists. Each test creates a TocGetterProgressGui inside
 * RunOnUiContext, which installs a Windows Forms synchronization context and pumps messages. It
 * then checks the DialogResult, and either the XML found for the TOC or the exception the gui
 * recorded.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using AMG.Lasso;
using Xunit;
using Zalnodor;
using Zalnodor.Lasso;

namespace Zalnodor.Tests
{
    /// <summary>
    /// Fingerprint / metadata lookups against a catalogue the test writes (the LASSO stand-in
    /// reads it through ZALNODOR_LASSO_CATALOGUE).
    /// </summary>
    public class LassoTests : IDisposable
    {
        // 3 tracks of 180, 200 and 220 s: the starts and the lead-out in CD frames (75 a second).
        private const string Toc = "000096" + "003552" + "006FEA" + "00B05E";

        private readonly string dir;

        public LassoTests()
        {
            // A new GUID per instance keeps each test's folder apart, and the "N" format gives 32
            // hex digits with no hyphens.
            dir = Path.Combine(Path.GetTempPath(), "lasso_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The variable names a file that does not exist yet, so a test that never calls
            // WriteCatalogue looks up against a missing catalogue.
            Environment.SetEnvironmentVariable("ZALNODOR_LASSO_CATALOGUE", Path.Combine(dir, "catalogue.xml"));
        }

        public void Dispose()
        {
            // Setting null removes the variable from the process, so code running later does not
            // see a path under the folder deleted next.
            Environment.SetEnvironmentVariable("ZALNODOR_LASSO_CATALOGUE", null);
            // Only an IOException, such as one from a file still held open, is swallowed here; any
            // other exception from the delete still propagates.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        [Fact]
        public void TocLookupFindsAlbumByTrackLengths()
        {
            // The catalogue's TOC differs; the album is found by its track lengths.
            WriteCatalogue(string.Empty, "180");
            // The done callback returns true at once, so RunOnUiContext pumps no messages and the
            // result must already be set when Run returns.
            TocGetterProgressGui gui = null;
            DialogResult dialogResult = DialogResult.None;
            RunOnUiContext(delegate
            {
                // The gui is built with the ja-JP culture, and the TOC is passed as a one-element
                // array.
                gui = new TocGetterProgressGui(System.Globalization.CultureInfo.GetCultureInfo("ja-JP"));
                dialogResult = gui.Run(new string[] { Toc });
            }, delegate { return true; });

            // OK is the result expected when the lookup finishes with a match.
            Assert.Equal(DialogResult.OK, dialogResult);

            // The found XML is keyed by the same TOC string that was passed to Run.
            XmlDocument xml = gui.foundTocs[Toc];
            // The count attribute on the response root must be 1, so exactly one album matched.
            Assert.Equal("1", xml.SelectSingleNode("/dmrResponse/@count").Value);
            // A1 is the id of the only album WriteCatalogue writes.
            Assert.Equal("A1", XMLUtil.GetNodeValueIndirect(xml, "/dmrResponse/album/albumID/text()"));
        }

        [Fact]
        public void LookupWithoutCatalogueEndsNetworkUnavailable()
        {
            // No catalogue is written here, so the file the variable names is absent when Run
            // looks it up.
            TocGetterProgressGui gui = null;
            DialogResult dialogResult = DialogResult.None;
            RunOnUiContext(delegate
            {
                gui = new TocGetterProgressGui(System.Globalization.CultureInfo.GetCultureInfo("ja-JP"));
                dialogResult = gui.Run(new string[] { Toc });
            }, delegate { return true; });

            // Abort, together with a CommunicationException stored in OccuredException, is the
            // outcome expected when no catalogue can be read.
            Assert.Equal(DialogResult.Abort, dialogResult);
            Assert.IsType<CommunicationException>(gui.OccuredException);
        }

        /// <summary>
        /// Runs start on this thread as on the program's UI thread (with a Windows Forms context)
        /// and pumps messages until done.
        /// </summary>
        private static void RunOnUiContext(MethodInvoker start, Func<bool> done)
        {
            // The previous context is kept so that the finally block can put it back, even if
            // start or done throws.
            SynchronizationContext old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                start();
                // The 60 second limit bounds the pump; on a timeout the method just returns and
                // the caller's asserts report the failure.
                DateTime limit = DateTime.Now.AddSeconds(60);
                while (!done() && DateTime.Now < limit)
                {
                    // DoEvents runs queued messages, including work posted to the Windows Forms
                    // context, and the 10 ms sleep keeps the loop from spinning.
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            }
            finally
            {
                // Restoring the old context leaves the test thread as it was before the call.
                SynchronizationContext.SetSynchronizationContext(old);
            }
        }

        /// <summary>
        /// Writes one performer and one album, A1, with tracks of firstTrackTime, 200 and 220
        /// seconds; only the first track carries the given fingerprint.
        /// </summary>
        private void WriteCatalogue(string fingerprint, string firstTrackTime)
        {
            // The values are concatenated into single-quoted attributes without escaping, so
            // callers pass text with no quote, ampersand or angle bracket.
            File.WriteAllText(Path.Combine(dir, "catalogue.xml"),
                "<catalogue>" +
                "<performer id='P1' name='Sora Band' />" +
                "<album id='A1' title='Sky Songs' artistID='P1' language='ja' date='2001 03 14' toc='000000000000'>" +
                "<track id='T1' title='Blue Lake' time='" + firstTrackTime + "' performerID='P1' fingerprint='" + fingerprint + "' />" +
                "<track id='T2' title='Green Field' time='200' performerID='P1' />" +
                "<track id='T3' title='White Snow' time='220' performerID='P1' />" +
                "</album></catalogue>", Encoding.UTF8);
        }
    }
}
