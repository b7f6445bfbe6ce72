/*
 * Applies fingerprint-lookup results to the music database and runs the flush update, which writes
 * album data for looked-up CD TOCs to the selected device. updateLookupData suspends the
 * background analyzer and applies a snapshot of its pending table updates inside one transaction
 * on a background task. When that task completes, it refreshes the views and resumes the analyzer.
 * The flush update chains a TOC lookup dialog, an album selection grid, a worker thread that
 * fetches album data and covers, and a final file write, rechecking the drive after each modal
 * wait. The shared state is _dbMaster and backgroundFP, and the XML helpers return a default
 * string whenever a node or its value is missing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;
using System.Threading;
using System.Web;
using System.Xml;
using System.Xml.XPath;

using AMG.Lasso;
using AMG.Lasso.Types;



using Zalnodor.Utility;
using Zalnodor.Music.COM;
using Zalnodor.Music.Database;
using Zalnodor.Music.Database.DAP;
using Zalnodor.Music.Database.DAP.GALDENIX;
using Zalnodor.Music.File;
using Zalnodor.Music.Player;
using Zalnodor.Music.Types;
using Zalnodor.Win32;
using Zalnodor.Win32.VolumeInformation;

namespace Zalnodor
{
    using System.Security.Permissions;

    public partial class MainFrameForm : Form, IMessageFilter
    {
        #region Lookup

        /// <summary>
        /// Works in two passes over the update list. The first pass stores each song attribute row
        /// and info row, groups song keys under the track tag in StrValues[0], gathers album ids
        /// from StrValues[3], and caches the attribute-1004 XML. The second pass reads each
        /// gathered album's XML and overwrites the matching songs' fields as the replace settings
        /// allow.
        /// </summary>
        private void updateLookupData(IList<Lasso.BackgroundFingerPrintAnalyzer.TableUpdateData> list)
        {
            // The analyzer stays suspended while the task runs. Only the Completed branch of comp
            // resumes it, so an aborted task leaves it suspended.
            backgroundFP.Suspend();

            List<String> songIDs = new List<string>();
            List<String> artists = new List<string>();
            List<String> albums = new List<string>();

            // リストを取り出す時点でロックする。
            // 解析側でStopのWaitをしているが、念のため。
            // マルチスレッドで動いていて、リストが変更された場合に列挙エラーが起こり、
            // ここに飛んでくださるので。
            list = new List<Lasso.BackgroundFingerPrintAnalyzer.TableUpdateData>(list);

            // Runs on the background task, not the UI thread. It captures the copied list, so
            // later changes to the analyzer's own list do not affect the enumeration below.
            TaskMethodHandler method = delegate(int requestID, object userParams)
            {

                MasterDBObject3 db3 = _dbMaster as MasterDBObject3;

                // Uses BeginTrans2 only when the database is a MasterDBObject3 and the batch holds
                // at least C_DELETE_PROGRESS_ITEM_MIN_COUNT items. Otherwise it uses the plain
                // BeginTrans.
                FunctionDelegate<IDbTransaction> getTransaction = () =>
                    (db3 != null) && (list.Count >= C_DELETE_PROGRESS_ITEM_MIN_COUNT)? db3.BeginTrans2() : _dbMaster.BeginTrans();
                // Every write below shares this one transaction. An exception thrown before Commit
                // leaves the using block without committing, and the task then reports Abort,
                // which comp logs.
                using (IDbTransaction trans = getTransaction())
                {

                    // Distinct album ids in order of first appearance. Only these albums get song
                    // fields rewritten in the second pass.
                    List<string> mediaIDs = new List<string>();
                    // Album XML keyed by item.Key, filled from InfoTable rows with sub id 1. On a
                    // miss it is filled later from the stored info table.
                    Dictionary<string, XmlDocument> lassoAlbums = new Dictionary<string, XmlDocument>();
                    // Performer XML keyed by item.Key, filled from InfoTable rows with sub id 2.
                    // Composer ids are also resolved through this cache.
                    Dictionary<string, XmlDocument> lassoTracks = new Dictionary<string, XmlDocument>();

                    // アルバムID毎に、何曲検索したか
                    Dictionary<string, List<string>> trackID = new Dictionary<string, List<string>>();

                    // trackID maps a track tag to every song key that carries it. The second pass
                    // matches these tags against the trackID nodes in the album XML, so several
                    // songs with one tag are updated together.
                    foreach (Lasso.BackgroundFingerPrintAnalyzer.TableUpdateData item in list)
                    {
                        switch (item.TableType)
                        {
                            case Lasso.BackgroundFingerPrintAnalyzer.TableUpdateData.TableTypeEnum.SongAttTable:
                                // The attribute row is written before FindSongByID is called, so
                                // the lookup runs after this item's write within the transaction.
                                _dbMaster.SetSongAtt(item.Key, item.AttID, item.SubID, item.IntValues, item.StrValues);

                                if (!songIDs.Contains(item.Key))
                                {
                                    songIDs.Add(item.Key);
                                }

                                // Artist and album names are recorded once each, and empty names
                                // are skipped.
                                ISongInfo info = _dbMaster.FindSongByID(0, item.Key);
                                if (info != null)
                                {
                                    if (info.ARTIST_NAME != String.Empty && !artists.Contains(info.ARTIST_NAME))
                                    {
                                        artists.Add(info.ARTIST_NAME);
                                    }
                                    if (info.ALBUM_NAME != String.Empty && !albums.Contains(info.ALBUM_NAME))
                                    {
                                        albums.Add(info.ALBUM_NAME);
                                    }
                                }

                                // Assumes IntValues has at least two entries and StrValues at
                                // least four, because indexes 0, 1, 0 and 3 are read without
                                // checks.
                                if (item.IntValues[0] == 2)
                                {
                                    String atag = item.StrValues[0];
                                    List<String> listTrackKeys = null;

                                    if (trackID.ContainsKey(atag))
                                    {
                                        listTrackKeys = trackID[atag];
                                    }
                                    else
                                    {
                                        listTrackKeys = new List<string>();
                                        trackID.Add(atag, listTrackKeys);
                                    }

                                    // A key that appears twice in the batch is added twice under
                                    // the same tag, and UpdateSongs then receives it twice.
                                    listTrackKeys.Add(item.Key);
                                }

                                // アルバムID情報は取得できているが、そのアルバム情報は全曲ISRC正解でないと取れていない状態
                                // アルバムIDのリストを作る。
                                if (item.IntValues[1] == 2)
                                {
                                    // StrValues[3] carries the album id. It is kept only once, no
                                    // matter how many songs report it.
                                    string ntag = item.StrValues[3];
                                    if (!mediaIDs.Contains(ntag))
                                    {
                                        mediaIDs.Add(ntag);
                                    }
                                }

                                break;

                            case Lasso.BackgroundFingerPrintAnalyzer.TableUpdateData.TableTypeEnum.InfoTable:
                                // Every InfoTable item is stored. Only attribute 1004 items are
                                // also parsed as XML below.
                                _dbMaster.SetInfoTableValue(item.AttID, item.SubID, item.Key, item.IntValues, item.StrValues);

                                // SubID 1 selects the album cache and SubID 2 the performer cache.
                                // Any other sub id leaves dict null, so the XML is not kept.
                                if (item.AttID == 1004)
                                {
                                    Dictionary<string, XmlDocument> dict = null;
                                    switch (item.SubID)
                                    {
                                        case 1:
                                            dict = lassoAlbums;
                                            break;

                                        case 2:
                                            dict = lassoTracks;
                                            break;
                                    }

                                    /// XMLを取っておいて、あとで必要となったときに使う。
                                    if (dict != null && !dict.ContainsKey(item.Key))
                                    {
                                        // LoadXml throws on malformed text, and that aborts the
                                        // whole task before Commit. The first XML seen for a key
                                        // wins, and later duplicates are ignored.
                                        XmlDocument xml = new XmlDocument();
                                        xml.LoadXml(item.StrValues[0]);
                                        dict.Add(item.Key, xml);
                                    }
                                }

                                break;
                        }
                    }

                    // Created once per task, so every song in this batch uses the same replace
                    // flags.
                    Lasso.LassoPropertyReplaceSettingsChecker replaceSettingsChecker = new Lasso.LassoPropertyReplaceSettingsChecker();

                    // アルバム情報が取れたもの、かつ、TOCファイル登録数と
                    // 取れた数が一致するものはアルバム情報を更新する。
                    foreach (String albumid in mediaIDs)
                    {
                        XmlDocument xml = null;
                        // A cache hit avoids a DataTable.Select. A miss queries the stored info
                        // table and caches the parsed result for any later use.
                        if (lassoAlbums.ContainsKey(albumid))
                        {
                            xml = lassoAlbums[albumid];
                        }
                        else
                        {
                            // For an albumid of X1, the filter reads ATT_ID=1004 and ATT_SUB_ID=1
                            // and KEY='X1'.
                            string filter = string.Format("{0}={1} and {2}={3} and {4}='{5}'",
                                "ATT_ID", 1004,
                                "ATT_SUB_ID", 1/*album*/,
                                "KEY", albumid);
                            // Only the first matching row is used. With no match, xml stays null
                            // and this album's songs are left unchanged.
                            DataRow[] resultInfo = _dbMaster.GetInfoTable().Select(filter);
                            if (0 < resultInfo.Length)
                            {
                                // The direct cast needs STR_VALUE1 to hold a string. A DBNull
                                // value throws and aborts the task.
                                string strVal = (string)resultInfo[0]["STR_VALUE1"];

                                xml = new XmlDocument();
                                xml.LoadXml(strVal);
                                lassoAlbums.Add(albumid, xml);
                            }
                        }
                        if (xml != null)
                        {
                            // Album Data
                            string albumName = string.Empty;
                            string year = string.Empty;
                            string publisher = string.Empty;
                            // The paths below are relative to nodeAlbum, the first child of the
                            // document element, not to the document itself.
                            XmlNode nodeAlbum = xml.DocumentElement.FirstChild;  // topnode は、んが入ってるので子ノードを取っている。
                            albumName = Lasso.XMLUtil.GetNodeValueIndirect(nodeAlbum, "title");

                            // Picks the date of the first release whose releaseMedia is non-empty
                            // and not DVD or VHS. The line breaks and spaces inside the predicate
                            // are whitespace, which XPath ignores.
                            string trackYear = Lasso.XMLUtil.GetNodeValueIndirect(nodeAlbum,
                                "releases/release[\r\n" +
                                "                                releaseMedia != '' and\r\n" +
                                "                                releaseMedia != 'DVD' and\r\n" +
                                "                                releaseMedia != 'VHS']/date");
                            // Only the first space-separated token is kept, and only if it parses
                            // as an integer. For example, "1987 ..." gives "1987", while
                            // "1987-05-01" fails TryParse and leaves year empty.
                            if (!string.IsNullOrEmpty(trackYear))
                            {
                                string[] trackYearToks = trackYear.Split(' ');
                                if (0 < trackYearToks.Length)
                                {
                                    int iYear;
                                    // Printing the parsed value also normalises the text, so
                                    // "01987" becomes "1987".
                                    if (int.TryParse(trackYearToks[0], out iYear))
                                    {
                                        year = iYear.ToString();
                                    }
                                }
                            }

                            // Uses the same release filter as the year, so the publisher comes
                            // from the first release that isn't DVD or VHS.
                            publisher = Lasso.XMLUtil.GetNodeValueIndirect(nodeAlbum,
                                "releases/release[\r\n" +
                                "                                releaseMedia != '' and\r\n" +
                                "                                releaseMedia != 'DVD' and\r\n" +
                                "                                releaseMedia != 'VHS']/releaseLabel");

                            // Every disc is walked. The track index restarts for each disc, so
                            // track numbers are per disc.
                            foreach (XmlNode nodeDisc in nodeAlbum.SelectNodes("discs/disc"))
                            {
                                XmlNodeList listTracks = nodeDisc.SelectNodes("tracks/track");
                                for (int i = 0; i < listTracks.Count; i++)
                                {
                                    XmlNode nodeTrack = listTracks[i];
                                    string TrackId = Lasso.XMLUtil.GetNodeValueIndirect(nodeTrack, "trackID");
                                    if (trackID.ContainsKey(TrackId))   // AMG Tocは、一致しないときは全トラック入っているのでKeyから検索する。
                                    {
                                        // One-based position in this disc's track list, so the
                                        // third track node gives 3. Because i starts at 0, track
                                        // is at least 1, and the track != 0 test below always
                                        // passes.
                                        int track = i + 1;
                                        string trackName = Lasso.XMLUtil.GetNodeValueIndirect(nodeTrack, "title");
                                        // Slot 0 holds the performer id and slot 1 the composer
                                        // id. The names are resolved into the same slots of
                                        // performerComposerNames.
                                        string[] performerComposerIds = new string[]
                                        {
                                            Lasso.XMLUtil.GetNodeValueIndirect(nodeTrack, "performers/shortPerformer/ID"),
                                            Lasso.XMLUtil.GetNodeValueIndirect(nodeTrack, "composers/shortComposer/ID"),
                                        };
                                        string[] performerComposerNames = new string[performerComposerIds.Length];
                                        string genre = Lasso.XMLUtil.GetNodeValueIndirect(nodeTrack, "genreDesc");
                                        for (int j = 0; j < performerComposerIds.Length; j++)
                                        {
                                            string performerId = performerComposerIds[j];
                                            XmlDocument xmlPerformer = null;
                                            // Checks the performer cache first and falls back to
                                            // an info table row with sub id 2, caching it when
                                            // found.
                                            if (lassoTracks.ContainsKey(performerId))
                                            {
                                                xmlPerformer = lassoTracks[performerId];
                                            }
                                            else
                                            {
                                                // For a performerId of P7, the filter reads
                                                // ATT_ID=1004 and ATT_SUB_ID=2 and KEY='P7'.
                                                string filterPerformer = string.Format("{0}={1} and {2}={3} and {4}='{5}'",
                                                    "ATT_ID", 1004,
                                                    "ATT_SUB_ID", 2/*artist*/,
                                                    "KEY", performerId);
                                                DataRow[] resultInfoPerformer = _dbMaster.GetInfoTable().Select(filterPerformer);
                                                if (0 < resultInfoPerformer.Length)
                                                {
                                                    string strValPerformer = (string)resultInfoPerformer[0]["STR_VALUE1"];

                                                    xmlPerformer = new XmlDocument();
                                                    xmlPerformer.LoadXml(strValPerformer);
                                                    lassoTracks.Add(performerId, xmlPerformer);
                                                }
                                            }
                                            if (xmlPerformer != null)
                                            {
                                                // The absolute path always reads
                                                // /dmrResponse/performer/performerName, so a
                                                // composer name is also taken from a performer
                                                // element.
                                                performerComposerNames[j] = Lasso.XMLUtil.GetNodeValueIndirect(xmlPerformer,
                                                    "/dmrResponse/performer/performerName"); /*PERFORMER_NAME*/
                                            }
                                            else
                                            {
                                                // An unresolved id gives an empty name, which later
                                                // keeps that field from being replaced.
                                                performerComposerNames[j] = string.Empty;
                                            }
                                        }

                                        // Each field set on updateInfo adds one bit, so
                                        // UpdateSongs only touches flagged fields. The bits are 16
                                        // song name, 17 track, 18 album, 19 artist, 20 genre, 21
                                        // year, 22 publisher and 24 composer. For example, song
                                        // name plus year gives 65536 + 2097152 = 2162688.
                                        UpdateSongsMask mask = ((UpdateSongsMask)0);
                                        SongInfo updateInfo = new SongInfo();
                                        // A field is replaced only when its setting is on and the
                                        // new value is non-empty. Otherwise the stored value is
                                        // kept.
                                        if (replaceSettingsChecker.IsReplaceSongName)
                                        {
                                            if (!string.IsNullOrEmpty(trackName))
                                            {
                                                updateInfo.SONG_NAME = trackName;
                                                mask |= (UpdateSongsMask)(((long)1) << 16);
                                            }
                                        }
                                        if (replaceSettingsChecker.IsReplaceArtistName)
                                        {
                                            if (!string.IsNullOrEmpty(performerComposerNames[0]))
                                            {
                                                updateInfo.ARTIST_NAME = performerComposerNames[0];
                                                mask |= (UpdateSongsMask)(((long)1) << 19);
                                            }
                                        }
                                        if (replaceSettingsChecker.IsReplaceAlbumName)
                                        {
                                            if (!string.IsNullOrEmpty(albumName))
                                            {
                                                updateInfo.ALBUM_NAME = albumName;
                                                mask |= (UpdateSongsMask)(((long)1) << 18);
                                            }
                                        }
                                        if (replaceSettingsChecker.IsReplaceGenreName)
                                        {
                                            if (!string.IsNullOrEmpty(genre))
                                            {
                                                updateInfo.GENRE_NAME = genre;
                                                mask |= (UpdateSongsMask)(((long)1) << 20);
                                            }
                                        }
                                        if (replaceSettingsChecker.IsReplaceAlbumTrack)
                                        {
                                            if (track != 0)
                                            {
                                                updateInfo.ALBUM_TRACK = track;
                                                mask |= (UpdateSongsMask)(((long)1) << 17);
                                            }
                                        }
                                        if (replaceSettingsChecker.IsReplaceYear)
                                        {
                                            if (!string.IsNullOrEmpty(year))
                                            {
                                                updateInfo.YEAR = year;
                                                mask |= (UpdateSongsMask)(((long)1) << 21);
                                            }
                                        }
                                        if (replaceSettingsChecker.IsReplacePublisher)
                                        {
                                            if (!string.IsNullOrEmpty(publisher))
                                            {
                                                updateInfo.PUBLISHER = publisher;
                                                mask |= (UpdateSongsMask)(((long)1) << 22);
                                            }
                                        }
                                        if (replaceSettingsChecker.IsReplaceComposerName)
                                        {
                                            if (!string.IsNullOrEmpty(performerComposerNames[1]))
                                            {
                                                updateInfo.COMPOSER_NAME = performerComposerNames[1];
                                                mask |= (UpdateSongsMask)(((long)1) << 24);
                                            }
                                        }
                                        // With no bits set, the call is skipped. Otherwise every
                                        // song key collected under this track tag receives the
                                        // same values.
                                        if (mask != ((UpdateSongsMask)0))
                                        {
                                            _dbMaster.UpdateSongs(0, trackID[TrackId], mask, updateInfo);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // One commit covers all attribute, info and song updates in the batch.
                    trans.Commit();
                }

                // Runs after the using block, so the transaction has been committed and disposed
                // before the filtered view is refreshed.
                db3.RefreshFilteredViewWithoutEvent();

                return;
            };

            // On Abort, the exception, if any, is logged and the handler returns without resuming
            // the analyzer. Any other state except Completed is ignored.
            TaskStateChangeEventHandler comp = delegate(ITaskStateChangeArgs args)
            {
                if (args.TaskState == TaskState.Abort)
                {
                    if (args.OccuredException != null)
                    {
                        ExceptionLog.Write(args.OccuredException, "Background Lookup Database Update");
                    }
                    return;
                }

                if (args.TaskState != TaskState.Completed)
                {
                    return;
                }

                SafeTick refreshView = new SafeTick();

                // Refreshes the player panel and the other views so the rewritten tags become
                // visible.
                this.UpdatePlayerPanelInfoByPropertySetting();
                this.RefreshViewWithoutTargetView();

                // If the analyzer was stopped while the update ran, the button's enabled state is
                // refreshed here.
                if (backgroundFP.IsStopped)
                {
                    this.UpdateLassoBackAnalysisButtonEnebled();
                }

                // Pairs with the Suspend call at the top of updateLookupData.
                backgroundFP.Resume();
            };

            // A new manager is created per call. The completion handler is attached before
            // AddRequest, so this request's state changes reach it.
            IBackgroundTaskManager bgtm = new DelegateBackgroundTaskManagerImpl(1);
            bgtm.TaskStateChangeEvent += comp;
            bgtm.AddRequest(method, null);
        }

        /// <summary>
        /// A suspended analyzer shows the start tooltip and stops the button animation, and a
        /// resumed one does the reverse.
        /// </summary>
        private void backgroundFP_NotifyLookupSuspendedResumedEvent(Boolean suspended)
        {
            if (suspended)
            {
                this.SetLassoBackgroundStartStopButtonImage(false);
            }
            else
            {
                this.SetLassoBackgroundStartStopButtonImage(true);
            }

            return;
        }

        /// <summary>
        /// Shows a message only for the three error results. Every result, success included, then
        /// stops the analysis.
        /// </summary>
        private void backgroundFP_NotifyCompletedEvent(Lasso.BackgroundFingerPrintAnalyzer.AnalysisResut result)
        {
            switch (result)
            {
                case Lasso.BackgroundFingerPrintAnalyzer.AnalysisResut.UnavailableAmgServer:
                    MessageBox.Show(Properties.Resources.String_Message_NotAvailableAmgServer, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;

                case Lasso.BackgroundFingerPrintAnalyzer.AnalysisResut.UnavailableNetwork:
                    MessageBox.Show(Properties.Resources.String_Message_NotAvailableNetwork, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;

                case Lasso.BackgroundFingerPrintAnalyzer.AnalysisResut.OtherError:
                    MessageBox.Show(Properties.Resources.String_Message_ErrorHasOccurred, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }

            // Also restores the button state and resumes the other background analysis.
            this.StopLassoBackgroundAnalysis();
        }

        /// <summary>
        /// Returns false at three points. Note that songInfo can be non-null on a false result,
        /// while songFile stays null unless the result is true.
        /// </summary>
        private Boolean findSong(String songID, out ISongInfo songInfo, out ISongFile songFile)
        {
            songFile = null;

            // 曲情報の取得
            songInfo = _dbMaster.FindSongByID(0, songID);
            if (songInfo == null)
            {
                return false;
            }

            // 曲ファイルのパスの算出
            string songDir = songInfo.FILE_DIR.ToString();
            // The directory text and the file name are joined with no separator added. For
            // example, "music\\" plus "a.mp3" gives "music\\a.mp3", which is then resolved through
            // the managed path context.
            string songPath = songInfo.FILE_NAME;
            string resolvedSongPath = _managedPathContext.GetRealPath(new ManagedFilePath(songDir + songPath));

            // A path the context cannot resolve comes back null or empty, and the song then counts
            // as not found.
            if (string.IsNullOrEmpty(resolvedSongPath))
            {
                return false;
            }

            // 曲ファイル情報の取得
            IList<ISongFile> songFileList = SongFinder.find(resolvedSongPath);
            if (songFileList.Count < 1)
            {
                return false;
            }
            // When several files match, the first one is used.
            songFile = songFileList[0];

            return true;
        }

        /// <summary>
        /// The menu item toggles by swapping handlers. Removing the current handler before adding
        /// the other keeps one handler attached, and the text switches to "end fingerprint
        /// analysis".
        /// </summary>
        private void testMenu_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;

            tsmi.Click -= this.testMenu_Click;
            tsmi.Click += this.testMenu_Click2;
            tsmi.Text = "フィンガープリント解析の終了";

            // Starts the analyzer with the culture from the user's lookup language setting.
            backgroundFP.Start(this.GetLookupCulture());
        }

        /// <summary>
        /// The reverse of testMenu_Click. It restores the start handler and the "fingerprint
        /// analysis of all songs" text, then stops the analyzer.
        /// </summary>
        private void testMenu_Click2(object sender, EventArgs e)
        {
            ToolStripItem tsmi = (ToolStripItem)sender;

            tsmi.Click -= this.testMenu_Click2;
            tsmi.Click += this.testMenu_Click;
            tsmi.Text = "全曲フィンガープリント解析";

            backgroundFP.Stop();
        }
        #endregion

        #region FlushUpdate

        /// <summary>
        /// Any exception from the whole flush update, including dialogs, the worker thread setup
        /// and the file write, is logged and reported. The result is then false.
        /// </summary>
        private bool execFlushupdate(string[] tocs, string chDrive)
        {
            try
            {
                return _execFlushUpdateCore(tocs, chDrive);
            }catch (Exception ex)
            {
                ExceptionLog.Write(ex, "FlushUpdate");
                MessageBox.Show(this,
                    Properties.Resources.String_Message_ErrorHasOccurred,
                    ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return false;
		}

        /// <summary>
        /// Despite its name, it returns the entries of dict whose keys appear in list, in list
        /// order and without duplicates. For example, dict {A,B,C} with list [C,X,C,A] gives {C,A}.
        /// </summary>
        private static Dictionary<string, T> excludeOther<T>(IDictionary<string, T> dict, IList<string> list)
        {
            Dictionary<string, T> result = new Dictionary<string, T>();

            foreach (string x in list)
            {
                if (dict.ContainsKey(x))
                {
                    if (!result.ContainsKey(x))
                    {
                        result.Add(x, dict[x]);
                    }
                }
            }
            return result;
        }
		/// <summary>
		/// Returns true only after the response file has been written. Every cancel, error, empty
		/// selection or device change before that returns false.
		/// </summary>
		private bool _execFlushUpdateCore(string[] tocs, string chDrive)
        {
            #region not selected cancel
            // Points at the drive root, so a chDrive of "E:" becomes "E:\\".
            DirectoryInfo info = new DirectoryInfo(chDrive + Path.DirectorySeparatorChar);
            // Called before and after each modal step, because the selected device can change
            // while a dialog waits. A device without the DAP flag shows a notice and ends the
            // flush update.
            FunctionDelegate<bool> ensureSelected = delegate()
            {
                // 更新するデバイスが選択されていない？
                if (info.VolumeSupport(VolumeInformationData.GetDriveFlag.ZALNODORDAP) == false)
                {
                    MessageBox.Show(this,
                        Properties.Resources.String_Message_SelectedDeviceMustBeDap,
                        this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);

                    return false;
                }

                return true;
            };

            if (!ensureSelected())
            {
                return false;
            }
            #endregion

            // Keyed by TOC string. Entries for albums that fail the later lookup are removed
            // before writing.
            Dictionary<string, Zalnodor.Music.Database.DAP.GALDENIX.GALDENIXDataBuilder.CDTocEntry> tocs2write =
                new Dictionary<string, GALDENIXDataBuilder.CDTocEntry>();

            // One album id per selected row. An album selected through two TOCs appears twice, so
            // it is fetched twice.
            List<string> lstTocAlbum = new List<string>();
            // Holds the grid track count per album. When an album has several rows, the last row's
            // count wins.
            Dictionary<string, int> dictAlbumTrackCount = new Dictionary<string, int>();

            // Groups the selected TOCs by album id. The first TOC in each group is the one that
            // receives the downloaded cover.
            Dictionary<string, LookupAlbumDisplayItem> lookupItems = new Dictionary<string, LookupAlbumDisplayItem>();

#region lasso
            // Cancel ends the flush update quietly, Abort shows a network or server error, and any
            // other result continues to the selection grid.
            TocGetterProgressGui tocApp = new TocGetterProgressGui(GetLookupCulture());
            switch (tocApp.Run(tocs))
            {
                case DialogResult.Cancel:
                    // キャンセルされた
                    return false;

                case DialogResult.Abort:
                    // Lasso呼び出し中に何かエラーが発生
                    if (tocApp.OccuredException is CommunicationException)
                    {
                        // A CommunicationException is reported as a network problem, and every
                        // other failure as a server problem.
                        MessageBox.Show(this,
                            Properties.Resources.String_Message_NotAvailableNetwork,
                            this.ProductName, MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                    else
                    {
                        MessageBox.Show(this,
                            Properties.Resources.String_Message_NotAvailableAmgServer,
                            this.ProductName, MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }

                    return false;

                default:
#endregion
                    // The TOC lookup can take long, so the device is checked again before the grid
                    // opens.
                    if (!ensureSelected())
                    {
                        return false;
                    }

                    #region 解析結果表示

                    using (FlashUpdate_AlbumSelectForm frmSelect = new FlashUpdate_AlbumSelectForm())
                    {
                        // Clicking an image-button cell flips the check value in column 0 of the
                        // current row. Clicking any other cell ends editing, so a checkbox change
                        // is committed to the table.
                        frmSelect.dataGridView.CellContentClick += delegate(object sender, DataGridViewCellEventArgs e)
                        {
                            if (frmSelect.dataGridView.CurrentCell.GetType() == typeof(Controls.IxdavoBasicImageButtonCell))
                            {
                                if ((Boolean)frmSelect.dataGridView.CurrentRow.Cells[0].Value)
                                {
                                    frmSelect.dataGridView.CurrentRow.Cells[0].Value = false;
                                }
                                else
                                {
                                    frmSelect.dataGridView.CurrentRow.Cells[0].Value = true;
                                }
                            }
                            else
                            {
                                frmSelect.dataGridView.EndEdit();
                            }
                        };

                        // Both web-search items append the UTF-8 URL-encoded album title to a
                        // prefix from the resources and open the result with the system default
                        // handler.
                        frmSelect.webSearchWikipediaToolStripMenuItem.Click += delegate(object sender, EventArgs e)
                        {
                            System.Diagnostics.Process.Start(Properties.Resources.String_Wikipedia +
                                HttpUtility.UrlEncode(frmSelect.lblAlbumTitle.Text,Encoding.UTF8));
                        };

                        frmSelect.webSearchAmazonToolStripMenuItem.Click += delegate(object sender, EventArgs e)
                        {
                            System.Diagnostics.Process.Start(Properties.Resources.String_Amazon +
                                HttpUtility.UrlEncode(frmSelect.lblAlbumTitle.Text, Encoding.UTF8));
                        };

                        // Adds one grid row per TOC whose lookup returned a document with an album
                        // node. TOCs with no XML or no root element are skipped.
                        foreach (string toc in tocs)
                        {
                            XmlDocument xml = tocApp.foundTocs[toc];
                            if ((xml == null) || (xml.DocumentElement == null))
                            {
                                continue;
                            }

                            Int32 songCount = TocGetterProgressGui.GetSongCountFromAMGTocString(toc);

                            XmlNodeList albums = xml.SelectNodes("/dmrResponse/album");
                            // Only the first album node fills the row. The total album count is
                            // shown, so a TOC with several candidates can be seen in the grid.
                            if (1 <= albums.Count)
                            {
                                XmlElement nodeAlbum = albums[0] as XmlElement;
                                if (nodeAlbum == null)
                                {
                                    continue;
                                }

                                // Any exception while reading this TOC drops its row and lets the
                                // loop go on.
                                try
                                {
                                    // These XPaths end in text() or an attribute because the local
                                    // helper returns a node's Value, which is null for an element.
                                    string albumID = GetNodeValueIndirect(nodeAlbum, "albumID/text()");
                                    string mediaNum = GetNodeValueIndirect(nodeAlbum, "discs/disc/mediaNumber/text()");
                                    string albumTitle = GetNodeValueIndirect(nodeAlbum, "title/text()");
                                    string trackStr = GetNodeValueIndirect(nodeAlbum, "discs/disc/tracks/@count");

                                    int tracks;
                                    // A missing or non-numeric track count, such as "", skips the
                                    // TOC.
                                    if (!int.TryParse(trackStr, out tracks))
                                    {
                                        continue;
                                    }

                                    string albumArtist = GetNodeValueIndirect(nodeAlbum, "artistName/text()");

                                    // Every found album starts checked, and the image column
                                    // starts empty. The values must follow the column order of
                                    // tblTocs.
                                    frmSelect.tblTocs.Rows.Add(
                                        true,
                                        toc,    // TocID
                                        albumID,    // AlbumID
										mediaNum,   // MediaNumber
										null,   // Image
										albumArtist,   // LookupAlbumArtist
                                        albumTitle, // LookupAlbumTitle
                                        tracks, // LookupSongNumbers
                                        albums.Count,   // LookupAlbumCount
                                        "...");
                                }
                                catch (System.Exception)
                                {
                                }

                            }
                        }

                        // Marks the added rows as unchanged before the grid is shown.
                        frmSelect.tblTocs.AcceptChanges();
                        // Shows how many TOCs produced a row out of how many were looked up, for
                        // example 3 found in 5.
                        frmSelect.lblMessage.Text = string.Format(Properties.Resources.String_Format_Found_0_in_1, frmSelect.tblTocs.Rows.Count, tocs.Length);

                        // Any result other than OK leaves the lists empty, so the flush update
                        // ends with false.
                        if (frmSelect.ShowDialog() == DialogResult.OK)
                        {
                            // Rechecks the device, since the grid may have stayed open for a long
                            // time.
                            if (!ensureSelected())   // 結果表示待ちしている間に解除された。
                            {
                                return false;
                            }

                            // Only rows still marked Enabled are collected.
                            foreach (DataRow row in frmSelect.tblTocs.Rows)
                            {
                                if ((bool)row["Enabled"])
                                {
                                    string toc = (string)row["TocID"];
                                    string albumId = (string)row["AlbumID"];
                                    string mediaNumStr = (string)row["MediaNum"];
                                    int mediaNumber;
                                    // A media number that isn't numeric, such as an empty string,
                                    // falls back to 1.
                                    if (!int.TryParse(mediaNumStr, out mediaNumber))
                                    {
                                        mediaNumber = 1;
                                    }
                                    // The as-cast gives null for a DBNull or a non-bitmap value,
                                    // so the entry can start with no jacket.
                                    Bitmap jacketImage = row["AlbumArt"] as Bitmap;
									// Dictionary.Add throws on a repeated TOC, and execFlushupdate
									// then logs it and shows the error message.
									tocs2write.Add(toc, new GALDENIXDataBuilder.CDTocEntry(toc, albumId, mediaNumber, jacketImage));

									lstTocAlbum.Add(albumId);
                                    // Overwritten on every row for this album, so the count from
                                    // the last selected row is used.
                                    dictAlbumTrackCount[albumId] = (int)row["trackCount"];

									// A later TOC of an album already seen joins that album's
									// list, and the first TOC stays at index 0.
									if (lookupItems.ContainsKey(albumId))
                                    {
                                        lookupItems[albumId].Tocs.Add(toc);
                                    }
                                    else
                                    {
                                        lookupItems.Add(albumId, new LookupAlbumDisplayItem(
                                            toc,
                                            (string)row["Title"],   // AlbumTitle
                                            albumId));  //AlbumID
                                    }
                                }
                            }
                        }
                    }
                    #endregion
#region lasso
                    break;
            }
#endregion
            // With no album selected, no fetch or write happens, and the method falls through to
            // return false.
            if (0 != lstTocAlbum.Count)
            {
                #region albumGet
                // The marquee style shows activity only. The remaining time is reported through
                // UpdateProgress.
                ProgressForm frmProgress = new ProgressForm();
                frmProgress.Text = Application.ProductName;

                frmProgress.filePathLabel.Text = Properties.Resources.String_Progress_CDInformation;

                frmProgress.fileImportProgressBar.Style = ProgressBarStyle.Marquee;
                frmProgress.fileImportProgressBar.Minimum = 0;
                frmProgress.fileImportProgressBar.Maximum = 100;
                frmProgress.fileImportProgressBar.Value = 0;

                // Assigned by the worker thread and read on the UI thread after the progress
                // dialog closes.
                IList<String> failAlbums = null;

                // Setting DialogResult closes the modal dialog. The worker only checks for Cancel
                // at the start of each album, so a fetch already running finishes first.
                frmProgress.cancelButton.Click += delegate
                {
                    frmProgress.DialogResult = DialogResult.Cancel;
                };
                // Starting the worker on Shown ensures the dialog exists before Invoke is called
                // on it.
                frmProgress.Shown += delegate
                {
                    new Thread(
                        delegate()
                        {
                            failAlbums = new List<String>();

                            DateTime dt = DateTime.Now;
                            for (int i = 0; i < lstTocAlbum.Count; i++)
                            {
                                int remainingTracks = 0;
                                // Adds the grid track counts from the current album to the end.
                                // For counts [10,12,8] at i=1, this gives 20.
                                for (int j = i; j < lstTocAlbum.Count; j++)
                                {
                                    remainingTracks += dictAlbumTrackCount[lstTocAlbum[j]];
                                }

                                TimeSpan ts = DateTime.Now.Subtract(dt);
                                // Uses integer arithmetic throughout, and remainingTracks/250 is 0
                                // below 250 tracks. So 20 remaining tracks gives a zero estimate,
                                // and the divisor (i*250)+1 is 1 on the first album.
                                ts = (remainingTracks == 0)
                                             ? TimeSpan.Zero
                                             : new TimeSpan(ts.Ticks/((i*250) + 1)*(remainingTracks/250));

                                // Invoke runs UpdateProgress on the UI thread, passing hours,
                                // minutes and seconds as two-digit strings.
                                frmProgress.Invoke(new UpDateProgress(frmProgress.UpdateProgress),
                                    new string[] { ts.Hours.ToString("00"), ts.Minutes.ToString("00"), ts.Seconds.ToString("00") });

                                if (frmProgress.DialogResult == DialogResult.Cancel)
                                {
                                    break;	// キャンセルされた
                                }

                                // アルバム情報取得
                                XmlDocument doc = AmgJacket.TransceiveAlbumInfo(GetLookupCulture(), lstTocAlbum[i], true);
                                // A null response or one with no root element marks the album as
                                // failed.
                                if ((doc != null) && (doc.DocumentElement != null))
                                {
                                    // ジャケット画像取得
                                    // TOCファイルにジャケット画像が無いので、Lassoでとって、ここで埋め込む。
                                    XmlNode nodeJacket = doc.SelectSingleNode("/dmrResponse/cover/URL");
                                    // With no cover URL, the album keeps whatever jacket the grid
                                    // supplied for its first TOC.
                                    if (nodeJacket != null)
                                    {
                                        string urlJacket = nodeJacket.InnerText;

                                        // The cover is fetched from the URL in the response and
                                        // re-encoded as PNG. It is attached only to the first TOC
                                        // of that album, replacing the jacket chosen in the grid.
                                        // A download error is logged and the cover is skipped.
                                        try
                                        {
                                            // Any failure from here to the save, whether the
                                            // request, the response or decoding the image, is
                                            // caught below.
                                            System.Net.WebRequest request = System.Net.WebRequest.Create(urlJacket);
                                            using (System.Net.WebResponse wr = request.GetResponse())
                                            using (Stream stream = wr.GetResponseStream())
                                            using (Bitmap image = new Bitmap(stream))
                                            using (MemoryStream s = new MemoryStream())
                                            {
                                                // The image is re-encoded as PNG into memory,
                                                // whatever its downloaded format.
                                                image.Save(s, ImageFormat.Png);

                                                // One timestamp instance serves as both the server
                                                // and the client update time.
                                                DateInformation timeinfo = new DateInformation();

                                                BinaryData data = new BinaryData();
                                                data.Value = s.ToArray();
                                                data.ServerUpdated = timeinfo;
                                                data.ClientUpdated = timeinfo;

                                                tocs2write[lookupItems[lstTocAlbum[i]].Tocs[0]].JacketImage = data;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            ExceptionLog.Write(ex, "FlushUpdate");
                                        }
                                    }

                                    // 取得したアルバムに、トラック数が対応していなかったら、取り込まない。
                                    string strTrackCount = GetNodeValueIndirect(doc.DocumentElement,
                                        string.Format("/dmrResponse/album[albumID='{0}']/discs/disc/tracks/@count",
                                        lstTocAlbum[i]));

                                    int trackCountFound;
                                    // The count taken from the grid for this album, compared with
                                    // the count in the fetched response.
                                    int trackCountActual = dictAlbumTrackCount[lstTocAlbum[i]];
                                    // The album fails when the response count is missing or
                                    // non-numeric, lower than the grid count, or when the grid
                                    // count is 0 or less. For example, a grid count of 12 fails
                                    // against a response of 10 and passes against 14.
                                    if (!int.TryParse(strTrackCount, out trackCountFound) || (trackCountFound < trackCountActual) || (trackCountActual <= 0))
                                    {
                                        failAlbums.Add(lstTocAlbum[i]);
                                    }
                                }
                                else
                                {
                                    // No usable response means the album is failed, so its TOCs
                                    // are left out of the file.
                                    failAlbums.Add(lstTocAlbum[i]);
                                }
                            }

                            // とってこれらなかったトックをリストから消す。
                            IDictionary<string, LookupAlbumDisplayItem> failItems = excludeOther(lookupItems, failAlbums);
                            // Removes every TOC of each failed album from the write set while
                            // still on the worker thread.
                            if (0 < failItems.Count)
                            {
                                foreach (var x in failItems.Keys)
                                {
                                    foreach (var y in lookupItems[x].Tocs)
                                    {
                                        if (tocs2write.ContainsKey(y))
                                        {
                                            tocs2write.Remove(y);
                                        }
                                    }
                                }
                            }

                            // Resets the time display to zero before closing with OK, so
                            // ShowDialog returns OK.
                            frmProgress.Invoke(
                                new UpDateProgress(frmProgress.UpdateProgress), new string[] { "00", "00", "00" });
                            frmProgress.DialogResult = DialogResult.OK;
                            frmProgress.Close();
                        }).Start();
                };
                #endregion

                // Only a run that closed with OK goes on to write. A cancelled run falls through
                // to return false.
                if (frmProgress.ShowDialog() == DialogResult.OK)
                {
                    if (!ensureSelected())
                    {
                        return false;
                    }

                    #region galdenixWrite

                    // Repeats the removal on the UI thread with the same failure list. The
                    // ContainsKey check makes the second pass harmless.
                    IDictionary<string, LookupAlbumDisplayItem> failLookupItems = excludeOther(lookupItems, failAlbums);
                    if (0 < failLookupItems.Count)
                    {
                        // とってこれらなかったトックをリストから消す。
                        foreach (string albumID in failLookupItems.Keys)
                        {
                            foreach (string toc in lookupItems[albumID].Tocs)
                            {
                                if (tocs2write.ContainsKey(toc))
                                {
                                    tocs2write.Remove(toc);
                                }
                            }
                        }
                    }

                    // Builds the path on the drive root. With a chDrive of "E:", it becomes
                    // E:\\zalnodor.dap\\dbupdateresponse.dap3.
                    string GALDENIXPath = Path.Combine(chDrive + Path.DirectorySeparatorChar, "zalnodor.dap", "dbupdateresponse.dap3");
                    // Writes the remaining TOC entries together with the current info table. This
                    // happens even if every album failed and the dictionary is empty.
                    GALDENIXDataBuilder.Write(GALDENIXPath, tocs2write, this._dbMaster.GetInfoTable());

                    #endregion

                    #region failAlbumList
                    // Lists the titles of failed albums after the file is written, so a true
                    // result can still include failures.
                    if (0 < failLookupItems.Count)
                    {
                        List<String> failAlbumTitles = new List<String>();

                        foreach (string albumID in failLookupItems.Keys)
                        {
                            failAlbumTitles.Add(failLookupItems[albumID].Title);
                        }

                        FlashUpdate_FailListForm frmList = new FlashUpdate_FailListForm(failAlbumTitles);
                        frmList.ShowDialog();
                    }
                    #endregion
                    // Reports success once the file is written, whatever the failure list holds.
                    return true;
                }

            }

#region lasso
            // Reached when nothing was selected or when the progress dialog closed without OK.
            return false;
        }
#endregion
        #endregion
#region getXmlNode
        /// <summary>
        /// Returns the node's Value, falling back to sDefault. An element's Value is null, so
        /// selecting "title" gives the default while "title/text()" gives the text.
        /// </summary>
        private static string GetNodeValue(XmlNode nd, string sDefault)
        {
            if (nd == null)
            {
                return sDefault;
            }
            if (nd.Value == null)
            {
                return sDefault;
            }
            return nd.Value;
        }

        private static string GetNodeValue(XmlNode nd)
        {
            return GetNodeValue(nd, string.Empty);
        }

        /// <summary>
        /// The XPath is evaluated relative to ndBase. A null base, or an XPath that matches
        /// nothing, gives sDefault.
        /// </summary>
        private static string GetNodeValueIndirect(XmlNode ndBase, string sXPath, string sDefault)
        {
            if (ndBase == null)
            {
                return sDefault;
            }
            return GetNodeValue(ndBase.SelectSingleNode(sXPath), sDefault);
        }

        private static string GetNodeValueIndirect(XmlNode ndBase, string sXPath)
        {
            return GetNodeValueIndirect(ndBase, sXPath, string.Empty);
        }

        /// <summary>
        /// Reads the first attribute-1004, sub-id-1 row of a song into two arrays of five. With no
        /// row, it returns false, and the arrays keep zeros and empty strings.
        /// </summary>
        private Boolean GetLassoSongAtt(String songID, out int[] intValues, out String[] strValues)
        {
            intValues = new int[5];
            strValues = new string[5];
            for (int i = 0; i < 5; i++)
            {
                strValues[i] = String.Empty;
            }

            // For a songID of S1, the filter reads SONG_ID='S1' and ATT_ID=1004 and ATT_SUB_ID=1.
            string filter = string.Format("{0}='{1}' and {2}={3} and {4}={5}",
                "SONG_ID", songID, "ATT_ID", 1004, "ATT_SUB_ID", 1);
            // The direct casts below require non-null values in these columns. A DBNull throws
            // InvalidCastException.
            DataRow[] resut = this._dbMaster.GetSongAttTable().Select(filter);
            if (0 < resut.Length)
            {
                DataRow row = resut[0];
                intValues[0] = (int)row["INT_VALUE1"];
                intValues[1] = (int)row["INT_VALUE2"];
                strValues[0] = (string)row["STR_VALUE1"];
                strValues[1] = (string)row["STR_VALUE2"];
                strValues[2] = (string)row["STR_VALUE3"];
                strValues[3] = (string)row["STR_VALUE4"];
                strValues[4] = (string)row["STR_VALUE5"];
                return true;
            }
            return false;
        }
#endregion
        #region ButtonLassoBackAnalysisEvent

        /// <summary>
        /// Acts as a start/stop toggle, with backgroundFP.IsStopped deciding which way it goes.
        /// </summary>
        private void ButtonLassoBackAnalysis_Click_EventHandler(object sender, EventArgs e)
        {
            if (backgroundFP.IsStopped)
            {
                // The other background analysis is suspended before Start.
                // StopLassoBackgroundAnalysis resumes it.
                this.BackgroundAnalyzeSuspend();

                // The button switches to its running look only when Start reports success.
                if (backgroundFP.Start(this.GetLookupCulture()))
                {
                    this.SetLassoBackgroundStartStopButtonImage(true);
                }
            }
            else
            {
                this.StopLassoBackgroundAnalysis();
            }
        }

        /// <summary>
        /// Besides stopping, this resets the button, refreshes its enabled state and resumes the
        /// other analysis that was suspended on start.
        /// </summary>
        private void StopLassoBackgroundAnalysis()
        {
            backgroundFP.Stop();

            this.SetLassoBackgroundStartStopButtonImage(false);
            this.UpdateLassoBackAnalysisButtonEnebled();

            this.BackgroundAnalyzeResume();
        }

        /// <summary>
        /// True means the analysis is running, so the tooltip offers stopping and the button
        /// animates. False offers starting and stops the animation.
        /// </summary>
        private void SetLassoBackgroundStartStopButtonImage(Boolean start)
        {
            if (start)
            {
                toolTipMainFrame.SetToolTip(buttonLassoBackAnalysis, Properties.Resources.String_Tooltip_LassoBackgroundAnalysisStop);
                buttonLassoBackAnalysis.StartAnimation();
            }
            else
            {
                toolTipMainFrame.SetToolTip(buttonLassoBackAnalysis, Properties.Resources.String_Tooltip_LassoBackgroundAnalysisStart);
                buttonLassoBackAnalysis.StopAnimation();
            }
        }

        /// <summary>
        /// Falls back to the current UI culture when the saved language cannot be turned into a
        /// culture.
        /// </summary>
        private System.Globalization.CultureInfo GetLookupCulture()
        {
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            DataManager.LookupSongSettingInfo infoLookupSongSettings = _userSettingAccesser.LoadLookupSongSettingInfo();

			String language = infoLookupSongSettings.Language;
            try
            {
                // CreateSpecificCulture maps a neutral name to a specific one, so "ja" gives ja-JP
                // and "en" gives en-US. An unknown or null name throws and is ignored, which keeps
                // the fallback.
                culture = System.Globalization.CultureInfo.CreateSpecificCulture(language);
            }
            catch (System.Exception)
            {
                // Do Nothing;
            }

            return culture;
        }
        #endregion
    }
}
