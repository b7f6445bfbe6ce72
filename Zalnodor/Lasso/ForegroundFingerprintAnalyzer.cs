/*
 * Runs two lookup pipelines over five background task managers, one manager per stage: a per-song
 * pipeline and a separate composer pipeline. NextRequest takes song ids queued by AddRequest one
 * at a time. For each song a fingerprint task runs first, and its result feeds a track lookup. A
 * confident track match then feeds an album lookup, and performer and album artist ids feed artist
 * lookups that are registered at most once each. Each stage's task-state callback writes into the
 * song's ForegroungFingerprintResponse in dictTrackAlbum, then ProgressReports raises progress,
 * hands out finished responses and starts the next queued song. Composer ids have their own queue,
 * manager and result set, and every created task shares the evRunning handle that Suspend and
 * Resume toggle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Xml;
using Zalnodor.Utility;
using Zalnodor.Music.Types;
using System.Globalization;
using System.Text.RegularExpressions;
using AMG.Lasso;

namespace Zalnodor.Lasso
{
    public class ForegroundFingerprintAnalyzer
    {
        /// <summary>
        /// Passed as maxResponses to every album lookup task.
        /// </summary>
        private const int MAX_RESPONSES = 30;
        /// <summary>
        /// Minimum track confidence for a match to continue to the album and artist lookups. A
        /// confidence of 7 ends the song with NoData, while 8 continues.
        /// </summary>
        private const int ALLOW_CONFIDENCE_VALUE = 8;

        /// <summary>
        /// ProgressReports does all its work only while NotifyProgressEvent has a subscriber,
        /// including finishing songs and starting the next queued one. The composer flow depends on
        /// NotifyComposerProgressEvent in the same way.
        /// </summary>
        public event NotifyProgressDelegate NotifyProgressEvent;
        public event NotifyProgressDelegate NotifyComposerProgressEvent;
        /// <summary>
        /// Without a subscriber here, a finished song's response is not removed from dictTrackAlbum
        /// and AllRequestCompleted is not reached from the song path.
        /// </summary>
        public event NotifyTrackCompletedDelegate NotifyTrackCompletedEvent;
        public event NotifyAllCompletedDelegate NotifyAllCompletedEvent;
        /// <summary>
        /// NotifyComposerCompletedEvent is raised only through BeginInvoke on its target, and only
        /// when that target implements ISynchronizeInvoke.
        /// </summary>
        public event NotifyAllCompletedDelegate NotifyComposerCompletedEvent;
        public delegate void NotifyProgressDelegate(string songId, ForegroundFingerprintAnalysisPhase phase, TaskState state);
        public delegate void NotifyTrackCompletedDelegate(string songId, ForegroundFingerprintAnalysisPhase phase, ForegroungFingerprintResponse e);
        public delegate void NotifyAllCompletedDelegate();
        /// <summary>
        /// AddTrackRequest reads info only when this delegate returns true, because the protected
        /// check short-circuits on a false result.
        /// </summary>
        public delegate bool FindSongDelegate(string songID, out ISongInfo info, out ISongFile file);
        public delegate CultureInfo DesiredLangugaeSettingDelegate();

        /// <summary>
        /// Song ids waiting for a fingerprint. NextRequest dequeues one only while the fingerprint
        /// manager has no active thread.
        /// </summary>
        private Queue<string> requestQueue = new System.Collections.Generic.Queue<string>();
        // Add Composer to Queue
        private Queue<string> requestQueueComposer = new System.Collections.Generic.Queue<string>();

        /// <summary>
        /// Request ids issued by each manager and still awaited. A callback whose id is not in its
        /// list is handled like a cancellation and only advances the queue. Ids are removed when
        /// their task reports Completed.
        /// </summary>
        private List<int> fpRequestIds = new List<int>();
        private List<int> trackRequestIds = new List<int>();
        private List<int> albumRequestIds = new List<int>();
        private List<int> artistRequestIds = new List<int>();
        private List<int> composerRequestIds = new List<int>();

        /// <summary>
        /// Holds one response per song in the pipeline, keyed by song id. An entry exists from
        /// AddTrackRequest until GetResultValue removes it, and AllRequestCompleted needs this
        /// dictionary empty.
        /// </summary>
        private IDictionary<string, ForegroungFingerprintResponse> dictTrackAlbum = new Dictionary<string, ForegroungFingerprintResponse>();
        /// <summary>
        /// Artist ids found in track and album responses, each registered once so it is looked up
        /// once until Clear.
        /// </summary>
        private ArtistResultManager artistResultManager = new ArtistResultManager();
        private ArtistResultManager composerResultManager = new ArtistResultManager();

        /// <summary>
        /// Starts signalled; Suspend resets it and Resume sets it. The same handle is given to
        /// every task the analyzer creates.
        /// </summary>
        private EventWaitHandle evRunning;

        private IBackgroundTaskManager taskManFP;
        private IBackgroundTaskManager taskManTrack;
        private IBackgroundTaskManager taskManAlbum;
        private IBackgroundTaskManager taskManArtist;
        // Add TaskManager for Composer Recognize
        private IBackgroundTaskManager taskManComposer;

        /// <summary>
        /// Server and key are passed unchanged to every lookup task, and both stay null until Setup
        /// runs.
        /// </summary>
        private string lassoServer;
        private string lassoSak;

        /// <summary>
        /// Set by Setup. AddTrackRequest invokes findSongMethod, and every lookup task creation
        /// invokes DesiredLangugaeSettingMethod.
        /// </summary>
        private FindSongDelegate findSongMethod;
        private DesiredLangugaeSettingDelegate DesiredLangugaeSettingMethod;

        /// <summary>
        /// Fingerprint, LookupTrack and LookupAlbum select which response field SetLookupData
        /// fills. LookupComposer only labels composer progress.
        /// </summary>
        public enum ForegroundFingerprintAnalysisPhase
        {
            Fingerprint, LookupTrack, LookupArtist, LookupAlbum, LookupComposer, Completed
        }

        /// <summary>
        /// Accumulates one song's results across phases. Each phase overwrites State, so it holds
        /// the outcome of whichever phase reported last.
        /// </summary>
        public class ForegroungFingerprintResponse
        {
            private AmgLassoResponseState _state;
            private Fingerprint _fingerprint;
            private XmlDocument _xmlTrack;
            private XmlDocument _xmlAlbum;

            public ForegroungFingerprintResponse()
            {
            }

            public AmgLassoResponseState State
            {
                get { return this._state; }
                set { this._state = value; }
            }

            public Fingerprint Fingerprint
            {
                get { return this._fingerprint; }
                set { this._fingerprint = value; }
            }

            public XmlDocument Track
            {
                get { return this._xmlTrack; }
                set { this._xmlTrack = value; }
            }

            public XmlDocument Album
            {
                get { return this._xmlAlbum; }
                set { this._xmlAlbum = value; }
            }
        }

        /// <summary>
        /// Keeps lookup state per artist id; the dictionary key ensures each id is held once.
        /// </summary>
        public class ArtistResultManager
        {
            private Dictionary<string, ArtistResultInfo> _dictResult = new Dictionary<string, ArtistResultInfo>();

            public ArtistResultManager()
            {
            }

            /// <summary>
            /// Returns true only for a new id, which callers use as the gate to start exactly one
            /// lookup per id. A duplicate returns false and leaves the existing entry untouched.
            /// </summary>
            public bool AddInfo(string amgArtistId)
            {
                if (!this._dictResult.ContainsKey(amgArtistId))
                {
                    ArtistResultInfo aInfo = new ArtistResultInfo(amgArtistId);
                    this._dictResult.Add(amgArtistId, aInfo);
                    return true;
                }
                return false;
            }

            public bool ContainsArtistID(string amgArtistId)
            {
                return this._dictResult.ContainsKey(amgArtistId);
            }

            /// <summary>
            /// Returns false with null info for an id that was never added or has been removed by
            /// Clear.
            /// </summary>
            public bool TryGetArtistResultInfo(string amgArtistId, out ArtistResultInfo info)
            {
                info = null;
                return this._dictResult.TryGetValue(amgArtistId, out info);
            }

            /// <summary>
            /// Any entry still in State None counts as pending. An empty manager counts as
            /// complete, so a run that found no artists can still finish.
            /// </summary>
            public bool IsCompleted
            {
                get
                {
                    foreach (ArtistResultInfo info in this._dictResult.Values)
                    {
                        if (info.State == AmgLassoResponseState.None)
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }

            public void Clear()
            {
                this._dictResult.Clear();
            }

            /// <summary>
            /// Returns the internal dictionary itself, so later lookups and Clear change what the
            /// caller holds.
            /// </summary>
            public Dictionary<string, ArtistResultInfo> GetResult()
            {
                return this._dictResult;
            }
        }

        /// <summary>
        /// State starts at the enum default until its lookup reports. XML is set only for a
        /// Completed lookup.
        /// </summary>
        public class ArtistResultInfo
        {
            private string _amgArtsitId;
            private AmgLassoResponseState _state;
            private XmlDocument _xml;

            public ArtistResultInfo(string artsitId)
            {
                this._amgArtsitId = artsitId;
            }

            public AmgLassoResponseState State
            {
                get { return this._state; }
                set { this._state = value; }
            }

            public XmlDocument XML
            {
                get { return this._xml; }
                set { this._xml = value; }
            }
        }

        /// <summary>
        /// Each stage gets its own manager and handler, so results are routed by which manager
        /// raised them rather than by inspecting the task type.
        /// </summary>
        public ForegroundFingerprintAnalyzer()
        {
            this.evRunning = new EventWaitHandle(true, EventResetMode.ManualReset);

            this.taskManFP = new DelegateBackgroundTaskManagerImpl(1);
            this.taskManFP.TaskStateChangeEvent += new TaskStateChangeEventHandler(taskManFP_TaskStateChangeEvent);
            this.taskManTrack = new DelegateBackgroundTaskManagerImpl(1);
            this.taskManTrack.TaskStateChangeEvent += new TaskStateChangeEventHandler(taskManTrack_TaskStateChangeEvent);
            this.taskManAlbum = new DelegateBackgroundTaskManagerImpl(1);
            this.taskManAlbum.TaskStateChangeEvent += new TaskStateChangeEventHandler(taskManAlbum_TaskStateChangeEvent);
            this.taskManArtist = new DelegateBackgroundTaskManagerImpl(1);
            this.taskManArtist.TaskStateChangeEvent += new TaskStateChangeEventHandler(tastManArtist_TaskStateChangeEvent);
            this.taskManComposer = new DelegateBackgroundTaskManagerImpl(1);
            this.taskManComposer.TaskStateChangeEvent += new TaskStateChangeEventHandler(tastManComposer_TaskStateChangeEvent);
        }

        /// <summary>
        /// Must run before Start or StartComposetRequest. The stored delegates are invoked when a
        /// song is looked up and each time a lookup task is built.
        /// </summary>
        public void Setup(string lassoServer, string lassoSak, FindSongDelegate findSong, DesiredLangugaeSettingDelegate desiredLangugae)
        {
            this.lassoServer = lassoServer;
            this.lassoSak = lassoSak;
            this.findSongMethod = findSong;
            this.DesiredLangugaeSettingMethod = desiredLangugae;
        }

        /// <summary>
        /// Only enqueues the id; nothing starts until Start or a later progress callback calls
        /// NextRequest.
        /// </summary>
        public void AddRequest(string songID)
        {
            this.requestQueue.Enqueue(songID);
        }

        public void AddComposerRequest(string amgComposerId)
        {
            this.requestQueueComposer.Enqueue(amgComposerId);
        }

        /// <summary>
        /// True while any of the five managers reports an active thread. Ids still sitting in a
        /// queue do not count.
        /// </summary>
        public bool IsActive
        {
            get
            {
                if (this.taskManFP.ActiveThreadCount > 0 ||
                    this.taskManTrack.ActiveThreadCount > 0 ||
                    this.taskManArtist.ActiveThreadCount > 0 ||
                    this.taskManAlbum.ActiveThreadCount > 0 ||
                    this.taskManComposer.ActiveThreadCount > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Starts at most one song; the remaining songs follow from progress callbacks.
        /// </summary>
        public void Start()
        {
            this.NextRequest();
        }

        /// <summary>
        /// Starts at most one new composer lookup; later ones follow from ProgressReportsComposer.
        /// </summary>
        public void StartComposetRequest()
        {
            this.NextComposerRequest();
        }

        /// <summary>
        /// Cancels every manager, then signals evRunning again if the analyzer is suspended, and
        /// finally clears all state. The composer queue itself is not emptied by Clear.
        /// </summary>
        public void Stop()
        {
            this.taskManFP.CalcelAll();
            this.taskManTrack.CalcelAll();
            this.taskManAlbum.CalcelAll();
            this.taskManArtist.CalcelAll();
            this.taskManComposer.CalcelAll();

            if (this.IsSuspended)
            {
                this.Resume();
            }
            this.Clear();
        }

        /// <summary>
        /// Only resets evRunning; tasks already queued in the managers are not cancelled.
        /// </summary>
        public void Suspend()
        {
            this._isSuspended = true;
            this.evRunning.Reset();
        }

        public void Resume()
        {
            this.evRunning.Set();
            this._isSuspended = false;
        }

        private bool _isSuspended;

        public bool IsSuspended
        {
            get { return this._isSuspended; }
        }

        /// <summary>
        /// Removing the entry on read means a second call for the same id returns null. The entry
        /// also stops blocking AllRequestCompleted and a later AddTrackRequest for the same id.
        /// </summary>
        public ForegroungFingerprintResponse GetResultValue(string songID)
        {
            ForegroungFingerprintResponse value = null;
            if (this.dictTrackAlbum.TryGetValue(songID, out value))
            {
                this.dictTrackAlbum.Remove(songID);
            }
            return value;
        }

        public Dictionary<string, ArtistResultInfo> GetArtsitResultValue()
        {
            return this.artistResultManager.GetResult();
        }

        public Dictionary<string, ArtistResultInfo> GetComposerResultValue()
        {
            return this.composerResultManager.GetResult();
        }

        /// <summary>
        /// A canceled task or an unknown id only pulls the next song. On Completed with a
        /// fingerprint, the song's own tags override fingerprint fields where present, and a track
        /// lookup is queued. A null fingerprint or CompletedWithError marks the song Failed, which
        /// makes ProgressReports finish it. A Running report leaves the response untouched and only
        /// reports progress.
        /// </summary>
        private void taskManFP_TaskStateChangeEvent(ITaskStateChangeArgs args)
        {
            if (args.TaskCanceled)
            {
                NextRequest();
                return;
            }
            if (!this.fpRequestIds.Contains(args.RequestID))
            {
                NextRequest();
                return;
            }
            FPAnalyzeTask task = (FPAnalyzeTask)args.UserParams;
            TaskState state = args.TaskState;
            AmgLassoResponseState logUpState = AmgLassoResponseState.None;
            if (args.TaskState == TaskState.Completed)
            {
                Fingerprint fp = task.GetResult();
                if (fp != null)
                {
                    this.fpRequestIds.Remove(args.RequestID);
                    // Takes the first run of four digits from the year tag, so YEAR "1999-05"
                    // gives ReleaseDate "1999 XX XX". A tag without four consecutive digits leaves
                    // ReleaseDate as the fingerprint had it.
                    Regex regexYesr = new Regex(@"\d{4}");
                    if (!String.IsNullOrEmpty(task.info.ALBUM_NAME))
                    {
                        fp.Album = task.info.ALBUM_NAME;
                    }
                    if (!String.IsNullOrEmpty(task.info.ARTIST_NAME))
                    {
                        fp.Artist = task.info.ARTIST_NAME;
                    }
                    if (!String.IsNullOrEmpty(task.info.SONG_NAME))
                    {
                        fp.Song = task.info.SONG_NAME;
                    }
                    Match matchYear = regexYesr.Match(task.info.YEAR);
                    if (matchYear.Success)
                    {
                        fp.ReleaseDate = string.Format("{0} XX XX", matchYear.Value);
                    }
                    // Zero or negative track numbers and bitrates count as absent and keep the
                    // fingerprint's values.
                    if (task.info.ALBUM_TRACK > 0)
                    {
                        fp.TrackNumber = task.info.ALBUM_TRACK;
                    }
                    if (!String.IsNullOrEmpty(task.info.FILE_NAME))
                    {
                        fp.FileName = task.info.FILE_NAME;
                    }
                    if (task.info.BIT_RATE > 0)
                    {
                        fp.Bitrate = task.info.BIT_RATE;
                    }

                    // The desired language is read again for each task, so a change applies to
                    // songs whose track lookup starts later.
                    TrackLookupTask trackTask = new TrackLookupTask(evRunning, lassoServer, lassoSak,
                        this.DesiredLangugaeSettingMethod.Invoke(), task.songID, fp);
                    int trackTaskId = this.taskManTrack.AddRequest(new TaskMethodHandler(trackTask.Exec), trackTask);
                    this.trackRequestIds.Add(trackTaskId);
                    // Storing the fingerprint with state Completed keeps the song open.
                    // ProgressReports finishes a song only on Failed, NoData or the album phase.
                    this.SetLookupData(task.songID, ForegroundFingerprintAnalysisPhase.Fingerprint, fp, AmgLassoResponseState.Completed);
                    logUpState = AmgLassoResponseState.Completed;
                }
                else
                {
                    logUpState = AmgLassoResponseState.Failed;
                    this.SetLookupData(task.songID, ForegroundFingerprintAnalysisPhase.Fingerprint, null, AmgLassoResponseState.Failed);
                }
            }
            else if (args.TaskState == TaskState.CompletedWithError)
            {
                logUpState = AmgLassoResponseState.Failed;
                this.SetLookupData(task.songID, ForegroundFingerprintAnalysisPhase.Fingerprint, null, AmgLassoResponseState.Failed);
            }
            this.ProgressReports(task.songID, ForegroundFingerprintAnalysisPhase.Fingerprint, state, logUpState);
        }

        /// <summary>
        /// A found, Completed response with confidence of at least ALLOW_CONFIDENCE_VALUE starts an
        /// album lookup by track id, plus an artist lookup for a new performer id. A not-found
        /// response, low confidence or a missing track id gives NoData, which ends the song in
        /// ProgressReports. Errors are classified by ConfirmLookupOccuredException.
        /// </summary>
        private void taskManTrack_TaskStateChangeEvent(ITaskStateChangeArgs args)
        {
            if (args.TaskCanceled)
            {
                NextRequest();
                return;
            }
            if (!this.trackRequestIds.Contains(args.RequestID))
            {
                NextRequest();
                return;
            }
            AmgLassoResponseState logUpState = AmgLassoResponseState.None;
            XmlDocument trackXml = null;
            TrackLookupTask trackTask = (TrackLookupTask)args.UserParams;
            TaskState state = args.TaskState;
            if (args.TaskState == TaskState.Completed)
            {
                this.trackRequestIds.Remove(args.RequestID);
                trackXml = trackTask.GetResult();
                if (!AmgLassoBaseResponseXML.IsNotFound(trackXml))
                {
                    // A missing or unparsable confidence becomes 0, so it always falls below the
                    // threshold.
                    int confidence = this.GetIntNode(trackXml.SelectSingleNode("/dmrResponse/track/confidence/text()"), 0);
                    if (confidence >= ALLOW_CONFIDENCE_VALUE)
                    {
                        XmlNode nodeTrackId = trackXml.SelectSingleNode("/dmrResponse/track/trackID/text()");
                        if (nodeTrackId != null)
                        {
                            string trackId = nodeTrackId.Value;

                            AlbumLookupTask albumTask = new AlbumLookupTask(evRunning, lassoServer, lassoSak, DesiredLangugaeSettingMethod.Invoke(), trackTask.songID, trackId);
                            albumTask.maxResponses = MAX_RESPONSES;
                            int albumTaskId = this.taskManAlbum.AddRequest(albumTask.Exec, albumTask);
                            this.albumRequestIds.Add(albumTaskId);
                            logUpState = AmgLassoResponseState.Completed;
                        }
                        else
                        {
                            // Without a track id there is no album step, so NoData ends the song
                            // here, but the performer's artist lookup below still starts.
                            logUpState = AmgLassoResponseState.NoData;
                        }

                        string artistID = string.Empty;
                        XmlNode nodeArtistId = trackXml.SelectSingleNode("/dmrResponse/track/performers/shortPerformer/ID/text()");
                        if (nodeArtistId != null)
                        {
                            artistID = nodeArtistId.Value;
                            // AddInfo registers the id and returns false for one already seen, so
                            // an artist shared by many songs is looked up once.
                            if (ArtistLookupUtility.IsAvailableArtistID(artistID) &&
                                this.artistResultManager.AddInfo(artistID))
                            {
                                ArtistLookupTask artistTask = new ArtistLookupTask(evRunning, lassoServer, lassoSak,
                                    this.DesiredLangugaeSettingMethod.Invoke(), artistID);
                                int artistTaskId = this.taskManArtist.AddRequest(new TaskMethodHandler(artistTask.Exec), artistTask);
                                this.artistRequestIds.Add(artistTaskId);
                            }
                        }
                    }
                    else
                    {
                        logUpState = AmgLassoResponseState.NoData;
                    }
                }
                else
                {
                    logUpState = AmgLassoResponseState.NoData;
                }
            }
            else if (args.TaskState == TaskState.CompletedWithError)
            {
                logUpState = this.ConfirmLookupOccuredException(args);
            }
            // Running reports leave the response alone. Every other state stores the track XML,
            // which is null unless the task completed.
            if (args.TaskState != TaskState.Running)
            {
                this.SetLookupData(trackTask.songID, ForegroundFingerprintAnalysisPhase.LookupTrack, trackXml, logUpState);
            }
            this.ProgressReports(trackTask.songID, ForegroundFingerprintAnalysisPhase.LookupTrack, state, logUpState);
        }

        /// <summary>
        /// Artist results go into artistResultManager, not into any song's response, and a
        /// successful result calls neither ProgressReports nor NextRequest. Only the entry's State,
        /// and on Completed its XML, change. AllRequestCompleted then checks whether this was the
        /// last pending artist.
        /// </summary>
        private void tastManArtist_TaskStateChangeEvent(ITaskStateChangeArgs args)
        {
            if (args.TaskCanceled)
            {
                NextRequest();
                return;
            }
            if (!this.artistRequestIds.Contains(args.RequestID))
            {
                NextRequest();
                return;
            }
            AmgLassoResponseState logUpState = AmgLassoResponseState.None;
            XmlDocument trackXml = null;
            ArtistLookupTask artistTask = (ArtistLookupTask)args.UserParams;
            TaskState state = args.TaskState;
            // Returning early keeps a running artist in its pending state, so IsCompleted stays
            // false.
            if (args.TaskState == TaskState.Running)
            {
                return;
            }
            else if (args.TaskState == TaskState.Completed)
            {
                this.artistRequestIds.Remove(args.RequestID);
                trackXml = artistTask.GetResult();
                if (!AmgLassoBaseResponseXML.IsNotFound(trackXml))
                {
                    logUpState = AmgLassoResponseState.Completed;
                }
                else
                {
                    logUpState = AmgLassoResponseState.NoData;
                }
            }
            else
            {
                // Every state other than Running and Completed lands here and is classified by
                // exception type.
                logUpState = this.ConfirmLookupOccuredException(args);
            }
            ArtistResultInfo info;
            if (this.artistResultManager.TryGetArtistResultInfo(artistTask.artistID, out info))
            {
                if (logUpState == AmgLassoResponseState.Completed)
                {
                    info.XML = trackXml;
                }
                info.State = logUpState;
                this.AllRequestCompleted(); // check artistResult.complete
            }
        }

        /// <summary>
        /// The album phase is the last step for a song: any non-Running report finishes the song in
        /// ProgressReports, whatever the outcome. A found response yields the artist ids of its
        /// albums, and each new, valid id starts one artist lookup before the song finishes.
        /// AllRequestCompleted therefore keeps waiting for those lookups.
        /// </summary>
        private void taskManAlbum_TaskStateChangeEvent(ITaskStateChangeArgs args)
        {
            if (args.TaskCanceled)
            {
                NextRequest();
                return;
            }
            if (!this.albumRequestIds.Contains(args.RequestID))
            {
                NextRequest();
                return;
            }
            AmgLassoResponseState logUpState = AmgLassoResponseState.None;
            XmlDocument trackXml = null;
            TaskState state = args.TaskState;
            AlbumLookupTask albumTask = (AlbumLookupTask)args.UserParams;
            if (args.TaskState == TaskState.Completed)
            {
                this.albumRequestIds.Remove(args.RequestID);
                trackXml = albumTask.GetResult();
                if (!AmgLassoBaseResponseXML.IsNotFound(trackXml))
                {
                    logUpState = AmgLassoResponseState.Completed;
                    List<string> artistIDs = this.GetArtistIDListFromAlbumTracks(trackXml);
                    if (artistIDs.Count > 0)
                    {
                        foreach (string artistID in artistIDs)
                        {
                            if (ArtistLookupUtility.IsAvailableArtistID(artistID) &&
                                !this.artistResultManager.ContainsArtistID(artistID) &&
                                this.artistResultManager.AddInfo(artistID))
                            {
                                ArtistLookupTask artistTask = new ArtistLookupTask(evRunning, lassoServer, lassoSak,
                                    this.DesiredLangugaeSettingMethod.Invoke(), artistID);
                                int artistTaskId = this.taskManArtist.AddRequest(new TaskMethodHandler(artistTask.Exec), artistTask);
                                this.artistRequestIds.Add(artistTaskId);
                            }
                        }
                    }
                }
                else
                {
                    logUpState = AmgLassoResponseState.NoData;
                }
            }
            else if (args.TaskState == TaskState.CompletedWithError)
            {
                logUpState = this.ConfirmLookupOccuredException(args);
            }
            if (args.TaskState != TaskState.Running)
            {
                this.SetLookupData(albumTask.songID, ForegroundFingerprintAnalysisPhase.LookupAlbum, trackXml, logUpState);
            }
            this.ProgressReports(albumTask.songID, ForegroundFingerprintAnalysisPhase.LookupAlbum, state, logUpState);
        }

        /// <summary>
        /// Mirrors the artist handler against composerResultManager and checks composer completion
        /// after every non-Running report. It reports through ProgressReportsComposer, which starts
        /// the next composer id.
        /// </summary>
        private void tastManComposer_TaskStateChangeEvent(ITaskStateChangeArgs args)
        {
            if (args.TaskCanceled)
            {
                this.NextComposerRequest();
                return;
            }
            if (!this.composerRequestIds.Contains(args.RequestID))
            {
                this.NextComposerRequest();
                return;
            }

            AmgLassoResponseState logUpState = AmgLassoResponseState.None;
            XmlDocument trackXml = null;
            TaskState state = args.TaskState;
            ArtistLookupTask artistTask = (ArtistLookupTask)args.UserParams;
            if (args.TaskState == TaskState.Running)
            {
                return;
            }
            else if (args.TaskState == TaskState.Completed)
            {
                this.composerRequestIds.Remove(args.RequestID);
                trackXml = artistTask.GetResult();
                if (!AmgLassoBaseResponseXML.IsNotFound(trackXml))
                {
                    logUpState = AmgLassoResponseState.Completed;
                }
                else
                {
                    logUpState = AmgLassoResponseState.NoData;
                }
            }
            else
            {
                logUpState = this.ConfirmLookupOccuredException(args);
            }
            ArtistResultInfo info;
            // ProgressReportsComposer, and with it the next composer request, runs only when the
            // id has an entry in composerResultManager.
            if (this.composerResultManager.TryGetArtistResultInfo(artistTask.artistID, out info))
            {
                if (logUpState == AmgLassoResponseState.Completed)
                {
                    info.XML = trackXml;
                }
                info.State = logUpState;
                this.ProgressReportsComposer(artistTask.artistID, ForegroundFingerprintAnalysisPhase.LookupComposer, state, logUpState);
            }
            this.AllComposerCompletedEvent(); // check composer complete
        }

        /// <summary>
        /// CommunicationException, LassoServerException, TimeoutException and
        /// UnexpectedErrorException map to Failed. Any other exception, or none at all, maps to
        /// NoData. Both results end a song in ProgressReports.
        /// </summary>
        private AmgLassoResponseState ConfirmLookupOccuredException(ITaskStateChangeArgs args)
        {
            AmgLassoResponseState logUpState;
            if (args.OccuredException is CommunicationException)
            {
                logUpState = AmgLassoResponseState.Failed;
            }
            else if (args.OccuredException is LassoServerException ||
                args.OccuredException is TimeoutException ||
                args.OccuredException is UnexpectedErrorException)
            {
                logUpState = AmgLassoResponseState.Failed;
            }
            else
            {
                logUpState = AmgLassoResponseState.NoData;
            }
            return logUpState;
        }

        /// <summary>
        /// Returns true when songs remain queued, whether one was started or the fingerprint
        /// manager was busy. Returns false when the queue is empty or the dequeued song did not
        /// start. Only one song is in the fingerprint stage at a time, because a song is dequeued
        /// only when that manager has no active thread.
        /// </summary>
        private bool NextRequest()
        {
            if (this.requestQueue.Count > 0)
            {
                if (this.taskManFP.ActiveThreadCount < 1)
                {
                    // A song that is not found or is protected reports through ProgressReports,
                    // which re-enters NextRequest, so the next queued song is tried at once. An
                    // empty or already pending id starts nothing until a later callback.
                    string songID = this.requestQueue.Dequeue();
                    // A song that cannot be started has already been reported as failed inside
                    // AddTrackRequest, or is still pending from an earlier request.
                    if (!this.AddTrackRequest(songID))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only one composer lookup is started per call, skipping ids already registered; the rest
        /// are started one by one from the progress callback.
        /// </summary>
        private bool NextComposerRequest()
        {
            // Ids that AddInfo rejects as already registered are dequeued and dropped. The return
            // value is false in every case.
            while (this.requestQueueComposer.Count > 0)
            {
                string composerId = this.requestQueueComposer.Dequeue();
                if (this.ExecuteComposerRequest(composerId))
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// An empty id returns false without creating a response slot or making any report.
        /// </summary>
        private bool AddTrackRequest(string songID)
        {
            if (string.IsNullOrEmpty(songID))
            {
                return false;
            }
            // A response slot is created before the song lookup so that failure can be recorded in
            // it. A song id that is already pending is not started again.
            if (this.dictTrackAlbum.ContainsKey(songID))
            {
                return false;
            }
            this.dictTrackAlbum.Add(songID, new ForegroungFingerprintResponse());
            ISongInfo info;
            ISongFile file;
            // Protected songs are treated like missing ones: the slot is marked Failed and
            // reported, which finishes the song through ProgressReports.
            if (!this.findSongMethod.Invoke(songID, out info, out file) || info.IS_PROTECTED)
            {
                this.SetLookupData(songID, ForegroundFingerprintAnalysisPhase.Fingerprint, null, AmgLassoResponseState.Failed);
                this.ProgressReports(songID, ForegroundFingerprintAnalysisPhase.Fingerprint, TaskState.CompletedWithError, AmgLassoResponseState.Failed);
                return false;
            }
            FPAnalyzeTask fpTask = new FPAnalyzeTask(evRunning, info, file);
            int fpTaskId = this.taskManFP.AddRequest(fpTask.Exec, fpTask);
            this.fpRequestIds.Add(fpTaskId);
            return true;
        }

        /// <summary>
        /// Returns false without starting anything when the composer id is already registered.
        /// </summary>
        private bool ExecuteComposerRequest(string composerId)
        {
            if (this.composerResultManager.AddInfo(composerId))
            {
                ArtistLookupTask artistTask = new ArtistLookupTask(evRunning, lassoServer, lassoSak,
                    this.DesiredLangugaeSettingMethod.Invoke(), composerId);
                int artistTaskId = this.taskManComposer.AddRequest(new TaskMethodHandler(artistTask.Exec), artistTask);
                this.composerRequestIds.Add(artistTaskId);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A song finishes when this phase's result is Failed or NoData, or when the album phase
        /// reports any non-Running state. For example, a Completed fingerprint only reports
        /// progress, while a NoData track lookup finishes the song. NextRequest runs after every
        /// report, which is what moves the song queue forward.
        /// </summary>
        private void ProgressReports(string songId, ForegroundFingerprintAnalysisPhase phase, TaskState state, AmgLassoResponseState result)
        {
            if (this.NotifyProgressEvent != null)
            {
                this.NotifyProgressEvent(songId, phase, state);
                if (result == AmgLassoResponseState.Failed ||
                    result == AmgLassoResponseState.NoData ||
                    (phase == ForegroundFingerprintAnalysisPhase.LookupAlbum && state != TaskState.Running))
                {
                    this.TrackAlbumRequestCompleted(songId, phase);
                }
                this.NextRequest();
            }
        }

        // Add Notify function to recognize composer
        private void ProgressReportsComposer(string composerId, ForegroundFingerprintAnalysisPhase phase, TaskState state, AmgLassoResponseState result)
        {
            // The composer id travels in the song id parameter of the progress delegate.
            if (this.NotifyComposerProgressEvent != null)
            {
                this.NotifyComposerProgressEvent(composerId, ForegroundFingerprintAnalysisPhase.LookupComposer, state);
                NextComposerRequest();
            }
        }

        /// <summary>
        /// GetResultValue removes the response, so subscribers get it once and it no longer counts
        /// toward AllRequestCompleted. A later completion for the same id delivers null.
        /// </summary>
        private void TrackAlbumRequestCompleted(string songID, ForegroundFingerprintAnalysisPhase phase)
        {
            if (this.NotifyTrackCompletedEvent != null)
            {
                this.NotifyTrackCompletedEvent(songID, phase, this.GetResultValue(songID));
                this.AllRequestCompleted();
            }
        }

        /// <summary>
        /// Needs an empty song queue, no song left in dictTrackAlbum and no artist still pending.
        /// isCompleted makes the event fire once until Clear resets it. It is called both when a
        /// song finishes and when an artist reports, since either can be the last outstanding
        /// piece.
        /// </summary>
        private void AllRequestCompleted()
        {
            if (this.requestQueue.Count < 1 &&
                this.dictTrackAlbum.Count < 1 &&
                this.artistResultManager.IsCompleted &&
                !this.isCompleted)
            {
                this.isCompleted = true;
                if (this.NotifyAllCompletedEvent != null)
                {
                    this.NotifyAllCompletedEvent();
                }
            }
        }

        /// <summary>
        /// No once-only flag guards this event. If the delegate's target does not implement
        /// ISynchronizeInvoke, nothing is raised. For a multicast delegate, Target is the last
        /// subscriber's target.
        /// </summary>
        private void AllComposerCompletedEvent()
        {
            if (this.requestQueueComposer.Count < 1 &&
                this.composerResultManager.IsCompleted &&
                this.NotifyComposerCompletedEvent != null)
            {
                ISynchronizeInvoke si = this.NotifyComposerCompletedEvent.Target as ISynchronizeInvoke;
                if (si != null)
                {
                    si.BeginInvoke(this.NotifyComposerCompletedEvent, null);
                }
            }
        }

        /// <summary>
        /// The indexer throws for a song no longer in dictTrackAlbum, and the catch discards that,
        /// so writes after GetResultValue has removed the response are ignored. State is always
        /// set, and the value goes only to the field chosen by phase.
        /// </summary>
        private void SetLookupData(string songId, ForegroundFingerprintAnalysisPhase phase, object value, AmgLassoResponseState state)
        {
            try
            {
                ForegroungFingerprintResponse resp = this.dictTrackAlbum[songId];
                resp.State = state;
                switch (phase)
                {
                    case ForegroundFingerprintAnalysisPhase.Fingerprint:
                        resp.Fingerprint = (Fingerprint)value;
                        break;
                    case ForegroundFingerprintAnalysisPhase.LookupTrack:
                        resp.Track = (XmlDocument)value;
                        break;
                    case ForegroundFingerprintAnalysisPhase.LookupAlbum:
                        resp.Album = (XmlDocument)value;
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// int.Parse uses the current culture. Any parse failure, a null node or a null value
        /// returns defaultValue, so "abc" gives 0.
        /// </summary>
        private int GetIntNode(XmlNode node, int defaultValue)
        {
            int result = defaultValue;
            if (node != null)
            {
                string value = node.Value;
                if (value != null)
                {
                    try
                    {
                        result = int.Parse(value);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Resets song state, artist state and the completion flag, plus composer ids and results.
        /// requestQueueComposer is left as it is.
        /// </summary>
        public void Clear()
        {
            this.fpRequestIds.Clear();
            this.trackRequestIds.Clear();
            this.albumRequestIds.Clear();
            this.artistRequestIds.Clear();
            this.composerRequestIds.Clear();
            this.requestQueue.Clear();
            this.dictTrackAlbum.Clear();
            this.artistResultManager.Clear();
            this.composerResultManager.Clear();
            this.isCompleted = false;
        }

        /// <summary>
        /// Leaves the composer queue in place, so StartComposetRequest would continue with the
        /// remaining ids.
        /// </summary>
        public void ClearComposerRequest()
        {
            this.composerRequestIds.Clear();
            this.composerResultManager.Clear();
        }

        private bool isCompleted;

        /// <summary>
        /// Collects distinct artist ids in document order from the albumsFromTracks list. A null
        /// document or no matches gives an empty list.
        /// </summary>
        private List<string> GetArtistIDListFromAlbumTracks(XmlDocument xml)
        {
            List<string> artistIDs = new List<string>();
            if (xml != null)
            {
                XmlNodeList list = xml.SelectNodes("/dmrResponse/albumsFromTracks/album/artistID/text()");
                if (list != null)
                {
                    foreach (XmlNode node in list)
                    {
                        if (!artistIDs.Contains(node.Value))
                        {
                            artistIDs.Add(node.Value);
                        }
                    }
                }
            }
            return artistIDs;
        }
    }
}
