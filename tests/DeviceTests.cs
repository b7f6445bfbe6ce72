/*
 * Tests device synchronisation against real files. Each test makes a library database and player
 * folders under its own temp directory, creates short WAV files with the sox tool, and reads the
 * resulting player database back as XML. NewLibrary, AddSong and NewDevice build the state that
 * Sync then pushes to the device, and Sync deletes the old player database before each run.
 * DapSongNames sorts the names it reads, so assertions do not depend on row order. The last test
 * writes the GALDENIX file from hand-made T_INFO rows and checks its layout byte by byte.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Xunit;
using Zalnodor.Music.Database;
using Zalnodor.Music.Database.DAP;
using Zalnodor.Music.Database.DAP.GALDENIX;
using Zalnodor.Music.File;
using Zalnodor.Music.Types;

namespace Zalnodor.Tests
{
    /// <summary>
    /// Target devices: a folder the test makes stands for the player's drive.
    /// </summary>
    public class DeviceTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps runs apart; xUnit makes one instance per test, so each
        /// test gets its own folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "zalnodor-dev-" + Guid.NewGuid().ToString("N"));

        public DeviceTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // Deletes recursively, removing the library database, the WAV files and every player
            // folder at once.
            Directory.Delete(_dir, true);
        }

        private IMasterDatabase2 NewLibrary()
        {
            // Setup has to come before the factory call; CreateDatabase makes the file, and
            // OpenDatabase then opens the same path.
            DatabaseObjectBuilder.Setup(new DBInitParameter("3.0", null));
            IMasterDatabase2 db = DatabaseObjectBuilder.CreateMasterDBObject2();
            string path = Path.Combine(_dir, "library.db");
            db.CreateDatabase(path);
            db.OpenDatabase(path);
            return db;
        }

        private string MakeWav(string folder, string name)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name + ".wav");
            // sox with -n takes no input and synthesises 0.2 s of a 440 Hz sine at 8000 Hz mono.
            // It must be on the PATH, and WaitForExit makes sure the file is complete before it is
            // read.
            Process.Start(new ProcessStartInfo("sox", string.Format("-n -r 8000 -c 1 \"{0}\" synth 0.2 sine 440", path)) { UseShellExecute = false }).WaitForExit();
            return path;
        }

        private string AddSong(IMasterDatabase2 db, string title)
        {
            // The tags read from the fresh file are replaced by fixed values, so the title is what
            // the tests later find on the device.
            ISongInfo info = SongFinder.GetSongFile(MakeWav(Path.Combine(_dir, "lib"), title)).readSongInfo();
            info.SONG_NAME = title;
            info.ARTIST_NAME = "Artist";
            info.ALBUM_NAME = "Album";
            // Target 0 is the library, and the callback answers yes to every question; the
            // returned song ID is what playlists and deletion use below.
            return db.AddSong_NoEvent(0, info, delegate { return true; });
        }

        private ITargetDevice NewDevice(string name, string modelType)
        {
            string root = Path.Combine(_dir, name);
            Directory.CreateDirectory(root);
            // The device path comes from ManagedPathContext, the same context the tests use to
            // turn device paths back into real folders.
            ITargetDevice dev = StandardTargetDevice.CreateUSBDevice(name, ManagedPathContext.Create().GetManagedPathForRemovableTarget(root), 100, null, FileMask.Any);
            // The model type is set on the device and in its extended info;
            // RegisteredDeviceIsReadBack checks that the extended info survives storage.
            dev.TargetPlayer = modelType;
            TargetExtendInfo info = new TargetExtendInfo();
            info.ModelType = modelType;
            info.ModelName = modelType;
            ((StandardTargetDevice)dev).ExtendInfo = info;
            // the program makes the device's management folder when it registers and syncs it
            Directory.CreateDirectory(ManagedPathContext.Create().GetRealPath(dev.SystemFolder));
            return dev;
        }

        private bool Sync(IMasterDatabase2 db, ITargetDevice dev)
        {
            DAPTransferor dap = new DAPTransferor();
            // Deleting the player database first means the file read afterwards is the one this
            // Sync wrote.
            dap.DeleteDapDB(dev);
            using (IUSBDatabase2 usb = DatabaseObjectBuilder.OpenUSBDatabase(dev, true))
            {
                // Retry answers yes to every question (overwrite, delete)
                bool result = db.SyncToTarget(usb, dev, delegate { return true; }, delegate { return FileSyncAnswer.Retry; });
                // Run writes the player database after the files are synchronised; the method
                // returns SyncToTarget's result, not Run's.
                dap.Run(usb, dev, delegate { return true; }, new Version(1, 0));
                return result;
            }
        }

        private static string[] DapSongNames(ITargetDevice dev)
        {
            DataSet ds = new DataSet();
            // The player database is an XML DataSet in the device's system folder, so it can be
            // read without the program's database layer.
            ds.ReadXml(Path.Combine(ManagedPathContext.Create().GetRealPath(dev.SystemFolder), TargetDeviceSettingDefines.DapDatabaseFileName));
            List<string> names = new List<string>();
            foreach (DataRow row in ds.Tables["T_SONG_MASTER"].Rows)
            {
                names.Add((string)row["SONG_NAME"]);
            }
            names.Sort();
            return names.ToArray();
        }

        [Fact]
        public void RegisteredDeviceIsReadBack()
        {
            IMasterDatabase2 db = NewLibrary();
            ITargetDevice dev = NewDevice("player", "08TOS");
            db.AddDevice(dev);

            // ReadDevices is keyed by TargetID, the ID the device got when AddDevice stored it.
            ITargetDevice read = db.ReadDevices()[dev.TargetID];
            Assert.Equal("player", read.TargetName);
            // The stored folder converts back to the real folder with a trailing separator.
            Assert.Equal(Path.Combine(_dir, "player") + Path.DirectorySeparatorChar, ManagedPathContext.Create().GetRealPath(read.TargetFolder));
            Assert.Equal("08TOS", ((StandardTargetDevice)read).ExtendInfo.ModelType);
            db.Dispose();
        }

        [Fact]
        public void SyncCopiesSongsAndPlaylistThenRemovesDeletedSong()
        {
            IMasterDatabase2 db = NewLibrary();
            string a = AddSong(db, "A");
            string b = AddSong(db, "B");
            ITargetDevice dev = NewDevice("player", "");
            db.AddDevice(dev);
            // The target's default container playlist gets both songs, while the named list "list"
            // gets only B.
            db.AddPlaylistSongs(dev.TargetID, db.GetPlaylistName(dev.TargetID, Const.GetDefaultContainerID(dev.TargetID)), 0, new string[] { a, b }, null);
            db.AddNewPlaylist(dev.TargetID, "list");
            db.AddPlaylistSongs(dev.TargetID, "list", 0, new string[] { b }, null);

            Assert.True(Sync(db, dev));
            string songs = ManagedPathContext.Create().GetRealPath(dev.SongFolder);
            Assert.Equal(2, Directory.GetFiles(songs, "*.wav", SearchOption.AllDirectories).Length);
            Assert.Equal(new string[] { "A", "B" }, DapSongNames(dev));
            DataSet ds = new DataSet();
            ds.ReadXml(Path.Combine(ManagedPathContext.Create().GetRealPath(dev.SystemFolder), TargetDeviceSettingDefines.DapDatabaseFileName));
            // A T_PLAYLIST_SONG row must tie "list" to song B.
            Assert.Contains(ds.Tables["T_PLAYLIST_SONG"].Select(), r => (string)r["PLAYLIST_NAME"] == "list" && (string)r["SONG_ID"] == b);

            // Deleting A from the library (target 0) and syncing again removes both its file and
            // its row from the player.
            db.DeleteSongs(0, new string[] { a }, null);
            Assert.True(Sync(db, dev));
            Assert.Single(Directory.GetFiles(songs, "*.wav", SearchOption.AllDirectories));
            Assert.Equal(new string[] { "B" }, DapSongNames(dev));
            db.Dispose();
        }

        [Fact]
        public void DatabaseOnlyForUnregisteredDevice()
        {
            string root = Path.Combine(_dir, "unregistered");
            // The song sits in root/Music, and the device is never registered, so the form works
            // from the folder alone.
            MakeWav(Path.Combine(root, "Music"), "song");
            bool created;
            using (DataBaseOutputProgressForm form = new DataBaseOutputProgressForm(root))
            {
                // the form ends with a message box: close it as soon as it is shown
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 200 };
                timer.Tick += delegate
                {
                    // OpenForms is copied into an ArrayList first, because closing a form would
                    // change the live collection while the loop walks it; the progress form itself
                    // is skipped.
                    foreach (System.Windows.Forms.Form f in new System.Collections.ArrayList(System.Windows.Forms.Application.OpenForms))
                    {
                        if (f != form && f.Modal) f.Close();
                    }
                };
                timer.Start();
                created = form.Run(ManagedPathContext.Create(), null);
                timer.Stop();
            }
            Assert.True(created);
            DataSet ds = new DataSet();
            ds.ReadXml(Path.Combine(root, TargetDeviceSettingDefines.ManagementFolderName, TargetDeviceSettingDefines.DapDatabaseFileName));
            DataRow song = ds.Tables["T_SONG_MASTER"].Rows[0];
            // The folder is stored relative to the device root with a forward slash, and the file
            // name is kept separately.
            Assert.Equal("Music/", song["TARGET_FOLDER"]);
            Assert.Equal("song.wav", song["FILE_NAME"]);
        }

        [Fact]
        public void GaldenixDatabaseForCdTocAnswer()
        {
            DataTable info = new DataTable("T_INFO");
            info.Columns.Add("ATT_ID", typeof(int));
            info.Columns.Add("ATT_SUB_ID", typeof(int));
            info.Columns.Add("KEY", typeof(string));
            info.Columns.Add("STR_VALUE1", typeof(string));
            // The rows under keys AL1, TR1 and AR1, with sub IDs 1, 3 and 2, hold the album, its
            // track and its performer as XML, linked by the trackID and artistID inside the album.
            info.Rows.Add(1004, 1, "AL1", "<album><title>Blue</title><artistID>AR1</artistID><discs><disc><mediaNumber>1</mediaNumber><tracks><track><trackID>TR1</trackID></track></tracks></disc></discs></album>");
            info.Rows.Add(1004, 3, "TR1", "<track><title>Song</title></track>");
            info.Rows.Add(1004, 2, "AR1", "<performer><performerName>Singer</performerName></performer>");

            string file = Path.Combine(_dir, TargetDeviceSettingDefines.ManagementFolderName, "dbupdateresponse.dap3");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            Dictionary<string, GALDENIXDataBuilder.CDTocEntry> tocs = new Dictionary<string, GALDENIXDataBuilder.CDTocEntry>();
            using (Bitmap art = new Bitmap(430, 300))
            {
                // One CD TOC string maps to album AL1, disc 1, with a 430 x 300 cover.
                tocs.Add("1+150+2000", new GALDENIXDataBuilder.CDTocEntry("1+150+2000", "AL1", 1, art));
                GALDENIXDataBuilder.Write(file, tocs, info);
            }

            byte[] bytes = File.ReadAllBytes(file);
            // The file must start with this 32-bit value, read little-endian.
            Assert.Equal(0x3344574Bu, BitConverter.ToUInt32(bytes, 0));
            // TOC (after the 64-byte head): the tables lie where it says, one 16-byte separator before each
            uint stringTable = BitConverter.ToUInt32(bytes, 64 + 4 * 4);
            uint lassoToc = BitConverter.ToUInt32(bytes, 64 + 13 * 4);
            uint indices = BitConverter.ToUInt32(bytes, 64 + 14 * 4);
            // The string table is expected at 140: 64 bytes of head, 60 bytes of TOC (fifteen
            // 4-byte entries, the last read at index 14) and one 16-byte separator.
            Assert.Equal(64u + 60u + 16u, stringTable);
            // Each separator starts with the byte 16. This is checked 16 bytes before the string
            // table, 16 bytes before the TOC records, and at the start of the file's last 16
            // bytes.
            Assert.Equal(16, bytes[stringTable - 16]);
            Assert.Equal(16, bytes[lassoToc - 16]);
            Assert.Equal(16, bytes[bytes.Length - 16]);
            // the TOC record names the album, the strings hold the album, track and artist names
            uint albumIdString = BitConverter.ToUInt32(bytes, (int)lassoToc + 4);
            // The album ID offset stored in the TOC record counts from the start of the string
            // table.
            Assert.Equal("AL1", ReadString(bytes, stringTable + albumIdString));
            // The strings are UTF-16LE; everything from the string table up to the indices is
            // decoded and searched.
            string text = System.Text.Encoding.Unicode.GetString(bytes, (int)stringTable, (int)(indices - stringTable));
            Assert.Contains("Blue", text);
            Assert.Contains("Song", text);
            Assert.Contains("Singer", text);
            // the cover is written beside the file, scaled to at most 215 pixels
            string[] covers = Directory.GetFiles(Path.Combine(Path.GetDirectoryName(file), "dbupdateresponse.files"), "*.jpg");
            using (Image cover = Image.FromFile(covers[0]))
            {
                // A width of 430 px is halved to 215.
                Assert.Equal(215, cover.Width);
            }
        }

        private static string ReadString(byte[] bytes, uint offset)
        {
            // Walks two bytes at a time until a UTF-16 null character (two zero bytes) and decodes
            // what lies before it.
            int end = (int)offset;
            while (bytes[end] != 0 || bytes[end + 1] != 0) end += 2;
            return System.Text.Encoding.Unicode.GetString(bytes, (int)offset, end - (int)offset);
        }
    }
}
