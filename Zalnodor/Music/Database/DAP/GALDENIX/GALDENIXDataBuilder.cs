/*
 * Builds one binary database file from XML metadata rows in tblInfo, plus either a set of disc TOC
 * entries or a dataset of songs and playlists. Each Write overload first collects album, artist,
 * track, genre and description IDs into dictionaries. The process* helpers then read each ID's
 * XML, fill record tables and queue the further IDs they find, so they must run in the order
 * album, track, artist, then genre and description. Every text value goes into one shared string
 * table. Once all tables are full, byte offsets are computed from their sizes and the header, TOC
 * and tables are written in that same order, with a 16-byte separator before each table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using System.Reflection;
using Zalnodor.Music.Database;
using Zalnodor.Music.File;
using Zalnodor.Music.Types;
using Zalnodor.Utility;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    using File = System.IO.File;

    /// <summary>
    /// GALDENIX Data Base builder based on meta data.
    /// </summary>
    public class GALDENIXDataBuilder
    {
        /// <summary>
        /// Input for the TOC overload of Write: one disc TOC string, the album ID and media number
        /// it maps to, and optional cover art that Write scales down and saves as a JPEG file.
        /// </summary>
        public class CDTocEntry
        {
            public readonly string TocStr;
            public readonly string AlbumID;
            public readonly int MediaNum;
            /// <summary>
            /// May be null; Write then leaves the picture fields of the LassoToc record unset.
            /// Write disposes only its own scaled copy of this bitmap, never the bitmap itself.
            /// </summary>
            public Bitmap AlbumArt;

            public CDTocEntry(string tocStr, string albumID, int mediaNum, Bitmap albumArt)
            {
                TocStr = tocStr;
                AlbumID = albumID;
                MediaNum = mediaNum;
                AlbumArt = albumArt;
            }

            /// <summary>
            /// Lassoで取得したジャケット画像。AlbumArt を置き換えます。
            /// </summary>
            public AMG.Lasso.Types.BinaryData JacketImage
            {
                // The MemoryStream is not disposed here; a Bitmap created from a stream needs that
                // stream for as long as the image is in use.
                set { AlbumArt = new Bitmap(new MemoryStream(value.Value)); }
            }
        }
        
        /// <summary>
        /// Value kept per style or tone ID: the display name from the XML and the result of the
        /// GALDENIXMetaDesc lookup, which processDesc turns into a LassoDesc record.
        /// </summary>
        private class DescRec
        {
            public string descName;
            public GALDENIXMetaDesc.Info metaDesc;

            public DescRec(string descName, GALDENIXMetaDesc.Info metaDesc)
            {
                this.descName = descName;
                this.metaDesc = metaDesc;
            }
        }

        /// <summary>
        /// Write sets the filter and sort of this view, and ReadLassoXML relies on that sort to
        /// find rows by sub ID and key.
        /// </summary>
        private class ViewLassoInfo : DataView
        {
        }

        /// <summary>
        /// DictAlbum and DictArtist are used as key sets, with every value string.Empty; DictGenre
        /// maps a genre code to its name; DictPict is used as a set of picture IDs.
        /// </summary>
        private class DictAlbum : Dictionary<string, string>
        {
        }

        private class DictArtist : Dictionary<string, string>
        {
        }

        private class DictDesc : Dictionary<string, DescRec>
        {
        }

        /// <summary>
        /// Maps a track ID to {media number, track number within that disc}; processAlbum fills the
        /// pairs and processTrack copies them into LassoTrack.
        /// </summary>
        private class DictTrack : Dictionary<string, int[]>
        {
        }

        private class DictGenre : Dictionary<string, string>
        {
        }

        private class DictPict : Dictionary<string, string>
        {
        }

        /// <summary>
        /// Upper bound in pixels for both width and height of saved album art; larger images are
        /// scaled down keeping their aspect ratio.
        /// </summary>
        const int C_MAXSIZE = 215;

        /// <summary>
        /// Adds only when the key is absent, so the first value for a key wins and later ones are
        /// dropped without the exception Dictionary.Add would throw. For example, a second genre
        /// name for the same code is ignored.
        /// </summary>
        private static void AddDict<T>(Dictionary<string, T> dict, string key, T value)
        {
            if (!dict.ContainsKey(key))
            {
                dict.Add(key, value);
            }
        }

        /// <summary>
        /// Builds the database for disc TOCs: each entry yields one LassoToc record and queues its
        /// album ID, and the album, track, artist, genre and description records follow from the
        /// XML. No KME track or playlist tables are written by this overload.
        /// </summary>
        public static void Write(string fileOutput, IDictionary<string, CDTocEntry> dicTocToAlbum,
            DataTable tblInfo)
        {
            DictAlbum dictAlbum = new DictAlbum();
            DictArtist dictArtist = new DictArtist();
            DictDesc dictDesc = new DictDesc();
            GALDENIXMetaDesc metaDesc = new GALDENIXMetaDesc();
            DictTrack dictTrack = new DictTrack();
            DictGenre dictGenre = new DictGenre();
            DictPict dictPict = new DictPict();

            ViewLassoInfo viewLassoInfo = new ViewLassoInfo();
            viewLassoInfo.Table = tblInfo;
            // Keeps only rows with ATT_ID 1004, sorted by ATT_SUB_ID then KEY. ReadLassoXML passes
            // {subID, key} to Find in that column order, so the sort columns and their order must
            // stay as they are.
            viewLassoInfo.RowFilter = string.Format("{0}={1}", "ATT_ID", 1004);
            viewLassoInfo.Sort = string.Format("{0}, {1}", "ATT_SUB_ID", "KEY");

            DBHead dbHeader = new DBHead();
            dbHeader.Signature = 0x3344574B;
            dbHeader.Version = 0x10000000;
            {
                Version ver = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
                dbHeader.ApplicationVersion1 = new ushort[] { (ushort)ver.Major, (ushort)ver.Minor, (ushort)ver.Build, (ushort)ver.Revision };
                ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                dbHeader.ApplicationVersion2 = new ushort[] { (ushort)ver.Major, (ushort)ver.Minor, (ushort)ver.Build, (ushort)ver.Revision };
            }
            dbHeader.Reserved = new byte[40];

            // Every table is built fully in memory before anything is written, because the TOC
            // offsets are computed from the final sizes of all tables.
            WWNDB_StringTable dbStrTable = new WWNDB_StringTable();
            WWNDB_StringListTable dbStrListTable = new WWNDB_StringListTable();
            WWNDB_LassoList<LassoTrack> dbLassoTrackTable = new WWNDB_LassoList<LassoTrack>();
            WWNDB_LassoList<LassoAlbum> dbLassoAlbumTable = new WWNDB_LassoList<LassoAlbum>();
            WWNDB_AlbumTracksTable dbLassoAlbumTracksTable = new WWNDB_AlbumTracksTable();
            WWNDB_CreaditsTable dbLassoCreditTable = new WWNDB_CreaditsTable();
            WWNDB_LassoList<LassoArtist> dbLassoArtistTable = new WWNDB_LassoList<LassoArtist>();
            WWNDB_LassoList<LassoGenre> dbLassoGenreTable = new WWNDB_LassoList<LassoGenre>();
            WWNDB_LassoList<LassoDesc> dbLassoDescTable = new WWNDB_LassoList<LassoDesc>();
            WWNDB_LassoList<LassoToc> dbLassoToc = new WWNDB_LassoList<LassoToc>();
            WWNDB_TrackIndicesTable dbLassoTrackIndices = new WWNDB_TrackIndicesTable();

            foreach (string TOCstr in dicTocToAlbum.Keys)
            {
                CDTocEntry TOCrec = dicTocToAlbum[TOCstr];
                LassoToc newToc = new LassoToc();
                // The TOC string and album ID are stored in the shared string table; records keep
                // only the STRING handles that Create returns.
                newToc.ID = dbStrTable.Create(TOCstr);
                newToc.AlbumID = dbStrTable.Create(TOCrec.AlbumID);
                newToc.MediaNum = (UInt16)TOCrec.MediaNum;
                if (TOCrec.AlbumArt != null)
                {
                    Bitmap srcPict = TOCrec.AlbumArt;
                    Bitmap scaledPic = null;
                    try
                    {
                        // Example: a 430x300 image gives scale_x 0.5 and scale_y about 0.717, so
                        // the smaller factor 0.5 yields 215x150. An image no larger than 215 on
                        // both sides is used as is.
                        if (C_MAXSIZE < srcPict.Width || C_MAXSIZE < srcPict.Height)
                        {
                            double scale_x = (double)C_MAXSIZE / srcPict.Width;
                            double scale_y = (double)C_MAXSIZE / srcPict.Height;
                            double scale = Math.Min(scale_x, scale_y);
                            // The casts truncate, so a 1000x333 image scaled by 0.215 becomes
                            // 215x71, because 333 * 0.215 = 71.595.
                            scaledPic = new Bitmap(srcPict, (int)(srcPict.Width * scale), (int)(srcPict.Height * scale));
                            srcPict = scaledPic;
                        }
                        // The image is converted to JPEG and named after its UniqueID, so art with
                        // the same ID always maps to the same file name.
                        IPictureContents picCont = PictureContents.FromImage(srcPict, ImageFormat.Jpeg);
                        string fileName = string.Format("{0}.jpg", picCont.UniqueID);
                        // dictPict records the IDs already written in this call, so a picture
                        // shared by several TOC entries is written once while each entry still
                        // gets its file name.
                        if (!dictPict.ContainsKey(picCont.UniqueID))
                        {
                            // Picture files go into a dbupdateresponse.files folder next to
                            // fileOutput, which is created when missing; WriteAllBytes overwrites
                            // a file of the same name.
                            string path = Path.Combine(Path.GetDirectoryName(fileOutput), "dbupdateresponse.files");
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            File.WriteAllBytes(Path.Combine(path, fileName), picCont.Bytes);
                            dictPict.Add(picCont.UniqueID, string.Empty);
                        }
                        // The record holds a fixed folder path, not the local folder used above;
                        // only the file name links the two.
                        newToc.KmePictFolderPath = dbStrTable.Create(@"/zalnodor.dap/dbupdateresponse.files/");
                        newToc.KmeArtFileName = dbStrTable.Create(fileName);
                    }
                    finally
                    {
                        // Only the scaled copy is disposed, since srcPict may still refer to the
                        // caller's AlbumArt, which must stay usable.
                        if (scaledPic != null)
                        {
                            scaledPic.Dispose();
                            scaledPic = null;
                        }
                    }
                }
                dbLassoToc.Add(newToc);
                // Several discs of one album share one album ID, and AddDict keeps a single entry,
                // so processAlbum builds each album once.
                AddDict(dictAlbum, TOCrec.AlbumID, string.Empty);
            }

            // The order matters: processAlbum queues artists, genres, tracks and descriptions;
            // processTrack adds artists and genres; processArtist adds genres and descriptions;
            // processGenre and processDesc only read. Here processAlbum fills dictTrack directly,
            // so every track listed in a loaded album gets a LassoTrack record.
            processAlbum(dictAlbum, viewLassoInfo, metaDesc,
                dictArtist, dictGenre, dictTrack, dictDesc,
                dbStrTable, dbStrListTable,
                dbLassoAlbumTracksTable, dbLassoTrackIndices, dbLassoCreditTable,
                dbLassoAlbumTable);
            processTrack(dictTrack, viewLassoInfo, dictArtist, dictGenre, dbStrTable, dbLassoTrackTable);
            processArtist(dictArtist, viewLassoInfo, metaDesc, dictGenre, dictDesc,
                dbStrTable, dbStrListTable, dbLassoArtistTable);
            processGenre(dictGenre, dbStrTable, dbLassoGenreTable);
            processDesc(dictDesc, dbStrTable, dbLassoDescTable);

            {
                DBToc dbToc = new DBToc();
                {
                    // The separator is 16 bytes: its first four bytes hold 16, its own length, low
                    // byte first, and the other twelve are 0x33. It is written before every table
                    // and once more after the last one.
                    byte[] sep = new byte[16];
                    sep[0] = 16; sep[1] = 0; sep[2] = 0; sep[3] = 0;
                    for (int i = 4; i < sep.Length; i++)
                        sep[i] = 0x33;

                    // Marshal.SizeOf gives the unmanaged size of the struct, which does not depend
                    // on field values, so it can be taken before the offsets are filled in.
                    dbToc.OwnSize = (UInt32)Marshal.SizeOf(dbToc);
                    // forward is the file position where the next table starts, beginning after
                    // header, TOC and one separator. For example, with a 64-byte header and
                    // 60-byte TOC, StringTable would start at 140, and a 1000-byte string table
                    // would put StringList at 1156.
                    UInt32 forward = (UInt32)Marshal.SizeOf(dbHeader) + dbToc.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.StringTable = forward;
                    forward += dbStrTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.StringList = forward;
                    forward += dbStrListTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.LassoTrack = forward;
                    forward += dbLassoTrackTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.LassoAlbum = forward;
                    forward += dbLassoAlbumTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.LassoAlbumTracks = forward;
                    forward += dbLassoAlbumTracksTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.LassoCredits = forward;
                    forward += dbLassoCreditTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.LassoArtist = forward;
                    forward += dbLassoArtistTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.LassoGenre = forward;
                    forward += dbLassoGenreTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.LassoDesc = forward;
                    forward += dbLassoDescTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.LassoToc = forward;
                    forward += dbLassoToc.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.LassoTrackIndices = forward;
                    forward += dbLassoTrackIndices.OwnSize;

                    // File.Create replaces any existing file. The tables must be written in
                    // exactly the order their offsets were summed above; moving one table in only
                    // one of the two sequences shifts every later offset.
                    using (Stream stream = File.Create(fileOutput))
                    {
                        Tools.WriteAny(stream, dbHeader);
                        Tools.WriteAny(stream, dbToc);
                        stream.Write(sep, 0, sep.Length);
                        dbStrTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbStrListTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbLassoTrackTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbLassoAlbumTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbLassoAlbumTracksTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbLassoCreditTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbLassoArtistTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbLassoGenreTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbLassoDescTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbLassoToc.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbLassoTrackIndices.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Builds the database from the song dataset: one KMETrack per master row, playlists that
        /// point to those tracks by index, and the records reached from the IDs attached to each
        /// song. No LassoToc table is written by this overload.
        /// </summary>
        public static void Write(string fileOutput, DataSet dsUSB,
            DataTable tblInfo)
        {
            // Maps SONG_ID to its zero-based position in the sorted master view, which is also its
            // index in dbKmeTrack; playlists store these positions. Add throws on a duplicate
            // SONG_ID.
            Dictionary<string, ushort> dicSongID = new Dictionary<string, ushort>();
            DictAlbum dictAlbum = new DictAlbum();
            DictArtist dictArtist = new DictArtist();
            DictDesc dictDesc = new DictDesc();
            GALDENIXMetaDesc metaDesc = new GALDENIXMetaDesc();
            DictTrack dictTrack = new DictTrack();
            // Receives the media and track numbers from processAlbum, so that dictTrack, which
            // holds only tracks that songs refer to, keeps its own key set.
            DictTrack dictTrackLookup = new DictTrack();
            DictGenre dictGenre = new DictGenre();
            
            ViewLassoInfo viewLassoInfo = new ViewLassoInfo();
            viewLassoInfo.Table = tblInfo;
            viewLassoInfo.RowFilter = string.Format("{0}={1}", "ATT_ID", 1004);
            viewLassoInfo.Sort = string.Format("{0}, {1}", "ATT_SUB_ID", "KEY");

            DBHead dbHeader = new DBHead();
            dbHeader.Signature = 0x3344574B;
            dbHeader.Version = 0x10000000;
            {
                Version ver = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
                dbHeader.ApplicationVersion1 = new ushort[] { (ushort)ver.Major, (ushort)ver.Minor, (ushort)ver.Build, (ushort)ver.Revision };
                ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                dbHeader.ApplicationVersion2 = new ushort[] { (ushort)ver.Major, (ushort)ver.Minor, (ushort)ver.Build, (ushort)ver.Revision };
            }
            dbHeader.Reserved = new byte[40];

            WWNDB_LassoList<KMETrack> dbKmeTrack = new WWNDB_LassoList<KMETrack>();
            WWNDB_LassoList<KMEPlaylist> dbKmePlaylist = new WWNDB_LassoList<KMEPlaylist>();
            WWNDB_KMEPlaylistTrackTable dbKmePlaylistTrackTable = new WWNDB_KMEPlaylistTrackTable();
            WWNDB_StringTable dbStrTable = new WWNDB_StringTable();
            WWNDB_StringListTable dbStrListTable = new WWNDB_StringListTable();
            WWNDB_LassoList<LassoTrack> dbLassoTrackTable = new WWNDB_LassoList<LassoTrack>();
            WWNDB_LassoList<LassoAlbum> dbLassoAlbumTable = new WWNDB_LassoList<LassoAlbum>();
            WWNDB_AlbumTracksTable dbLassoAlbumTracksTable = new WWNDB_AlbumTracksTable();
            WWNDB_CreaditsTable dbLassoCreditTable = new WWNDB_CreaditsTable();
            WWNDB_LassoList<LassoArtist> dbLassoArtistTable = new WWNDB_LassoList<LassoArtist>();
            WWNDB_LassoList<LassoGenre> dbLassoGenreTable = new WWNDB_LassoList<LassoGenre>();
            WWNDB_LassoList<LassoDesc> dbLassoDescTable = new WWNDB_LassoList<LassoDesc>();
            WWNDB_LassoList<LassoToc> dbLassoToc = new WWNDB_LassoList<LassoToc>();
            WWNDB_TrackIndicesTable dbLassoTrackIndices = new WWNDB_TrackIndicesTable();

            // crate null track
            STRING nullStr = dbStrTable.CreatePrivateString(string.Empty);
            { 
                // This placeholder is the first record of dbLassoTrackTable, with media number 1;
                // KME tracks linked only to an album point their LassoTrackID at its ID.
                LassoTrack t = new LassoTrack();
                t.Id = nullStr;
                t.nMediaNum = 1;
                dbLassoTrackTable.Add(t);
            }

            #region create kme files
            using (DataView viewMaster = new DataView())
            using (DataView viewAttSrc = new DataView())
            {
                viewMaster.Table = dsUSB.Tables["T_SONG_MASTER"];
                // Sorting by album name and then track number sets the order of KME tracks, and
                // therefore each song's index in dicSongID.
                viewMaster.Sort = string.Format("{0}, {1}", "ALBUM_NAME", "ALBUM_TRACK");
                viewAttSrc.Table = dsUSB.Tables["T_SONGATT"];
                // Only rows with ATT_ID 1004 and ATT_SUB_ID 1, sorted by SONG_ID so that
                // Find(songID) can search the view; Find returns -1 when a song has no row,
                // leaving all four IDs empty.
                viewAttSrc.RowFilter = string.Format("{0}={1} and {2}={3}", "ATT_ID", 1004, "ATT_SUB_ID", 1);
                viewAttSrc.Sort = string.Format("{0}", "SONG_ID");

                foreach (DataRowView rowView in viewMaster)
                {
                    // These casts expect every column to hold a value of the cast type; a DBNull
                    // value throws InvalidCastException.
                    string songID = (string)rowView["SONG_ID"];
                    dicSongID.Add(songID, (ushort)dicSongID.Count);
                    string songName = (string)rowView["SONG_NAME"];
                    string songFolder = (string)rowView["TARGET_FOLDER"];
                    string songFileName = (string)rowView["FILE_NAME"];
                    string albumName = (string)rowView["ALBUM_NAME"];
                    string artistName = (string)rowView["ARTIST_NAME"];
                    string genreName = (string)rowView["GENRE_NAME"];
                    string pictID = (string)rowView["PICT_ID"];
                    int albumTrack = (int)rowView["ALBUM_TRACK"];
                    string year = (string)rowView["YEAR"];
                    string composer = (string)rowView["COMPOSER_NAME"];
                                    
                    string artFolder = string.Empty;
                    string artFileName = string.Empty;
                    string lassoTrackID = string.Empty;
                    string lassoAlbumID = string.Empty;
                    string lassoArtistID = string.Empty;
                    string lassoGenreID = string.Empty;
                    if (!string.IsNullOrEmpty(songFolder))
                    {
                        // For example "Music/Rock" becomes "/Music/Rock"; an empty folder stays
                        // empty.
                        songFolder = "/" + songFolder;
                    }
                    if (!string.IsNullOrEmpty(pictID))
                    {
                        // The art folder is named after the first two characters of PICT_ID, so
                        // the ID needs at least two characters. For example, an ID starting "ab"
                        // goes to "/zalnodor.dap/art_ab/".
                        artFolder = string.Format(@"/zalnodor.dap/art_{0}/", pictID.Substring(0, 2));
                        artFileName = string.Format(@"{0}.jpg", pictID);
                    }
                    int iRow = viewAttSrc.Find(songID);
                    if (0 <= iRow)
                    {
                        DataRowView rowAttSrc = viewAttSrc[iRow];

                        // STR_VALUE1 to STR_VALUE4 hold the track, artist, genre and album IDs, in
                        // that order.
                        lassoTrackID = (string)rowAttSrc["STR_VALUE1"];
                        lassoArtistID = (string)rowAttSrc["STR_VALUE2"];
                        lassoGenreID = (string)rowAttSrc["STR_VALUE3"];
                        lassoAlbumID = (string)rowAttSrc["STR_VALUE4"];
                    }
                    // Only non-empty IDs are queued. The song's genre ID is not queued here;
                    // genres enter dictGenre only through the XML read later.
                    if (!string.IsNullOrEmpty(lassoAlbumID))
                    {
                        AddDict(dictAlbum, lassoAlbumID, string.Empty);
                    }
                    if (!string.IsNullOrEmpty(lassoArtistID))
                    {
                        AddDict(dictArtist, lassoArtistID, string.Empty);
                    }
                    if (!string.IsNullOrEmpty(lassoTrackID))
                    {
                        AddDict(dictTrack, lassoTrackID, new int[] { 0, 0 });
                    } 
                    // Every master row gets a KMETrack whether or not any IDs were found; missing
                    // values are stored as empty strings.
                    KMETrack track = new KMETrack();
                    track.KmeTrackName = dbStrTable.Create(songName);
                    track.KmeSongFolderPath = dbStrTable.Create(songFolder);
                    track.KmeSongFileName = dbStrTable.Create(songFileName);
                    track.KmeSongID = dbStrTable.Create(songID);
                    track.KmeAlbumName = dbStrTable.Create(albumName);
                    track.KmeArtistName= dbStrTable.Create(artistName);
                    track.KmeGenreName= dbStrTable.Create(genreName);
                    track.KmePictID= dbStrTable.Create(pictID);
                    track.KmePictFolderPath= dbStrTable.Create(artFolder);
                    track.KmeArtFileName= dbStrTable.Create(artFileName);
                    if (!string.IsNullOrEmpty(lassoAlbumID) && string.IsNullOrEmpty(lassoTrackID))
                    {
                        // if assotiate by album then set nullStr to track id.
                        track.LassoTrackID = nullStr;
                    }
                    else
                    {
                        // This covers every other case, including a song with neither album nor
                        // track ID, where the empty track ID is stored.
                        track.LassoTrackID = dbStrTable.Create(lassoTrackID);
                    }
                    track.LassoAlbumID = dbStrTable.Create(lassoAlbumID);
                    track.LassoArtistID = dbStrTable.Create(lassoArtistID);
                    track.LassoGenreID = dbStrTable.Create(lassoGenreID);
                    track.KmeTrackNo = (uint)albumTrack;
                    track.KmeYear = dbStrTable.Create(StringFunctions.ParseYear(year));
                    track.KmeComposerName = dbStrTable.Create(composer);
                    dbKmeTrack.Add(track);
                }
            }

            // Rows are sorted by PLAYLIST_NAME then PLAYLIST_NO, so kmeListOrder lists playlists
            // in name order and each list holds its songs in PLAYLIST_NO order. Rows whose song is
            // not in the master table are skipped, so a playlist made only of such rows is never
            // created.
            List<string> kmeListOrder = new List<string>();
            Dictionary<string, List<ushort>> kmePlDict = new Dictionary<string, List<System.UInt16>>();
            using (DataView viewPlSong = new DataView())
            {
                viewPlSong.Table = dsUSB.Tables["T_PLAYLIST_SONG"];
                viewPlSong.Sort = "PLAYLIST_NAME, PLAYLIST_NO";
                foreach (DataRowView rowView in viewPlSong)
                {
                    string songID = (string)rowView["SONG_ID"];
                    if (dicSongID.ContainsKey(songID))
                    {
                        ushort val = dicSongID[songID];
                        string PlayListName = (string)rowView["PLAYLIST_NAME"];
                        if (!kmePlDict.ContainsKey(PlayListName))
                        {
                            kmeListOrder.Add(PlayListName);
                            kmePlDict.Add(PlayListName, new List<System.UInt16>());
                        }
                        kmePlDict[PlayListName].Add(val);
                    }
                }
            }
            foreach (string PlayListName in kmeListOrder)
            {
                KMEPlaylist pl = new KMEPlaylist();
                pl.KmePlaylistName = dbStrTable.Create(PlayListName);
                // The track list holds master positions; for example, songs at positions 5 and 2
                // with PLAYLIST_NO 1 and 2 give {5, 2}.
                pl.KmeTrackList = dbKmePlaylistTrackTable.Create(kmePlDict[PlayListName]);
                dbKmePlaylist.Add(pl);
            }
            #endregion

            // Here processAlbum fills dictTrackLookup instead of dictTrack, so album tracks that
            // no song refers to are not added to the track set.
            processAlbum(dictAlbum, viewLassoInfo, metaDesc,
                dictArtist, dictGenre, dictTrackLookup, dictDesc,
                dbStrTable, dbStrListTable,
                dbLassoAlbumTracksTable, dbLassoTrackIndices, dbLassoCreditTable,
                dbLassoAlbumTable);

            #region process track
            // Iterates over a copy of the keys because the loop assigns into dictTrack, and
            // changing a Dictionary while enumerating it can throw. Tracks found in no loaded
            // album keep {0, 0}.
            foreach (string key in new List<string>(dictTrack.Keys))
            {
                if (dictTrackLookup.ContainsKey(key))
                {
                    dictTrack[key] = dictTrackLookup[key];
                }
            }
            processTrack(dictTrack, viewLassoInfo, dictArtist, dictGenre, dbStrTable, dbLassoTrackTable);
            #endregion
            
            processArtist(dictArtist, viewLassoInfo, metaDesc, dictGenre, dictDesc,
                dbStrTable, dbStrListTable, dbLassoArtistTable);
            processGenre(dictGenre, dbStrTable, dbLassoGenreTable);
            processDesc(dictDesc, dbStrTable, dbLassoDescTable);

            {
                DBToc dbToc = new DBToc();
                {
                    byte[] sep = new byte[16];
                    sep[0] = 16; sep[1] = 0; sep[2] = 0; sep[3] = 0;
                    for (int i = 4; i < sep.Length; i++)
                        sep[i] = 0x33;

                    // The layout differs from the TOC overload: the three KME tables come first,
                    // and no LassoToc offset or table is included.
                    dbToc.OwnSize = (UInt32)Marshal.SizeOf(dbToc);
                    UInt32 forward = (UInt32)Marshal.SizeOf(dbHeader) + dbToc.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.KmeTrack = forward;
                    forward += dbKmeTrack.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.KmePlaylist = forward;
                    forward += dbKmePlaylist.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.KmePlaylistTrack = forward;
                    forward += dbKmePlaylistTrackTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.StringTable = forward;
                    forward += dbStrTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.StringList = forward;
                    forward += dbStrListTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.LassoTrack = forward;
                    forward += dbLassoTrackTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.LassoAlbum = forward;
                    forward += dbLassoAlbumTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.LassoAlbumTracks = forward;
                    forward += dbLassoAlbumTracksTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.LassoCredits = forward;
                    forward += dbLassoCreditTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.LassoArtist = forward;
                    forward += dbLassoArtistTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.LassoGenre = forward;
                    forward += dbLassoGenreTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.LassoDesc = forward;
                    forward += dbLassoDescTable.OwnSize;
                    forward += (UInt32)sep.Length;
                    dbToc.LassoTrackIndices = forward;
                    forward += dbLassoTrackIndices.OwnSize;

                    // The write order must match the offset order above, starting with the KME
                    // tables.
                    using (Stream stream = File.Create(fileOutput))
                    {
                        Tools.WriteAny(stream, dbHeader);
                        Tools.WriteAny(stream, dbToc);
                        stream.Write(sep, 0, sep.Length);
                        dbKmeTrack.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbKmePlaylist.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbKmePlaylistTrackTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbStrTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbStrListTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbLassoTrackTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbLassoAlbumTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbLassoAlbumTracksTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbLassoCreditTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbLassoArtistTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbLassoGenreTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbLassoDescTable.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                        dbLassoTrackIndices.Write(stream);
                        stream.Write(sep, 0, sep.Length);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Returns null when no row matches {subID, key}, the stored value is empty, or the text is
        /// not well-formed XML; every caller then skips that ID. Callers use sub ID 1 for albums, 2
        /// for artists and 3 for tracks.
        /// </summary>
        private static XmlDocument ReadLassoXML(DataView viewLassoInfo, int subID, string key)
        {
            int idx = viewLassoInfo.Find(new object[] { subID, key });
            if (idx < 0)
                return null;

            DataRowView row = viewLassoInfo[idx];
            string xml = (string)row["STR_VALUE1"];
            if (string.IsNullOrEmpty(xml))
                return null;

            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(xml);
            }
            catch (XmlException)
            {
                doc = null;
            }
            return doc;
        }

        /// <summary>
        /// For each queued album ID, reads its XML, builds a LassoAlbum with its disc and track
        /// layout, credits, styles and tones, and queues the artist, genre, track and description
        /// IDs it names. It iterates dictAlbum, so it must not add albums itself.
        /// </summary>
        private static void processAlbum(DictAlbum dictAlbum, ViewLassoInfo viewLassoInfo, 
            GALDENIXMetaDesc metaDesc,
            DictArtist dictArtist, DictGenre dictGenre, DictTrack dictTrack, DictDesc dictDesc, 
            WWNDB_StringTable dbStrTable, WWNDB_StringListTable dbStrListTable, 
            WWNDB_AlbumTracksTable dbLassoAlbumTracksTable, WWNDB_TrackIndicesTable dbLassoTrackIndices, WWNDB_CreaditsTable dbLassoCreditTable,
            WWNDB_LassoList<LassoAlbum> dbLassoAlbumTable)
        {
            foreach (string albumID in dictAlbum.Keys)
            {
                XmlDocument doc = ReadLassoXML(viewLassoInfo, 1, albumID);
                if (doc == null)
                    continue;

                // //album matches the first album element anywhere in the document; without one
                // the album gets no record and none of its IDs are queued.
                XmlElement nodeAlbum = doc.SelectSingleNode("//album") as XmlElement;
                if (nodeAlbum == null)
                    continue;

                // set up record.
                LassoAlbum dbLassoAlbum = new LassoAlbum();
                dbLassoAlbum.Id = dbStrTable.Create(albumID);
                dbLassoAlbum.nMediaNum = 0;
                // nMediaNum is always 0 for albums, while nMediaCount comes from numDiscs and is 0
                // when that is missing or not an integer.
                dbLassoAlbum.nMediaCount = GetNodeValueIndirect(nodeAlbum, @"numDiscs/text()", 0);
                dbLassoAlbum.Title = dbStrTable.Create(GetNodeValueIndirect(nodeAlbum, @"title/text()"));
                dbLassoAlbum.TitleYomi = dbStrTable.Create(GetNodeValueIndirect(nodeAlbum, @"titleYOMI/text()"));
                string id = GetNodeValueIndirect(nodeAlbum, @"artistID/text()");
                dbLassoAlbum.Performer = dbStrTable.Create(id);
                AddDict(dictArtist, id, string.Empty);
                id = GetNodeValueIndirect(nodeAlbum, @"genreCode/text()");
                string name = GetNodeValueIndirect(nodeAlbum, @"genreDesc/text()");
                dbLassoAlbum.Genre = dbStrTable.Create(id);
                // AddDict keeps the first genre name seen for a code.
                AddDict(dictGenre, id, name);
                dbLassoAlbum.nConfidence = GetNodeValueIndirect(nodeAlbum, @"confidence/text()", 0);
                dbLassoAlbum.Language = dbStrTable.Create(GetNodeValueIndirect(nodeAlbum, @"language/text()"));
                dbLassoAlbum.ImageUrl = dbStrTable.Create(GetNodeValueIndirect(nodeAlbum, @"imageURL/text()"));
                dbLassoAlbum.RelYear = dbStrTable.Create(GetNodeValueIndirect(nodeAlbum, @"date/text()"));
                dbLassoAlbum.nPickFlag = GetNodeValueIndirect(nodeAlbum, @"pick/text()", 0);
                dbLassoAlbum.KeyTitle = dbStrTable.Create(GetNodeValueIndirect(nodeAlbum, @"keyTitle/text()"));
                // track
                List<STRING> strList = new List<STRING>();
                List<uint> firstTracksList = new List<uint>();
                // Running count of track elements on earlier discs; each disc's start is recorded
                // before its own count is added. For example, discs with 12 and 10 track elements
                // give firstTracksList {0, 12}. Track elements without an ID are counted too.
                int trackFirstIdx =0;
                XmlNodeList ndsDisc = nodeAlbum.SelectNodes(@"discs/disc");
                for (int iDisc = 0; iDisc < ndsDisc.Count; iDisc++)
                {
                    XmlNode nd = ndsDisc[iDisc];
                    XmlNodeList ndsTrack = nd.SelectNodes(@"tracks/track");
                    for (int iTrack = 0; iTrack < ndsTrack.Count; iTrack++)
                    {
                        XmlNode ndTrack = ndsTrack[iTrack];
                        string trackID = GetNodeValueIndirect(ndTrack, @"trackID/text()");
                        if (!string.IsNullOrEmpty(trackID))
                        {
                            // mediaNumber comes from the disc element and is 0 when missing.
                            // trackNumber is the 1-based position among the disc's track elements,
                            // so an element without an ID still uses up a number.
                            int mediaNumber = GetNodeValueIndirect(nd, @"mediaNumber/text()", 0);
                            int trackNumber = iTrack + 1;
                            strList.Add(dbStrTable.Create(trackID));
                            // If a track ID appears in more than one album, the first album
                            // processed sets its numbers.
                            AddDict(dictTrack, trackID, new int[] { mediaNumber, trackNumber });
                        }
                    }
                    firstTracksList.Add((UInt32)trackFirstIdx);
                    trackFirstIdx += ndsTrack.Count;
                }
                dbLassoAlbum.Tracks = dbLassoAlbumTracksTable.Create(strList);
                dbLassoAlbum.FirstTrackByMedia = dbLassoTrackIndices.Create(firstTracksList);

                //credits
                List<LassoCreadit> creditList = new List<LassoCreadit>();
                // Only credits with a non-empty id are kept; the description is read from a
                // credits child of each credit element.
                foreach (XmlNode node in nodeAlbum.SelectNodes(@"credits/credit"))
                {
                    string artistID = GetNodeValueIndirect(node, @"id/text()");
                    string albumDescription = GetNodeValueIndirect(node, @"credits/text()");
                    if (!string.IsNullOrEmpty(artistID))
                    {
                        LassoCreadit credit = new LassoCreadit(); 
                        credit.Artist = dbStrTable.Create(artistID);
                        credit.Description = dbStrTable.Create(albumDescription);
                        creditList.Add(credit);
                    }
                }
                dbLassoAlbum.Credits = dbLassoCreditTable.Create(creditList);
                // styles
                List<STRING> id2List = new List<STRING>();
                id2List.Clear();
                foreach (XmlNode node in nodeAlbum.SelectNodes(@"styles/style"))
                {
                    id = GetNodeValueIndirect(node, "ID/text()");
                    name = GetNodeValueIndirect(node, "name/text()");
                    if (!string.IsNullOrEmpty(id))
                    {
                        id2List.Add(dbStrTable.Create(id));
                        AddDict(dictDesc, id, new DescRec(name, metaDesc.FindMetaGenre(id)));
                    }
                }
                dbLassoAlbum.Styles = dbStrListTable.Create(id2List);
                // tones
                id2List.Clear();
                foreach (XmlNode node in nodeAlbum.SelectNodes(@"tones/tone"))
                {
                    id = GetNodeValueIndirect(node, "ID/text()");
                    name = GetNodeValueIndirect(node, "name/text()");
                    if (!string.IsNullOrEmpty(id))
                    {
                        id2List.Add(dbStrTable.Create(id));
                        AddDict(dictDesc, id, new DescRec(name, metaDesc.FindMetaTone(id)));
                    }
                }
                dbLassoAlbum.Tones = dbStrListTable.Create(id2List);

                // add
                dbLassoAlbumTable.Add(dbLassoAlbum);
            }
        }

        /// <summary>
        /// For each queued track ID, reads its XML and builds a LassoTrack. It queues the first
        /// performer, first composer and the genre, and takes the media and track numbers from
        /// dictTrack.
        /// </summary>
        private static void processTrack(DictTrack dictTrack, ViewLassoInfo viewLassoInfo, DictArtist dictArtist, 
            DictGenre dictGenre, WWNDB_StringTable dbStrTable, WWNDB_LassoList<LassoTrack> dbLassoTrackTable)
        {
            foreach (string trackID in dictTrack.Keys)
            {
                XmlDocument doc = ReadLassoXML(viewLassoInfo, 3, trackID);
                if (doc == null)
                    continue;

                XmlElement nodeTrack = doc.SelectSingleNode("//track") as XmlElement;
                if (nodeTrack == null)
                    continue;

                // Set up a record. Id dictionay; lassoTrackID  + (mediaNo, trackNo)
                LassoTrack dbLassoTrack = new LassoTrack();
                dbLassoTrack.Id = dbStrTable.Create(trackID);
                dbLassoTrack.Title = dbStrTable.Create(GetNodeValueIndirect(nodeTrack, @"title/text()"));
                dbLassoTrack.TitleYomi = dbStrTable.Create(GetNodeValueIndirect(nodeTrack, @"titleYOMI/text()"));
                // The [1] predicate picks the first shortPerformer only; further performers are
                // not stored or queued.
                string id = GetNodeValueIndirect(nodeTrack, @"performers/shortPerformer[1]/ID/text()");
                dbLassoTrack.Performer = dbStrTable.Create(id);                
                AddDict(dictArtist, id, string.Empty);
                id = GetNodeValueIndirect(nodeTrack, @"composers/shortComposer[1]/ID/text()");
                dbLassoTrack.Composer = dbStrTable.Create(id);
                AddDict(dictArtist, id, string.Empty);
                id = GetNodeValueIndirect(nodeTrack, @"genreCode/text()");
                string name = GetNodeValueIndirect(nodeTrack, @"genreDesc/text()");
                dbLassoTrack.Genre = dbStrTable.Create(id);
                AddDict(dictGenre, id, name);
                dbLassoTrack.nTime = GetNodeValueIndirect(nodeTrack, @"time/text()", 0);
                dbLassoTrack.Language = dbStrTable.Create(GetNodeValueIndirect(nodeTrack, @"language/text()"));
                dbLassoTrack.nConfidence =
                    GetNodeValueIndirect(nodeTrack, @"confidence/text()", 0);
                // The pair was set by processAlbum or, in the dataset overload, is the {0, 0}
                // default for a track outside every loaded album.
                int[] numArray = dictTrack[trackID];
                dbLassoTrack.nMediaNum = numArray[0];
                dbLassoTrack.nTrackNum = numArray[1];
                dbLassoTrack.nPickFlag = GetNodeValueIndirect(nodeTrack, @"pick/text()", 0);
                dbLassoTrack.KeyTitle = dbStrTable.Create(GetNodeValueIndirect(nodeTrack, @"keyTitle/text()"));
                dbLassoTrack.Work = dbStrTable.Create(GetNodeValueIndirect(nodeTrack, @"work/text()"));
                dbLassoTrack.Part = dbStrTable.Create(GetNodeValueIndirect(nodeTrack, @"part/text()"));
                dbLassoTrack.Conductor = dbStrTable.Create(GetNodeValueIndirect(nodeTrack, @"ClassicalTrackData/Conductors/conductor[1]/ID/text()"));
                dbLassoTrack.PerfDate = dbStrTable.Create(GetNodeValueIndirect(nodeTrack, @"ClassicalTrackData/performanceDate/text()"));
                dbLassoTrack.CompDate = dbStrTable.Create(GetNodeValueIndirect(nodeTrack, @"ClassicalTrackData/compositionDate/text()"));

                dbLassoTrackTable.Add(dbLassoTrack);
            }
        }

        /// <summary>
        /// For each queued artist ID, reads its performer XML and builds a LassoArtist with five ID
        /// lists. It queues the genre, styles and tones but not similar artists, followers or
        /// influences, since it enumerates dictArtist and adding to it here would break that loop;
        /// those artists get records only if queued elsewhere.
        /// </summary>
        private static void processArtist(DictArtist dictArtist, ViewLassoInfo viewLassoInfo, 
            GALDENIXMetaDesc metaDesc,
            DictGenre dictGenre, DictDesc dictDesc, 
            WWNDB_StringTable dbStrTable, WWNDB_StringListTable dbStrListTable, 
            WWNDB_LassoList<LassoArtist> dbLassoArtistTable)
        {
            foreach (string artistID in dictArtist.Keys)
            {
                XmlDocument doc = ReadLassoXML(viewLassoInfo, 2, artistID);
                if (doc == null)
                    continue;

                XmlElement nodePerformer = doc.SelectSingleNode("//performer") as XmlElement;
                if (nodePerformer == null)
                    continue;

                // set up record.
                LassoArtist dbLassoArtist = new LassoArtist();
                dbLassoArtist.Id = dbStrTable.Create(artistID);
                dbLassoArtist.Name = dbStrTable.Create(GetNodeValueIndirect(nodePerformer, @"performerName/text()"));
                dbLassoArtist.NameYomi = dbStrTable.Create(GetNodeValueIndirect(nodePerformer, @"performerNameYOMI/text()"));
                dbLassoArtist.KeyName = dbStrTable.Create(GetNodeValueIndirect(nodePerformer, @"performerKeyName/text()"));
                string id = GetNodeValueIndirect(nodePerformer, @"genreCode/text()");
                string name = GetNodeValueIndirect(nodePerformer, @"genreDesc/text()");
                dbLassoArtist.Genre = dbStrTable.Create(id);
                AddDict(dictGenre, id, name);
                List<STRING> lstArray;
                // Style
                lstArray = new List<STRING>();
                // One list is reused for all five ID groups, cleared before each group.
                lstArray.Clear();
                foreach (XmlNode node in nodePerformer.SelectNodes(@"styles/style"))
                {
                    id = GetNodeValueIndirect(node, "ID/text()");
                    name = GetNodeValueIndirect(node, "name/text()");
                    if (!string.IsNullOrEmpty(id))
                    {
                        lstArray.Add(dbStrTable.Create(id));
                        AddDict(dictDesc, id, new DescRec(name, metaDesc.FindMetaGenre(id)));
                    }
                }
                dbLassoArtist.Styles = dbStrListTable.Create(lstArray);
                // tone
                lstArray.Clear();
                foreach (XmlNode node in nodePerformer.SelectNodes(@"tones/tone"))
                {
                    id = GetNodeValueIndirect(node, "ID/text()");
                    name = GetNodeValueIndirect(node, "name/text()");
                    if (!string.IsNullOrEmpty(id))
                    {
                        lstArray.Add(dbStrTable.Create(id));
                        AddDict(dictDesc, id, new DescRec(name, metaDesc.FindMetaTone(id)));
                    }
                }
                dbLassoArtist.Tones = dbStrListTable.Create(lstArray);
                // similerArtist
                lstArray.Clear();
                foreach (XmlNode node in nodePerformer.SelectNodes(@"similarArtists/shortPerformer"))
                {
                    id = GetNodeValueIndirect(node, "ID/text()");
                    if (!string.IsNullOrEmpty(id))
                    {
                        lstArray.Add(dbStrTable.Create(id));
                    }
                }
                dbLassoArtist.SimilarArtists = dbStrListTable.Create(lstArray);
                // followers
                lstArray.Clear();
                foreach (XmlNode node in nodePerformer.SelectNodes(@"followers/follower"))
                {
                    id = GetNodeValueIndirect(node, "ID/text()");
                    if (!string.IsNullOrEmpty(id))
                    {
                        lstArray.Add(dbStrTable.Create(id));
                    }
                }
                dbLassoArtist.Followers = dbStrListTable.Create(lstArray);
                // influences
                lstArray.Clear();
                foreach (XmlNode node in nodePerformer.SelectNodes(@"influences/influence"))
                {
                    id = GetNodeValueIndirect(node, "ID/text()");
                    if (!string.IsNullOrEmpty(id))
                    {
                        lstArray.Add(dbStrTable.Create(id));
                    }
                }
                dbLassoArtist.Influences = dbStrListTable.Create(lstArray);

                // add
                dbLassoArtistTable.Add(dbLassoArtist);
            }
        }

        /// <summary>
        /// Runs after every pass that queues genres and emits one record per code with the first
        /// name seen. It takes a plain Dictionary, so any DictGenre can be passed.
        /// </summary>
        private static void processGenre(Dictionary<string, string> dictGenre, WWNDB_StringTable dbStrTable,
            WWNDB_LassoList<LassoGenre> dbLassoGenreTable)
        {
            foreach (string genreID in dictGenre.Keys)
            {
                LassoGenre dbLassoGenre = new LassoGenre();
                dbLassoGenre.Id = dbStrTable.Create(genreID);
                dbLassoGenre.Name = dbStrTable.Create(dictGenre[genreID]);
                dbLassoGenreTable.Add(dbLassoGenre);
            }
        }

        /// <summary>
        /// Emits one record per queued style or tone ID. MetaId and MetaName are set only when the
        /// stored lookup result differs from GALDENIXMetaDesc.NotFound; otherwise they keep the
        /// LassoDesc defaults.
        /// </summary>
        private static void processDesc(DictDesc dictDesc,
            WWNDB_StringTable dbStrTable, WWNDB_LassoList<LassoDesc> dbLassoDescTable)
        {
            foreach (string descID in dictDesc.Keys)
            {
                LassoDesc dbDesc = new LassoDesc();
                dbDesc.Id = dbStrTable.Create(descID);
                DescRec rec = dictDesc[descID];
                dbDesc.Name = dbStrTable.Create(rec.descName);
                if (rec.metaDesc != GALDENIXMetaDesc.NotFound)
                {
                    dbDesc.MetaId = dbStrTable.Create(rec.metaDesc.ID);
                    dbDesc.MetaName = dbStrTable.Create(rec.metaDesc.Name);
                }
                dbLassoDescTable.Add(dbDesc);
            }
        }

        /// <summary>
        /// A missing node or a node with a null Value, such as an element, returns the default; a
        /// text node returns its text.
        /// </summary>
        private static string GetNodeValue(XmlNode node, string strDefault)
        {
            if (node == null || node.Value == null)
            {
                return strDefault;
            }
            else
            {
                return node.Value;
            }
        }

        /// <summary>
        /// Parses with int.TryParse, so "12" and " 12 " give 12, while "", "12a" or an out-of-range
        /// number give the default.
        /// </summary>
        private static int GetNodeValue(XmlNode node, int nDefault)
        {
            int iNum;
            if (node == null || string.IsNullOrEmpty(node.Value) ||
                !int.TryParse(node.Value, out iNum))
            {
                iNum = nDefault;
            }
            return iNum;
        }
        
        /// <summary>
        /// Same rules as the int overload, with the 64-bit range.
        /// </summary>
        private static Int64 GetNodeValue(XmlNode node, Int64 nDefault)
        {
            Int64 iNum;
            if (node == null || string.IsNullOrEmpty(node.Value) ||
                !Int64.TryParse(node.Value, out iNum))
            {
                iNum = nDefault;
            }
            return iNum;
        }

        /// <summary>
        /// The XPath is evaluated relative to ndBase. With a text() step it selects the element's
        /// first text node, so a missing element or an element with no text gives the default.
        /// </summary>
        private static string GetNodeValueIndirect(XmlNode ndBase, string sXPath, string strDefault)
        {
            return GetNodeValue(ndBase.SelectSingleNode(sXPath), strDefault);
        }

        /// <summary>
        /// Uses an empty string as the default, which is why records store "" for absent XML
        /// fields.
        /// </summary>
        private static string GetNodeValueIndirect(XmlNode ndBase, string sXPath)
        {
            return GetNodeValue(ndBase.SelectSingleNode(sXPath), string.Empty);
        }

        /// <summary>
        /// Used for counts and flags; for example an absent numDiscs element yields the given
        /// default, usually 0.
        /// </summary>
        private static int GetNodeValueIndirect(XmlNode ndBase, string sPath, int nDefault)
        {
            return GetNodeValue(ndBase.SelectSingleNode(sPath), nDefault);
        }
    }
}
