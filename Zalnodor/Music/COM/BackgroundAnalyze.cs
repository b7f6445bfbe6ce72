/*
 * Runs song analysis on one background worker thread. Songs come first from a request queue filled
 * by PostAnalyzeRequest, then from song-attribute rows still pending analysis; each is passed to
 * SongAnalyze.AnalyzeOnePath and the result is written back to the master database. Start, Update
 * and Resume create the worker or wake it through the shared EventWaitHandle, while Suspend,
 * AnalysisSetting and Stop steer it through flags read under lock(this) or declared volatile.
 * Start, progress, per-file result and batch completion are raised as events, using BeginInvoke
 * when the handler's target is an ISynchronizeInvoke needing it. Whenever the worker has nothing
 * to do, is suspended or is stopped, it waits on the handle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime;
using System.Windows.Forms;
using System.Threading;

using Zalnodor.Music.Database;
using Zalnodor.Music.File;
using Zalnodor.Music.Types;

using Zalnodor.Utility;


namespace Zalnodor.Music.COM
{
    public class BackgroundAnalyze
    {
        #region EventDelegate

        /// <summary>
        /// All four events are raised on the worker thread; each raiser marshals through
        /// BeginInvoke when the delegate's Target is an ISynchronizeInvoke that reports
        /// InvokeRequired, and otherwise calls the handlers directly on the worker.
        /// </summary>
        public delegate void AnalyzeStartNotifyEventHandler(object sender, AnalyzeStartNotifyEventArgs e);
        public event AnalyzeStartNotifyEventHandler OnAnalyzeStartNotify;

        public delegate void StatusNotifyEventHandler(object sender, StatusNotifyEventArgs e);
        public event StatusNotifyEventHandler OnStatusNotify;

        /// <summary>
        /// Raised once per finished song with FatalError, Successed, Failed or Canceled, together
        /// with the batch counters as they stand at that moment.
        /// </summary>
        public delegate void AnalizFinishedFileNotifyEventhandler(object sender, AnalizFinishedFileNotifyEventArgs e);
        public event AnalizFinishedFileNotifyEventhandler OnAnalizeFinishedFilesNotify;

        /// <summary>
        /// Raised from ResetProgress when the worker goes idle, but only if a batch had been
        /// started by SetMaxProgressValue.
        /// </summary>
        public delegate void AnalyzeCompletedEventHandler(object sender, System.EventArgs e);
        public event AnalyzeCompletedEventHandler OnAnalyzeCompleted;

        #endregion EventDelegate

        #region フィールド

        //スレッド状態をあらわすフラグ
        private volatile bool _keepAlive = true;
        //バックグラウンド解析実行中のステータス
        private BackgroundAnalyzeState _backgroundAnalyzeState;
        //バックグラウンド解析スレッド
        private Thread _backgroungThread;
        //解析スレッドのスレッド制御
        private static EventWaitHandle ewh;
        //楽曲解析オブジェクト
        private SongAnalyze _songAnalyze;
        //解析停止制御
        private volatile bool _analyzeCancel;
        //データベースインスタンス
        private IMasterDatabase2 _dbMaster;
        //親フォーム
        private Form _parentForm;
        //楽曲リクエスト制御のためのCollection
        private Queue<string> _analyzeRequestQueue = new Queue<string>();
        //リクエスト制御時のバックグラウンド解析実行フラグ
        private bool _useBackgroundAnalyze;
        //リクエスト終了時のステータス制御用中断フラグ
        private bool _suspend;

        private bool _bLoopWait;

        /// <summary>
        /// True from the first SetMaxProgressValue of a batch until ResetProgress; while false,
        /// added totals and success counts are ignored and no completion event fires.
        /// </summary>
        private bool _analysisStart;

        /// <summary>
        /// Batch total shown in the events: fixed once per batch by SetMaxProgressValue, raised by
        /// AddMaxProgressValue, lowered when an already classified song is canceled.
        /// </summary>
        private int _maxAnalysisFiles;
        
        /// <summary>
        /// Counts only songs whose analysis succeeded in the current batch; failures and
        /// cancellations leave it unchanged.
        /// </summary>
        private int _nowAnalyzedFiles;

        /// <summary>
        /// 0 means stopped and cancels the current song, 1 adds a 2 ms sleep per progress callback,
        /// and any other value adds no delay.
        /// </summary>
        private int _analysisSetting;

        #endregion フィールド

        #region コンストラクタ
        /// <summary>
        /// With useBackgroundAnalyze false, Start, Stop, Abort, Update, Resume and Suspend all do
        /// nothing, so requests posted through PostAnalyzeRequest stay queued because no thread is
        /// ever created.
        /// </summary>
        public BackgroundAnalyze(Form parent, IMasterDatabase2 dataBaseInstance, bool useBackgroundAnalyze)
        {
            _parentForm = parent;
            _dbMaster = dataBaseInstance;
            _useBackgroundAnalyze = useBackgroundAnalyze;
        }
        #endregion コンストラクタ
        #region パブリック関数
        /// <summary>
        /// CreateThread starts a worker only in the NotReady state and merely signals it in the
        /// Ready state, so repeated calls never create a second thread; once a worker has exited,
        /// the state is Finalizing and neither branch acts.
        /// </summary>
        public void Start()
        {
            if (_useBackgroundAnalyze == true)
            {
                this.CreateThread();
            }
        }
        /// <summary>
        /// The order matters: the cancel flag makes the progress callback answer false, clearing
        /// _keepAlive ends the outer loop, and Set releases a worker parked on WaitOne. Join then
        /// blocks the caller until the thread has returned. The handle exists here because it is
        /// created together with the thread.
        /// </summary>
        public void Stop()
        {
            if (_useBackgroundAnalyze == true && _backgroungThread != null)
            {
                _analyzeCancel = true;
                _keepAlive = false;
                ewh.Set();

                _backgroungThread.Join();
                _backgroungThread = null;
            }
        }
        /// <summary>
        /// Threadを強制中断する。
        /// </summary>
        public void Abort()
        {
            // Thread.Abort raises ThreadAbortException inside AnalyzeThread, where it is logged
            // and the finally block sets Finalizing and disposes the M4A buffer; Join waits for
            // that to finish.
            if (_useBackgroundAnalyze == true && _backgroungThread != null)
            {
                _backgroungThread.Abort();
                _backgroungThread.Join();
                _backgroungThread = null;
            }
        }
        /// <summary>
        /// Behaves exactly like Start: it creates the worker if none exists yet, or wakes an idle
        /// one.
        /// </summary>
        public void Update()
        {
            if (_useBackgroundAnalyze == true)
            {
                CreateThread();
            }
        }

        /// <summary>
        /// With AnalysisSetting at 0 nothing happens and the worker stays parked. Otherwise the
        /// suspend flag is cleared before Start wakes the worker, so on waking it fetches a file
        /// instead of parking again. The nested lock(this) taken through AnalyzeState is re-entrant
        /// on the same thread.
        /// </summary>
        public void Resume()
        {
            if ( _useBackgroundAnalyze)
            {
                lock (this)
                {
                    if (this._analysisSetting != 0)
                    {
                        this._suspend = false;
                        this.Start();
                    }
                }
            }
        }
        /// <summary>
        /// Only sets the flag and does not wait. The worker notices it at the top of its loop or in
        /// the next progress callback, then marks itself Ready and blocks on the handle.
        /// </summary>
        public void Suspend()
        {
            if ( _useBackgroundAnalyze )
            {
                lock (this)
                {
                    _suspend = true;
                }
            }
        }
        /// <summary>
        /// Read by the worker under the same lock that Suspend, Resume and AnalysisSetting use when
        /// they write the flag.
        /// </summary>
        private bool IsSusspend
        {
            get
            {
                bool r = false;
                lock( this )
                {
                    if( _suspend .Equals( true ))
                    {
                        r = true;
                    }
                }
                return r;
            }
        }

        #endregion パブリック関数
        #region プロパティ
        /// <summary>
        /// BackgroundScan動作時バックグラウンド解説実施状態
        /// </summary>
        private BackgroundAnalyzeState AnalyzeState
        {
            // Written by callers through CreateThread (Running) and by the worker (Ready before
            // waiting, Finalizing on exit), so both accessors take the lock on this.
            get
            {
                BackgroundAnalyzeState e = default(BackgroundAnalyzeState);
                lock (this)
                {
                    e = _backgroundAnalyzeState;
                }
                return e;
            }
            set
            {
                lock (this)
                {
                    _backgroundAnalyzeState = value;
                }
            }
        }
        #endregion プロパティ

        #region BackgroundDelete関連関数

        /// <summary>
        /// NotReady is the enum's default value, so only the first call on a fresh instance creates
        /// a thread. The handle is auto-reset and starts unsignaled, so each Set releases one
        /// WaitOne. It is a static field, so it is shared by all instances.
        /// </summary>
        private void CreateThread()
        {
            if (AnalyzeState.Equals(BackgroundAnalyzeState.NotReady))
            {
                _backgroungThread = new Thread(AnalyzeThread);
                _backgroungThread.Priority = ThreadPriority.Normal;
                _backgroungThread.Name = "BackgroundAnalyzeThread";
                _backgroungThread.SetApartmentState(ApartmentState.STA);
                ewh = new EventWaitHandle(false,EventResetMode.AutoReset);
                this._songAnalyze = new SongAnalyze();

                // Running is set before the thread starts, so a second call that arrives before
                // the worker reaches its loop matches neither branch and starts no duplicate.
                AnalyzeState = BackgroundAnalyzeState.Running;
                _keepAlive = true;
                _backgroungThread.Start();
            }
            else if (AnalyzeState.Equals(BackgroundAnalyzeState.Ready))
            {
                // The worker sets Ready only just before it calls WaitOne, so this Set resumes it
                // either at the top of its loop or inside the progress callback.
                ewh.Set();
            }
        }

        private void AnalyzeThread()
        {
            // Created before the try so that the finally block disposes it on every exit,
            // including an abort or the fatal OutOfMemory return.
            M4AWorking tempMp4Data = new M4AWorking();

            try
            {
                #region ファイルオープン

                // Reused across passes; every FileFound or FileNotFound path fills all fields
                // before they are read.
                AnalyzeFileInfo fileInfo = default(AnalyzeFileInfo);
                SongAnalyze.AnalyzedData analyzedData = new SongAnalyze.AnalyzedData();
                // Starts at -1, which no progress value equals. It is not reset between songs, so
                // the first report for a new song is skipped if its value equals the last one
                // sent.
                int progressPercent = -1;

                _analyzeCancel = false;

                AnalysisFileStatus fileStatus = AnalysisFileStatus.NoAnalysisFile;
                while (_keepAlive)
                {
                    // Cleared on each pass so that a cancel which ended the previous song, or
                    // arrived in between, does not stop the next song at once.
                    _analyzeCancel = false;
                    // AnalysisSetting 0 turns into a suspend, and fileStatus NoAnalysisFile routes
                    // the pass into the idle branch below. Resume or a nonzero AnalysisSetting
                    // clears the flag and signals the worker.
                    if (IsStopped)
                    {
                        fileStatus = AnalysisFileStatus.NoAnalysisFile;
                        this.Suspend();
                    }
                    else if (IsSusspend)
                    {
                        AnalyzeState = BackgroundAnalyzeState.Ready;
                        ewh.WaitOne();
                        continue;
                    }
                   else
                    {
                       // Queued requests take priority over the table scan; see GetAnalyzeFile.
                       fileStatus = GetAnalyzeFile(ref fileInfo);
                    }
                    // While suspended, nothing is fetched and the worker waits on the handle, so
                    // queued requests stay queued. A file fetched just before a suspend pauses in
                    // the progress callback.
                    if (AnalysisFileStatus.FileFound == fileStatus)
                    {
                        #region 解析ファイルあり

                        // A live view of this song's attribute 1001/0 row. Apostrophes are doubled
                        // for the filter literal, e.g. ab'c becomes 'ab''c'. Because a DataView
                        // follows its table, the callback's Count checks see the row if it is
                        // deleted during analysis.
                        DataView viewAtt = new DataView();
                        viewAtt.Table = _dbMaster.GetSongAttTable();
                        viewAtt.RowFilter = string.Format("{0}='{1}' and {2}={3} and {4}={5}",
                                                            "SONG_ID", fileInfo.songID.Replace("'", "''"),
                                                            "ATT_ID", 1001,
                                                            "ATT_SUB_ID", 0);

                        // The file path, not the song name, is what the start event receives as
                        // its second argument.
                        this.AnalizeStartNotifyEvent(fileInfo.songID, fileInfo.filePath);
                        Application.DoEvents();
                        // Retry counter: the first OutOfMemoryException triggers a garbage
                        // collection and one more try, and a second one ends the worker.
                        int count = 0;
                        bool analyzeResult = false;
                        AnalyzeFileType analyzeFileType = AnalyzeFileType.NotYet;
                        // Repeats only after the first OutOfMemoryException; a normal return and
                        // any other exception both leave the loop.
                        while (true)
                        {
                            analyzeResult = false;
                            analyzeFileType = AnalyzeFileType.NotYet;
                            // Classified again on each try: Failed when the song has no such row,
                            // Analyzed when INT_VALUE1 to INT_VALUE3 are all nonzero, and NotYet
                            // otherwise. The callback and the cancel path depend on this value.
                            if (viewAtt.Count == 0)
                            {
                                analyzeFileType = AnalyzeFileType.Failed;
                            }
                            else if ((int)viewAtt[0]["INT_VALUE1"] != 0 &&
                                (int)viewAtt[0]["INT_VALUE2"] != 0 &&
                                (int)viewAtt[0]["INT_VALUE3"] != 0 )
                            {
                                analyzeFileType = AnalyzeFileType.Analyzed;
                            }

                            try
                            {
                                SafeTick progressSafeTick = new SafeTick();
                                // Blocking call; analyzedData is filled by ref and the anonymous
                                // callback receives (now, max). The callback answers false when
                                // the row has vanished, when the song has been deleted, or when a
                                // cancel was requested, and true otherwise.
                                analyzeResult = this._songAnalyze.AnalyzeOnePath(
                                                true,
                                                fileInfo.filePath, fileInfo.fileSize,
                                                fileInfo.duration,
                                                fileInfo.sampligRate,
                                                fileInfo.channel,
                                                fileInfo.genreName,
                                                ref analyzedData
                                                , delegate(int now, int max)
                                                {
                                                    // Pausing inside the callback keeps the current
                                                    // song's place: the worker marks itself Ready so
                                                    // that Start can Set the handle, then continues from
                                                    // this point.
                                                    if (IsSusspend)
                                                    {
                                                        AnalyzeState = BackgroundAnalyzeState.Ready;
                                                        ewh.WaitOne();
                                                    }
                                                    // Applies the per-callback throttle chosen by
                                                    // AnalysisSetting.
                                                    this.BackgroundThreadSleep();

                                                    #region Progress通知
                                                    // A report is sent only when the value changed and
                                                    // the SafeTick count since creation or the last send
                                                    // exceeds 100; progressPercent and the tick are
                                                    // updated only when a report is actually sent.
                                                    if (OnStatusNotify != null && progressPercent != now)
                                                    {
                                                        if (progressSafeTick.TickCount > 100)
                                                        {
                                                            StatusNotifyEventArgs ne = new StatusNotifyEventArgs(fileInfo.filePath, fileInfo.masterSongID, now, _nowAnalyzedFiles, _maxAnalysisFiles);

                                                            // BeginInvoke queues the delegate on the target's
                                                            // thread and returns without waiting, so the worker
                                                            // never blocks on the UI thread here.
                                                            ISynchronizeInvoke synch = OnStatusNotify.Target as ISynchronizeInvoke;
                                                            if (synch != null && synch.InvokeRequired)
                                                            {
                                                                synch.BeginInvoke(OnStatusNotify, new object[] { this, ne });
                                                            }
                                                            else
                                                            {
                                                                OnStatusNotify(this, ne);
                                                            }
                                                            progressPercent = now;
                                                            progressSafeTick.Reset();
                                                        }
                                                    }
                                                    #endregion Progress通知

                                                    #region 初回時のSongDatabase確認
                                                    // An empty view means the row is gone. If the row
                                                    // existed when the song started (NotYet or
                                                    // Analyzed), analysis ends at once. If the song
                                                    // never had a row (Failed), analysis continues only
                                                    // while FindSongByID still finds the song.
                                                    if (0 >= viewAtt.Count)
                                                    {
                                                        if (analyzeFileType == AnalyzeFileType.Failed)
                                                        {
                                                            ISongInfo tempSong = this._dbMaster.FindSongByID(fileInfo.targetID, fileInfo.songID);
                                                            if (tempSong == null)
                                                            {
                                                                //Songが見つからなければ楽曲削除されている
                                                                return false;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            return false;
                                                        }
                                                    }
                                                    if (0 >= viewAtt.Count)
                                                    {
                                                        if (analyzeFileType == AnalyzeFileType.Failed)
                                                        {
                                                            ISongInfo tempSong = this._dbMaster.FindSongByID(fileInfo.targetID, fileInfo.songID);
                                                            if (tempSong == null)
                                                            {
                                                                return false;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            return false;
                                                        }
                                                    }
                                                    #endregion 初回時のSongDatabase確認

                                                    #region キャンセル状態の確認
                                                    // Set by Stop, by PostAnalyzeRequest to make way for
                                                    // a queued song, and by AnalysisSetting 0.
                                                    if (_analyzeCancel)
                                                    {
                                                        return false;
                                                    }
                                                    #endregion キャンセル状態の確認

                                                    return true;
                                                });
                                // Leaves the retry loop whatever the result was; analyzeResult
                                // decides which path follows.
                                break;
                            }
                            catch (OutOfMemoryException e)
                            {
                                // On the second failure the return ends AnalyzeThread itself, not
                                // just this song, so the finally block sets Finalizing and later
                                // Start calls create no worker.
                                if (0 < count)//一回リトライしてダメならループ脱出
                                {
                                    ExceptionLog.Write(e, "BackgroundAnalyzeThread : OutOfMemory");

                                    AnalizFinishedFileNotifyEvent(BackAnalyisResult.FatalError,
                                                            fileInfo.songID,
                                                            fileInfo.songName,
                                                            0,
                                                            0,
                                                            fileInfo.targetID,
                                                            fileInfo.masterSongID);
                                    return;
                                }
                                else
                                {
                                    //メモリのクリーンアップを実施
                                    ExceptionLog.Write("Recover OutOfMemory@BackgroundAnalyze");
                                    GC.Collect();
                                    count++;
                                }
                            }
                            catch (Exception e)
                            {
                                // analyzeResult stays false, so the song takes the failure path
                                // below: its row is cleared and Failed is reported, unless the
                                // song was canceled or its row has vanished.
                                ExceptionLog.Write(e, "BackgroundAnalyzeThread : AnalyzeOnePath Exception Error [MSG={0}", e.Message);
                                break;
                            }
                        } //while loop

                        if (analyzeResult)
                        {
                            #region 解析成功時の処理

                            bool DBSaveResult = false;
                            // Counted before the save, so the success count rises even when the
                            // database write fails or the song has been removed.
                            AnalyzedFileCountIncrement();
                            try
                            {
                                // Both attributes are written under the database lock and only
                                // while the song still exists. The fourth element of the first
                                // array, 2, is the INT_VALUE4 value that the pending scan filters
                                // out.
                                using (this._dbMaster.Lock())
                                {
                                    ISongInfo song = this._dbMaster.FindSongByID(fileInfo.targetID, fileInfo.songID);
                                    if (song != null)
                                    {
                                        _dbMaster.SetSongAtt(fileInfo.songID,
                                                            1001,
                                                            0,
                                                            new int[] { analyzedData.CategoryID, 0, analyzedData.ZapPos, 2, 0 }, null);
                                        _dbMaster.SetSongAtt(fileInfo.songID,
                                                            1003,
                                                            1,
                                                            new int[] { analyzedData.Nrm_Peak, analyzedData.Nrm_Avg }, null);
                                        DBSaveResult = true;
                                    }
                                }
                            }
                            catch (Exception er)
                            {
                                ExceptionLog.Write(er, "BackgroundAnalyze - dbMaster.SetSongAtt");
                                // MessageBox.Show is modal, so the worker waits here until the box
                                // is closed.
                                MessageBox.Show(er.Message, "BackgroundAnalyze - dbMaster.SetSongAtt");
                            }

                            // Successed is reported only after both writes complete; a song
                            // deleted during analysis produces no finished event.
                            if (DBSaveResult)
                            {
                                AnalizFinishedFileNotifyEvent(BackAnalyisResult.Successed,
                                                        fileInfo.songID,
                                                        fileInfo.songName,
                                                        analyzedData.CategoryID,
                                                        analyzedData.ZapPos,
                                                        fileInfo.targetID,
                                                        fileInfo.masterSongID);
                            }
                            #endregion 解析成功時の処理
                        }
                        else
                        {
                            #region 解析失敗時の処理

                            // Failed is written and reported only when the song was not canceled
                            // and its row still exists. A song whose row vanished without a cancel
                            // gets no write and no event.
                            if (!_analyzeCancel && viewAtt.Count > 0)
                            {
                                using (this._dbMaster.Lock())
                                {
                                    ISongInfo song = this._dbMaster.FindSongByID(fileInfo.targetID, fileInfo.songID);
                                    if (song != null)
                                    {
                                        _dbMaster.SetSongAtt(fileInfo.songID,
                                                            1001,
                                                            0,
                                                            null, null);
                                    }
                                }

                                AnalizFinishedFileNotifyEvent(BackAnalyisResult.Failed,
                                                            fileInfo.songID,
                                                            fileInfo.songName,
                                                            0,
                                                            0,
                                                            fileInfo.targetID,
                                                            fileInfo.masterSongID);
                            }
                            else if (_analyzeCancel)
                            {
                                // The row is left untouched, so a canceled song still matches the
                                // pending scan.
                                AnalizFinishedFileNotifyEvent(BackAnalyisResult.Canceled,
                                                            fileInfo.songID,
                                                            fileInfo.songName,
                                                            0,
                                                            0,
                                                            fileInfo.targetID,
                                                            fileInfo.masterSongID);

                                // A canceled song classed Analyzed or Failed lowers the total,
                                // e.g. from 5 to 4; a canceled NotYet song leaves it at 5.
                                if (analyzeFileType != AnalyzeFileType.NotYet)
                                {
                                    _maxAnalysisFiles--;
                                }
                            }
                            #endregion 解析失敗時の処理
                        }
                        #endregion 解析ファイルあり
                    }
                    else if (AnalysisFileStatus.NoAnalysisFile == fileStatus)
                    {
                        // Marking the state Ready lets CreateThread's Ready branch wake the
                        // worker. ResetProgress raises the completion event if a batch ran and
                        // then zeroes the counters.
                        AnalyzeState = BackgroundAnalyzeState.Ready;

                        ResetProgress();

                        // MemoryFailPoint throws InsufficientMemoryException when it cannot
                        // reserve the requested megabytes; the probe is disposed at once, and a
                        // failure only triggers a collection before the worker sleeps.
                        try
                        {
                            // 1 MBのチェック
                            using (new MemoryFailPoint(1))
                            {
                            }
                        }
                        catch (InsufficientMemoryException)
                        {
                            GC.Collect();
                        }

                        ewh.WaitOne();

                    }
                    else if (fileStatus == AnalysisFileStatus.FileNotFound)
                    {
                        // The lookup uses fileInfo.targetID, as the success and failure paths do.
                        using (this._dbMaster.Lock())
                        {
                            // Reached only from the table scan, when the row's file is missing on
                            // disk; the song's attribute values are written as null and Failed is
                            // reported.
                            ISongInfo song = this._dbMaster.FindSongByID(fileInfo.targetID, fileInfo.songID);
                            if (song != null)
                            {
                                _dbMaster.SetSongAtt(fileInfo.songID,
                                        1001,
                                        0,
                                        null, null);
                            }
                        }

                        AnalizFinishedFileNotifyEvent(BackAnalyisResult.Failed,
                                                    fileInfo.songID,
                                                    fileInfo.songName,
                                                    0,
                                                    0,
                                                    fileInfo.targetID,
                                                    fileInfo.masterSongID);
                    }

                } //while
                #endregion ファイルオープン
            }
            catch (ThreadAbortException )
            {
                // Abort lands here. The runtime raises the exception again once this catch ends,
                // and finally still runs.
                ExceptionLog.Write("AnalyzeThread : ThreadAbortException");
            }
            finally
            {
                // Set on every exit: after Stop, after Abort and after the fatal OutOfMemory
                // return. CreateThread acts in neither its NotReady nor its Ready branch in this
                // state.
                AnalyzeState = BackgroundAnalyzeState.Finalizing;
                if (tempMp4Data != null)
                {
                    tempMp4Data.Dispose();
                }
            }
          
        }
        #endregion BackgroundDelete関連関数
        public void SetLoopWait( Boolean sw )
        {
            _bLoopWait = sw;
        }
        #region 楽曲解析/削除関連関数
        /// <summary>
        /// Returns FileFound from the queue without checking the disk. Otherwise only the first
        /// pending row is tried: if its song lookup fails, the result is NoAnalysisFile for this
        /// pass even when more rows match, and the worker goes idle.
        /// </summary>
        private AnalysisFileStatus GetAnalyzeFile(ref AnalyzeFileInfo fileInfo)
        {
            AnalysisFileStatus result = AnalysisFileStatus.NoAnalysisFile;

            if (this.GetAnalyzeRequestFileInfo(ref fileInfo) == true)
            {
                return AnalysisFileStatus.FileFound;
            }

            DataTable tableAtt = _dbMaster.GetSongAttTable();
            using (this._dbMaster.Lock())
            {
                DataView viewAtt = new DataView();
                viewAtt.Table = tableAtt;
                viewAtt.RowFilter = string.Format("{0}={1} and {2}={3} and {4}<>{5}",
                                                    "ATT_ID", 1001,
                                                    "ATT_SUB_ID", 0,
                                                    "INT_VALUE4", 2);
                if (viewAtt.Count > 0)
                {
                    DataRowView row = viewAtt[0];
                    string songID = (string)row["SONG_ID"];
                    // The column holds an int and the cast to uint is unchecked, so for example -1
                    // becomes 4294967295.
                    uint targetID = (uint)(int)row["TARGET_ID"];
                    int count1 = (int)row["INT_VALUE1"];
                    int count2 = (int)row["INT_VALUE2"];
                    int count3 = (int)row["INT_VALUE3"];
                    int status = (int)row["INT_VALUE4"];

                    if (status != 2)
                    {
                        ISongInfo song = this._dbMaster.FindSongByID(targetID, songID);
                        if (song != null)
                        {
                            ManagedPathContext context = ManagedPathContext.Create();
                            // Converts the song's managed directory plus file name into a real
                            // path; the path's UniqueID becomes the masterSongID reported in the
                            // events.
                            ManagedFilePath path = new ManagedFilePath(song.FILE_DIR.ManagedPath + song.FILE_NAME);
                            string filePath = context.GetRealPath(path);

                            fileInfo.songID = songID;
                            fileInfo.songName = song.SONG_NAME;
                            fileInfo.filePath = filePath;
                            fileInfo.fileSize = (uint)song.FILE_SIZE;
                            // Scaled by 1000 before the cast, e.g. 215 becomes 215000.
                            fileInfo.duration = (uint)(song.DURATION * 1000);
                            fileInfo.channel = (uint)song.SAMPLE_CH;
                            fileInfo.sampligRate = (uint)song.SAMPLE_RATE;
                            fileInfo.targetID = targetID;
                            fileInfo.masterSongID = path.UniqueID;
                            fileInfo.genreName = song.GENRE_NAME;

                            // Only existence is checked; FileNotFound makes the loop clear the
                            // song's attribute and report Failed.
                            if (System.IO.File.Exists(filePath))
                            {
                                result = AnalysisFileStatus.FileFound;
                            }
                            else
                            {
                                result = AnalysisFileStatus.FileNotFound;
                            }

                            // Takes effect only at the start of a batch, so the total becomes the
                            // number of pending rows at that moment, e.g. 12, and later calls are
                            // ignored until ResetProgress.
                            this.SetMaxProgressValue(viewAtt.Count);
                        }
                    }
                }
            }
            return result;
        }
        #endregion 楽曲解析/削除関連関数

        #region Event送信関数
        /// <summary>
        /// The counters are captured when the event is raised. The 5 ms pause happens only when a
        /// handler is attached, unlike in the other two raisers.
        /// </summary>
        private void AnalizeStartNotifyEvent(string songId, string songName)
        {
            if (OnAnalyzeStartNotify != null)
            {
                ISynchronizeInvoke synch = OnAnalyzeStartNotify.Target as ISynchronizeInvoke;
                AnalyzeStartNotifyEventArgs mne = new AnalyzeStartNotifyEventArgs(songId, songName, _nowAnalyzedFiles, _maxAnalysisFiles);
                if (synch != null && synch.InvokeRequired)
                {
                    synch.BeginInvoke(OnAnalyzeStartNotify, new object[] { this, mne });
                }
                else
                {
                    OnAnalyzeStartNotify(this, mne);
                }

                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// For Successed the success count has already been incremented when these arguments are
        /// captured; the 5 ms pause runs even with no handler attached.
        /// </summary>
        private void AnalizFinishedFileNotifyEvent(BackAnalyisResult result, string songId, string songName, int category, int zapPos, uint targetID, string masterSongID)
        {
            if (this.OnAnalizeFinishedFilesNotify != null)
            {
                AnalizFinishedFileNotifyEventArgs ne = new AnalizFinishedFileNotifyEventArgs(result, songId, songName, category, zapPos, targetID, masterSongID, _nowAnalyzedFiles, _maxAnalysisFiles);

                ISynchronizeInvoke synch = OnAnalizeFinishedFilesNotify.Target as ISynchronizeInvoke;
                if (synch != null && synch.InvokeRequired)
                {
                    synch.BeginInvoke(OnAnalizeFinishedFilesNotify, new object[] { this, ne });
                }
                else
                {
                    OnAnalizeFinishedFilesNotify(this, ne);
                }
            }
            Thread.Sleep(5);
        }

        #endregion Event送信関数

        #region 単一楽曲解析履歴関連

        /// <summary>
        /// 単一楽曲解析のリクエストを送る。
        /// </summary>
        /// <param name="songId"></param>
        public void PostAnalyzeRequest(string songId)
        {
            // Null IDs are ignored; an ID already waiting in the queue is not added twice, and in
            // that case no cancel or Start happens either.
            if (songId == null)
            {
                return;
            }

            lock (_analyzeRequestQueue)
            {
                if (_analyzeRequestQueue.Contains(songId) == false)
                {
                    _analyzeRequestQueue.Enqueue(songId);

                    // The cancel flag drops any song in progress so the request is handled next.
                    // Start then either wakes the idle worker or starts a new one.
                    this._analyzeCancel = true;
                    this.Start();
                }
            }
        }

        /// <summary>
        /// FIFO order. Clearing the cancel flag on dequeue keeps the cancel raised by
        /// PostAnalyzeRequest from stopping the requested song itself.
        /// </summary>
        private string GetAnalyzeRequest()
        {
            string result = null;
            lock (_analyzeRequestQueue)
            {
                if (_analyzeRequestQueue.Count > 0)
                {
                    result = _analyzeRequestQueue.Dequeue();
                    _analyzeCancel = false;
                }
            }
            return result;
        }
        /// <summary>
        /// Drains the queue until one ID resolves to a song; IDs whose lookup returns null are
        /// dropped. The lookup uses targetID 0 and stores 0 in fileInfo, so every later lookup for
        /// this song also uses 0. The file's existence is not checked.
        /// </summary>
        private bool GetAnalyzeRequestFileInfo(ref AnalyzeFileInfo fileInfo)
        {
            bool r = false;
            string songID = null;

            while ((songID = GetAnalyzeRequest()) != null)
            {
                if (songID != null)
                {
                    using (this._dbMaster.Lock())
                    {
                        uint targetID = 0;
                        ISongInfo song = this._dbMaster.FindSongByID(targetID, songID);

                        if (song != null)
                        {
                            DataTable tableAtt = _dbMaster.GetSongAttTable();
                            DataView viewAtt = new DataView();
                            viewAtt.Table = tableAtt;
                            viewAtt.RowFilter = string.Format("{0}={1} and {2}={3} and {4}<>{5}",
                                                    "ATT_ID", 1001,
                                                    "ATT_SUB_ID", 0,
                                                    "INT_VALUE4", 2);

                            ManagedPathContext context = ManagedPathContext.Create();
                            ManagedFilePath path = new ManagedFilePath(song.FILE_DIR.ManagedPath + song.FILE_NAME);
                            string filePath = context.GetRealPath(path);
                            fileInfo.songID = songID;
                            fileInfo.songName = song.SONG_NAME;
                            fileInfo.filePath = filePath;
                            fileInfo.fileSize = (uint)song.FILE_SIZE;
                            fileInfo.duration = (uint)(song.DURATION * 1000);
                            fileInfo.channel = (uint)song.SAMPLE_CH;
                            fileInfo.sampligRate = (uint)song.SAMPLE_RATE;
                            fileInfo.targetID = targetID;
                            fileInfo.masterSongID = path.UniqueID;
                            fileInfo.genreName = song.GENRE_NAME;

                            r = true;

                            // With pending rows, their count becomes the total if no batch has
                            // started yet. Without any, the request adds one, e.g. an idle worker
                            // starts a batch of 1 and a second request during it makes 2.
                            if (viewAtt.Count > 0)
                            {
                                this.SetMaxProgressValue(viewAtt.Count);
                            }
                            else
                            {
                                this.AddMaxProgressValue();
                            }
                            break;
                        }
                    }
                }
            }
            return r;
        }
        #endregion 

        #region プログレス関連
        /// <summary>
        /// Ignored when no batch has started, so an external caller cannot start one with this
        /// overload.
        /// </summary>
        public void AddMaxProgressValue( int addCount )
        {
            if( _analysisStart )
            {
                _maxAnalysisFiles += addCount;
            }
        }
        /// <summary>
        /// Starts a batch of 1 when none is running, otherwise adds 1 to the total.
        /// </summary>
        public void AddMaxProgressValue()
        {
            if (_analysisStart)
            {
                this.AddMaxProgressValue(1);
            }
            else
            {
                this.SetMaxProgressValue(1);
            }
        }
        /// <summary>
        /// ValueMeter専用
        /// </summary>
        /// <param name="max"></param>
        private void SetMaxProgressValue( int max )
        {
            // Only the first call of a batch counts; ResetProgress clears _analysisStart so the
            // next batch can set its own total.
            if( !_analysisStart )
            {
                this._analysisStart = true;
                this._maxAnalysisFiles = max;
            }
        }
        /// <summary>
        /// 終了ファイル数を加算する
        /// </summary>
        private void AnalyzedFileCountIncrement()
        {
            // Called only after a successful analysis, and only while a batch is running.
            if( _analysisStart )
            {
                _nowAnalyzedFiles++;
            }
        }
        /// <summary>
        /// Called each time the worker goes idle; for example, after 3 successes out of 4 the
        /// completion event fires and then all counters return to 0.
        /// </summary>
        private void ResetProgress()
        {
            if (this._analysisStart)
            {
                this.AnalyzeCompletedEvent();
            }
            this._analysisStart = false;
            this._maxAnalysisFiles = 0;
            this._nowAnalyzedFiles = 0;
        }
        #endregion プログレス関連

        #region 解析完了時処理
        private void AnalyzeCompletedEvent()
        {
            // Raised with EventArgs.Empty; handlers read the final counts from the last
            // finished-file event.
            if (this.OnAnalyzeCompleted != null)
            {
                ISynchronizeInvoke synch = this.OnAnalyzeCompleted.Target as ISynchronizeInvoke;
                if (synch != null && synch.InvokeRequired)
                {
                    synch.BeginInvoke(this.OnAnalyzeCompleted, new object[] { this, EventArgs.Empty });
                }
                else
                {
                    OnAnalyzeCompleted(this, EventArgs.Empty);
                }
            }

            Thread.Sleep(5);
        }
        #endregion 解析完了時処理

        public int AnalysisSetting
        {
            get
            {
                int r;
                lock (this)
                {
                    r = _analysisSetting;
                }
                return r;
            }

            set
            {
                lock (this)
                {
                    this._analysisSetting = value;
                    // Setting 0 cancels the current song and the worker's next pass treats it as
                    // stopped. A nonzero value clears a pending suspend and starts or wakes the
                    // worker; if it was not suspended, only the value changes.
                    if (this._analysisSetting == 0)
                    {
                        _analyzeCancel = true;
                    }
                    else
                    {
                        if (_suspend)
                        {
                            _suspend = false;
                            this.Start();
                        }
                    }
                }
            }
        }

        public bool IsStopped
        {
            get
            {
                bool r;
                lock (this)
                {
                    // True exactly when AnalysisSetting is 0, read under the same lock as the
                    // setter.
                    if (this._analysisSetting == 0)
                    {
                        r = true;
                    }
                    else
                    {
                        r = false;
                    }
                }
                return r;
            }
        }

        private void BackgroundThreadSleep()
        {
            // Called once per progress callback; at setting 1, 500 callbacks for one song add at
            // least 1000 ms, while 0, 2 and any other value add no delay.
            switch (this.AnalysisSetting)
            {
                case 0://なし
                    {
                    }
                    break;
                case 1://普通
                    System.Threading.Thread.Sleep(2);
                    break;
                case 2://リソース優先
                    {
                    }
                    break;
            }
        }

        #region INER CLASS
        internal struct AnalyzeFileInfo
        {
            /// <summary>
            /// Filled by ref by both lookups. Its targetID is 0 for queued requests and the row's
            /// TARGET_ID for the table scan.
            /// </summary>
            internal string songID;
            internal string songName;
            internal string filePath;
            internal uint fileSize;
            internal uint duration;
            internal uint sampligRate;
            internal uint channel;
            internal uint targetID;
            internal string masterSongID;
            internal string genreName;
        }
        /// <summary>
        /// BackgroundのExtraInfo列の状態を表し数値
        /// </summary>
        internal enum AnalyzeFileType : int
        {
            /// <summary>
            /// Chosen per try in AnalyzeThread from the song's attribute row; it controls the
            /// callback's deleted-song check and whether a cancel lowers the batch total.
            /// </summary>
            NotYet = 0, //未解析
            Analyzed = 1,//解析済
            Failed = 2,  //解析失敗
        }
      
        /// <summary>
        /// BackgroundScan動作時バックグラウンド解説実施状態
        /// </summary>
        internal enum BackgroundAnalyzeState : int
        {
            /// <summary>
            /// The default value; it is the only state in which CreateThread builds a thread.
            /// </summary>
            NotReady = 0,
            /// <summary>
            /// Set by the worker just before it blocks on the handle; in this state CreateThread
            /// only signals the handle.
            /// </summary>
            Ready = 1,
            Running = 2,
            /// <summary>
            /// Set in the worker's finally block and never left again.
            /// </summary>
            Finalizing = 3,
        }

        internal enum AnalysisFileStatus : int
        {
            /// <summary>
            /// Produced only by the table scan, when the song's file is missing on disk.
            /// </summary>
            FileNotFound,
            FileFound,
            NoAnalysisFile,
        }
         #endregion INER CLASS
    }
}
