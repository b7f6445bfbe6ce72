/*
 * Runs a background pipeline that identifies songs against the Lasso service one album group at a
 * time and writes the results back to tables the caller supplies. After SetupForFingerPrint
 * supplies the tables, callbacks and server settings, Start picks a group of songs that share an
 * import folder and album name and queues a fingerprint task for each eligible song. Each
 * fingerprint result becomes a track lookup, and each track result may start artist lookups. Once
 * fingerprinting and track lookups are idle, album lookups are queued by track ID. When all four
 * task managers are idle, matchingAndStore chooses albums, builds table updates and passes them to
 * the update callback, and analyzeNext moves on to the next group until none remain. Every queued
 * task carries the current requestControlObject, and the handlers drop results whose token no
 * longer matches after Stop or Suspend.
 */
using System;
using Zalnodor.Lasso;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.Data;
using System.Globalization;
using System.Threading;
using AMG.Lasso;

namespace Zalnodor.Lasso
{
    /// <summary>
    /// Backgroun FingerPrint Analysis
    /// </summary>
    public class BackgroundFingerPrintAnalyzer
    {
        /// <summary>
        /// Receiving notice of analyzing completion
        /// </summary>
        public event NotifyCompletedDelegate NotifyCompletedEvent;

        /// <summary>
        /// Receiving notice of downloading the information from AMG lasso.
        /// </summary>
        public event NotifyLookupedDelegate NotifyLookupedEvent;

        /// <summary>
        /// Raised with true when Suspend takes effect and with false when Resume starts a new
        /// group. It is invoked only if a handler is attached.
        /// </summary>
        public event NotifyLookupSuspendResumedEventDelegate NotifyLookupSuspendedResumedEvent;

        /// <summary>
        /// Shared by every task this class creates, across all instances because it is static. It
        /// is constructed signaled with manual reset, and no code here sets or resets it.
        /// </summary>
        private static readonly EventWaitHandle evRunning = new EventWaitHandle(true, EventResetMode.ManualReset);
        /// <summary>
        /// Pending table updates collected by analyzeNext, the stage handlers and matchingAndStore.
        /// They are written in one batch through the tableUpdate callback and then cleared, and
        /// analyzeNext discards any leftovers when it starts a new group.
        /// </summary>
        private List<TableUpdateData> listTableUpdateData = new List<TableUpdateData>();
        /// <summary>
        /// These three views start empty. SetupForFingerPrint rebinds them to the caller's tables,
        /// and Start and analyzeNext set their filters and sorts.
        /// </summary>
        private DataView viewNoAnalyze = new DataView();
        private DataView viewSongGroup = new DataView();
        private DataView viewLassoInfo = new DataView();
        /// <summary>
        /// Working set for the current album group: the songs accepted for fingerprinting, their
        /// track responses and the album responses that matching scores. It is cleared when a group
        /// starts and on Stop or Suspend.
        /// </summary>
        private AlbumTrackMatchingDataSet dsAlbumTrack = new AlbumTrackMatchingDataSet();
        /// <summary>
        /// Artist lookups for the current group, keyed by artist ID, so each ID is requested at
        /// most once per group. An entry is Exists when the info table already holds the artist and
        /// Processing while a request is queued. The artist handler then sets it to Found or
        /// NotFound.
        /// </summary>
        private Dictionary<string, ArtistLookupInfo> dictLookupArtist = new Dictionary<string, ArtistLookupInfo>();
        /// <summary>
        /// Copied onto every task when it is queued. Stop and Suspend replace it with a new object,
        /// so the handlers can recognise results from earlier requests by reference inequality and
        /// discard them.
        /// </summary>
        private object requestControlObject = new object();

        /// <summary>
        /// some result of FP analysis.
        /// </summary>
        public enum AnalysisResut
        {
            /// <summary>
            /// analysis successfull completed.
            /// </summary>
            OK,

            /// <summary>
            /// FingerPrint error. invalid file.
            /// </summary>
            FingerprintError,

            /// <summary>
            /// can not access AMGLasso server .
            /// </summary>
            UnavailableAmgServer,

            /// <summary>
            /// network unavailable.
            /// </summary>
            UnavailableNetwork,

            /// <summary>
            /// unexpected error and other.
            /// </summary>
            OtherError
        }

        /// <summary>
        /// It's the method through which the collected updates are written to the tables.
        /// </summary>
        /// <param name="updateList">update requests</param>
        public delegate void TableUpdateDelegate(IList<TableUpdateData> updateList);
        /// <summary>
        /// Lookup supplied by the caller. When it returns false, the song is treated as unusable
        /// and info and file are not read.
        /// </summary>
        public delegate bool FindSongDelegate(string songID, out Zalnodor.Music.Types.ISongInfo info, out Zalnodor.Music.Types.ISongFile file);

        /// <summary>
        /// notify the complete delegate.
        /// </summary>
        /// <param name="result">analysis result.</param>
        public delegate void NotifyCompletedDelegate(AnalysisResut result);

        /// <summary>
        /// Raised after a batch is written, once for each song_att update with subId 2 and the
        /// performer ID, then with subId 1 and the album ID. Either ID is null when the stored
        /// string was empty.
        /// </summary>
        public delegate void NotifyLookupedDelegate(int subId, string songId, string amgId);
        public delegate void NotifyLookupSuspendResumedEventDelegate(bool suspended);

        /// <summary>
        /// status of continuous background task.
        /// </summary>
        private bool _bRunning;

        /// <summary>
        /// status of suspend continuous background task.
        /// </summary>
        private bool _bSuspend;
        /// <summary>
        /// Called by analyzeNext for every candidate song to get the metadata and file that
        /// FPAnalyzeTask and the usability test need.
        /// </summary>
        private BackgroundFingerPrintAnalyzer.FindSongDelegate findSong;
        /// <summary>
        /// Receives each batch of TableUpdateData. The list passed in is cleared as soon as the
        /// call returns, so a callee that needs the entries later must copy them.
        /// </summary>
        private BackgroundFingerPrintAnalyzer.TableUpdateDelegate tableUpdate;

        /// <summary>
        /// Server, SAK and culture are passed to every lookup task. Start sets the culture, and the
        /// track handler also uses it in its language test.
        /// </summary>
        private String lassoServer;
        private String lassoSak;
        private CultureInfo lassoCulture;
        /// <summary>
        /// GetAtt searches this table for a song's current values before an update is built, so
        /// each update carries forward the columns it does not change.
        /// </summary>
        private DataTable tblSongAtt;
        /// <summary>
        /// Read directly by GetInfoTableValue, and through viewLassoInfo for existence checks by
        /// sub ID and key.
        /// </summary>
        private DataTable tblInfo;

        /// <summary>
        /// One manager per stage: fingerprinting, track lookup, artist lookup and album lookup.
        /// isRequestCompleted treats the run as idle only when all four report zero pending
        /// requests and a zero AvailableThreadCount.
        /// </summary>
        private Zalnodor.Utility.IBackgroundTaskManager taskManFP;
        private Zalnodor.Utility.IBackgroundTaskManager taskManTrack;
        private Zalnodor.Utility.IBackgroundTaskManager taskManArtist;
        private Zalnodor.Utility.IBackgroundTaskManager taskManAlbum;

        /// <summary>
        /// It's the method through which track information is inserted or updated on table(info).
        /// </summary>
        /// <param name="attID">ATT_ID</param>
        /// <param name="subID">ATT_SUB_ID</param>
        /// <param name="key">KEY</param>
        /// <param name="intValues">INT_VALUE1, INT_VALUE2, INT_VALUE3, INT_VALUE4, INT_VALUE5</param>
        /// <param name="strValues">STR_VALUE1, STR_VALUE2, STR_VALUE3, STR_VALUE4, STR_VALUE5</param>
        public delegate void SetInfoTableDelegate(int attID, int subID, string key, IList<int> intValues, IList<String> strValues);

        public delegate void SetSongAttDelegate(string songID, int attID, int subID, IList<int> intValues, IList<String> strValues);

        /// <summary>
        /// constructor.
        /// </summary>
        public BackgroundFingerPrintAnalyzer()
        {
            // Separate managers let startAlbumTrackRequestIfNeeded test the fingerprint and track
            // stages for idleness apart from the artist and album stages.
            taskManFP = new Zalnodor.Utility.DelegateBackgroundTaskManagerImpl(1);
            taskManTrack = new Zalnodor.Utility.DelegateBackgroundTaskManagerImpl(1);
            taskManArtist = new Zalnodor.Utility.DelegateBackgroundTaskManagerImpl(1);
            taskManAlbum = new Zalnodor.Utility.DelegateBackgroundTaskManagerImpl(1);
            // A do-nothing handler that cannot be removed from outside ensures NotifyLookupedEvent
            // always has a subscriber. The invocations at the end of matchingAndStore have no null
            // check and rely on this.
            NotifyLookupedEvent += new NotifyLookupedDelegate(BackgroundFingerPrintAnalyzer_NotifyLookupedEvent_Nop);
        }

        /// <summary>
        /// Does nothing; it exists only so that NotifyLookupedEvent is never null.
        /// </summary>
        private static void BackgroundFingerPrintAnalyzer_NotifyLookupedEvent_Nop(int subId, string songId, string amgId)
        {
            //nop
        }

        /// <summary>
        /// Must run before Start, because it stores the server settings, tables and callbacks the
        /// whole pipeline reads. On each manager the stage handler is added before
        /// taskManAny_EventManage. The shared handler reads queue counts that the stage handlers
        /// change, such as the track request queued when a fingerprint completes.
        /// </summary>
        public void SetupForFingerPrint(String lassoServer, String lassoSak, DataTable tblSongAtt, FindSongDelegate findSong, DataTable tblInfo, DataTable tblSong, TableUpdateDelegate tableUpdateMethod)
        {
            taskManFP.TaskStateChangeEvent += new Zalnodor.Utility.TaskStateChangeEventHandler(taskManFP_TaskStateChangeEvent);
            taskManFP.TaskStateChangeEvent += new Zalnodor.Utility.TaskStateChangeEventHandler(taskManAny_EventManage);
            taskManTrack.TaskStateChangeEvent += new Zalnodor.Utility.TaskStateChangeEventHandler(taskManTrack_TaskStateChangeEvent);
            taskManTrack.TaskStateChangeEvent += new Zalnodor.Utility.TaskStateChangeEventHandler(taskManAny_EventManage);
            taskManArtist.TaskStateChangeEvent += new Zalnodor.Utility.TaskStateChangeEventHandler(taskManArtist_TaskStateChangeEvent);
            taskManArtist.TaskStateChangeEvent += new Zalnodor.Utility.TaskStateChangeEventHandler(taskManAny_EventManage);
            taskManAlbum.TaskStateChangeEvent += new Zalnodor.Utility.TaskStateChangeEventHandler(taskManAlbum_TaskStateChangeEvent);
            taskManAlbum.TaskStateChangeEvent += new Zalnodor.Utility.TaskStateChangeEventHandler(taskManAny_EventManage);
            this.lassoServer = lassoServer;
            this.lassoSak = lassoSak;
            this.tblSongAtt = tblSongAtt;
            this.findSong = findSong;
            this.tblInfo = tblInfo;
            tableUpdate = tableUpdateMethod;

            // viewNoAnalyze and viewSongGroup are separate views over the same song table, so each
            // keeps its own filter and sort. viewLassoInfo views the info table.
            viewNoAnalyze = new DataView();
            viewNoAnalyze.Table = tblSong;
            viewSongGroup = new DataView();
            viewSongGroup.Table = tblSong;
            viewLassoInfo = new DataView();
            viewLassoInfo.Table = tblInfo;
        }

        /// <summary>
        /// Start continuous background task.
        /// </summary>
        /// <param name="lassoCulture">culture of the lookup requests</param>
        public bool Start(CultureInfo lassoCulture)
        {
            // The running flag must be set before any completion notice, because
            // NotifyCompletedEventMathod raises the event only while running.
            this.lassoCulture = lassoCulture;
            _bRunning = true;
            _bSuspend = false;

            // viewNoAnalyze初期化
            DataTable dt;
            // Each view is rebound to its table and given its filter and sort here, so every run
            // starts from the same view settings.
            dt = viewNoAnalyze.Table;
            viewNoAnalyze.Table = null;
            viewNoAnalyze.Table = dt;
            // A song counts as unanalyzed only when its track, artist and album status columns are
            // all 0. For example, a row with statuses 0, 0 and 4 is excluded.
            viewNoAnalyze.RowFilter = string.Format("{0}={1} and {2}={3} and {4}={5}",
                "_AMG_TRK_STS", 0,
                "_AMG_ART_STS", 0,
                "_AMG_ALB_STS", 0);
            viewNoAnalyze.Sort = string.Empty;

            // viewSongGroup 初期化
            dt = viewSongGroup.Table;
            viewSongGroup.Table = null;
            viewSongGroup.Table = dt;
            viewSongGroup.RowFilter = string.Empty;
            // Sorting by IMPORT_FOLDER and then ALBUM_NAME is what lets analyzeNext call FindRows
            // with a folder and album pair and fetch a whole group.
            viewSongGroup.Sort = string.Format("IMPORT_FOLDER, ALBUM_NAME");

            // viewLassoInfo 初期化
            dt = viewLassoInfo.Table;
            viewLassoInfo.Table = null;
            viewLassoInfo.Table = dt;
            // Restricts the view to ATT_ID 1004 and sorts it by ATT_SUB_ID and then KEY. Find with
            // a two-element key such as {2, artistID} therefore searches that sub ID and key.
            viewLassoInfo.RowFilter = string.Format("{0}={1}", "ATT_ID", 1004);
            viewLassoInfo.Sort = string.Format("{0}, {1}", "ATT_SUB_ID", "KEY");

            // With nothing to analyze, completion is reported as OK, which stops the run.
            // Returning false tells the caller that no work was started.
            if (viewNoAnalyze.Count < 1)
            {
                NotifyCompletedEventMathod(AnalysisResut.OK);
                return false;
            }

            // analyzeNext also returns false when every candidate was unusable or the group
            // produced nothing to match. Both cases end the run with OK.
            if (!analyzeNext())
            {
                NotifyCompletedEventMathod(AnalysisResut.OK);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stop continuous background task.
        /// </summary>
        public void Stop()
        {
            // The token is replaced first, so any result still arriving from a task queued under
            // the old token fails the token check in the handlers.
            requestControlObject = new object();
            _bRunning = false;
            _bSuspend = false;
            // Cancels queued work in all four stages and drops the per-group state.
            // listTableUpdateData is left as it is; the next analyzeNext clears it.
            taskManAlbum.CalcelAll();
            taskManArtist.CalcelAll();
            taskManFP.CalcelAll();
            taskManTrack.CalcelAll();
            dsAlbumTrack.Clear();
            dictLookupArtist.Clear();
        }

        /// <summary>
        /// Unlike Stop, this keeps the running flag so that Resume can continue. The partial
        /// results of the current group are discarded, and Resume reselects a group from the
        /// statuses then in the song table. The token is replaced even when the analyzer is already
        /// stopped or suspended.
        /// </summary>
        public void Suspend()
        {
            requestControlObject = new object();
            if (!IsStopped && !IsSuspended)
            {
                _bSuspend = true;
                taskManAlbum.CalcelAll();
                taskManArtist.CalcelAll();
                taskManFP.CalcelAll();
                taskManTrack.CalcelAll();
                dsAlbumTrack.Clear();
                dictLookupArtist.Clear();
                raiseNotifyLookupSuspendedResumedEventMethod(true);
            }
        }

        /// <summary>
        /// Acts only when running and suspended. The suspended flag is cleared before analyzeNext,
        /// because analyzeNext returns false at once while suspended. If no group remains,
        /// completion is reported as OK, which ends the run.
        /// </summary>
        public void Resume()
        {
            if (!IsStopped && IsSuspended)
            {
                _bSuspend = false;
                if (analyzeNext())
                {
                    raiseNotifyLookupSuspendedResumedEventMethod(false);
                }
                else
                {
                    NotifyCompletedEventMathod(AnalysisResut.OK);
                }
            }
        }

        /// <summary>
        /// Get the background screening task status.
        /// <para>false: running</para>
        /// <para>true: stop</para>
        /// </summary>
        public bool IsStopped
        {
            // True before Start, after Stop, and after any completion notice, because
            // NotifyCompletedEventMathod calls Stop.
            get { return !_bRunning; }
        }

        public bool IsSuspended
        {
            get { return _bSuspend; }
        }

        /// <summary>
        /// Returns true only when every one of the four managers reports zero for both
        /// AvailableThreadCount and PendingRequestCount. A single nonzero value in any stage means
        /// work is still outstanding.
        /// </summary>
        private bool isRequestCompleted()
        {
            Zalnodor.Utility.IBackgroundTaskManager[] tasks = new Zalnodor.Utility.IBackgroundTaskManager[] { taskManFP, taskManTrack, taskManAlbum, taskManArtist };
            foreach (Zalnodor.Utility.IBackgroundTaskManager taskMan in tasks)
            {
                if (taskMan.AvailableThreadCount != 0 || taskMan.PendingRequestCount != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted DataTable filter literal. For
        /// example, a'b becomes a''b, so the filter SONG_ID='a''b' matches the text a'b. A null
        /// value is returned as null.
        /// </summary>
        private static string escapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// return true, if found in the table.
        /// </summary>
        /// <param name="songID">the song id of that table(song_att).</param>
        /// <param name="intValues">the value of INT_VALUE1-2.</param>
        /// <param name="strValues">the value of STR_VALUE1-5.</param>
        /// <returns>은 true는 검색 결과가 있음.</returns>
        private bool GetAtt(string songID, out int[] intValues, out string[] strValues)
        {
            // Both outputs are always five-element arrays, with empty strings and zero ints by
            // default. Callers that ignore the return value, as analyzeNext does, still get usable
            // arrays. A match copies only INT_VALUE1-2 and STR_VALUE1-5, so intValues[2..4] stay
            // 0.
            intValues = new int[5];
            strValues = new string[5];
            for (int a = 0; a < strValues.Length; a++)
                strValues[a] = string.Empty;

            // For example, songID S1 gives the filter SONG_ID='S1' and ATT_ID=1004 and
            // ATT_SUB_ID=1.
            string filter = string.Format("{0}='{1}' and {2}={3} and {4}={5}",
                "SONG_ID", escapeFilterValue(songID),
                "ATT_ID", 1004,
                "ATT_SUB_ID", 1);
            DataRow[] foundRows = tblSongAtt.Select(filter);

            // When several rows match, only the first row returned by Select is used.
            if (0 < foundRows.Length)
            {
                DataRow row = foundRows[0];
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

        /// <summary>
        /// Works like GetAtt, but against the info table keyed by sub ID and key, and copies all
        /// five int and all five string columns. When no row matches, the outputs keep zeros and
        /// empty strings, and nothing signals the miss.
        /// </summary>
        private void GetInfoTableValue(int subID, string key, out int[] intValues, out string[] strValues)
        {
            intValues = new int[5];
            strValues = new string[5];
            for (int a = 0; a < strValues.Length; a++)
                strValues[a] = string.Empty;

            string filter = string.Format("{0}={1} and {2}={3} and {4}='{5}'", "ATT_ID", 1004, "ATT_SUB_ID", subID, "KEY", escapeFilterValue(key));
            DataRow[] foundRows = tblInfo.Select(filter);

            if (0 < foundRows.Length)
            {
                DataRow row = foundRows[0];
                intValues[0] = (int)row["INT_VALUE1"];
                intValues[1] = (int)row["INT_VALUE2"];
                intValues[2] = (int)row["INT_VALUE3"];
                intValues[3] = (int)row["INT_VALUE4"];
                intValues[4] = (int)row["INT_VALUE5"];
                strValues[0] = (string)row["STR_VALUE1"];
                strValues[1] = (string)row["STR_VALUE2"];
                strValues[2] = (string)row["STR_VALUE3"];
                strValues[3] = (string)row["STR_VALUE4"];
                strValues[4] = (string)row["STR_VALUE5"];
            }
        }

        /// <summary>
        /// true is successfull.
        /// </summary>
        /// <returns></returns>
        private bool analyzeNext()
        {
            // Does nothing while stopped or suspended. Otherwise it starts a new group: it clears
            // the per-group state, writes back the unusable songs found before the first usable
            // one, and then queues fingerprint tasks for the usable songs in that song's folder
            // and album group. It returns true when the group has work in flight or a suspension
            // occurred during the early write.
            if (IsStopped || IsSuspended)
            {
                return false;
            }

            string importFolderName = null;
            string albumName = null;
            dsAlbumTrack.Clear();
            dictLookupArtist.Clear();
            listTableUpdateData.Clear();
            // This is an alias, not a copy. Entries added later through listTableUpdateData are
            // flushed through listLocalTableUpdateData.
            List<TableUpdateData> listLocalTableUpdateData = listTableUpdateData;

            // 처리할 곡을 찾는다. 처리대상이 FP대상 1건이나 앨범 그룹이렴 N건이 된다.
            DataTable dt = viewNoAnalyze.Table;

            // Reapplies the all-zero status filter so the scan below sees the rows that qualify
            // now.
            viewNoAnalyze.Table = null;
            viewNoAnalyze.Table = dt;
            viewNoAnalyze.RowFilter = string.Format("{0}={1} and {2}={3} and {4}={5}",
                "_AMG_TRK_STS", 0,
                "_AMG_ART_STS", 0,
                "_AMG_ALB_STS", 0);
            viewNoAnalyze.Sort = string.Empty;

            // Process unnecessary file
            for (int a = 0; a < viewNoAnalyze.Count && (importFolderName == null && albumName == null); ++a)
            {
                // The loop ends at the first usable song, whose folder and album name select the
                // group. Every unusable song seen before it gets -1 in its first int value and is
                // queued for writing.
                DataRow row = viewNoAnalyze[a].Row;
                string songID = (string)row["SONG_ID"];
                Zalnodor.Music.Types.ISongInfo info;
                Zalnodor.Music.Types.ISongFile file;
                // A song is unusable when findSong fails, when it is protected, or when its
                // extension is not m4a and its SAMPLE_BIT is not 16. For example, an m4a of any
                // sample size passes, as does a 16-bit file of any extension, while a 24-bit flac
                // does not.
                if (!(findSong.Invoke(songID, out info, out file)) || (info.FILE_EXT != "m4a" && info.SAMPLE_BIT != 16) || info.IS_PROTECTED)
                {
                    int[] intValues;
                    string[] strValues;
                    // The return value is ignored, so a song with no song_att row still yields an
                    // update built from default values with -1 in the first int slot.
                    GetAtt(songID, out intValues, out strValues);
                    intValues[0] = -1;
                    listLocalTableUpdateData.Add(new TableUpdateData(TableUpdateData.TableTypeEnum.SongAttTable, 1004, 1, songID, intValues, strValues));
                }
                else
                {
                    importFolderName = (string)row["IMPORT_FOLDER"];
                    albumName = (string)row["ALBUM_NAME"];
                }
            }

            // Unusable rows are written immediately, before any network work. The flags are
            // checked again after tableUpdate returns: when stopped the method returns false, and
            // when suspended it returns true so callers do not report completion.
            if (0 < listLocalTableUpdateData.Count)
            {
                tableUpdate(listLocalTableUpdateData);
                listLocalTableUpdateData.Clear();
                if (IsStopped)
                    return false;
                if (IsSuspended)
                    return true;
            }

            // The view held no usable song, so there is no group left to analyze.
            if (importFolderName == null || albumName == null)
            {
                return false;
            }

            // Temporary table holding each group member's track status, track number and original
            // row. It is used only to order the group.
            Zalnodor.Music.Database.InstantDataTable tblTmp = new Zalnodor.Music.Database.InstantDataTable("Tmp", new DataColumn[]
            {
                new Zalnodor.Music.Database.IntColumn("_AMG_TRK_STS"),
                new Zalnodor.Music.Database.IntColumn("ALBUM_TRACK"),
                new DataColumn("Row", typeof(DataRow))
            });
            // FindRows depends on viewSongGroup's IMPORT_FOLDER, ALBUM_NAME sort. It returns every
            // song with exactly that pair, whatever its statuses.
            foreach (DataRowView view in viewSongGroup.FindRows(new object[] { importFolderName, albumName }))
            {
                ((DataTable)tblTmp).Rows.Add(new object[] 
                {
                    (int)view["_AMG_TRK_STS"],
                    (int)view["ALBUM_TRACK"], view.Row
                });
            }
            ((DataTable)tblTmp).DefaultView.Sort = string.Format("{0} asc, {1} desc", "_AMG_TRK_STS", "ALBUM_TRACK");
            // Rows are ordered by track status ascending and then by album track number
            // descending. For example, (status 4, track 2), (0, 1) and (0, 7) are visited as (0,
            // 7), (0, 1), (4, 2).
            foreach (DataRowView view in ((DataTable)tblTmp).DefaultView)
            {
                DataRow row = (DataRow)view["Row"];
                String songID = (string)row["SONG_ID"];
                int trkSts = (int)row["_AMG_TRK_STS"];
                int artSts = (int)row["_AMG_ART_STS"];
                int albSts = (int)row["_AMG_ALB_STS"];

                // Only members with track status 0 or 4 and with artist and album status 0 are
                // considered. All other members of the group are left untouched.
                if (trkSts == 0 || trkSts == 4)
                {
                    if (artSts == 0 && albSts == 0)
                    {
                        Zalnodor.Music.Types.ISongInfo info;
                        Zalnodor.Music.Types.ISongFile file;

                        // Applies the same usability test as the first scan. Unusable members are
                        // queued with -1 and written either below or in the batch that
                        // matchingAndStore commits.
                        if (!(findSong.Invoke(songID, out info, out file)) || (info.FILE_EXT != "m4a" && info.SAMPLE_BIT != 16) || info.IS_PROTECTED)
                        {
                            int[] intValues;
                            string[] strValues;
                            GetAtt(songID, out intValues, out strValues);
                            intValues[0] = -1;
                            listTableUpdateData.Add(new TableUpdateData(TableUpdateData.TableTypeEnum.SongAttTable, 1004, 1, songID, intValues, strValues));
                        }
                        else if (dsAlbumTrack.AddSong(row))
                        {
                            // A fingerprint task is queued only when dsAlbumTrack.AddSong accepts
                            // the row. The task carries the current token, so results from a later
                            // Stop or Suspend are ignored.
                            FPAnalyzeTask task = new FPAnalyzeTask(evRunning, info, file);
                            task.requestControlObject = requestControlObject;
                            taskManFP.AddRequest(new Zalnodor.Utility.TaskMethodHandler(task.Exec), task);
                        }
                    }
                }
            }

            // An empty song table in dsAlbumTrack means the group produced nothing to match.
            // Pending updates are flushed here, and returning false lets the caller report
            // completion.
            if (((DataTable)dsAlbumTrack.TblSongTrack).Rows.Count < 1)
            {
                if (0 < listLocalTableUpdateData.Count)
                {
                    tableUpdate(listLocalTableUpdateData);
                    listLocalTableUpdateData.Clear();
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Ignores cancelled tasks and tasks queued under an older token. A failed fingerprint, for
        /// a song that has a song_att row, gets -2 in the first int value and an empty fifth
        /// string. The song is also removed from dsAlbumTrack so matching skips it. A successful
        /// fingerprint becomes a track lookup request.
        /// </summary>
        private void taskManFP_TaskStateChangeEvent(Zalnodor.Utility.ITaskStateChangeArgs args)
        {
            if (args.TaskCanceled)
            {
                return;
            }

            int[] intValues;
            string[] strValues;
            FPAnalyzeTask task = (FPAnalyzeTask)args.UserParams;

            if (task.requestControlObject != requestControlObject)
            {
                return;
            }
            switch (args.TaskState)
            {
                default:
                    break;
                case Zalnodor.Utility.TaskState.Faulted:
                    // notify to lasso table
                    if (GetAtt(task.songID, out intValues, out strValues))
                    {
                        intValues[0] = -2;
                        strValues[4] = string.Empty;
                        listTableUpdateData.Add(new TableUpdateData(TableUpdateData.TableTypeEnum.SongAttTable, 1004, 1, task.songID, intValues, strValues));
                    }
                    dsAlbumTrack.RemoveSong(task.songID);
                    break;
                case Zalnodor.Utility.TaskState.RanToCompletion:
                    {

                        // The returned fingerprint is filled in with the song's own tag values.
                        // Each field is overwritten only when the tag holds a non-empty string or
                        // a positive number, so missing tags keep whatever GetResult returned.
                        Fingerprint lookupInnketMediaFP = task.GetResult();
                        Regex regLookupYear = new Regex(@"\d{4}");
                        if (!string.IsNullOrEmpty(task.info.ALBUM_NAME))
                            lookupInnketMediaFP.Album = task.info.ALBUM_NAME;
                        if (!string.IsNullOrEmpty(task.info.ARTIST_NAME))
                            lookupInnketMediaFP.Artist = task.info.ARTIST_NAME;
                        if (!string.IsNullOrEmpty(task.info.SONG_NAME))
                            lookupInnketMediaFP.Song = task.info.SONG_NAME;
                        // Takes the first run of four digits in YEAR as the release year. For
                        // example, 1999-04-01 gives 1999 XX XX, while a YEAR without four
                        // consecutive digits leaves ReleaseDate unchanged.
                        Match match = regLookupYear.Match(task.info.YEAR);
                        if (match.Success) lookupInnketMediaFP.ReleaseDate = string.Format("{0} XX XX", match.Value);
                        if (0 < task.info.ALBUM_TRACK) lookupInnketMediaFP.TrackNumber = task.info.ALBUM_TRACK;
                        if (!string.IsNullOrEmpty(task.info.FILE_NAME)) lookupInnketMediaFP.FileName = task.info.FILE_NAME;
                        if (0 < task.info.BIT_RATE) lookupInnketMediaFP.Bitrate = task.info.BIT_RATE;

                        // The song info travels in Tag, and the track request gets the same token
                        // as the fingerprint task, so both are dropped together after Stop or
                        // Suspend.
                        TrackLookupTask track = new TrackLookupTask(evRunning, lassoServer, lassoSak, lassoCulture, task.songID, lookupInnketMediaFP);
                        track.Tag = task.info;
                        track.requestControlObject = requestControlObject;
                        taskManTrack.AddRequest(new Zalnodor.Utility.TaskMethodHandler(track.Exec), track);
                        break;
                    }
            }

        }

        /// <summary>
        /// Queues an update that sets the song's first int value to 3 and keeps its other current
        /// values. A song without a song_att row gets no update.
        /// </summary>
        private void setNotFound(string songID)
        {
            int[] intValues;
            string[] strValues;

            if (GetAtt(songID, out intValues, out strValues))
            {
                intValues[0] = 3;
                listTableUpdateData.Add(new TableUpdateData(TableUpdateData.TableTypeEnum.SongAttTable, 1004, 1, songID, intValues, strValues));
            }
        }

        /// <summary>
        /// Cancelled and stale results are dropped, and failures mark the song through setNotFound.
        /// A response without a track ID is also marked, as is one whose language is rejected.
        /// Otherwise the XML is stored in dsAlbumTrack, and the first performer and first composer
        /// may get artist lookups.
        /// </summary>
        private void taskManTrack_TaskStateChangeEvent(Zalnodor.Utility.ITaskStateChangeArgs args)
        {
            TrackLookupTask track = (TrackLookupTask)args.UserParams;

            if (args.TaskCanceled || track.requestControlObject != requestControlObject)
            {
                return;
            }

            switch (args.TaskState)
            {
                default:
                    break;
                case Zalnodor.Utility.TaskState.Faulted:
                    setNotFound(track.songID);
                    break;
                case Zalnodor.Utility.TaskState.RanToCompletion:
                    {
                        XmlDocument xml = track.GetResult();
                        string amgTrackTrackID = GetNodeValue(xml.SelectSingleNode("/dmrResponse/track/trackID/text()"));
                        if (string.IsNullOrEmpty(amgTrackTrackID))
                        {
                            setNotFound(track.songID);
                            break;
                        }
                        string amgTrackGenreCode = XMLUtil.GetNodeValueIndirect(xml, "/dmrResponse/track/genreCode/text()");
                        string amgTrackTitle = XMLUtil.GetNodeValueIndirect(xml, "/dmrResponse/track/title/text()");
                        int amgTrackDuration = XMLUtil.GetNodeValueIndirect(xml, "/dmrResponse/track/time/text()", 0);
                        string amgTrackLanguage = XMLUtil.GetNodeValueIndirect(xml, "/dmrResponse/track/language/text()");

                        // A language code is rejected only when it differs from all three of the
                        // lookup culture, the current UI culture and en. For example, with
                        // Japanese for both cultures, ja and en pass while fr is marked not found.
                        if (amgTrackLanguage != lassoCulture.TwoLetterISOLanguageName && (amgTrackLanguage != Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName && amgTrackLanguage != "en"))
                        {
                            setNotFound(track.songID);
                            break;
                        }

                        // Records the track response against the song.
                        // startAlbumTrackRequestIfNeeded later builds album requests only from
                        // rows in this table whose TrackID is non-empty.
                        dsAlbumTrack.SetTrack(track.songID, xml);

                        // Only the first performer and the first composer of the track are
                        // considered, because each path selects a single node.
                        string[] artistIDs = new string[]
                        {
                            XMLUtil.GetNodeValueIndirect(xml, "/dmrResponse/track/performers/shortPerformer/ID/text()"),
                            XMLUtil.GetNodeValueIndirect(xml, "/dmrResponse/track/composers/shortComposer/ID/text()")
                        };

                        foreach (string artistID in artistIDs)
                        {
                            // An ID is skipped when it is empty, rejected by IsAvailableArtistID,
                            // or already in dictLookupArtist. A performer who is also the
                            // composer, or who appears on several tracks, is therefore requested
                            // once per group.
                            if (!string.IsNullOrEmpty(artistID) && ArtistLookupUtility.IsAvailableArtistID(artistID) && !dictLookupArtist.ContainsKey(artistID))
                            {
                                ArtistLookupInfo artist = null;
                                // Find returns a row index or -1. A result of 0 or more means the
                                // info table already holds sub ID 2 with this key, so no request
                                // is needed.
                                if (0 <= viewLassoInfo.Find(new object[] { 2, artistID }))
                                {
                                    artist = new ArtistLookupInfo(artistID, LookupStat.Exists);
                                }
                                else
                                {
                                    // start lookup of artist information
                                    ArtistLookupTask artist_task = new ArtistLookupTask(evRunning, lassoServer, lassoSak, lassoCulture, artistID);
                                    artist_task.requestControlObject = requestControlObject;
                                    taskManArtist.AddRequest(new Zalnodor.Utility.TaskMethodHandler(artist_task.Exec), artist_task);
                                    artist = new ArtistLookupInfo(artistID, LookupStat.Processing);
                                }
                                dictLookupArtist.Add(artistID, artist);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Acts only when the fingerprint and track stages are both idle, so album requests see
        /// every track response of the group. It queues one AlbumLookupTask per distinct track ID,
        /// using the first song found with that ID and maxResponses 30. It returns true whenever
        /// those stages are idle, even if nothing was queued.
        /// </summary>
        private bool startAlbumTrackRequestIfNeeded()
        {
            if (taskManFP.PendingRequestCount == 0 && taskManTrack.PendingRequestCount == 0 && taskManFP.AvailableThreadCount == 0 && taskManTrack.AvailableThreadCount == 0)
            {
                DataRow[] rows = ((DataTable)dsAlbumTrack.TblSongTrack).Select(string.Format("{0}<>''", dsAlbumTrack.ColName.TrackID));
                if (0 < rows.Length)
                {
                    List<string> tIDs = new List<string>();
                    foreach (DataRow row in rows)
                    {
                        string trackID = (string)row[dsAlbumTrack.ColName.TrackID];
                        // Duplicate track IDs produce one request. For example, rows with track
                        // IDs A, A and B give requests for A, with the first song, and for B.
                        if (!tIDs.Contains(trackID))
                        {
                            tIDs.Add(trackID);
                            string songID = (string)row[dsAlbumTrack.ColName.SONG_ID];
                            AlbumLookupTask task = new AlbumLookupTask(evRunning, lassoServer, lassoSak, lassoCulture, songID, trackID);
                            task.maxResponses = 30;
                            task.requestControlObject = requestControlObject;
                            taskManAlbum.AddRequest(task.Exec, task);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stores only successful, uncancelled results that carry the current token. Failures are
        /// not handled here; taskManAny_EventManage ends the run for communication, server, timeout
        /// and unexpected errors.
        /// </summary>
        private void taskManAlbum_TaskStateChangeEvent(Zalnodor.Utility.ITaskStateChangeArgs args)
        {
            if (args.TaskState != Zalnodor.Utility.TaskState.RanToCompletion)
                return;

            if (args.TaskCanceled)
                return;

            AlbumLookupTask task = (AlbumLookupTask)args.UserParams;
            if (task.requestControlObject != requestControlObject)
                return;

            dsAlbumTrack.SetAlbumTrackResponse(task.GetResult());
        }

        /// <summary>
        /// After the cancel and token checks, this updates the entry that was created when the
        /// request was queued. A failure marks it NotFound. A response marks it Found with the
        /// performer name when a performerID node is present, and NotFound otherwise.
        /// </summary>
        private void taskManArtist_TaskStateChangeEvent(Zalnodor.Utility.ITaskStateChangeArgs args)
        {
            if (args.TaskCanceled)
            {
                return;
            }

            ArtistLookupTask task = (ArtistLookupTask)args.UserParams;
            if (task.requestControlObject != requestControlObject)
            {
                return;
            }
            ArtistLookupInfo info = dictLookupArtist[task.artistID];
            switch (args.TaskState)
            {
                case Zalnodor.Utility.TaskState.Faulted:
                    info.Status = LookupStat.NotFound;
                    break;
                case Zalnodor.Utility.TaskState.RanToCompletion:
                    if (dictLookupArtist.ContainsKey(task.artistID))
                    {
                        info.Xml = task.GetResult();

                        XmlNode amgArtistId = info.Xml.SelectSingleNode("/dmrResponse/performer/performerID/text()");
                        if (amgArtistId == null)
                        {
                            info.Status = LookupStat.NotFound;
                        }
                        else
                        {
                            // matchingAndStore reads Found to decide whether to store the artist
                            // XML and whether to reference the performer in the song's update.
                            info.Status = LookupStat.Found;
                            info.ArtistName = GetNodeValue(info.Xml.SelectSingleNode("/dmrResponse/performer/performerName/text()"));
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shared by all four managers. Failures from lookup tasks are logged and may end the run;
        /// failures from fingerprint tasks never do. Each finished fingerprint or track task may
        /// release album requests. When every stage is idle and the run is active, the group is
        /// matched and stored and the next group is started.
        /// </summary>
        private void taskManAny_EventManage(Zalnodor.Utility.ITaskStateChangeArgs args)
        {
            if (args.TaskState == Zalnodor.Utility.TaskState.Faulted)
            {
                if (!(args.UserParams is FPAnalyzeTask))
                {
                    Zalnodor.Utility.ExceptionLog.Write(args.OccuredException, "BackgroundLookupError({0})", args.UserParams.GetType().Name);
                    // A CommunicationException gives UnavailableNetwork. LassoServerException,
                    // TimeoutException and UnexpectedErrorException give UnavailableAmgServer.
                    // Both stop the run through NotifyCompletedEventMathod, while other exception
                    // types fall through and processing continues.
                    if (args.OccuredException is CommunicationException)
                    {
                        NotifyCompletedEventMathod(AnalysisResut.UnavailableNetwork);
                        return;
                    }
                    else if (args.OccuredException is LassoServerException
                        || args.OccuredException is TimeoutException
                        || args.OccuredException is UnexpectedErrorException)
                    {
                        NotifyCompletedEventMathod(AnalysisResut.UnavailableAmgServer);
                        return;
                    }
                }
            }

            // Each finished fingerprint or track task, whether it succeeded or failed, is a point
            // where those two stages may have become idle, so album requests are attempted here.
            if (args.UserParams is FPAnalyzeTask || args.UserParams is TrackLookupTask)
            {
                switch (args.TaskState)
                {
                    case Zalnodor.Utility.TaskState.Faulted:
                    case Zalnodor.Utility.TaskState.RanToCompletion:
                        startAlbumTrackRequestIfNeeded();
                        break;
                }
            }

            // Matching waits until all four stages are idle, including album and artist lookups,
            // and the run is neither stopped nor suspended.
            if (!isRequestCompleted() || IsStopped || IsSuspended)
            {
                return;
            }
            matchingAndStore();
            // Checked again because matchingAndStore can queue artist lookups, which makes the
            // stages busy again, or can end the run with OtherError. When those artist lookups
            // complete, control returns here and matching reruns on the same dsAlbumTrack.
            if (!isRequestCompleted() || IsStopped || IsSuspended)
            {
                return;
            }

            // The group is finished. analyzeNext either starts the next group, or returns false
            // and the run ends with OK. When it returns true because of a suspension, no
            // completion is reported.
            if (!analyzeNext())
            {
                NotifyCompletedEventMathod(AnalysisResut.OK);
            }
        }

        /// <summary>
        /// Scores candidate albums, then gives each song to the highest-scoring album that reaches
        /// the threshold and matched it. If referenced artists still need lookups, it queues them
        /// and defers all writes. Otherwise it builds info table and song_att updates. The finally
        /// block writes the batch and raises NotifyLookupedEvent only for a committed pass.
        /// </summary>
        private void matchingAndStore()
        {
            // Cleared when artist lookups are still outstanding or when an exception occurs. In
            // those cases the queued updates stay in listTableUpdateData for a later pass.
            bool transactionCommit = true;
            try
            {
                bool bRun = false;
                Zalnodor.Music.Database.InstantDataTable tblResult = null;
                // dictLookupAmgArtID is used as a set, and its values are always null. dictArtXml
                // maps an album ID to {1, album node, album name} and dictTrackXml maps a track ID
                // to {3, track node, track title}; the leading number becomes the info table sub
                // ID. dictSongTrack holds the songs not yet assigned.
                Dictionary<string, object> dictLookupAmgArtID = new Dictionary<string, object>();
                Dictionary<string, object[]> dictArtXml = new Dictionary<string, object[]>();
                Dictionary<string, object[]> dictTrackXml = new Dictionary<string, object[]>();
                Dictionary<string, DataRow> dictSongTrack = new Dictionary<string, DataRow>();
                try
                {
                    // tblResult gets one row per song in dsAlbumTrack, with every ID initially
                    // empty. A song that no qualifying album claims keeps empty IDs and is marked
                    // 3 later.
                    tblResult = new Zalnodor.Music.Database.InstantDataTable("tblResult", new DataColumn[]
                    {
                        new Zalnodor.Music.Database.StrColumn("SONG_ID"),
                        new Zalnodor.Music.Database.StrColumn("ALBUM_ID"),
                        new Zalnodor.Music.Database.StrColumn("ALBUMARTIST_ID"),
                        new Zalnodor.Music.Database.StrColumn("TRACK_ID"),
                        new Zalnodor.Music.Database.StrColumn("PERFORMER_ID"),
                        new Zalnodor.Music.Database.StrColumn("COMPOSER_ID"),
                        new Zalnodor.Music.Database.StrColumn("GENRE_CODE")
                    });

                    foreach (DataRow row in ((DataTable)dsAlbumTrack.TblSongTrack).Rows)
                    {
                        DataRow newRow = ((DataTable)tblResult).NewRow();
                        string songID = (string)row[dsAlbumTrack.ColName.SONG_ID];
                        newRow["SONG_ID"] = songID;
                        newRow["ALBUM_ID"] = string.Empty;
                        newRow["ALBUMARTIST_ID"] = string.Empty;
                        newRow["TRACK_ID"] = string.Empty;
                        newRow["PERFORMER_ID"] = string.Empty;
                        newRow["COMPOSER_ID"] = string.Empty;
                        newRow["GENRE_CODE"] = string.Empty;
                        ((DataTable)tblResult).Rows.Add(newRow);
                        // A song ID that appears twice in TblSongTrack makes Add throw
                        // ArgumentException, which the catch below reports as OtherError.
                        dictSongTrack.Add(songID, newRow);
                    }
                    ((DataTable)tblResult).AcceptChanges();
                    // Matching runs here, before TblAlbumPoint and TblMatching are read below.
                    dsAlbumTrack.ExecMatching();
                    String[] fixedIDs = new string[] { };
                    using (DataView viewFinalPoint = new DataView())
                    {
                        viewFinalPoint.Table = (DataTable)dsAlbumTrack.TblAlbumPoint;
                        // Keeps albums whose AveragePoint is at least 331, highest AlbumPoint
                        // first. For example, albums with (average 400, point 900), (350, 1200)
                        // and (300, 2000) give the order 1200, then 900, and the third is dropped.
                        viewFinalPoint.RowFilter = string.Format("{0} <= {1}",
                            331, dsAlbumTrack.ColName.AveragePoint);
                        viewFinalPoint.Sort = string.Format("{0} desc", dsAlbumTrack.ColName.AlbumPoint);

                        if (0 < viewFinalPoint.Count)
                        {
                            fixedIDs = new string[viewFinalPoint.Count];
                            for (int idx = 0; idx < fixedIDs.Length; idx++)
                                fixedIDs[idx] = (string)viewFinalPoint[idx][dsAlbumTrack.ColName.AlbumID];
                        }
                    }

                    // Assignment is greedy: each album, best first, claims every unassigned song
                    // it matched, and removing the song from dictSongTrack stops a lower album
                    // from claiming it. For example, a song matched by X (point 1200) and Y (900)
                    // ends up on X. The loop stops early once every song is assigned.
                    for (int idx = 0; 0 < dictSongTrack.Count && idx < fixedIDs.Length; idx++)
                    {
                        string fixedAlbumID = fixedIDs[idx];
                        foreach (DataRow rowMatch in ((DataTable)dsAlbumTrack.TblMatching).Select(string.Format("{0}='{1}'", dsAlbumTrack.ColName.AlbumID, escapeFilterValue(fixedAlbumID))))
                        {
                            // The matching row reaches its song row through the R_SONG2MATCH
                            // relation and its album row through R_ALBUM2MATCH.
                            DataRow rowSong = rowMatch.GetParentRow("R_SONG2MATCH");
                            string songID = (string)rowSong[dsAlbumTrack.ColName.SONG_ID];
                            if (dictSongTrack.ContainsKey(songID))
                            {
                                DataRow rowALBUM_TRACK = dictSongTrack[songID];
                                dictSongTrack.Remove(songID);

                                DataRow rowALBUM = rowMatch.GetParentRow("R_ALBUM2MATCH");
                                string trackID = (string)rowALBUM[dsAlbumTrack.ColName.AlbumTrackID];
                                string trackTitle = (string)rowALBUM[dsAlbumTrack.ColName.AlbumTrackTitle];
                                XmlNode nodeTrackXml = (XmlNode)rowALBUM[dsAlbumTrack.ColName.AlbumTrackXMLNode];
                                string albumName = (string)rowALBUM[dsAlbumTrack.ColName.AlbumName];
                                XmlNode nodeAlbumXml = (XmlNode)rowALBUM[dsAlbumTrack.ColName.AlbumXMLNode];
                                // The genre code stored for the song comes from the album row's
                                // track genre column, not from the earlier track response.
                                string albumGenreCode = (string)rowALBUM[dsAlbumTrack.ColName.AlbumTrackGenreCode];

                                rowALBUM_TRACK.BeginEdit();
                                rowALBUM_TRACK["ALBUM_ID"] = fixedAlbumID;
                                rowALBUM_TRACK["TRACK_ID"] = trackID;
                                rowALBUM_TRACK["GENRE_CODE"] = albumGenreCode;
                                rowALBUM_TRACK.EndEdit();


                                // Track and album XML are kept once per ID, for info table sub IDs
                                // 3 and 1. An empty ID is skipped.
                                if (!string.IsNullOrEmpty(trackID) && !dictTrackXml.ContainsKey(trackID))
                                    dictTrackXml.Add(trackID, new object[] { 3, nodeTrackXml, trackTitle });
                                if (!string.IsNullOrEmpty(fixedAlbumID) && !dictArtXml.ContainsKey(fixedAlbumID))
                                    dictArtXml.Add(fixedAlbumID, new object[] { 1, nodeAlbumXml, albumName });

                                // The album artist is read from the album node, and the performer
                                // and composer from the track node, each from the first match. A
                                // value is stored in the row, and collected for artist handling,
                                // only if it is non-empty and accepted by IsAvailableArtistID.
                                string[][] updVals = new string[][] {
                            new string[] {
                                "ALBUMARTIST_ID", XMLUtil.GetNodeValueIndirect(nodeAlbumXml, "artistID/text()")
                            },
                            new string[] {
                                "PERFORMER_ID", XMLUtil.GetNodeValueIndirect(nodeTrackXml, "performers/shortPerformer/ID/text()")
                            },
                            new string[] {
                                "COMPOSER_ID", XMLUtil.GetNodeValueIndirect(nodeTrackXml, "composers/shortComposer/ID/text()")
                            }
                        };
                                foreach (string[] upd in updVals)
                                {
                                    string strColName = upd[0];
                                    string amgArtID = upd[1];
                                    if (!string.IsNullOrEmpty(amgArtID) && ArtistLookupUtility.IsAvailableArtistID(amgArtID))
                                    {
                                        rowALBUM_TRACK.BeginEdit();
                                        rowALBUM_TRACK[strColName] = amgArtID;
                                        rowALBUM_TRACK.EndEdit();
                                        if (!dictLookupAmgArtID.ContainsKey(amgArtID))
                                            dictLookupAmgArtID.Add(amgArtID, null);
                                    }
                                }
                                // Commits the row edits in tblResult, which is read later by
                                // column name.
                                rowALBUM_TRACK.AcceptChanges();
                            }
                        }
                    }
                    bRun = false;
                    // Any referenced artist that is not yet in dictLookupArtist and not in the
                    // info table is requested now. One new request defers all writes for this
                    // pass. When the rerun comes from taskManAny_EventManage, those IDs are
                    // already in dictLookupArtist, so no new request is made.
                    foreach (string artistID in dictLookupAmgArtID.Keys)
                    {
                        if (!dictLookupArtist.ContainsKey(artistID))
                        {
                            if (0 > viewLassoInfo.Find(new object[] { 2, artistID }))
                            {
                                // Download artist for information
                                ArtistLookupTask task = new ArtistLookupTask(evRunning, lassoServer, lassoSak, lassoCulture, artistID);
                                task.requestControlObject = requestControlObject;
                                taskManArtist.AddRequest(new Zalnodor.Utility.TaskMethodHandler(task.Exec), task);
                                bRun = true;

                                ArtistLookupInfo artist = new ArtistLookupInfo(artistID, LookupStat.Processing);
                                dictLookupArtist.Add(artistID, artist);
                            }
                        }
                    }
                    if (bRun)
                    {
                        // A deferring pass adds nothing to listTableUpdateData, so the rerun
                        // builds the complete set once.
                        transactionCommit = false;
                    }
                    else
                    {
                        // Insert or Update to table LassoInfo.
                        foreach (Dictionary<string, object[]> dictMapping in new Dictionary<string, object[]>[] { dictTrackXml, dictArtXml })
                        {
                            // Each track and album not already in the info table gets an InfoTable
                            // update. It has int value 2, the node wrapped under a new dmrResponse
                            // root as the first string, and the title or album name as the second.
                            foreach (string key in dictMapping.Keys)
                            {
                                object[] obj = dictMapping[key];
                                int subID = (int)obj[0];
                                XmlNode xmlNode = (XmlNode)obj[1];
                                string strValue = (string)obj[2];

                                if (viewLassoInfo.Find(new object[] { subID, key }) < 0)
                                {
                                    int[] intValues = new int[] { 0, 0, 0, 0, 0 };
                                    string[] strValues = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
                                    XmlDocument doc = new XmlDocument();
                                    // The wrapper root has count 1 and xml:space preserve.
                                    // ImportNode deep-copies the node into the new document,
                                    // because a node cannot be appended to a different document.
                                    doc.LoadXml("<dmrResponse count=\"1\" xml:space=\"preserve\" />");
                                    doc.DocumentElement.AppendChild(doc.ImportNode(xmlNode, true));
                                    intValues[0] = 2;
                                    strValues[0] = doc.DocumentElement.OuterXml;
                                    strValues[1] = strValue;
                                    listTableUpdateData.Add(new TableUpdateData(
                                        TableUpdateData.TableTypeEnum.InfoTable,
                                        1004,
                                        subID, key, intValues, strValues));
                                }
                            }
                        }

                        // 스태기에 다운로드 받은 artistxml 정보를 보관시킨다.
                        foreach (string amgArtID in dictLookupAmgArtID.Keys)
                        {
                            // Artist XML is stored under sub ID 2 only for artists of this group
                            // whose lookup came back Found and that are still absent from the info
                            // table. Entries marked NotFound or Exists write nothing.
                            if (dictLookupArtist.ContainsKey(amgArtID) && viewLassoInfo.Find(new object[] { 2, amgArtID }) < 0)
                            {
                                int[] intValues = new int[] { 0, 0, 0, 0, 0 };
                                string[] strValues = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

                                ArtistLookupInfo artist = dictLookupArtist[amgArtID];
                                if (artist.Status == LookupStat.Found)
                                {
                                    intValues[0] = 2;
                                    strValues[0] = artist.Xml.OuterXml;
                                    strValues[1] = artist.ArtistName;
                                    listTableUpdateData.Add(new TableUpdateData(TableUpdateData.TableTypeEnum.InfoTable, 1004, 2, amgArtID, intValues, strValues));
                                }
                            }
                        }

                        // FPテーブルを更新 songIDを利用して一つずつアップデート
                        foreach (DataRow row in ((DataTable)tblResult).Rows)
                        {
                            // Each result row becomes a song_att update built on the song's
                            // current values from GetAtt, so any column not set below keeps its
                            // stored content. A song without a song_att row gets no update.
                            string songID = (string)row["SONG_ID"];
                            string amgTrackID = (string)row["TRACK_ID"];
                            string amgAlbumID = (string)row["ALBUM_ID"];
                            string amgPerformerID = (string)row["PERFORMER_ID"];
                            string amgGenreCode = (string)row["GENRE_CODE"];

                            int[] intValues;
                            string[] strValues;
                            if (GetAtt(songID, out intValues, out strValues))
                            {
                                // A matched song gets 2 in the first two int values, and the track
                                // ID, genre, album ID and track ID again in string slots 0, 2, 3
                                // and 4. An unmatched song gets 3 in the first three int values
                                // and keeps its strings.
                                if (!string.IsNullOrEmpty(amgTrackID) && !string.IsNullOrEmpty(amgAlbumID))
                                {
                                    intValues[0] = 2;
                                    strValues[0] = amgTrackID;
                                    strValues[2] = amgGenreCode;
                                    intValues[1] = 2;
                                    strValues[3] = amgAlbumID;
                                    strValues[4] = amgTrackID;

                                    bool foundPerformerInfo = false;
                                    // The performer counts as known if the info table holds it
                                    // under sub ID 2 or this group's lookup found it. A known
                                    // performer gives 2 in the third int value and the performer
                                    // ID in the second string; otherwise they are 3 and empty. For
                                    // example, a performer whose lookup was NotFound gives 3 and
                                    // an empty string.
                                    if (!string.IsNullOrEmpty(amgPerformerID))
                                    {
                                        if (0 <= viewLassoInfo.Find(new object[] { 2, amgPerformerID }))
                                        {
                                            foundPerformerInfo = true;
                                        }
                                        else if (dictLookupArtist.ContainsKey(amgPerformerID))
                                        {
                                            ArtistLookupInfo artist = dictLookupArtist[amgPerformerID];
                                            if (artist.Status == LookupStat.Found)
                                            {
                                                foundPerformerInfo = true;
                                            }
                                        }
                                    }
                                    if (foundPerformerInfo)
                                    {
                                        intValues[2] = 2;
                                        strValues[1] = amgPerformerID;
                                    }
                                    else
                                    {
                                        intValues[2] = 3;
                                        strValues[1] = string.Empty;
                                    }
                                }
                                else
                                {
                                    intValues[0] = 3;
                                    intValues[1] = 3;
                                    intValues[2] = 3;
                                }
                                listTableUpdateData.Add(new TableUpdateData(TableUpdateData.TableTypeEnum.SongAttTable, 1004, 1, songID, intValues, strValues));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception during matching is logged and reported as OtherError, which
                    // stops the run. Commit is cleared, so nothing is written.
                    Zalnodor.Utility.ExceptionLog.Write(ex, "BackgroundLookup.matchingAndStore() Fail");
                    NotifyCompletedEventMathod(AnalysisResut.OtherError);
                    transactionCommit = false;
                }
            }
            finally
            {
                // A committed pass writes the whole pending batch in one tableUpdate call,
                // including earlier -1, -2 and 3 updates from analyzeNext and the handlers.
                if (transactionCommit && 0 < listTableUpdateData.Count)
                {
                    tableUpdate(listTableUpdateData);
                    foreach (TableUpdateData curTableData in listTableUpdateData)
                    {
                        if (curTableData.TableType == TableUpdateData.TableTypeEnum.SongAttTable)
                        {
                            string songID = curTableData.Key;
                            string targetArtistID = null;
                            string targetAlbumID = null;
                            // Empty strings become null in the notification. For example, an
                            // unmatched song yields (2, id, null) and (1, id, null) unless its
                            // stored strings already held IDs.
                            if (curTableData.StrValues[1] != string.Empty)
                                targetArtistID = curTableData.StrValues[1];
                            if (curTableData.StrValues[3] != string.Empty)
                                targetAlbumID = curTableData.StrValues[3];
                            NotifyLookupedEvent(2, songID, targetArtistID);
                            NotifyLookupedEvent(1, songID, targetAlbumID);
                        }
                    }
                    // Cleared only after a committed write, so an uncommitted batch is kept for a
                    // later pass.
                    listTableUpdateData.Clear();
                }
            }
        }

        /// <summary>
        /// Returns true only for a non-empty ID that is neither in the info table under sub ID 2
        /// nor already in dictLookupArtist.
        /// </summary>
        private bool requireLookupArtist(string artistID)
        {
            if (string.IsNullOrEmpty(artistID))
                return false;

            int index = viewLassoInfo.Find(new object[] { 2, artistID });
            if (0 <= index)
                return false;

            if (dictLookupArtist.ContainsKey(artistID))
                return false;

            return true;
        }

        private void raiseNotifyLookupSuspendedResumedEventMethod(bool suspended)
        {
            if (NotifyLookupSuspendedResumedEvent != null)
            {
                NotifyLookupSuspendedResumedEvent(suspended);
            }
        }

        /// <summary>
        /// Returns strDefault when the node is null or has a null Value, such as a text() node that
        /// was not found. The single-argument overload defaults to an empty string.
        /// </summary>
        private static String GetNodeValue(XmlNode node, string strDefault)
        {
            return (node == null || node.Value == null) ? strDefault : node.Value;
        }
        private static String GetNodeValue(XmlNode node)
        {
            return GetNodeValue(node, string.Empty);
        }

        /// <summary>
        /// Analysis completion notice.
        /// </summary>
        /// 
        private void NotifyCompletedEventMathod(AnalysisResut result)
        {
            // Raises the event only when a handler is attached and the run is active, and calls
            // Stop first. Only the first completion of a run is reported; later ones find
            // IsStopped true. With no handler attached nothing happens, and the run is not
            // stopped.
            if (NotifyCompletedEvent != null && !IsStopped)
            {
                this.Stop();
                NotifyCompletedEvent(result);
            }
        }

        /// <summary>
        /// One pending row write, either to the song_att table, where Key is the song ID, or to the
        /// info table, where Key is the item ID. The constructor copies exactly the first five
        /// entries of each array, so later changes to the caller's arrays do not affect the queued
        /// update. Arrays shorter than five throw IndexOutOfRangeException.
        /// </summary>
        public class TableUpdateData
        {
            public readonly TableTypeEnum TableType;
            public readonly int AttID;
            public readonly int SubID;
            public readonly string Key;
            public readonly int[] IntValues = new int[5];
            public readonly string[] StrValues = new string[] { "", "", "", "", "" };

            public TableUpdateData(TableTypeEnum type, int attID, int subID, string key, int[] intValues, string[] strValues)
            {
                TableType = type;
                AttID = attID;
                SubID = subID;
                Key = key;
                for (int a = 0; a < 5; a++)
                    IntValues[a] = intValues[a];
                for (int a = 0; a < 5; a++)
                    StrValues[a] = strValues[a];
            }

            public enum TableTypeEnum
            {
                SongAttTable = 1,
                InfoTable = 2
            }
        }

        /// <summary>
        /// Status and Xml are changed by the artist handler after construction. Xml stays null
        /// until a response arrives, and ArtistName stays empty unless the performer node was
        /// found.
        /// </summary>
        private class ArtistLookupInfo
        {
            public LookupStat Status;
            
            public readonly string ArtistID;
            public XmlDocument Xml;
            public string ArtistName = string.Empty;

            public ArtistLookupInfo(string artistID, LookupStat status)
            {
                ArtistID = artistID;
                Status = status;
            }
        }

        /// <summary>
        /// Exists means the info table already held the artist, Processing means a request is
        /// queued, and the artist handler sets Found or NotFound.
        /// </summary>
        private enum LookupStat
        {
            Exists,
            Processing,
            Found,
            NotFound
        }
    }
}
