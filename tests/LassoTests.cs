using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using AMG.Lasso;
using Xunit;
using Zalnodor;
using Zalnodor.Lasso;
using Zalnodor.Music.Database;
using Zalnodor.Music.File;
using Zalnodor.Music.Types;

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
            dir = Path.Combine(Path.GetTempPath(), "lasso_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("ZALNODOR_LASSO_CATALOGUE", Path.Combine(dir, "catalogue.xml"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("ZALNODOR_LASSO_CATALOGUE", null);
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        [Fact]
        public void BackgroundLookupStoresFoundSongAndMarksUnknownSongNotFound()
        {
            string wavFound = WriteWav("found.wav", 1);
            string wavUnknown = WriteWav("unknown.wav", 2);
            WriteCatalogue(Fingerprint.Generate(12000, 2, 44100, 2, PcmReader(wavFound)).ToString(), "12");

            string dbPath = Path.Combine(dir, "zalnodor.db");
            MasterDBObject3 db = new MasterDBObject3();
            db.CreateDatabase(dbPath);
            db.OpenDatabase(dbPath);
            Dictionary<string, string> paths = new Dictionary<string, string>();
            string idFound = AddSong(db, wavFound, "Blue Lake", 1, paths);
            string idUnknown = AddSong(db, wavUnknown, "Red Hill", 2, paths);

            BackgroundFingerPrintAnalyzer.AnalysisResut? result = null;
            RunOnUiContext(delegate
            {
                BackgroundFingerPrintAnalyzer analyzer = new BackgroundFingerPrintAnalyzer();
                analyzer.NotifyCompletedEvent += delegate(BackgroundFingerPrintAnalyzer.AnalysisResut r) { result = r; };
                // As the main window does: the lookup results are written to the library.
                analyzer.SetupForFingerPrint("http://dmr.allmusic.com", "YOUR_LASSO_SAK", db.GetSongAttTable(),
                    delegate(string songID, out ISongInfo info, out ISongFile file)
                    {
                        info = db.FindSongByID(0, songID);
                        file = SongFinder.find(paths[songID])[0];
                        return info != null;
                    },
                    db.GetInfoTable(), _MasterDatabaseAccessor2.GetTable(db, "T_SONG_MASTER"),
                    delegate(IList<BackgroundFingerPrintAnalyzer.TableUpdateData> list)
                    {
                        using (IDbTransaction trans = db.BeginTrans())
                        {
                            foreach (BackgroundFingerPrintAnalyzer.TableUpdateData item in list)
                            {
                                if (item.TableType == BackgroundFingerPrintAnalyzer.TableUpdateData.TableTypeEnum.SongAttTable)
                                    db.SetSongAtt(item.Key, item.AttID, item.SubID, item.IntValues, item.StrValues);
                                else
                                    db.SetInfoTableValue(item.AttID, item.SubID, item.Key, item.IntValues, item.StrValues);
                            }
                            trans.Commit();
                        }
                        db.RefreshFilteredViewWithoutEvent();
                    });
                analyzer.Start(System.Globalization.CultureInfo.GetCultureInfo("ja-JP"));
            }, delegate { return result != null; });

            Assert.Equal(BackgroundFingerPrintAnalyzer.AnalysisResut.OK, result);
            DataRow found = db.GetSongAttTable().Select(string.Format("SONG_ID='{0}' and ATT_ID=1004 and ATT_SUB_ID=1", idFound))[0];
            Assert.Equal(2, (int)found["INT_VALUE1"]);
            Assert.Equal("T1", (string)found["STR_VALUE1"]);
            Assert.Equal("A1", (string)found["STR_VALUE4"]);
            Assert.Equal("P1", (string)found["STR_VALUE2"]);
            DataTable info = db.GetInfoTable();
            Assert.Single(info.Select("ATT_ID=1004 and ATT_SUB_ID=3 and KEY='T1'"));
            Assert.Single(info.Select("ATT_ID=1004 and ATT_SUB_ID=1 and KEY='A1'"));
            Assert.Single(info.Select("ATT_ID=1004 and ATT_SUB_ID=2 and KEY='P1'"));
            DataRow unknown = db.GetSongAttTable().Select(string.Format("SONG_ID='{0}' and ATT_ID=1004 and ATT_SUB_ID=1", idUnknown))[0];
            Assert.Equal(3, (int)unknown["INT_VALUE1"]);
        }

        [Fact]
        public void TocLookupFindsAlbumByTrackLengths()
        {
            // The catalogue's TOC differs; the album is found by its track lengths.
            WriteCatalogue(string.Empty, "180");
            TocGetterProgressGui gui = null;
            DialogResult dialogResult = DialogResult.None;
            RunOnUiContext(delegate
            {
                gui = new TocGetterProgressGui(System.Globalization.CultureInfo.GetCultureInfo("ja-JP"));
                dialogResult = gui.Run(new string[] { Toc });
            }, delegate { return true; });

            Assert.Equal(DialogResult.OK, dialogResult);

            XmlDocument xml = gui.foundTocs[Toc];
            Assert.Equal("1", xml.SelectSingleNode("/dmrResponse/@count").Value);
            Assert.Equal("A1", XMLUtil.GetNodeValueIndirect(xml, "/dmrResponse/album/albumID/text()"));
        }

        [Fact]
        public void LookupWithoutCatalogueEndsNetworkUnavailable()
        {
            TocGetterProgressGui gui = null;
            DialogResult dialogResult = DialogResult.None;
            RunOnUiContext(delegate
            {
                gui = new TocGetterProgressGui(System.Globalization.CultureInfo.GetCultureInfo("ja-JP"));
                dialogResult = gui.Run(new string[] { Toc });
            }, delegate { return true; });

            Assert.Equal(DialogResult.Abort, dialogResult);
            Assert.IsType<CommunicationException>(gui.OccuredException);
        }

        /// <summary>
        /// Runs start on this thread as on the program's UI thread (with a Windows Forms context)
        /// and pumps messages until done.
        /// </summary>
        private static void RunOnUiContext(MethodInvoker start, Func<bool> done)
        {
            SynchronizationContext old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                start();
                DateTime limit = DateTime.Now.AddSeconds(60);
                while (!done() && DateTime.Now < limit)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(old);
            }
        }

        private static string AddSong(MasterDBObject3 db, string path, string title, int trackNo, Dictionary<string, string> paths)
        {
            ISongInfo info = SongFinder.find(path)[0].readSongInfo();
            info.SONG_NAME = title;
            info.ARTIST_NAME = "Sora Band";
            info.ALBUM_NAME = "Sky Songs";
            info.ALBUM_TRACK = trackNo;
            string id = db.AddSong_NoEvent(0, info, null);
            // As the import does: the song waits for its lookup.
            db.SetSongAtt(id, 1004, 1, new int[] { 0, 0, 0, 0, 0 }, new string[] { "", "", "", "", "" });
            paths.Add(id, path);
            return id;
        }

        private void WriteCatalogue(string fingerprint, string firstTrackTime)
        {
            File.WriteAllText(Path.Combine(dir, "catalogue.xml"),
                "<catalogue>" +
                "<performer id='P1' name='Sora Band' />" +
                "<album id='A1' title='Sky Songs' artistID='P1' language='ja' date='2001 03 14' toc='000000000000'>" +
                "<track id='T1' title='Blue Lake' time='" + firstTrackTime + "' performerID='P1' fingerprint='" + fingerprint + "' />" +
                "<track id='T2' title='Green Field' time='200' performerID='P1' />" +
                "<track id='T3' title='White Snow' time='220' performerID='P1' />" +
                "</album></catalogue>", Encoding.UTF8);
        }

        /// <summary>
        /// 12 s of 44.1 kHz 16-bit stereo: tones that change every 0.25 s, chosen by seed.
        /// </summary>
        private string WriteWav(string name, int seed)
        {
            Random random = new Random(seed);
            int samples = 44100 * 12;
            string path = Path.Combine(dir, name);
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples * 4); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16); w.Write((short)1); w.Write((short)2); w.Write(44100); w.Write(44100 * 4); w.Write((short)4); w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples * 4);
                double f1 = 0, f2 = 0;
                for (int i = 0; i < samples; i++)
                {
                    if (i % 11025 == 0)
                    {
                        f1 = 300 + random.Next(2700);
                        f2 = 300 + random.Next(2700);
                    }
                    short v = (short)(8000 * Math.Sin(2 * Math.PI * f1 * i / 44100) + 8000 * Math.Sin(2 * Math.PI * f2 * i / 44100));
                    w.Write(v); w.Write(v);
                }
            }
            return path;
        }

        /// <summary>
        /// Hands the WAV's PCM a second at a time, as the program's fingerprint task does.
        /// </summary>
        private static Fingerprint.GetSamplesDelegate PcmReader(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            int pos = 44;
            return delegate(int skipMs)
            {
                byte[] buf = new byte[44100 * 4];
                Array.Copy(data, pos, buf, 0, Math.Min(buf.Length, data.Length - pos));
                pos = Math.Min(data.Length, pos + buf.Length);
                return buf;
            };
        }
    }
}
