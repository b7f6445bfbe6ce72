/*
 * Exports a synced device database into the device's system folder as the player's database. Both
 * Run overloads create the folder if needed and copy four tables into a plain DataSet. They then
 * report phases 1 to 3 of 3 through the callback and stop when it returns false. The overload
 * taking T_INFO also writes album art and hands the set to GALDENIXDataBuilder. The other overload
 * stores the program version and saves the set as XML. DeleteDapDB removes both output files.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using Zalnodor.Music.Database.DAP.GALDENIX;
using Zalnodor.Music.Types;

namespace Zalnodor.Music.Database.DAP
{
    using File = System.IO.File;

    /// <summary>
    /// 同期後のデバイスDBから、プレーヤーが読むDB(DAP DB)を管理フォルダに書き出します。
    /// 09GALDENIX機は GALDENIXDataBuilder の形式(zalnodor.dap3)とアルバムアート、
    /// その他の機種は曲とプレイリストの表(zalnodor.xml)です。
    /// </summary>
    public class DAPTransferor
    {
        /// <summary>
        /// Progress is reported as this many steps. Phase 3 is reported after the file is written,
        /// and its return value is ignored.
        /// </summary>
        private const int C_PHASE_COUNT = 3;

        /// <summary>
        /// Tables copied into the export. T_PLAYLIST must be among them for the name lookup in
        /// createDataSet.
        /// </summary>
        private static readonly string[] _dapTables = new string[] { "T_SONG_MASTER", "T_SONGATT", "T_PLAYLIST", "T_PLAYLIST_SONG" };

        /// <summary>
        /// プレーヤー用DBを削除します。同期用のデバイスDBは残します。
        /// </summary>
        public void DeleteDapDB(ITargetDevice dev)
        {
            string folder = ManagedPathContext.Create().GetRealPath2(dev.SystemFolder);
            // When the folder resolves to an empty string, nothing is deleted.
            if (folder == "")
            {
                return;
            }
            foreach (string name in new string[] { TargetDeviceSettingDefines.GALDENIXDatabaseFileName, TargetDeviceSettingDefines.DapDatabaseFileName })
            {
                string path = Path.Combine(folder, name);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }

        /// <summary>
        /// 09GALDENIX機のDBとアルバムアートを書き出します。tblInfoはライブラリのT_INFOです。
        /// </summary>
        public void Run(IUSBDatabase2 db, ITargetDevice dev, ProgressDelegate cb, DataTable tblInfo)
        {
            string folder = prepareFolder(dev);
            DataSet ds = createDataSet(db);
            if (!cb(1, C_PHASE_COUNT))
            {
                return;
            }
            writeAlbumArt(db, ds.Tables["T_SONG_MASTER"], folder);
            // Cancelling here leaves album art already written but no database file.
            if (!cb(2, C_PHASE_COUNT))
            {
                return;
            }
            GALDENIXDataBuilder.Write(Path.Combine(folder, TargetDeviceSettingDefines.GALDENIXDatabaseFileName), ds, tblInfo);
            cb(3, C_PHASE_COUNT);
        }

        /// <summary>
        /// 曲とプレイリストの表を、書き出したプログラムのバージョンと共に書き出します。
        /// </summary>
        public void Run(IUSBDatabase2 db, ITargetDevice dev, ProgressDelegate cb, Version appVersion)
        {
            string folder = prepareFolder(dev);
            DataSet ds = createDataSet(db);
            if (!cb(1, C_PHASE_COUNT))
            {
                return;
            }
            // The version is stored as a DataSet extended property, which WriteXml keeps in the
            // written schema.
            ds.ExtendedProperties["AppVersion"] = appVersion.ToString();
            if (!cb(2, C_PHASE_COUNT))
            {
                return;
            }
            ds.WriteXml(Path.Combine(folder, TargetDeviceSettingDefines.DapDatabaseFileName), XmlWriteMode.WriteSchema);
            cb(3, C_PHASE_COUNT);
        }

        private static string prepareFolder(ITargetDevice dev)
        {
            string folder = ManagedPathContext.Create().GetRealPath2(dev.SystemFolder);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return folder;
        }

        /// <summary>
        /// デバイスDBの表を、式の列を持たない表に写します。
        /// プレイリストの曲にはプレイリスト名(PLAYLIST_NAME)を付けます。
        /// </summary>
        private static DataSet createDataSet(IUSBDatabase2 db)
        {
            DataSet ds = new DataSet("ZalnodorDAP");
            foreach (string name in _dapTables)
            {
                DataTable src = _MasterDatabaseAccessor2.GetTable((IMasterDatabase2)db, name);
                // Only column names and types are copied, so the export has no expression columns
                // or constraints.
                DataTable dst = new DataTable(name);
                foreach (DataColumn col in src.Columns)
                {
                    dst.Columns.Add(col.ColumnName, col.DataType);
                }
                foreach (DataRow row in src.Rows)
                {
                    // Deleted rows are skipped because their current values cannot be read, so
                    // pending deletions do not reach the player.
                    if (row.RowState != DataRowState.Deleted)
                    {
                        dst.Rows.Add(row.ItemArray);
                    }
                }
                ds.Tables.Add(dst);
            }

            DataTable playlistSong = ds.Tables["T_PLAYLIST_SONG"];
            // The column is added only when the source lacks it, so an existing PLAYLIST_NAME is
            // kept.
            if (!playlistSong.Columns.Contains("PLAYLIST_NAME"))
            {
                Dictionary<string, string> names = new Dictionary<string, string>();
                foreach (DataRow row in ds.Tables["T_PLAYLIST"].Rows)
                {
                    // With duplicate PLAYLIST_ID values, the last row's name wins.
                    names[(string)row["PLAYLIST_ID"]] = (string)row["PLAYLIST_NAME"];
                }
                playlistSong.Columns.Add("PLAYLIST_NAME", typeof(string));
                foreach (DataRow row in playlistSong.Rows)
                {
                    string name;
                    // A song whose PLAYLIST_ID has no T_PLAYLIST row gets an empty name.
                    row["PLAYLIST_NAME"] = names.TryGetValue((string)row["PLAYLIST_ID"], out name) ? name : string.Empty;
                }
            }
            return ds;
        }

        /// <summary>
        /// 曲が指すアルバムアートを /zalnodor.dap/art_XX/(PICT_ID).jpg に書き出します。
        /// </summary>
        private static void writeAlbumArt(IUSBDatabase2 db, DataTable songs, string folder)
        {
            DataView pict = new DataView(_MasterDatabaseAccessor2.GetTable((IMasterDatabase2)db, "T_PICT"));
            // Find searches the view's sort key, so it needs this sort.
            pict.Sort = "PICT_ID";
            foreach (DataRow song in songs.Rows)
            {
                string pictID = song["PICT_ID"] as string;
                if (string.IsNullOrEmpty(pictID))
                {
                    continue;
                }
                int idx = pict.Find(pictID);
                if (idx < 0)
                {
                    continue;
                }
                // The first two characters pick the subfolder, so ID "AB123" goes to
                // art_AB/AB123.jpg.
                string dir = Path.Combine(folder, "art_" + pictID.Substring(0, 2));
                string path = Path.Combine(dir, pictID + ".jpg");
                // An existing file is not rewritten, so art shared by several songs is written
                // once and files from earlier runs are kept.
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(dir);
                    byte[] bytes = (byte[])pict[idx]["PICT_DATA"];
                    // Anything not labelled image/jpeg, including a missing content type, is
                    // decoded and re-encoded as JPEG before writing.
                    if ((pict[idx]["CONTENT_TYPE"] as string) != "image/jpeg")
                    {
                        using (MemoryStream ms = new MemoryStream(bytes))
                        using (Image image = Image.FromStream(ms))
                        {
                            bytes = PictureContents.FromImage(image, ImageFormat.Jpeg).Bytes;
                        }
                    }
                    File.WriteAllBytes(path, bytes);
                }
            }
        }
    }
}
