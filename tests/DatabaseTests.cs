/*
 * Runs the music library database end to end under xUnit and checks the results. xUnit builds a
 * new instance for each test, so each test gets its own temporary folder and the same builder
 * setup. The helpers NewLibrary, AddSong and AddDevice give tests an open library file, songs made
 * from short generated WAV files, and a registered device with its system folder on disk. The
 * tests cover device storage, opening errors, view filtering, tag updates, playlists, smart
 * playlist rules, syncing to a device database and upgrading an older file format.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using Xunit;
using Zalnodor.Music.Database;
using Zalnodor.Music.File;
using Zalnodor.Music.Types;

namespace Zalnodor.Tests
{
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives the GUID as 32 hex digits without hyphens, so each test instance
        /// gets its own folder and no two tests share database or audio files.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "zalnodor-dbtest-" + Guid.NewGuid().ToString("N"));

        public DatabaseTests()
        {
            Directory.CreateDirectory(_dir);
            // The builder is set up before any database object is made, with the format string
            // "3.0" and a null second argument.
            DatabaseObjectBuilder.Setup(new DBInitParameter("3.0", null));
        }

        public void Dispose()
        {
            // Deleting recursively removes the library files, the generated WAV files and any
            // device folders the test made.
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void NewLibraryKeepsADeviceAcrossReopen()
        {
            // Writes one device, closes the file, reopens it and checks that every field comes
            // back.
            string path = Path.Combine(_dir, "library.db");
            IMasterDatabase2 db = DatabaseObjectBuilder.CreateMasterDBObject2();
            db.CreateDatabase(path);
            db.OpenDatabase(path);
            // AddDevice and ReadDevices are reached through the concrete type; the cast throws
            // InvalidCastException if the builder returns another type.
            MasterDBObject3 master = (MasterDBObject3)db;
            ITargetDevice dev = StandardTargetDevice.CreateUSBDevice("プレーヤー", new ManagedFilePath("[USB]/"), 2048, null, FileMask.Any);
            // TargetPlayer is set after creation, so the reopen check also covers a field that
            // CreateUSBDevice doesn't take.
            dev.TargetPlayer = "07";
            master.AddDevice(dev);
            db.CloseDatabase();

            db.OpenDatabase(path);
            // master is the same object as db, so this read comes from the reopened file.
            ITargetDictionary devices = master.ReadDevices();
            db.Dispose();

            // Assert.Single fails unless exactly one device was read; the size is compared as the
            // unsigned 2048u.
            ITargetDevice read = Assert.Single(devices.Values);
            Assert.Equal(dev.TargetID, read.TargetID);
            Assert.Equal("プレーヤー", read.TargetName);
            Assert.Equal("07", read.TargetPlayer);
            Assert.Equal(2048u, read.TargetSize);
            Assert.Equal("[USB]/", read.TargetFolder.ManagedPath);
        }

        [Fact]
        public void OpeningAMissingFileReportsDatabaseNotFound()
        {
            IMasterDatabase2 db = DatabaseObjectBuilder.CreateMasterDBObject2();
            // errorType tells a missing file apart from the other database failures the same
            // exception carries.
            MusicDatabaseException ex = Assert.Throws<MusicDatabaseException>(
                () => db.OpenDatabase(Path.Combine(_dir, "missing.db")));
            Assert.Equal(MusicDatabaseException.ErrorType.DatabaseNotFound, ex.errorType);
        }

        [Fact]
        public void MissingDeviceDatabaseIsCreatedOnlyWhenAsked()
        {
            // Only the system folder is created, so the device database file itself is what is
            // missing.
            ITargetDevice dev = StandardTargetDevice.CreateUSBDevice("dev", new ManagedFilePath(_dir), 0, null, FileMask.Any);
            Directory.CreateDirectory(ManagedPathContext.Create().GetRealPath(dev.SystemFolder));

            // With create false the open throws on the missing file; with true it creates the
            // file, and committing an empty transaction leaves it on disk for the check.
            Assert.Throws<MusicDatabaseException>(() => DatabaseObjectBuilder.OpenUSBDatabase(dev, false));
            using (IUSBDatabase2 usb = DatabaseObjectBuilder.OpenUSBDatabase(dev, true))
            {
                usb.BeginTrans().Commit();
            }
            Assert.True(File.Exists(ManagedPathContext.Create().GetRealPath(dev.DatabaseFile)));
        }
        private IMasterDatabase2 NewLibrary()
        {
            string path = Path.Combine(_dir, "library.db");
            IMasterDatabase2 db = DatabaseObjectBuilder.CreateMasterDBObject2();
            db.CreateDatabase(path);
            db.OpenDatabase(path);
            return db;
        }

        /// <summary>
        /// Makes a 0.2 second, 440 Hz mono sine at 8000 Hz (8000 × 0.2 = 1600 samples) and stores
        /// it in the library, target 0, returning the new song ID. The title is also the file name,
        /// so a repeated title overwrites the earlier WAV.
        /// </summary>
        private string AddSong(IMasterDatabase2 db, string title, string artist, string album)
        {
            string folder = Path.Combine(_dir, "lib");
            Directory.CreateDirectory(folder);
            string wav = Path.Combine(folder, title + ".wav");
            // WaitForExit makes sure the file is complete before it is read; Process.Start throws
            // if the external tool isn't on the path.
            Process.Start(new ProcessStartInfo("sox", string.Format("-n -r 8000 -c 1 \"{0}\" synth 0.2 sine 440", wav)) { UseShellExecute = false }).WaitForExit();
            // The tags read from the file are replaced before storing, so the tests don't depend
            // on what the generated file carries.
            ISongInfo info = SongFinder.GetSongFile(wav).readSongInfo();
            info.SONG_NAME = title;
            info.ARTIST_NAME = artist;
            info.ALBUM_NAME = album;
            return db.AddSong_NoEvent(0, info, null);
        }

        private ITargetDevice AddDevice(IMasterDatabase2 db)
        {
            string root = Path.Combine(_dir, "player");
            Directory.CreateDirectory(root);
            // The device root under the temp folder is turned into a removable-target managed
            // path, with a size of 100.
            ITargetDevice dev = StandardTargetDevice.CreateUSBDevice("player", ManagedPathContext.Create().GetManagedPathForRemovableTarget(root), 100, null, FileMask.Any);
            db.AddDevice(dev);
            // The system folder is created after AddDevice, so OpenUSBDatabase can later create
            // its database file inside it.
            Directory.CreateDirectory(ManagedPathContext.Create().GetRealPath(dev.SystemFolder));
            return dev;
        }

        [Fact]
        public void SongsAreFoundBySelectionAndKeyword()
        {
            using (IMasterDatabase2 db = NewLibrary())
            {
                AddSong(db, "One", "A", "X");
                AddSong(db, "Two", "A", "Y");
                AddSong(db, "Three", "B", "X");
                // The view is refreshed after the adds; the artist list holds each name once: A
                // and B.
                db.RefreshView();
                Assert.Equal(3, db.FilteredView.Count);
                Assert.Equal(new string[] { "A", "B" }, db.ArtistNames);

                // Selecting artist A leaves One and Two, whose albums are X and Y; selecting album
                // Y then leaves only Two.
                db.SelectArtists(new string[] { "A" });
                Assert.Equal(2, db.FilteredView.Count);
                Assert.Equal(new string[] { "X", "Y" }, db.AlbumNames);
                db.SelectAlbums(new string[] { "Y" });
                Assert.Equal("Two", db.FilteredView[0]["SONG_NAME"]);
                Assert.Equal(1, db.FilteredView.Count);

                // Null clears both selections; the keyword "hre" appears in the title "Three"
                // only, not in "One" or "Two".
                db.SelectArtists(null);
                db.SelectAlbums(null);
                db.SearchColumn = SearchColumn.Title;
                db.SearchKeyword = "hre";
                db.RefreshView();
                // ToTable copies the view and Select() returns all of its rows, so Single checks
                // that exactly one song matched.
                Assert.Equal("Three", Assert.Single(db.FilteredView.ToTable().Select())["SONG_NAME"]);
            }
        }

        [Fact]
        public void TagsAndRatingAreUpdated()
        {
            using (IMasterDatabase2 db = NewLibrary())
            {
                string id = AddSong(db, "One", "A", "X");
                ISongInfo info = db.FindSongByID(0, id);
                info.SONG_NAME = "New";
                info.ALBUM_NAME = "Changed";
                info.USER_RATING = 4;
                // The mask names SONG_NAME and USER_RATING but not ALBUM_NAME, so "Changed" isn't
                // stored and the album read back stays "X".
                db.UpdateSong(0, info, UpdateSongsMask.SONG_NAME | UpdateSongsMask.USER_RATING);

                ISongInfo read = db.FindSongByID(0, id);
                Assert.Equal("New", read.SONG_NAME);
                Assert.Equal(4, read.USER_RATING);
                Assert.Equal("X", read.ALBUM_NAME);

                // another program holds the library's write lock: the failed write is reported, not taken as done
                using (var other = new System.Data.SQLite.SQLiteConnection("data source=" + Path.Combine(_dir, "library.db")))
                {
                    other.Open();
                    using (DbCommand cmd = other.CreateCommand())
                    {
                        // BEGIN IMMEDIATE takes SQLite's reserved lock, so the library's
                        // connection can't write until the other connection is disposed, and the
                        // rating update must throw.
                        cmd.CommandText = "BEGIN IMMEDIATE";
                        cmd.ExecuteNonQuery();
                    }
                    info.USER_RATING = 1;
                    Assert.ThrowsAny<DbException>(() => db.UpdateSong(0, info, UpdateSongsMask.USER_RATING));
                }
            }
        }

        [Fact]
        public void DeletedSongLeavesItsPlaylists()
        {
            using (IMasterDatabase2 db = NewLibrary())
            {
                string a = AddSong(db, "One", "A", "X");
                string b = AddSong(db, "Two", "A", "X");
                // Song a is given attribute 1001/0, so the check after deletion can see its
                // attribute rows go as well.
                db.SetSongAtt(a, 1001, 0, new int[] { 3, 0, 10, 2 }, null);
                db.AddNewPlaylist(0, "list");
                db.AddPlaylistSongs(0, "list", 0, new string[] { a, b }, null);

                // After deleting a, the song is gone, the playlist keeps only b and no attribute
                // rows name a.
                db.DeleteSongs(0, new string[] { a }, null);
                Assert.Null(db.FindSongByID(0, a));
                Assert.Equal(new string[] { b }, db.ReadPlaylistSong(0, "list"));
                Assert.Empty(db.GetSongAttTable().Select(string.Format("SONG_ID='{0}'", a)));
            }
        }

        [Fact]
        public void PlaylistIsCreatedRenamedReorderedAndDeleted()
        {
            using (IMasterDatabase2 db = NewLibrary())
            {
                string a = AddSong(db, "One", "A", "X");
                string b = AddSong(db, "Two", "A", "X");
                db.AddNewPlaylist(0, "list");
                db.AddPlaylistSongs(0, "list", 0, new string[] { a, b }, null);
                // Replacing the songs rewrites the order from a, b to b, a.
                db.ReplacePlaylistSong(0, "list", new string[] { b, a });
                Assert.Equal(new string[] { b, a }, db.ReadPlaylistSong(0, "list"));

                db.RenamePlaylist(0, "list", "renamed");
                db.AddNewPlaylist(0, "other");
                // Renaming onto a name already in use throws SameName and leaves the existing
                // "renamed" playlist and its songs unchanged.
                MusicRecordException ex = Assert.Throws<MusicRecordException>(() => db.RenamePlaylist(0, "other", "renamed"));
                Assert.Equal(MusicRecordException.ErrorType.SameName, ex.errorType);
                Assert.Equal(new string[] { b, a }, db.ReadPlaylistSong(0, "renamed"));

                db.DeletePlaylist(0, "renamed");
                Assert.Equal(new string[] { "other" }, db.GetAllPlaylistNames(0).Keys);
                // Deleting "renamed" removes its song rows too; "other" never had songs, so the
                // table ends up empty.
                Assert.Empty(db.GetTable("T_PLAYLIST_SONG").Select());
            }
        }

        [Fact]
        public void SmartPlaylistRulesAreStoredAndLimitTheView()
        {
            using (IMasterDatabase2 db = NewLibrary())
            {
                AddSong(db, "One", "A", "X");
                AddSong(db, "Two", "A", "Y");
                AddSong(db, "Three", "B", "X");
                ITargetDevice dev = AddDevice(db);
                // The smart playlist belongs to the device; its properties are stored as attribute
                // 2002/1 with the int 1 and the serialized rules as the string value.
                db.AddNewPlaylist(dev.TargetID, "smart");
                string id = db.GetPlaylistID(dev.TargetID, "smart");
                SmartPlaylistProperty sp = new SmartPlaylistProperty();
                sp.UseRules = true;
                SmartPlaylistRuleRecord rule = new SmartPlaylistRuleRecord();
                rule.UseCondition = true;
                rule.Target = SmartPlaylistTarget.Artist;
                rule.Operator = SmartPlaylistOperatorType.Equal;
                rule.Value = "A";
                sp.Rules.Add(rule);
                db.SetPlaylistAtt(dev.TargetID, id, 2002, 1, new int[] { 1 }, new string[] { SmartPlaylistFunction.ToString(sp) });

                // The rules are read back from STR_VALUE1 and parsed, checking the round trip
                // through storage.
                SmartPlaylistProperty read = SmartPlaylistFunction.FromString(db.GetPlaylistTableInfo(dev.TargetID, id, 2002, 1).STR_VALUE1);
                Assert.Equal("A", Assert.Single(read.Rules).Value);
                using (DataView view = db.CreateCustomFilteredView(dev.TargetID, "smart", null, null))
                {
                    // The rule artist = "A" matches One and Two out of the three songs.
                    Assert.Equal(2, view.Count);
                }

                // Turning on a song-count limit of 1 cuts the same two matches down to one row.
                sp.ExceedLimit = true;
                sp.LimitType = SmartPlaylistLimitType.Song;
                sp.LimitValue = 1;
                db.SetPlaylistAtt(dev.TargetID, id, 2002, 1, new int[] { 1 }, new string[] { SmartPlaylistFunction.ToString(sp) });
                using (DataView view = db.CreateCustomFilteredView(dev.TargetID, "smart", null, null))
                {
                    Assert.Equal(1, view.Count);
                }
            }
        }

        [Fact]
        public void SyncWritesSongsAndPlaylistIntoTheDeviceDatabase()
        {
            using (IMasterDatabase2 db = NewLibrary())
            {
                string a = AddSong(db, "One", "A", "X");
                string b = AddSong(db, "Two", "B", "Y");
                ITargetDevice dev = AddDevice(db);
                db.AddNewPlaylist(dev.TargetID, "list");
                db.AddPlaylistSongs(dev.TargetID, "list", 0, new string[] { b, a }, null);
                using (DataView view = db.CreateCustomFilteredView(dev.TargetID, string.Empty, null, null))
                {
                    // The first row is "One" though the playlist lists b first, so the device view
                    // doesn't follow playlist order.
                    Assert.Equal("One", view[0]["SONG_NAME"]);
                }

                using (IUSBDatabase2 usb = DatabaseObjectBuilder.OpenUSBDatabase(dev, true))
                {
                    // The progress callback always returns true, so the sync never stops early;
                    // the file callback always answers Retry.
                    Assert.True(db.SyncToTarget(usb, dev, delegate { return true; }, delegate { return FileSyncAnswer.Retry; }));
                }
                using (IUSBDatabase2 usb = DatabaseObjectBuilder.OpenUSBDatabase(dev, false))
                {
                    // The device database is reopened without creating and read through the master
                    // interface to reach its raw tables.
                    DataTable songs = _MasterDatabaseAccessor2.GetTable((IMasterDatabase2)usb, "T_SONG_MASTER");
                    Assert.Equal(2, songs.Select().Length);
                    // Rows sorted by PLAYLIST_NO must keep the playlist order b, a.
                    DataRow[] list = _MasterDatabaseAccessor2.GetTable((IMasterDatabase2)usb, "T_PLAYLIST_SONG").Select("PLAYLIST_NAME='list'", "PLAYLIST_NO");
                    Assert.Equal(new object[] { b, a }, Array.ConvertAll(list, r => r["SONG_ID"]));
                    // Both WAV files must have been copied somewhere under the device's song
                    // folder.
                    Assert.Equal(2, Directory.GetFiles(ManagedPathContext.Create().GetRealPath(dev.SongFolder), "*.wav", SearchOption.AllDirectories).Length);
                }
            }
        }

        [Fact]
        public void OlderLibraryFileIsUpdated()
        {
            // Builds a current library, rewrites it into the older layout and checks what the
            // upgrade makes of it.
            string oldPath = Path.Combine(_dir, "old.db");
            string song;
            using (IMasterDatabase2 db = DatabaseObjectBuilder.CreateMasterDBObject2())
            {
                db.CreateDatabase(oldPath);
                db.OpenDatabase(oldPath);
                song = AddSong(db, "One", "A", "X");
            }
            using (DbConnection conn = DatabaseObjectBuilder.GetProviderFactory().CreateConnection())
            {
                conn.ConnectionString = "data source=" + oldPath;
                conn.Open();
                using (DbCommand cmd = conn.CreateCommand())
                {
                    // Drops T_INFO, adds two tables the older layout has, marks the version as
                    // 2.0, and inserts an ordinary playlist (target 0), a device playlist (target
                    // 5) with an attribute each, and an attribute of a song that doesn't exist.
                    cmd.CommandText = "DROP TABLE T_INFO; CREATE TABLE T_SONG_TARGET (SONG_ID text); CREATE TABLE T_TARGETPICT (PICT_ID text);"
                        + "UPDATE T_DBATT SET STR_VALUE1 = '2.0';"
                        // an ordinary and a device playlist with an attribute each, and an attribute of no song
                        + "INSERT INTO T_PLAYLIST (PLAYLIST_ID, TARGET_ID) VALUES ('mine', 0), ('device', 5);"
                        + "INSERT INTO T_PLAYLISTATT (PLAYLIST_ID, TARGET_ID, ATT_ID, ATT_SUB_ID) VALUES ('mine', 0, 1, 0), ('device', 5, 1, 0);"
                        + "INSERT INTO T_SONGATT (SONG_ID, ATT_ID, ATT_SUB_ID) VALUES ('gone', 1, 0);";
                    cmd.ExecuteNonQuery();
                }
            }
            // Clearing the pools closes pooled connections, so no open handle on the old file is
            // left when the updater reads it.
            System.Data.SQLite.SQLiteConnection.ClearAllPools();

            string newPath = Path.Combine(_dir, "new.db");
            // The upgrade writes a new file beside the old one, which must then read as format
            // 3.0.
            DatabaseUpdater.UpdateKME2ToKME3(oldPath, newPath);
            DatabaseUpdater.DBFormatVersion version = DatabaseUpdater.GetDBFormatVersion(newPath);
            Assert.Equal(3, version.Major);
            Assert.Equal(0, version.Minor);
            using (IMasterDatabase2 db = DatabaseObjectBuilder.CreateMasterDBObject2())
            {
                db.OpenDatabase(newPath);
                Assert.Equal("One", db.FindSongByID(0, song).SONG_NAME);
                // The upgrade adds attribute 1004/1 to the existing song, T_INFO comes back empty,
                // and the attribute of the missing song is dropped.
                Assert.Single(db.GetSongAttTable().Select(string.Format("SONG_ID='{0}' and ATT_ID=1004 and ATT_SUB_ID=1", song)));
                Assert.Empty(db.GetInfoTable().Select());
                Assert.Empty(db.GetSongAttTable().Select("SONG_ID='gone'"));
            }
            using (DbConnection conn = DatabaseObjectBuilder.GetProviderFactory().CreateConnection())
            {
                conn.ConnectionString = "data source=" + newPath;
                conn.Open();
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT group_concat(PLAYLIST_ID) FROM T_PLAYLISTATT";
                    // group_concat joins PLAYLIST_ID over every row, so a result of just "mine"
                    // shows the device playlist's attribute was removed.
                    Assert.Equal("mine", cmd.ExecuteScalar());
                }
            }
        }
    }
}
