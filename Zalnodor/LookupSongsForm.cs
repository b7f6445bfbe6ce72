/*
 * Lets the user look up fresh metadata for a set of songs and choose what to write back. The
 * constructor lists the passed-in rows in a replace grid, groups them by artist and album name,
 * and queues each song id on a shared static analyzer. That analyzer is started in OnShown and
 * reports progress and one response per song through events. Each completed response's album XML
 * is expanded into a candidate DataTable for the song's group. The candidates are scored against
 * the song's current cell texts and sorted; they fill a virtual-mode candidate grid, and the top
 * or user-picked one is copied into the replace row. OK first fetches composer data behind a
 * progress dialog, then writes checked rows and lookup IDs/XML to the master database in one
 * transaction.
 */
using System;
using System.Collections.Generic;
using Zalnodor.Utility;
using Zalnodor.Controls;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using Zalnodor.DataManager;
using Zalnodor.Lasso;
using Zalnodor.Lasso.Types;
using Zalnodor.Music.Database;
using Zalnodor.Music.Types;
using Zalnodor.Win32;
using System.ComponentModel;
using Zalnodor.Lasso.Xml;
using System.Globalization;

namespace Zalnodor
{
    /// <summary>
    /// 楽曲情報再取得フォーム
    /// </summary>
    public class LookupSongsForm : IxdavoForm, IMessageFilter
    {
        #region 定数

        /// <summary>
        /// Wrapper root used by CreateResponseData: an imported album or track node is appended
        /// under this element, so every stored album or track string has this same single root
        /// element.
        /// </summary>
        private const string AMG_RESPONSE_FORMAT_XML = "<dmrResponse count=\"1\" xml:space=\"preserve\" />";

        #endregion

        #region メンバー

        /// <summary>
        /// 音楽データベースマネージャーの参照。
        /// </summary>
        private IMasterDatabase2 _dbMaster;

        /// <summary>
        /// Source of the lookup settings (mask flag and language), read in the constructor and read
        /// again after the option dialog closes with OK.
        /// </summary>
        private UserSettingAccesser _userSetting;
        /// <summary>
        /// Only handed to the analyzer's Setup; this form never invokes it itself.
        /// </summary>
        private ForegroundFingerprintAnalyzer.FindSongDelegate findSong = null;

        /// <summary>
        /// Bound to the master database's SetSongAtt in the constructor and called only through the
        /// SetSongAtt wrapper, which fixes the attribute id and sub id.
        /// </summary>
        private SetSongAttDelegate setSongAtt = null;
        /// <summary>
        /// Bound to the master database's SetInfoTableValue; the SetInfoTableValue wrapper always
        /// passes LassoAttInfo as the attribute id.
        /// </summary>
        private SetInfoTableDelegate setInfoValue = null;

        /// <summary>
        /// Song attribute table read by GetSongAtt with a Select filter on song id, LassoAttInfo
        /// and sub id 1 before values are written back.
        /// </summary>
        private DataTable tblSongAtt = null;
        /// <summary>
        /// Info table read by GetInfoTableValue and also the table behind _viewLassoInfo.
        /// </summary>
        private DataTable tblInfo = null;

        // 音楽情報認識のスレッド管理クラス
        private static ForegroundFingerprintAnalyzer _fpAnalyzer = null;

        /// <summary>
        /// One response per song id, stored for completed and failed lookups alike;
        /// UpdateLookupState treats a group as finished only when each song in it has an entry
        /// here. Dictionary.Add throws on a repeated id, so the map is cleared before songs are
        /// queued again.
        /// </summary>
        private Dictionary<string, ForegroundFingerprintAnalyzer.ForegroungFingerprintResponse> _dictResult =
            new Dictionary<string, ForegroundFingerprintAnalyzer.ForegroungFingerprintResponse>();

        /// <summary>
        /// Per-song record of lookup IDs, normalized key names, cleaned meta names and the selected
        /// candidate key; filled by SetToCandidateDataTable or SetToCandidateDataTableForNoData.
        /// </summary>
        private LookupCandidateTrackInfoManager _cadidateTrackInfoManager = new LookupCandidateTrackInfoManager();

        /// <summary>
        /// Culture used to filter album and candidate languages; the analyzer receives a getter
        /// rather than the value, so later updates are seen through GetDesiredLanguageSetting.
        /// </summary>
        private CultureInfo _desiredLanguage = null;

        /// <summary>
        /// Replaced in the constructor by a view filtered to LassoAttInfo rows and sorted by
        /// ATT_SUB_ID then KEY; FindTrack and FindAlbum pass Find a two-value key in that same
        /// order.
        /// </summary>
        private DataView _viewLassoInfo = new DataView();

        /// <summary>
        /// フォーム閉じるの可否。
        /// </summary>
        private bool _allowFormClose = false;

        /// <summary>
        /// One-shot flag: the no-network message and its suspend happen once per run;
        /// buttonSuspend_Click clears it when the user resumes.
        /// </summary>
        private bool _isShowMessageNoAvalableNetwork = false;
        /// <summary>
        /// Same one-shot rule for the server message; while set, ConfirmAmgServerAvailable returns
        /// true without showing anything.
        /// </summary>
        private bool _isShowMessageNotAvailableAmgServer = false;
        /// <summary>
        /// Set while the candidate grid is refilled by code, so
        /// dataGridViewCandidateList_SelectionChanged ignores the selection changes that refilling
        /// causes instead of copying them into the replace list.
        /// </summary>
        private bool _updateCandidateDGV = false;

        /// <summary>
        /// Progress dialog for the composer requests; set to null once it is closed so later
        /// composer events skip it.
        /// </summary>
        private GeneralProgressForm composetRequestProgressForm;

        /// <summary>
        /// Number of composer ids queued by SetComposerInfoRequest, used as the progress total.
        /// </summary>
        private int _composerRequestCount = 0;

        /// <summary>
        /// Count of composer progress notifications so far, clamped to _composerRequestCount before
        /// being shown.
        /// </summary>
        private int _composerRequestCompleteCount = 0;
        /// <summary>
        /// Album XML nodes by album id as seen in responses; only the first node for an id is kept,
        /// and GetAlbumInfoFromAlbumTracksXML builds the stored album and track XML from it on OK.
        /// </summary>
        private Dictionary<string, XmlNode> _dictAlbumTracksResult = new Dictionary<string, XmlNode>();

        /// <summary>
        /// Album ids already expanded for each group; CreateCadidateData skips an album that is
        /// already listed for the group.
        /// </summary>
        private GroupAlbumManager _groupAlbumManager = new GroupAlbumManager();

        /// <summary>
        /// One candidate table per group id, created lazily by AddCadidateDataRow; the dictionary
        /// itself is created by InitializeCandidateDatatable.
        /// </summary>
        private Dictionary<int, LassoCandidateDataTable> _dictCandidateDataTableManager = null;
        /// <summary>
        /// Backing list of the virtual-mode candidate grid;
        /// dataGridViewCandidateList_CellValueNeeded reads it by row index, so it must stay in the
        /// same order as the displayed rows.
        /// </summary>
        private List<LookupSongInfo> _displayedCandidateSongInfoList = null;

        #endregion

        
        /// <summary>
        /// 楽曲情報再取得フォームのコンストラクタ。
        /// </summary>
        /// <param name="masterDb">音楽データベースマネージャー。</param>
        public LookupSongsForm(IMasterDatabase2 masterDb, UserSettingAccesser userSetting, List<DataGridViewRow> selectedRowList,
                               ForegroundFingerprintAnalyzer.FindSongDelegate findSong, System.IntPtr parentHandle)
        {
            // The designer controls must exist before the grids are configured below and before
            // InitalizeControl adds columns.
            InitializeComponent();
            this._dbMaster = masterDb;
            this._userSetting = userSetting;
            this.findSong = findSong;
            // The two write delegates and the two tables come from the same master database, so
            // reads in GetSongAtt and GetInfoTableValue see the tables the writes update.
            this.setSongAtt = new SetSongAttDelegate(masterDb.SetSongAtt);
            this.setInfoValue = new SetInfoTableDelegate(masterDb.SetInfoTableValue);
            this.tblSongAtt = masterDb.GetSongAttTable();
            this.tblInfo = masterDb.GetInfoTable();
            this._viewLassoInfo = new DataView();
            this._viewLassoInfo.Table = this.tblInfo;
            // Keeps only LassoAttInfo rows in the view; FindTrack and FindAlbum search inside this
            // subset.
            this._viewLassoInfo.RowFilter = string.Format("{0}={1}", "ATT_ID", (int)DatabaseAttInfo.LassoAttInfo);
            // Sorting by ATT_SUB_ID then KEY is what lets DataView.Find take an object pair of sub
            // id and key.
            this._viewLassoInfo.Sort = string.Format("{0}, {1}", "ATT_SUB_ID", "KEY");
            
            // Must run before Setup hands the language getter to the analyzer, so the first
            // request already has a culture; on this first call it always returns false.
            UpdateDesiredLanguageSetting();

            // The analyzer is static and survives between forms. The first form creates it; later
            // forms reuse it and remove these three handlers for this instance before adding them
            // again.
            if (_fpAnalyzer == null)
            {
                _fpAnalyzer = new ForegroundFingerprintAnalyzer();
            }
            else
            {
                _fpAnalyzer.NotifyProgressEvent -= new ForegroundFingerprintAnalyzer.NotifyProgressDelegate(_fpAnalyzer_NotifyProgressEvent);
                _fpAnalyzer.NotifyTrackCompletedEvent -= new ForegroundFingerprintAnalyzer.NotifyTrackCompletedDelegate(_fpAnalyzer_NotifyTrackCompletedEvent);
                _fpAnalyzer.NotifyAllCompletedEvent -= new ForegroundFingerprintAnalyzer.NotifyAllCompletedDelegate(_fpAnalyzer_NotifyAllCompletedEvent);
            }

            // Configures the shared analyzer with the find delegate and the language getter before
            // any song is queued.
            _fpAnalyzer.Setup("http://dmr.allmusic.com", MainFrameForm.LassoConst.SAK, findSong, this.GetDesiredLanguageSetting);
            _fpAnalyzer.Clear();                

            // Progress, per-track and all-done events drive the lookup state column, the candidate
            // tables and the buttons.
            _fpAnalyzer.NotifyProgressEvent += new ForegroundFingerprintAnalyzer.NotifyProgressDelegate(_fpAnalyzer_NotifyProgressEvent);
            _fpAnalyzer.NotifyTrackCompletedEvent += new ForegroundFingerprintAnalyzer.NotifyTrackCompletedDelegate(_fpAnalyzer_NotifyTrackCompletedEvent);
            _fpAnalyzer.NotifyAllCompletedEvent += new ForegroundFingerprintAnalyzer.NotifyAllCompletedDelegate(_fpAnalyzer_NotifyAllCompletedEvent);

            // Composer events are used only during OK, when ComposetInfoRequestExecute runs the
            // composer requests.
            _fpAnalyzer.NotifyComposerProgressEvent += new ForegroundFingerprintAnalyzer.NotifyProgressDelegate(_fpAnalyzer_NotifyComposerProgressEvent);
            _fpAnalyzer.NotifyComposerCompletedEvent += new ForegroundFingerprintAnalyzer.NotifyAllCompletedDelegate(_fpAnalyzer_NotifyComposerCompletedEvent);

            // Adds the grid columns and the rows, and queues each accepted song with AddRequest;
            // nothing is requested until Start in OnShown.
            this.InitalizeControl(selectedRowList, parentHandle);

            //マスクフラグを取得
            LookupSongSettingInfo lookupSettingInfo = _userSetting.LoadLookupSongSettingInfo();
            // The saved mask flag becomes the replace grid's AmgReplaceDataFlags;
            // buttonOptionSetting_Click applies it again after the dialog.
            this.dataGridViewReplaceList.AmgReplaceDataFlags = (AmgReplaceDataFlags)lookupSettingInfo.MaskFlag;

            // The replace grid calls GetLookupStateString to turn a lookup state into the text it
            // shows.
            this.dataGridViewReplaceList.GetLookupStateStringMethod = GetLookupStateString;

            // OK and options stay disabled while lookups run; the all-completed handler or a
            // suspend enables them.
            this.buttonOk.Enabled = false;
            this.buttonOptionSetting.Enabled = false;

            this.dataGridViewReplaceList.BorderStyle = BorderStyle.FixedSingle;
            this.dataGridViewCandidateList.BorderStyle = BorderStyle.FixedSingle;

            // Registers the form as an application-wide message filter so PreFilterMessage can
            // reroute mouse-wheel messages; OnFormClosed removes it again.
            Application.AddMessageFilter(this);
            // The candidate dictionary is created last, but responses can only arrive after Start
            // in OnShown, so it exists before AddCadidateDataRow needs it.
            this.InitializeCandidateDatatable();
        }

        #region フォームのイベントハンドラ
                
        /// <summary>
        /// フォームをクローズ。
        /// </summary>
        private void FormClose()
        {
            // The flag must be set before Close, because OnFormClosing cancels any close without
            // it apart from a user close whose DialogResult is not OK.
            _allowFormClose = true;
            Close();
        }
        /// <summary>
        /// Detaches all five handlers from the static analyzer so it no longer calls into this form
        /// after it closes; called from OnFormClosed.
        /// </summary>
        private void DeleteFingerprintTaskManagerEventHandler()
        {
            _fpAnalyzer.NotifyProgressEvent -= new ForegroundFingerprintAnalyzer.NotifyProgressDelegate(_fpAnalyzer_NotifyProgressEvent);
            _fpAnalyzer.NotifyTrackCompletedEvent -= new ForegroundFingerprintAnalyzer.NotifyTrackCompletedDelegate(_fpAnalyzer_NotifyTrackCompletedEvent);
            _fpAnalyzer.NotifyAllCompletedEvent -= new ForegroundFingerprintAnalyzer.NotifyAllCompletedDelegate(_fpAnalyzer_NotifyAllCompletedEvent);

            _fpAnalyzer.NotifyComposerProgressEvent -= new ForegroundFingerprintAnalyzer.NotifyProgressDelegate(_fpAnalyzer_NotifyComposerProgressEvent);
            _fpAnalyzer.NotifyComposerCompletedEvent -= new ForegroundFingerprintAnalyzer.NotifyAllCompletedDelegate(_fpAnalyzer_NotifyComposerCompletedEvent);
       }
        /// <summary>
        /// Maps the phase and task state to a grid state; combinations that GetLookupState maps to
        /// None leave the row unchanged.
        /// </summary>
        private void _fpAnalyzer_NotifyProgressEvent(string songId, ForegroundFingerprintAnalyzer.ForegroundFingerprintAnalysisPhase phase, TaskState state)
        {
            AmgLookupState addstate = GetLookupState(phase, state);

            // None comes back for states other than Executing and Completed, such as a failure, so
            // those do not overwrite the row's state here.
            if (addstate != AmgLookupState.None)
            {
                this.dataGridViewReplaceList.SetLookupState(songId, addstate);
            }
        }

        /// <summary>
        /// Handles one song's final response. A completed response builds candidates and fills the
        /// row. A failure outside the fingerprint phase first checks the network, then the server,
        /// and closes the form if either check fails. Every other outcome is recorded with empty
        /// lookup data, so the group can still count as finished.
        /// </summary>
        private void _fpAnalyzer_NotifyTrackCompletedEvent(string songId, ForegroundFingerprintAnalyzer.ForegroundFingerprintAnalysisPhase phase, ForegroundFingerprintAnalyzer.ForegroungFingerprintResponse e)
        {
            // Completed: the response is stored before SetResultValue, because
            // SetToCandidateDataTable reads it back from _dictResult.
            if (e.State == AmgLassoResponseState.Completed)
            {
                // Each song is expected to report once per run; Dictionary.Add throws if the same
                // id arrives twice.
                _dictResult.Add(songId, e);
                SetResultValue(songId);
                return;
            }
            else if (e.State == AmgLassoResponseState.Failed && phase != ForegroundFingerprintAnalyzer.ForegroundFingerprintAnalysisPhase.Fingerprint)
            {
                // The network check comes first; when it fails, it suspends the analyzer and shows
                // its message only once per run, and returns false every time.
                if (!ComfirmNetworkAvailable())
                {
                    FormClose();
                }
                else if (!ConfirmAmgServerAvailable())
                {
                    FormClose();
                }
            }
            // Failures and other states are stored too, so UpdateLookupState can treat the group
            // as complete even though this song has no candidates.
            _dictResult.Add(songId, e);
            // Registers only the song's cleaned name and artist with empty lookup IDs; this song
            // adds no candidate rows.
            SetToCandidateDataTableForNoData(songId);
            UpdateLookupState(songId);
            
        }

        /// <summary>
        /// All songs are done, so OK and options become usable and suspending has nothing left to
        /// pause.
        /// </summary>
        private void _fpAnalyzer_NotifyAllCompletedEvent()
        {
            this.buttonOk.Enabled = true;
            this.buttonOptionSetting.Enabled = true;
            this.buttonSuspend.Enabled = false;
        }

        /// <summary>
        /// Does nothing when already suspended; called from the suspend button and from the network
        /// and server checks.
        /// </summary>
        private void RequestSuspend()
        {
            if (!_fpAnalyzer.IsSuspended)
            {
                _fpAnalyzer.Suspend();
                this.buttonOptionSetting.Enabled = true;
                this.buttonOk.Enabled = true;
                this.buttonSuspend.Text = Zalnodor.Properties.Resources.String_LookUp_Resume;
            }
        }

        /// <summary>
        /// Does nothing unless suspended; it disables OK and options again because lookups resume.
        /// </summary>
        private void RequestResume()
        {
            if (_fpAnalyzer.IsSuspended)
            {
                _fpAnalyzer.Resume();
                this.buttonOptionSetting.Enabled = false;
                this.buttonOk.Enabled = false;
                this.buttonSuspend.Text = Zalnodor.Properties.Resources.String_LookUp_Suspend;
            }
        }

        /// <summary>
        /// Widths are copied by column index. Indexes 0 and 1 pair the checkbox and lookup-state
        /// columns with the number and disc columns; indexes 2 to 10 are the same fields in both
        /// grids.
        /// </summary>
        private void dataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (sender.Equals(this.dataGridViewReplaceList))
            {
                this.dataGridViewCandidateList.Columns[e.Column.Index].Width = e.Column.Width;
            }
            else
            {
                this.dataGridViewReplaceList.Columns[e.Column.Index].Width = e.Column.Width;
            }
        }

        #region コントロールイベントハンドラ
        /// <summary>
        /// OKボタンクリック
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            #region COMPOSER情報の取得
            // COMPOSER情報の取得
            if (!ComposetInfoRequestExecute()) 
            {
                //エラー終了した場合
                return;
            }
            #endregion
            // Saving only starts after the composer requests finish; a cancel there returns
            // earlier and leaves the form open.
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // All song and info-table writes share one transaction; an exception in
                // SetTrackAlbumInfoToMasterDB leaves the using block before Commit and skips
                // FormClose.
                using (IDbTransaction trans = _dbMaster.BeginTrans())
                {

                    SetTrackAlbumInfoToMasterDB();

                    trans.Commit();

                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }

            // Reached only after Commit; FormClose sets the flag OnFormClosing needs to allow the
            // close.
            FormClose();
        }

        /// <summary>
        /// キャンセルボタンクリック
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Closing stops the analyzer in OnFormClosing; nothing is written to the database.
            FormClose();
        }

        /// <summary>
        /// サスペンド／レジュームボタン
        /// </summary>
        private void buttonSuspend_Click(object sender, EventArgs e)
        {
            // サスペンド中か判別
            if (_fpAnalyzer.IsSuspended)
            {
                // Resuming clears both one-shot flags, so network or server problems in the
                // resumed run show their message again.
                RequestResume();
                this._isShowMessageNoAvalableNetwork = false;
                this._isShowMessageNotAvailableAmgServer = false;
            }
            else
            {
                // RequestSuspend enables OK and options, so the user can save the results found so
                // far.
                RequestSuspend();
            }
        }

        /// <summary>
        /// Options can only be opened while idle or suspended. The mask flag and icons are always
        /// refreshed after OK. Only a change of the two-letter language, confirmed by the user,
        /// discards every result and queues all rows again.
        /// </summary>
        private void buttonOptionSetting_Click(object sender, EventArgs e)
        {
            using (OptionSettingForm dlg = new OptionSettingForm(_dbMaster, this._userSetting))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {

                    // The mask flag is read again because the dialog may have changed it;
                    // UpdateStateIcon redraws the icons for the new flags.
                    LookupSongSettingInfo lookupSettingInfo = _userSetting.LoadLookupSongSettingInfo();
                    this.dataGridViewReplaceList.AmgReplaceDataFlags = (AmgReplaceDataFlags)lookupSettingInfo.MaskFlag;
                    this.dataGridViewReplaceList.UpdateStateIcon();

                    // True only when the two-letter language code changed, so only the language
                    // setting can trigger a new lookup.
                    if (UpdateDesiredLanguageSetting())
                    {
                        if (MessageBox.Show(Zalnodor.Properties.Resources.String_Message_TheSongHasAlreadyBeenAcquiredToObtainInformationAgain, this.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            // The analyzer is stopped before results, album XML, candidate tables,
                            // group albums and track records are cleared, then every row is queued
                            // again.
                            _fpAnalyzer.Stop();
                            _dictResult.Clear();
                            _dictAlbumTracksResult.Clear();

                            this.ClearCandidateDataTable();
                            this._groupAlbumManager.Clear();
                            this._cadidateTrackInfoManager.Clear();
                            this.dataGridViewCandidateList.Rows.Clear();

                            // Every row is queued again, including rows that already had results;
                            // LookupDataClear empties each row's lookup data first.
                            int count = this.dataGridViewReplaceList.RowCount;
                            string songId;
                            for (int i = 0; i < count; i++)
                            {
                                this.dataGridViewReplaceList.LookupDataClear(i);
                                songId = (string)this.dataGridViewReplaceList.Rows[i].Cells["SongId"].Value;
                                _fpAnalyzer.AddRequest(songId);
                            }

                            // Restarts the queue and returns the buttons to their running state,
                            // as in RequestResume.
                            _fpAnalyzer.Start();
                            this.buttonOptionSetting.Enabled = false;
                            this.buttonOk.Enabled = false;
                            this.buttonSuspend.Text = Zalnodor.Properties.Resources.String_LookUp_Suspend;
                            this.buttonSuspend.Enabled = true;
                        }
                    }
                }
            }
        }
        #endregion

        #endregion
        #region プライベートメソッド

        /// <summary>
        /// Languageの取得値。デフォルトの言語は呼び出し元アセンブリのニュートラル言語に依存する。
        /// </summary>
        /// <returns></returns>
        private CultureInfo GetDesiredLanguageSetting()
        {
            // Handed to the analyzer as a delegate, and also read by IsAvailableLanguage and
            // MakeFileterString, so all of them see the value set by UpdateDesiredLanguageSetting.
            return this._desiredLanguage;
        }

        /// <summary>
        /// Languageの設定値を更新し、言語が変わったかを返す。
        /// </summary>
        /// <returns></returns>
        private bool UpdateDesiredLanguageSetting()
        {
            // Keeps the previous culture so the change can be detected after the setting is read
            // again.
            CultureInfo backup = this._desiredLanguage;

            LookupSongSettingInfo lookupSettingInfo = _userSetting.LoadLookupSongSettingInfo();
            string lng = lookupSettingInfo.Language;

            // An empty language setting falls back to the current UI culture; otherwise the
            // setting is turned into a specific culture.
            if (string.IsNullOrEmpty(lng))
            {
                this._desiredLanguage = CultureInfo.CurrentUICulture;
            }
            else
            {
                this._desiredLanguage = CultureInfo.CreateSpecificCulture(lng);
            }

            // Reports a change only when a previous culture existed and the two-letter code
            // differs: the first call always returns false, en-US to en-GB gives false (both
            // "en"), en-US to ja-JP gives true.
            if (backup != null && backup.TwoLetterISOLanguageName != this._desiredLanguage.TwoLetterISOLanguageName)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// コントロールの初期化処理を行う。
        /// </summary>
        private void InitalizeControl(List<DataGridViewRow> selectedRowList, IntPtr paretHandle)
        {

            // Setup receives the parent window handle passed to the constructor before any columns
            // are added.
            this.dataGridViewReplaceList.Setup(paretHandle);
            //チェックボックス
            this.dataGridViewReplaceList.AddColumn("CheckBox", "", 30, 30, AmgDataReplaceColumnType.CheckBox);
            //取得状態
            this.dataGridViewReplaceList.AddColumn("LookupState", Zalnodor.Properties.Resources.String_LookUpState, 80, 80, AmgDataReplaceColumnType.Normal);

            // Column order fixes the indexes that dataGridView_ColumnWidthChanged pairs with the
            // candidate grid. The arguments are name, header text, width, minimum width and cell
            // type.
            this.dataGridViewReplaceList.AddColumn("SongName", Zalnodor.Properties.Resources.String_FileListColumn_SongName, 120, 50, AmgDataReplaceColumnType.TextCell);
            this.dataGridViewReplaceList.AddColumn("AlbumName", Zalnodor.Properties.Resources.String_FileListColumn_AlbumName, 120, 50, AmgDataReplaceColumnType.TextCell);
            this.dataGridViewReplaceList.AddColumn("ArtistName", Zalnodor.Properties.Resources.String_FileListColumn_ArtistName, 120, 50, AmgDataReplaceColumnType.TextCell);
            this.dataGridViewReplaceList.AddColumn("GenreName", Zalnodor.Properties.Resources.String_FileListColumn_GenreName, 120, 50, AmgDataReplaceColumnType.TextCell);
            this.dataGridViewReplaceList.AddColumn("TrackNo", Zalnodor.Properties.Resources.String_FileListColumn_TrackNumber, 70, 50, AmgDataReplaceColumnType.TextCell);
            this.dataGridViewReplaceList.AddColumn("Year", Zalnodor.Properties.Resources.String_FileListColumn_Year, 70, 50, AmgDataReplaceColumnType.TextCell);
            this.dataGridViewReplaceList.AddColumn("Publisher", Zalnodor.Properties.Resources.String_FileListColumn_Publisher, 120, 50, AmgDataReplaceColumnType.TextCell);
            this.dataGridViewReplaceList.AddColumn("Composer", Zalnodor.Properties.Resources.String_FileListColumn_Composer, 120, 50, AmgDataReplaceColumnType.TextCell);

            // SongId, GroupId and Daration have zero width and type None. They carry the values
            // that other methods read by name, such as SongId in UpdateLookupState and GroupId set
            // by GroupingByArtistAndAlbum.
            this.dataGridViewReplaceList.AddColumn("NumOfTracks", "", 60, 50, AmgDataReplaceColumnType.TextCell);
            this.dataGridViewReplaceList.AddColumn("SongId", "", 0, 0, AmgDataReplaceColumnType.None);
            this.dataGridViewReplaceList.AddColumn("GroupId", "", 0, 0, AmgDataReplaceColumnType.None);
            this.dataGridViewReplaceList.AddColumn("Daration", "", 0, 0, AmgDataReplaceColumnType.None);

            //候補リスト

            this.dataGridViewCandidateList.Columns.Add(CreateColumn("IndexNumber", string.Empty, 30, 30, false, true));
            // Candidate columns must stay in this order: dataGridViewCandidateList_CellValueNeeded
            // maps column indexes 0 to 11 to IndexNumber through keyId.
            this.dataGridViewCandidateList.Columns.Add(CreateColumn("DiscNumber", Zalnodor.Properties.Resources.String_FileListColumn_DiscNumber, 80, 80, true, true));

            this.dataGridViewCandidateList.Columns.Add(CreateColumn("SongName", Zalnodor.Properties.Resources.String_FileListColumn_SongName, 120, 50, true, true));
            this.dataGridViewCandidateList.Columns.Add(CreateColumn("AlbumName", Zalnodor.Properties.Resources.String_FileListColumn_AlbumName, 120, 50, true, true));
            this.dataGridViewCandidateList.Columns.Add(CreateColumn("ArtistName", Zalnodor.Properties.Resources.String_FileListColumn_ArtistName, 120, 50, true, true));
            this.dataGridViewCandidateList.Columns.Add(CreateColumn("GenreName", Zalnodor.Properties.Resources.String_FileListColumn_GenreName, 120, 50, true, true));
            this.dataGridViewCandidateList.Columns.Add(CreateColumn("TrackNo", Zalnodor.Properties.Resources.String_FileListColumn_TrackNumber, 70, 50, true, true));
            this.dataGridViewCandidateList.Columns.Add(CreateColumn("Year", Zalnodor.Properties.Resources.String_FileListColumn_Year, 70, 50, true, true));
            this.dataGridViewCandidateList.Columns.Add(CreateColumn("Publisher", Zalnodor.Properties.Resources.String_FileListColumn_Publisher, 120, 50, true, true));
            this.dataGridViewCandidateList.Columns.Add(CreateColumn("Composer", Zalnodor.Properties.Resources.String_FileListColumn_Composer, 120, 50, true, true));
            
            this.dataGridViewCandidateList.Columns.Add(CreateColumn("NumOfTracks", Zalnodor.Properties.Resources.String_FileListColumn_NumOfTracks, 60, 50, true, true));
            // keyId is hidden, but SetCandidateTrackToRplaceList and DisplayAllCandidateValue read
            // it to know which candidate a row stands for.
            this.dataGridViewCandidateList.Columns.Add(CreateColumn("keyId", "", 30, 30, false, false));


            // In virtual mode the grid stores no values; each cell is filled on demand from
            // _displayedCandidateSongInfoList.
            this.dataGridViewCandidateList.VirtualMode = true;

            this.dataGridViewCandidateList.CellValueNeeded += new DataGridViewCellValueEventHandler(dataGridViewCandidateList_CellValueNeeded);

            // Adding rows and queuing songs happens only after both grids have their columns.
            this.SetPresentData(selectedRowList, this.Handle);
        }


        /// <summary>
        /// Builds a plain text column; allowResize false locks the width and visible false hides
        /// the column.
        /// </summary>
        private DataGridViewColumn CreateColumn(string columnName, string headerText, int width, int minWidth, bool allowResize, bool visible)
        {
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn.Name = columnName;
            dataGridViewTextBoxColumn.HeaderText = headerText;
            dataGridViewTextBoxColumn.Width = width;
            dataGridViewTextBoxColumn.MinimumWidth = minWidth;
            dataGridViewTextBoxColumn.Visible = visible;
            // Columns are not sortable, so clicking a header cannot reorder rows away from the
            // order of _displayedCandidateSongInfoList.
            dataGridViewTextBoxColumn.SortMode = DataGridViewColumnSortMode.NotSortable;

            if (allowResize == false)
            {
                dataGridViewTextBoxColumn.Resizable = DataGridViewTriState.False;
            }

            return dataGridViewTextBoxColumn;
        }

        /// <summary>
        /// Copies each selected row into the replace grid and queues its song id, then assigns
        /// group ids. The source rows must have the upper-case column names used here, and every
        /// one of these cells must hold a non-null value, because ToString is called on each.
        /// </summary>
        private void SetPresentData(List<DataGridViewRow> selectedRowList, IntPtr handle)
        {
            // 現在表示されているデータを表示リストに追加              
            int count = selectedRowList.Count;
            DataGridViewRow row;
            string songId;
            int rtn;


            for (int i = 0; i < count; i++)
            {
                row = selectedRowList[i];

                songId = row.Cells["SONG_ID"].Value.ToString();

                rtn = this.dataGridViewReplaceList.AddRow(songId, row.Cells["SONG_NAME"].Value.ToString(), row.Cells["ALBUM_NAME"].Value.ToString(), row.Cells["ARTIST_NAME"].Value.ToString(),
                    row.Cells["GENRE_NAME"].Value.ToString(), row.Cells["ALBUM_TRACK"].Value.ToString(), row.Cells["YEAR"].Value.ToString(), row.Cells["PUBLISHER"].Value.ToString(),
                    row.Cells["COMPOSER_NAME"].Value.ToString(), row.Cells["DURATION"].Value.ToString());

                // Only songs the grid accepted (AddRow returned 0 or more) are queued for lookup.
                if (rtn >= 0)
                {
                    _fpAnalyzer.AddRequest(songId);
                }
            }

            // Grouping runs after all rows exist, because it finds each grid row by song id.
            this.GroupingByArtistAndAlbum(selectedRowList, this.dataGridViewReplaceList);

        }

        /// <summary>
        /// Orders by artist name, then album name; string.Compare is culture-sensitive and puts
        /// null before any string, and a cell that holds a non-string value counts as null.
        /// </summary>
        private int CompareByArtistAndAlbum(DataGridViewRow row1, DataGridViewRow row2)
        {
            string artsitName1 = row1.Cells["ARTIST_NAME"].Value as string;
            string artsitName2 = row2.Cells["ARTIST_NAME"].Value as string;

            int result = string.Compare(artsitName1, artsitName2);

            if (result == 0)
            {
                string albumName1 = row1.Cells["ALBUM_NAME"].Value as string;
                string albumName2 = row2.Cells["ALBUM_NAME"].Value as string;
                return string.Compare(albumName1, albumName2);
            }

            return result;
        }

        /// <summary>
        /// アーティスト名、アルバム名でグループ化し、グループIDをDataGridViewのGroupID列にセットする。
        /// </summary>
        /// <param name="selectedRows"></param>
        /// <param name="dataGridView"></param>
        private void GroupingByArtistAndAlbum(List<DataGridViewRow> selectedRows, IxdavoAmgReplaceDataGridView dataGridView)
        {
            // Sorts the caller's list in place, so the caller's list order changes too.
            selectedRows.Sort(CompareByArtistAndAlbum);
            
            int count = selectedRows.Count;
            DataGridViewRow targetRow;
            string albumName;
            string prevAlbumName = null;
            int groupId = 0;

            for (int i = 0; i < count; i++)
            {
                targetRow = selectedRows[i];
                albumName = targetRow.Cells["ALBUM_NAME"].Value as string;

               
                // Only the album name is compared with the previous row, and an empty or null name
                // always opens a new group. Sorted albums X, X, Y, empty, empty give ids 1, 1, 2,
                // 3, 4.
                if (string.IsNullOrEmpty(albumName) 
                    || albumName != prevAlbumName)
                {
                    prevAlbumName = albumName;
                    groupId++;
                }

                // A song id cell that holds a non-string value yields null here.
                string songId = targetRow.Cells["SONG_ID"].Value as string;

                DataGridViewRow viewRow = dataGridView.GetRow(songId);

                // Group ids are stored as text; GetRowsByGroupID later receives that text back
                // from UpdateLookupState.
                viewRow.Cells["GroupId"].Value = groupId.ToString();

            }
        }
        /// <summary>
        /// Turns a lookup state into display text; the six start and in-progress states all show
        /// the same looking-up text, and any state not listed gives an empty string.
        /// </summary>
        private string GetLookupStateString(AmgLookupState state)
        {
            string text = string.Empty;
            switch (state)
            {
                case AmgLookupState.None:
                    text = Zalnodor.Properties.Resources.String_LookUpState_NotYet;
                    break;

                case AmgLookupState.FpGetStart:
                case AmgLookupState.FpGetNow:
                case AmgLookupState.TrackGetStart:
                case AmgLookupState.TrackGetNow:
                case AmgLookupState.AlbumGetStart:
                case AmgLookupState.AlbumGetNow:
                    text = Zalnodor.Properties.Resources.String_LookUpState_LookingUp;
                    break;

                case AmgLookupState.Lookup:
                    text = Zalnodor.Properties.Resources.String_LookUpState_Finished;
                    break;

                case AmgLookupState.NoData:
                    text = Zalnodor.Properties.Resources.String_LookUpState_NoData;
                    break;

                case AmgLookupState.Fail:
                    text = Zalnodor.Properties.Resources.String_LookUpState_Failed;
                    break;

            }

            return text;
        }

        /// <summary>
        /// ステータスからステートを取得する。
        /// </summary>
        /// <returns></returns>
        public AmgLookupState GetLookupState(ForegroundFingerprintAnalyzer.ForegroundFingerprintAnalysisPhase phase, TaskState state)
        {
            // Fingerprint, LookupTrack and LookupAlbum each map Executing to their Start state and
            // Completed to their Now state; for example, LookupTrack with Completed gives
            // TrackGetNow. Any other phase or state returns None.
            AmgLookupState lookupState = AmgLookupState.None;
            switch (phase)
            {
                case ForegroundFingerprintAnalyzer.ForegroundFingerprintAnalysisPhase.Fingerprint:
                    if (state == TaskState.Executing)
                    {
                        lookupState = AmgLookupState.FpGetStart;
                    }
                    else if (state == TaskState.Completed)
                    {
                        lookupState = AmgLookupState.FpGetNow;
                    }
                    break;
                case ForegroundFingerprintAnalyzer.ForegroundFingerprintAnalysisPhase.LookupTrack:
                    if (state == TaskState.Executing)
                    {
                        lookupState = AmgLookupState.TrackGetStart;
                    }
                    else if (state == TaskState.Completed)
                    {
                        lookupState = AmgLookupState.TrackGetNow;
                    }
                    break;

                case ForegroundFingerprintAnalyzer.ForegroundFingerprintAnalysisPhase.LookupAlbum:
                    if (state == TaskState.Executing)
                    {
                        lookupState = AmgLookupState.AlbumGetStart;
                    }
                    else if (state == TaskState.Completed)
                    {
                        lookupState = AmgLookupState.AlbumGetNow;
                    }
                    break;
            }

            return lookupState;
        }

        /// <summary>
        /// The order matters: candidates are built first, then the top candidate fills the row,
        /// then the shown list of another selected song with the same artist is refreshed, and
        /// finally the group's state is checked.
        /// </summary>
        private void SetResultValue(string songId)
        {
            this.SetToCandidateDataTable(songId);
            this.SetReplaceValue(songId, string.Empty);
            this.UpdateCandidateListByCompleted(songId);
            this.UpdateLookupState(songId);
        }

        private void SetReplaceValue(string songId, int rowIndex)
        {
        }

        

        /// <summary>
        /// Fills a replace row from the song's ranked candidates: an empty key takes the top-ranked
        /// one, otherwise the candidate with that key. The candidate grid is redrawn only when this
        /// song is selected.
        /// </summary>
        private void SetReplaceValue(string songId, string keyId)
        {
            // A song without a track record (its response lacked track or album XML) is left
            // untouched.
            LookupCandidateTrackInfo trackInfo = this._cadidateTrackInfoManager.GetTrackInfo(songId);

            if (trackInfo != null)
            {
                // The list covers every candidate of the song's group, scored against this row's
                // current texts and sorted.
                List<LookupSongInfo> songInfoList = this.GetSortedCandidateTrackInfoByMetaData(songId, trackInfo.TrackKeyName, trackInfo.ArtistKeyName, trackInfo.MetaTrackName, trackInfo.MetaArtistName);

                if (songInfoList.Count > 0)
                {
                    // With no key given, the first entry after sorting wins, and its key becomes
                    // the one recorded below.
                    if (string.IsNullOrEmpty(keyId))
                    {
                        LookupSongInfo songInfo = songInfoList[0];
                        this.dataGridViewReplaceList.SetLookupData(songId,
                                                               songInfo.SongName,
                                                               songInfo.AlbumName,
                                                               songInfo.ArtistName,
                                                               songInfo.GenreName,
                                                               songInfo.TrackNo,
                                                               songInfo.Year,
                                                               songInfo.Publisher,
                                                               songInfo.ComposerNames,
                                                               true);

                        // After this, keyId holds the applied candidate's key, so the redraw and
                        // SetDefaultSelectionKey use the same choice.
                        keyId = songInfo.KeyID;
                    }
                    else
                    {
                        
                        // A given key that is no longer in the list leaves the row's lookup data
                        // unchanged.
                        LookupSongInfo item = GetCandidateTrackInfoByKeyID(keyId, songInfoList);

                        if (item != null)
                        {
                            this.dataGridViewReplaceList.SetLookupData(songId,
                                                           item.SongName,
                                                           item.AlbumName,
                                                           item.ArtistName,
                                                           item.GenreName,
                                                           item.TrackNo,
                                                           item.Year,
                                                           item.Publisher,
                                                           item.ComposerNames,
                                                           true);
                        }                      
                    }
                }

                // Only the selected song's candidates are shown in the candidate grid, so other
                // songs skip the redraw.
                string selectedSongId = this.dataGridViewReplaceList.GetSelectedSongID();
                
                if (songId == selectedSongId)
                {
                    this.DisplayAllCandidateValue(keyId, songInfoList); 
                }

                // Records the chosen key; it stays empty when the group has no candidates and no
                // key was given.
                trackInfo.SetDefaultSelectionKey(keyId);
                
            }
        }

        

        /// <summary>
        /// Fills rows directly with values, numbered from 1 in list order. The flag keeps the
        /// selection handler from reacting while rows change, and an out-of-range index is
        /// swallowed so that nothing is selected.
        /// </summary>
        private void DisplayAllCandidateValue(List<LookupSongInfo> trackInfoList, int selectedIndx)
        {
            this._updateCandidateDGV = true;
            this.dataGridViewCandidateList.Rows.Clear();

            if (trackInfoList != null && trackInfoList.Count > 0)
            {

                // Display numbers start at 1 to match the numbering in
                // dataGridViewCandidateList_CellValueNeeded.
                int count = 1;
                foreach (LookupSongInfo item in trackInfoList)
                {
                    this.dataGridViewCandidateList.Rows.Add(count,    
                        item.DiscNumber, item.SongName, item.AlbumName, item.ArtistName, item.GenreName, item.TrackNo,
                        item.Year, item.Publisher, item.ComposerName, item.NumOfTracks, item.KeyID);
                    count++;
                }

                this.dataGridViewCandidateList.ClearSelection();
                
                try
                {
                    // An index outside the rows throws; the empty catch leaves the grid with no
                    // selection.
                    this.dataGridViewCandidateList.Rows[selectedIndx].Selected = true;
                }
                catch (Exception)
                {

                }
            }
            this._updateCandidateDGV = false;
        }


        /// <summary>
        /// 指定された楽曲情報の取得状態の値更新
        /// </summary>
        private void UpdateLookupState(string songIdLookedUp)
        {
            
            // Finds the song's group and every row in it; the state of each row is settled only
            // once the whole group has responded.
            DataGridViewRow row = this.dataGridViewReplaceList.GetRow(songIdLookedUp);

            string groupIdStr = row.Cells["GroupId"].Value.ToString();

            List<DataGridViewRow> groupList = this.dataGridViewReplaceList.GetRowsByGroupID(groupIdStr);

            bool completeGetGroupInfo = true;
            string songId;
            foreach (DataGridViewRow item in groupList)
            {
                songId = item.Cells["SongId"].Value.ToString();

                // One song still waiting is enough to leave the whole group's states as they are.
                if (!this._dictResult.ContainsKey(songId))
                {
                    completeGetGroupInfo = false;
                    break;
                }
            }

            // Each song gets Lookup when it has a track record and its group has at least one
            // candidate row. It gets NoData when it has a record but the group has none, and keeps
            // its current state without a record. Because candidates are shared per group, a song
            // whose own lookup failed can still show Lookup.
            if (completeGetGroupInfo)
            {
                AmgLookupState addstate = AmgLookupState.None;

                foreach (DataGridViewRow item in groupList)
                {
                    LookupCandidateTrackInfo trackInfo = _cadidateTrackInfoManager.GetTrackInfo(item.Cells["SongId"].Value.ToString());

                    if (trackInfo != null)
                    {
                        // The group id comes from the song that just completed, which is the same
                        // group as every row in groupList.
                        int groupId = this.dataGridViewReplaceList.GetGroupID(songIdLookedUp);

                        int cadudateRowCount = this.GetCadudateRowCount(groupId);

                        // NoData is the default; it is replaced below only when the group has
                        // candidates.
                        addstate = AmgLookupState.NoData;

                        if (cadudateRowCount > 0)
                        {
                            addstate = AmgLookupState.Lookup;
                            // Top candidates are applied again for every song in the group,
                            // because later responses in the same group add rows that can change
                            // the ranking.
                            this.SetReplaceValue(item.Cells["SongId"].Value.ToString(), string.Empty);
                        }
                    }
                    else
                    {
                        // Songs without a track record keep the state already shown in their
                        // LookupState cell.
                        addstate = (AmgLookupState)item.Cells["LookupState"].Value;
                    }

                    this.dataGridViewReplaceList.SetLookupState(item.Index, addstate);
                }
            }
        }

        /// <summary>
        /// Builds one candidate from an album and a track XML node; a null track gives null. The
        /// album artist id and name are kept only when the album artist id differs from the track
        /// artist id; otherwise both stay empty. Key id and duration start as empty and 0.
        /// </summary>
        private LookupSongInfo CreateTrackValue(XmlNode albumNode, XmlNode trackNode, string artsitName, string artistId,
            string composerName, string composerId, int trackNumber, string releaseLabel, string year,
            string discNumber, string numOfTracks, string trackKeyName, string artistkeyName)
        {
            if (trackNode == null)
            {
                return null;
            }
            string songName = GetTextNode(trackNode.SelectSingleNode("title/text()"));
            string albumName = GetTextNode(albumNode.SelectSingleNode("title/text()"));
            string genreName = GetTextNode(albumNode.SelectSingleNode("genreDesc/text()"));

            string trackCode = GetTextNode(trackNode.SelectSingleNode("trackID/text()"));
            string albumCode = GetTextNode(albumNode.SelectSingleNode("albumID/text()"));
            string genreCode = GetTextNode(albumNode.SelectSingleNode("genreCode/text()"));
            
            
            string artsitNameInAlbum = string.Empty;
            string albumArtistId = GetTextNode(albumNode.SelectSingleNode("artistID/text()"));

            // When the ids are equal, the album artist id is blanked, so a candidate carries an
            // album artist only when it differs.
            if (artistId != albumArtistId)
            {
                artsitNameInAlbum = GetTextNode(albumNode.SelectSingleNode("artistName/text()"));
            }
            else
            {
                albumArtistId = string.Empty;
            }

            LookupSongInfo trackInfoItem = new LookupSongInfo(string.Empty, trackCode, artistId, albumCode, genreCode, composerId, 
                albumArtistId, songName, albumName, artsitName, genreName, trackNumber.ToString(), year, releaseLabel, 
                discNumber, numOfTracks, composerName, artsitNameInAlbum, string.Empty,
                0, trackKeyName, artistkeyName);
            
            return trackInfoItem;
        }

        /// <summary>
        /// Collects distinct (label, year) pairs from releases whose media is accepted, in order of
        /// first appearance; a repeat of a pair already seen is skipped.
        /// </summary>
        private List<AlbumReleaseInfoValue> GetAlbumReleaseInfo(XmlNodeList releases)
        {
            List<AlbumReleaseInfoValue> list = new List<AlbumReleaseInfoValue>();
            string releaseLabel;
            string year;

            foreach (XmlNode release in releases)
            {
                if (GetReleaseValue(release, out releaseLabel, out year))
                {
                    AlbumReleaseInfoValue valueClass = null;

                    bool isExsits = false;
                    foreach (AlbumReleaseInfoValue item in list)
                    {
                        // Duplicates are found by linear search, so two releases with the same
                        // label and year yield one entry.
                        if (item.ReleaseLabel == releaseLabel && item.Year == year)
                        {
                            isExsits = true;
                            break;
                        }
                    }

                    if (!isExsits)
                    {
                        valueClass = new AlbumReleaseInfoValue(releaseLabel, year);

                        if (valueClass != null)
                        {
                            list.Add(valueClass);
                        } 
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Reads the label and the year of one release. The result is false only for a non-null
        /// release whose media is rejected or empty, and then both outputs are null. A null release
        /// returns true with both outputs null.
        /// </summary>
        private bool GetReleaseValue(XmlNode release, out string releaseLabel, out string year)
        {
            bool result = true;
            releaseLabel = null;
            year = null;

            if (release != null)
            {
                string releaseMedia = GetTextNode(release.SelectSingleNode("releaseMedia/text()"));

                if (IsAvailableReleaseMedia(releaseMedia))
                {
                    releaseLabel = GetTextNode(release.SelectSingleNode("releaseLabel/text()"));
                    string date = GetTextNode(release.SelectSingleNode("date/text()"));
                    if (!string.IsNullOrEmpty(date))
                    {
                        // The year is the text before the first space of the date and is kept only
                        // if it parses as an integer: "2001 Mar" gives "2001", while "Mar 2001"
                        // gives "Mar", which fails and becomes null.
                        char[] delimiters = { ' ' };
                        string[] dateArry = date.Split(delimiters);
                        year = dateArry[0];
                        int tempValue;
                        if (!int.TryParse(year, out tempValue))
                        {
                            year = null;
                        }
                    }
                }
                else
                {
                    // A rejected or empty media type makes the whole release unusable, so no label
                    // is read.
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Empty media is rejected. Exactly "DVD" or "VHS" (case-sensitive) is rejected, and every
        /// other value is accepted, so "dvd" passes.
        /// </summary>
        private bool IsAvailableReleaseMedia(string releaseMedia)
        {
            if (string.IsNullOrEmpty(releaseMedia))
            {
                return false;
            }

            bool available = false;
            switch (releaseMedia)
            {
                case "DVD":
                case "VHS":
                    break;
                default:
                    available = true;
                    break;                    
            }

            return available;
        }

        /// <summary>
        /// Accepts an album language of "en", the desired language's two-letter code, or the UI
        /// culture's two-letter code, case-insensitively; empty is rejected. With desired ja-JP and
        /// UI en-US, "JA" passes and "fr" does not.
        /// </summary>
        private bool IsAvailableLanguage(string language)
        {
            if (string.IsNullOrEmpty(language))
            {
                return false;
            }

            string lang = language.ToLower();

            CultureInfo culture = this.GetDesiredLanguageSetting();

            string cultureLang = culture.TwoLetterISOLanguageName.ToLower();

            string uiCultureLang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToLower();
            
            if (lang == "en"
                || lang == cultureLang
                || lang == uiCultureLang)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// Scores each candidate against the song's current cell texts and the track record's key
        /// names, then sorts the list. Candidates keep whatever InternalConfidence they were
        /// created with, plus the added scores.
        /// </summary>
        private List<LookupSongInfo> SortByOriginalMetaData(string songId, List<LookupSongInfo> songInfoList)
        {
            DataGridViewRow row = this.dataGridViewReplaceList.GetRow(songId);

            string trackKeyName = string.Empty;
            string artistKeyName = string.Empty;
            // Without a track record both key names stay empty, so only the cell texts can add
            // points.
            LookupCandidateTrackInfo trackInfo = _cadidateTrackInfoManager.GetTrackInfo(songId);

            if (trackInfo != null)
            {
                trackKeyName = trackInfo.TrackKeyName;
                artistKeyName = trackInfo.ArtistKeyName;
            }


            // Compares against the NowText of the song's row cells; those cells must be
            // IxdavoAmgDataGridViewTextBlockCell.
            songInfoList = this.WeightedByMetaData(songInfoList, ((IxdavoAmgDataGridViewTextBlockCell)row.Cells["SongName"]).NowText,
                ((IxdavoAmgDataGridViewTextBlockCell)row.Cells["AlbumName"]).NowText, ((IxdavoAmgDataGridViewTextBlockCell)row.Cells["ArtistName"]).NowText,
                ((IxdavoAmgDataGridViewTextBlockCell)row.Cells["TrackNo"]).NowText,
                ((IxdavoAmgDataGridViewTextBlockCell)row.Cells["Year"]).NowText, ((IxdavoAmgDataGridViewTextBlockCell)row.Cells["Publisher"]).NowText, trackKeyName, artistKeyName);

            // Sorts in place with LookupSongInfo's own comparison after scores are added; the
            // caller gets back the same list object.
            songInfoList.Sort();

            return songInfoList;
        }

        /// <summary>
        /// Adds one field's score to each candidate. A match adds the field's base weight plus
        /// CompareString's 2 or 5: an exact SongName adds 13 + 5 = 18, and a contained one adds 13
        /// + 2 = 15. TrackNo and Year count only exact matches. An empty metaDate or an unknown
        /// column name adds nothing.
        /// </summary>
        private List<LookupSongInfo> WeightedByMetaData(List<LookupSongInfo> songInfoList, string columnName, string metaDate)
        {
            if (!string.IsNullOrEmpty(metaDate))
            {
                int count = songInfoList.Count;
                string tempName = string.Empty;
                int weightedValue = 0;
                bool onlyPerfectMatch = false;

                for (int i = 0; i < count; i++)
                {
                    weightedValue = 0;
                    // Each case sets the weight and the exact-only rule again for each candidate,
                    // so nothing carries over between iterations.
                    switch (columnName)
                    {
                        case "SongName":
                            tempName = songInfoList[i].SongName;
                            weightedValue = 13;
                            onlyPerfectMatch = false;
                            break;
                        case "AlbumName":
                            tempName = songInfoList[i].AlbumName;
                            weightedValue = 15;
                            onlyPerfectMatch = false;
                            break;
                        case "ArtistName":
                            tempName = songInfoList[i].ArtistName;
                            weightedValue = 12;
                            onlyPerfectMatch = false;
                            break;
                        case "TrackNo":
                            tempName = songInfoList[i].TrackNo;
                            weightedValue = 6;
                            onlyPerfectMatch = true;
                            break;
                        case "Year":
                            tempName = songInfoList[i].Year;
                            weightedValue = 2;
                            onlyPerfectMatch = true;
                            break;
                        case "Publisher":
                            tempName = songInfoList[i].Publisher;
                            weightedValue = 1;
                            onlyPerfectMatch = false;
                            break;
                        case "TrackKeyName":
                            tempName = songInfoList[i].TrackKeyName;
                            weightedValue = 13;
                            onlyPerfectMatch = false;
                            break;
                        case "ArtistKeyName":
                            tempName = songInfoList[i].ArtistKeyName;
                            weightedValue = 12;
                            onlyPerfectMatch = false;
                            break;
                        default:
                            tempName = string.Empty;
                            break;
                    }

                    // An empty candidate value never scores, even when metaDate is present.
                    if (!string.IsNullOrEmpty(tempName)
                        && IsNameContains(tempName, metaDate, onlyPerfectMatch, ref weightedValue))
                    {
                        songInfoList[i].InternalConfidence += weightedValue;
                    }

                }
            }

            return songInfoList;
        }

        /// <summary>
        /// Scores every candidate at once; CompareString gives 0, 2 or 5 per field. Title and
        /// artist each add their best score plus 10 when any match. Album adds 15 for 5 and 7 for
        /// 2. Track number, year and publisher each get a bonus only when every earlier field in
        /// that chain also matched. A fully exact candidate gains 15 + 15 + 15 + 10 + 7 + 6 = 68.
        /// </summary>
        private List<LookupSongInfo> WeightedByMetaData(List<LookupSongInfo> songInfoList, string metaSongName, string metaAlbumName, string metaArtistName
            , string metaTrackNo, string metaYear, string metaPublisher, string trackKeyName, string artsitKeyName)
        {
            int compareResult1;
            int compareResult2;
            int compareResult3;
            int compareResult4;

            foreach (LookupSongInfo item in songInfoList)
            {
                // The title score is the better of the name comparison and the key-name
                // comparison, so a match through either one is enough.
                compareResult1 = this.CompareString(item.SongName, metaSongName, false);
                compareResult2 = this.CompareString(item.TrackKeyName, trackKeyName, false);
                if(compareResult1 > 0 || compareResult2 > 0)
                {
                    item.InternalConfidence += Math.Max(compareResult1, compareResult2) + 10;
                }

                compareResult1 = this.CompareString(item.ArtistName, metaArtistName, false);
                compareResult2 = this.CompareString(item.ArtistKeyName, artsitKeyName, false);
                if(compareResult1 > 0 || compareResult2 > 0)
                {
                    item.InternalConfidence += Math.Max(compareResult1, compareResult2) + 10;
                }

                compareResult1 = this.CompareString(item.AlbumName, metaAlbumName, false);
                compareResult2 = this.CompareString(item.TrackNo, metaTrackNo, true);
                compareResult3 = this.CompareString(item.Year, metaYear, true);
                compareResult4 = this.CompareString(item.Publisher, metaPublisher, false);

                // Album scores are 5 or 2, adding 15 or 7; no album match adds 0 here.
                if (compareResult1 == 5)
                {
                    item.InternalConfidence += (compareResult1 + 10);
                }
                else if (compareResult1 == 2)
                {
                    item.InternalConfidence += (compareResult1 + 5);
                }
                
                
                
                // Track number compares exactly: 5 plus a bonus of 5 when the album matched,
                // otherwise just 5 or 0.
                if (compareResult2 > 0 && compareResult1 > 0)
                {
                    item.InternalConfidence += (compareResult2 + 5);
                }
                else
                {
                    item.InternalConfidence += compareResult2;
                }
                
                // Year gets its bonus of 2 only when the album and the track number both matched.
                if (compareResult3 > 0 && compareResult1 > 0 && compareResult2 > 0)
                {
                    item.InternalConfidence += (compareResult3 + 2);
                }
                else
                {
                    item.InternalConfidence += compareResult3;
                }

                // Publisher gets its bonus of 1 only when the album, track number and year all
                // matched; without the bonus it adds its raw 0, 2 or 5.
                if (compareResult4 > 0 && compareResult1 > 0 && compareResult2 > 0 && compareResult3 > 0)
                {
                    item.InternalConfidence += (compareResult4 + 1);
                }
                else
                {
                    item.InternalConfidence += compareResult4;
                }
            }
            return songInfoList;
        }

        /// <summary>
        /// Adds 5 to each candidate whose duration is within 2 of the parsed value: "180" accepts
        /// 178 to 182. A value that fails to parse counts as 0, giving the window 0 to 2, and the
        /// lower bound never drops below 0.
        /// </summary>
        private List<LookupSongInfo> WeightedByMetaDataForDuarion(List<LookupSongInfo> songInfoList, string metaData)
        {
            if (!string.IsNullOrEmpty(metaData))
            {
                int temp = 0;
                int.TryParse(metaData, out temp);
                int min = (temp < 2) ? 0 : temp - 2;
                int max = temp + 2;

                int targetTrackDuration;

                int count = songInfoList.Count;
                for (int i = 0; i < count; i++)
                {
                    targetTrackDuration = songInfoList[i].Duration;
                    if (targetTrackDuration <= max && targetTrackDuration >= min)
                    {
                        songInfoList[i].InternalConfidence += 5;
                    }
                }
            }
            return songInfoList;
        }
        
        /// <summary>
        /// Same comparison with the bigram fallback switched on.
        /// </summary>
        private int CompareString(string str1, string str2, bool onlyPerfectMatch)
        {
            return this.CompareString(str1, str2, onlyPerfectMatch, true);
        }

        /// <summary>
        /// Returns 5, 2 or 0. Either string empty gives 0. Both are upper-cased, so an exact match
        /// ignores case and gives 5. Exact-only mode stops there. Otherwise the shorter string
        /// contained in the longer gives 2; failing that, a bigram similarity above 0.8 gives 5 and
        /// above 0.7 gives 2.
        /// </summary>
        private int CompareString(string str1, string str2, bool onlyPerfectMatch, bool useNGram)
        {
            if (string.IsNullOrEmpty(str1) || string.IsNullOrEmpty(str2))
            {
                return 0;
            }
            int weightedValue = 0;

            // ToUpper uses the current culture, so case folding follows the user's locale.
            str1 = str1.ToUpper();
            str2 = str2.ToUpper();
            if (str1 == str2)
            {
                weightedValue = 5;
            }
            else
            {
                // With onlyPerfectMatch, any difference scores 0, which is how track numbers and
                // years are compared.
                if (!onlyPerfectMatch)
                {
                    //文字数の多い方がstr2
                    if (str1.Length > str2.Length)
                    {
                        string temp = str1;
                        str1 = str2;
                        str2 = temp;
                    }

                    // After the swap, str1 is the shorter string: "LOVE" inside "LOVE SONG" scores
                    // 2 whichever argument it came from.
                    if (str2.Contains(str1))
                    {
                        weightedValue = 2;
                    }
                    else if (useNGram)
                    {
                        float ngramResult;
                        // Bigram similarity is only tried when the strings are not equal and
                        // neither contains the other.
                        ngramResult = Zalnodor.Lasso.Ngram.Compare(2, str1, str2);
                        
                        if (ngramResult > 0.8)
                        {
                            weightedValue = 5;
                        }
                        else if (ngramResult > 0.7)
                        {
                            weightedValue = 2;
                        }
                    }
                }


            }
            return weightedValue;
        }
        /// <summary>
        /// Adds a positive CompareString result onto the caller's weight and reports whether
        /// anything matched; on no match the weight is left alone.
        /// </summary>
        private bool IsNameContains(string newName, string orgName, bool onlyPerfectMatch, ref int weightedValue)
        {
            int result = this.CompareString(newName, orgName, onlyPerfectMatch);
            if (result > 0)
            {
                weightedValue = weightedValue + result;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Cuts a name at the first full-width square or lenticular bracket and trims the rest:
        /// "Title【Live】" gives "Title". A bracket at index 0, or none at all, returns the name
        /// unchanged.
        /// </summary>
        private string GetNameWitoutAditionalData(string name)
        {
            //［日本語バージョン］【"IT"型OPENING】
            string tempName = name;
            if (!string.IsNullOrEmpty(name))
            {
                char[] delimiters = { '［', '【' };
                int indx = name.IndexOfAny(delimiters);

                if (indx > 0)
                {
                    string aditionalNameRemove = name.Substring(0, indx);
                    tempName = aditionalNameRemove.Trim();
                }
            }
            return tempName;
        }

        /// <summary>
        /// Returns the node's Value, or an empty string for a missing node, so callers never see
        /// null from an absent XPath match.
        /// </summary>
        private string GetTextNode(XmlNode node)
        {
            string result = string.Empty;
            if (node != null)
            {
                result = node.Value;
            }
            return result;
        }

        /// <summary>
        /// Parses a text node as an integer; a missing node, a null value or a non-integer such as
        /// "abc" returns defaultValue, and "245" returns 245.
        /// </summary>
        private int GetIntNode(XmlNode node, int defaultValue)
        {
            int result = defaultValue;
            if (node != null)
            {
                string textValue = node.Value;
                if (textValue != null)
                {
                    try
                    {
                        // Parse errors, including overflow, are swallowed so the default stays in
                        // place.
                        result = int.Parse(textValue);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return result;
        }

        private void UpdateAlbumInfoByResult(string resultSongId, ForegroundFingerprintAnalyzer.ForegroungFingerprintResponse result)
        {

        }

        /// <summary>
        /// ネットワークの有効確認を行う。
        /// </summary>
        private bool IsNetworkAvailable
        {
            // True when the operating system reports that any network connection is available;
            // this does not check that the lookup server can be reached.
            get
            {
                if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() == false)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns false whenever no network is available. Only the first failure per run suspends
        /// the analyzer and shows the message, because the flag stays set until the user resumes.
        /// </summary>
        private bool ComfirmNetworkAvailable()
        {
            if (!this.IsNetworkAvailable)
            {
                if (!this._isShowMessageNoAvalableNetwork)
                {
                    this._isShowMessageNoAvalableNetwork = true;
                    this.RequestSuspend();

                    MessageBox.Show(Zalnodor.Properties.Resources.String_Message_NotAvailableNetwork,
                        this.ProductName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }

                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// Does not contact the server. The first call in a run suspends the analyzer, shows the
        /// message and returns false. Later calls return true until buttonSuspend_Click clears the
        /// flag.
        /// </summary>
        private bool ConfirmAmgServerAvailable()
        {
            if (!this._isShowMessageNotAvailableAmgServer)
            {
                this._isShowMessageNotAvailableAmgServer = true;
                this.RequestSuspend();

                MessageBox.Show(Zalnodor.Properties.Resources.String_Message_NotAvailableAmgServer,
                    this.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return false;
            }

            return true;
        }

        #endregion
        #region 親フォームのイベントハンドラ
        /// <summary>
        /// 親フォームロード時の処理。
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

        }

        /// <summary>
        /// 親フォームShown時の処理。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnShown(EventArgs e)
        {
            // Lookups start only once the form is shown, so progress and result events find the
            // grids and their window handles already created.
            _fpAnalyzer.Start();
            base.OnShown(e);

        }
        /// <summary>
        /// 親フォームClosing時の処理。
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            //フォームを閉じてよいかチェック
            // Mono raises the closing events as soon as the OK button sets DialogResult, before
            // buttonOk_Click runs; that close waits for FormClose, as on Windows.
            if (_allowFormClose || (e.CloseReason == CloseReason.UserClosing && this.DialogResult != DialogResult.OK))
            {
                // Any close allowed here stops the shared analyzer, so no further requests run for
                // this form.
                _fpAnalyzer.Stop();
            }
            else
            {
                //親フォームクローズ不可なので、クローズキャンセル
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// 親フォームClosed時の処理。
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The analyzer is static and outlives the form, so its handlers must be detached here.
            DeleteFingerprintTaskManagerEventHandler();
            
            // Pairs with AddMessageFilter in the constructor; without it, PreFilterMessage would
            // keep receiving messages after the form is gone.
            Application.RemoveMessageFilter(this);
            
            base.OnFormClosed(e);
        }
        #endregion
        #region IMessageFilter メンバ

        /// <summary>
        /// 子コントロール外へのマウスホイールメッセージをフィルターを用いてメッセージ処理
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public bool PreFilterMessage(ref Message m)
        {
            // Only mouse-wheel messages are handled, and only while this form is the active form.
            if (MouseMessage.WM_MOUSEWHEEL == m.Msg)
            {
                Form activeForm = Form.ActiveForm;
                if (this != activeForm)
                {
                    return false;
                }

                // The message is addressed to the window that receives wheel input; a handle that
                // does not belong to a .NET control is left to normal processing.
                Control hoveredControl = Control.FromHandle(m.HWnd);

                if (hoveredControl == null)
                {
                    return false;
                }

                Control parentControlOfHoveredControl = this;

                // Wheel messages carry the pointer's screen position in LParam; Point splits it
                // into x and y before it is converted to client coordinates.
                Point screenLocation = new Point((int)m.LParam);
                Point parentFormClientLocation = this.PointToClient(screenLocation);

                // 親コンテナ内にスクロール対象のコントロールが有るか検索する。            
                Control nextControl = parentControlOfHoveredControl;
                // Walks down from the form through GetChildAtPoint, skipping invisible and
                // disabled controls, until no deeper child lies under the pointer; the last
                // control found is the one under the pointer.
                do
                {
                    parentControlOfHoveredControl = nextControl;
                    nextControl = parentControlOfHoveredControl.GetChildAtPoint(parentFormClientLocation,
                                            GetChildAtPointSkip.Invisible | GetChildAtPointSkip.Disabled);
                    // もしコントロールが見つからない場合は、そのまま検索を終了して現行の親コントロールを使用する。
                    if (null == nextControl)
                    {
                        break;
                    }

                    // もし見つかったら、その新規見つかったコントロールを親コントロールとみなし、
                    // より深い階層に有るコントロールを見つける。
                    parentFormClientLocation = nextControl.PointToClient(screenLocation);

                } while (true);

                // When the control under the pointer is not the one receiving the message, the
                // wheel is sent to that control if it is one of the two grids, and swallowed
                // otherwise. When they are the same control, false lets normal processing run.
                if ((null != parentControlOfHoveredControl) && (hoveredControl != parentControlOfHoveredControl))
                {
                    switch (parentControlOfHoveredControl.Name)
                    {
                        case "dataGridViewReplaceList":
                        case "dataGridViewCandidateList":
                            {
                                Message re = new Message();
                                re.Msg = m.Msg;
                                re.HWnd = parentControlOfHoveredControl.Handle;
                                re.WParam = m.WParam;
                                re.LParam = m.LParam;
                                // Sends the wheel with the original parameters to the grid under
                                // the pointer, so a grid scrolls without having focus.
                                Win32API.SendMessage(re.HWnd, re.Msg, (int)re.WParam, (int)re.LParam);
                                return true;
                            }
                       
                        default:
                            // Any other control found under the pointer consumes the message
                            // without scrolling.
                            return true;
                    }
                }
                if (parentControlOfHoveredControl == null)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region ZALNODORコントロールイベント

        /// <summary>
        /// Shows the selected song's ranked candidates and selects its recorded key; a song without
        /// a track record gets a null list, which clears the candidate grid.
        /// </summary>
        private void dataGridViewReplaceList_SelectionChanged(object sender, EventArgs e)
        {
            string songId = this.dataGridViewReplaceList.GetSelectedSongID();

            List<LookupSongInfo> songInfoList = null;
            string keyId = string.Empty;
            
            

            LookupCandidateTrackInfo trackInfo = this._cadidateTrackInfoManager.GetTrackInfo(songId);

            if (trackInfo != null)
            {
                songInfoList = this.GetSortedCandidateTrackInfoByMetaData(songId, trackInfo.TrackKeyName, trackInfo.ArtistKeyName, trackInfo.MetaTrackName, trackInfo.MetaArtistName);
                keyId = trackInfo.SelectedKeyID;
            }

            // With an empty or unknown key, the first row is selected, but the choice is not
            // copied into the replace list from here.
            this.DisplayAllCandidateValue(keyId, songInfoList);
            
           

        }

        /// <summary>
        /// Copies the user's candidate pick into the selected replace row and records its key.
        /// </summary>
        private void dataGridViewCandidateList_SelectionChanged(object sender, EventArgs e)
        {
            // Selection changes made while DisplayAllCandidateValue refills the grid are ignored,
            // so code-driven selection never overwrites the replace row.
            if (this._updateCandidateDGV)
            {
                return;
            }

            if (this.dataGridViewCandidateList.SelectedRows.Count > 0)
            {
                this.SetCandidateTrackToRplaceList();
            }

        }

        /// <summary>
        /// Removes the focus rectangle from candidate rows when they are painted.
        /// </summary>
        private void dataGridViewCandidateList_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            e.PaintParts &= ~DataGridViewPaintParts.Focus;
        }
        /// <summary>
        /// The header strip is marked active while its grid has focus and inactive when focus
        /// leaves.
        /// </summary>
        private void dataGridViewReplaceList_Enter(object sender, EventArgs e)
        {
            this.hedaerBarReplaceList.IsActive = true;
        }

        private void dataGridViewCandidateList_Enter(object sender, EventArgs e)
        {
            this.headerBarCandidateList.IsActive = true;
        }

        private void dataGridViewReplaceList_Leave(object sender, EventArgs e)
        {
            this.hedaerBarReplaceList.IsActive = false;
        }

        private void dataGridViewCandidateList_Leave(object sender, EventArgs e)
        {
            this.headerBarCandidateList.IsActive = false;
        }

        /// <summary>
        /// Clicking a header strip focuses its grid and scrolls it to the top when the first
        /// displayed row is not row 0.
        /// </summary>
        private void hedaerBarList_Click(object sender, EventArgs e)
        {
            if (sender.Equals(this.headerBarCandidateList))
            {
                this.dataGridViewCandidateList.Select();
                // GetFirstRow returns the index of the first displayed row, so scrolling is
                // skipped when the grid already shows row 0 or has no rows.
                if (this.dataGridViewCandidateList.Rows.Count != 0 && this.dataGridViewCandidateList.Rows.GetFirstRow(DataGridViewElementStates.Displayed) > 0)
                {
                    this.dataGridViewCandidateList.FirstDisplayedScrollingRowIndex = 0;
                }
            }
            else
            {
                this.dataGridViewReplaceList.Select();
                if (this.dataGridViewReplaceList.Rows.Count != 0 && this.dataGridViewReplaceList.Rows.GetFirstRow(DataGridViewElementStates.Displayed) > 0)
                {
                    this.dataGridViewReplaceList.FirstDisplayedScrollingRowIndex = 0;
                }
            }
        }

        #endregion
        #region Setting Data

        /// <summary>
        /// マスターデータベースにデータを登録
        /// </summary>
        private void SetTrackAlbumInfoToMasterDB()
        {
            // Writes each checked row. First, changed cells go into the song record under a mask
            // of the changed fields. Then, for rows with a picked candidate, lookup states and IDs
            // go into the song attributes, and track, album, artist and composer XML and names go
            // into the info table. Must run inside the caller's transaction.
            int rowCount = this.dataGridViewReplaceList.Rows.Count;
            int columnCount = this.dataGridViewReplaceList.Columns.Count;

            DataGridViewRow row;
            DataGridViewColumn column;
            DataGridViewCell cell;
            IxdavoAmgDataGridViewTextBlockCell textBlockCell;
            ISongInfo songInfo;
            string songID;
            bool hasValue;
            UpdateSongsMask updateMask = (UpdateSongsMask)0;

            // Artist and composer results gathered by the analyzer, keyed by id, decide whether
            // artist ids and XML are stored.
            Dictionary<string, ForegroundFingerprintAnalyzer.ArtistResultInfo> artistfoResult = _fpAnalyzer.GetArtsitResultValue();
            Dictionary<string, ForegroundFingerprintAnalyzer.ArtistResultInfo> composerfoResult = _fpAnalyzer.GetComposerResultValue();

            for (int r = 0; r < rowCount; r++)
            {
                row = this.dataGridViewReplaceList.Rows[r];
                // 楽曲を変化させるかのチェクボックス値
                if ((bool)row.Cells["CheckBox"].Value)
                {
                    // 楽曲IDの取得
                    songID = row.Cells["SongId"].Value.ToString();
                    // The song record is loaded from the database and edited field by field below.
                    songInfo = _dbMaster.FindSongByID((uint)MediaEffective.AllRoot, songID);

                    hasValue = false;
                    updateMask = (UpdateSongsMask)0;
                    for (int c = 0; c < columnCount; c++)
                    {
                        column = this.dataGridViewReplaceList.Columns[c];

                        cell = row.Cells[column.Index];

                        // The check is on the exact type, so only
                        // IxdavoAmgDataGridViewTextBlockCell cells are considered; other cells,
                        // such as the checkbox, are skipped.
                        if (cell.GetType() == typeof(IxdavoAmgDataGridViewTextBlockCell))
                        {
                            textBlockCell = (IxdavoAmgDataGridViewTextBlockCell)cell;
                            switch (column.Name)
                            {
                                case "SongName":
                                    // Only cells whose IconType is IconEqual are written; each
                                    // written column adds its bit to updateMask, so UpdateSong
                                    // receives just those fields.
                                    if (textBlockCell.IconType != AmgReplaceIconImageType.IconEqual)
                                    {
                                        // Inside the switch, continue moves to the next column,
                                        // skipping the assignment.
                                        continue;
                                    }
                                    songInfo.SONG_NAME = textBlockCell.NewText;
                                    hasValue = true;
                                    updateMask |= UpdateSongsMask.SongName;
                                    break;
                                case "AlbumName":
                                    if (textBlockCell.IconType != AmgReplaceIconImageType.IconEqual)
                                    {
                                        continue;
                                    }
                                    songInfo.ALBUM_NAME = textBlockCell.NewText;
                                    hasValue = true;
                                    updateMask |= UpdateSongsMask.AlbumName;
                                    break;
                                case "ArtistName":
                                    if (textBlockCell.IconType != AmgReplaceIconImageType.IconEqual)
                                    {
                                        continue;
                                    }
                                    songInfo.ARTIST_NAME = textBlockCell.NewText;
                                    hasValue = true;
                                    updateMask |= UpdateSongsMask.ArtistName;
                                    break;
                                case "GenreName":
                                    if (textBlockCell.IconType != AmgReplaceIconImageType.IconEqual)
                                    {
                                        continue;
                                    }
                                    songInfo.GENRE_NAME = textBlockCell.NewText;
                                    hasValue = true;
                                    updateMask |= UpdateSongsMask.GenreName;
                                    break;
                                case "TrackNo":
                                    // An empty track number is skipped. A non-numeric one makes
                                    // int.Parse throw, which escapes before the caller's Commit.
                                    if (textBlockCell.IconType != AmgReplaceIconImageType.IconEqual || string.IsNullOrEmpty(textBlockCell.NewText))
                                    {
                                        continue;
                                    }
                                    songInfo.ALBUM_TRACK = int.Parse(textBlockCell.NewText);
                                    hasValue = true;
                                    updateMask |= UpdateSongsMask.AlbumTrack;
                                    break;
                                case "Year":
                                    if (textBlockCell.IconType != AmgReplaceIconImageType.IconEqual)    
                                    {
                                        continue;
                                    }
                                    songInfo.YEAR = textBlockCell.NewText;
                                    hasValue = true;
                                    updateMask |= UpdateSongsMask.Year;
                                    break;
                                case "Publisher":
                                    if (textBlockCell.IconType != AmgReplaceIconImageType.IconEqual)
                                    {
                                        continue;
                                    }
                                    songInfo.PUBLISHER = textBlockCell.NewText;
                                    hasValue = true;
                                    updateMask |= UpdateSongsMask.Publisher;
                                    break;
                                case "Composer":
                                    if (textBlockCell.IconType != AmgReplaceIconImageType.IconEqual)
                                    {
                                        continue;
                                    }
                                    songInfo.COMPOSER_NAME = textBlockCell.NewText;
                                    hasValue = true;
                                    updateMask |= UpdateSongsMask.Composer;
                                    break;
                                default:
                                    continue;
                            }
                        }
                    }

                    // Songs with no written cell are not passed to UpdateSong, although their
                    // lookup data below is still saved.
                    if (hasValue)
                    {
                        _dbMaster.UpdateSong((uint)MediaEffective.AllRoot, songInfo, updateMask);
                    }


                    ForegroundFingerprintAnalyzer.ForegroungFingerprintResponse fpResult;
                    this._dictResult.TryGetValue(songID, out fpResult);

                    LookupCandidateTrackInfo trackInfo = this._cadidateTrackInfoManager.GetTrackInfo(songID);

                    // A checked song needs a track record here; the candidate is looked up in its
                    // group's table by the key the user or ranking selected.
                    LookupSongInfo item = this.GetTrackInfoByKeyID(trackInfo.GroupID, trackInfo.SelectedKeyID);
                    // A row ticked by hand without a picked candidate has no IDs to save.
                    if (item == null)
                    {
                        continue;
                    }

                    ForegroundFingerprintAnalyzer.ArtistResultInfo artsitResult = null;

                    ForegroundFingerprintAnalyzer.ArtistResultInfo artsitResult2 = null;

                    if (!string.IsNullOrEmpty(item.ArtsitID))
                    {
                        artistfoResult.TryGetValue(item.ArtsitID, out artsitResult);
                    }

                    // The album artist is looked up only when it has an id and differs from the
                    // track artist, so the same artist is not stored twice.
                    if (!string.IsNullOrEmpty(item.AlbumArtistID) && item.ArtsitID != item.AlbumArtistID)
                    {
                        artistfoResult.TryGetValue(item.AlbumArtistID, out artsitResult2);
                    }


                    ForegroundFingerprintAnalyzer.ArtistResultInfo artsitResult3 = null;
                    if (!string.IsNullOrEmpty(item.ComposerID))
                    {
                        composerfoResult.TryGetValue(item.ComposerID, out artsitResult3);
                    }

                    int[] intValues;
                    string[] strValues;
                    // Starts from the existing attribute row so slots not set here keep their
                    // stored values; without a row, slots start as zeros and empty strings.
                    this.GetSongAtt(songID, out intValues, out strValues);

                    // Integer slots 0 and 1 are always marked Completed. Slot 2 is Completed only
                    // when the artist result completed, and only then is the artist id stored in
                    // string slot 1.
                    intValues[0] = (int)AmgLassoResponseState.Completed;
                    intValues[1] = (int)AmgLassoResponseState.Completed;
                    // String slots 0, 2 and 3 get the track id, genre code and album id; slot 4
                    // keeps its stored value.
                    strValues[0] = item.TrackID;

                    if (artsitResult != null && artsitResult.State == AmgLassoResponseState.Completed)
                    {
                        intValues[2] = (int)AmgLassoResponseState.Completed;
                        strValues[1] = item.ArtsitID;
                    }
                    else
                    {
                        intValues[2] = (int)AmgLassoResponseState.Failed;
                    }
                    
                    strValues[2] = item.GenreCode;
                    strValues[3] = item.AlbumID;

                    SetSongAtt(songID, intValues, strValues);

                    string albumInfo;
                    string trackInfo2;
                    // Both outputs are null when the album XML was never cached; the track output
                    // is null when no track matches the id.
                    this.GetAlbumInfoFromAlbumTracksXML(item.AlbumID, item.TrackID, out albumInfo, out trackInfo2);

                    int[] att5;
                    string[] attStr5;

                    // Sub id 3 is keyed by track id and gets the track XML and song name, with
                    // integer slot 0 set to Completed.
                    this.GetInfoTableValue(3, item.TrackID, out att5, out attStr5);

                    att5[0] = (int)AmgLassoResponseState.Completed;
                    attStr5[0] = trackInfo2;
                    attStr5[1] = item.SongName;
                    this.SetInfoTableValue(3, item.TrackID, att5, attStr5);

                    int[] att1;
                    string[] attStr1;
                    // Sub id 1 is keyed by album id and gets the wrapped album XML and the album
                    // name.
                    this.GetInfoTableValue(1, item.AlbumID, out att1, out attStr1);
                    att1[0] = (int)AmgLassoResponseState.Completed;
                    attStr1[0] = albumInfo;
                    attStr1[1] = item.AlbumName;
                    this.SetInfoTableValue(1, item.AlbumID, att1, attStr1);

                    if (artsitResult != null && artsitResult.State == AmgLassoResponseState.Completed)
                    {
                        int[] att2;
                        string[] attStr2;
                        this.GetInfoTableValue(2, item.ArtsitID, out att2, out attStr2);
                        att2[0] = (int)AmgLassoResponseState.Completed;
                        // Sub id 2 is keyed by artist id; the analyzer's artist XML and the
                        // display name are stored only for completed results.
                        attStr2[0] = artsitResult.XML.OuterXml;
                        attStr2[1] = item.ArtistName;
                        
                        this.SetInfoTableValue(2, item.ArtsitID, att2, attStr2);
                    }

                    if (artsitResult2 != null && artsitResult2.State == AmgLassoResponseState.Completed)
                    {
                        int[] att2;
                        string[] attStr2;
                        this.GetInfoTableValue(2, item.AlbumArtistID, out att2, out attStr2);
                        att2[0] = (int)AmgLassoResponseState.Completed;
                        attStr2[0] = artsitResult2.XML.OuterXml;
                        attStr2[1] = item.AlbumArtistName;
                        this.SetInfoTableValue(2, item.AlbumArtistID, att2, attStr2);
                    }

                    if (artsitResult3 != null && artsitResult3.State == AmgLassoResponseState.Completed)
                    {
                        int[] att3;
                        string[] attStr3;
                        // Composers are stored under the same sub id 2 as artists, keyed by
                        // composer id.
                        this.GetInfoTableValue(2, item.ComposerID, out att3, out attStr3);
                        att3[0] = (int)AmgLassoResponseState.Completed;
                        attStr3[0] = artsitResult3.XML.OuterXml;
                        attStr3[1] = item.ComposerName;
                        this.SetInfoTableValue(2, item.ComposerID, att3, attStr3);
                    }
                }


            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted DataTable.Select literal:
        /// O'Neil becomes O''Neil; null passes through.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Reads the song's LassoAttInfo row with sub id 1 into five ints and five strings. Only
        /// INT_VALUE1 and INT_VALUE2 are read, so integer slots 2 to 4 stay 0. The casts require
        /// non-null values of these types.
        /// </summary>
        private void GetSongAtt(string songID, out int[] intValues, out string[] strValues)
        {
            intValues = new int[5];
            strValues = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
            // The song id is quoted and escaped, while the attribute and sub ids are numbers, so
            // the filter matches one song's row.
            string selString = string.Format("{0}='{1}' and {2}={3} and {4}={5}", "SONG_ID", EscapeFilterValue(songID), "ATT_ID", (int)DatabaseAttInfo.LassoAttInfo, "ATT_SUB_ID", 1);

            DataRow[] selResult = this.tblSongAtt.Select(selString);

            if (selResult.Length > 0)
            {
                DataRow row = selResult[0];
                // Only the first matching row is used if several match.
                intValues[0] = (int)row["INT_VALUE1"];
                intValues[1] = (int)row["INT_VALUE2"];
                strValues[0] = (string)row["STR_VALUE1"];
                strValues[1] = (string)row["STR_VALUE2"];
                strValues[2] = (string)row["STR_VALUE3"];
                strValues[3] = (string)row["STR_VALUE4"];
                strValues[4] = (string)row["STR_VALUE5"];
            }
        }

        /// <summary>
        /// Reads one LassoAttInfo info row for a sub id and key into five ints and five strings, or
        /// zeros and empty strings when no row exists; the casts require non-null values.
        /// </summary>
        private void GetInfoTableValue(int subID, string key, out int[] intValues, out string[] strValues)
        {
            intValues = new int[5];
            strValues = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
            string selString = string.Format("{0}={1} and {2}={3} and {4}='{5}'",
                "ATT_ID", (int)DatabaseAttInfo.LassoAttInfo,
                "ATT_SUB_ID", subID,
                "KEY", EscapeFilterValue(key));

            DataRow[] selResult = this.tblInfo.Select(selString);

            if (selResult.Length > 0)
            {
                DataRow sel = selResult[0];
                intValues[0] = (int)sel["INT_VALUE1"];
                intValues[1] = (int)sel["INT_VALUE2"];
                intValues[2] = (int)sel["INT_VALUE3"];
                intValues[3] = (int)sel["INT_VALUE4"];
                intValues[4] = (int)sel["INT_VALUE5"];
                strValues[0] = (string)sel["STR_VALUE1"];
                strValues[1] = (string)sel["STR_VALUE2"];
                strValues[2] = (string)sel["STR_VALUE3"];
                strValues[3] = (string)sel["STR_VALUE4"];
                strValues[4] = (string)sel["STR_VALUE5"];
            }
        }
        
        /// <summary>
        /// Writes with sub id 1, the same sub id GetSongAtt filters on, so a read followed by a
        /// write updates the same row.
        /// </summary>
        private void SetSongAtt(string songID, int[] intValues, string[] strValues)
        {
            setSongAtt(songID, (int)DatabaseAttInfo.LassoAttInfo, 1, intValues, strValues);
        }

        /// <summary>
        /// Writes the given sub id and key under LassoAttInfo, the attribute id GetInfoTableValue
        /// reads.
        /// </summary>
        private void SetInfoTableValue(int subID, string key, int[] intValues, string[] strValues)
        {
            setInfoValue((int)DatabaseAttInfo.LassoAttInfo, subID, key, intValues, strValues);
        }

        /// <summary>
        /// Builds the stored album XML from the cached album node and, when a track id is given,
        /// the stored XML of that track within it.
        /// </summary>
        private void GetAlbumInfoFromAlbumTracksXML(string amgAlbumId, string amgTrackId, out string albumInfo, out string trackInfo)
        {
            albumInfo = null;
            trackInfo = null;

            XmlNode albumValue;

            if (!string.IsNullOrEmpty(amgAlbumId) && this._dictAlbumTracksResult.TryGetValue(amgAlbumId, out albumValue))
            {
                albumInfo = this.CreateResponseData(albumValue);
                if (!string.IsNullOrEmpty(amgTrackId))
                {
                    // Searches every disc for the track whose trackID equals the given id.
                    string xpath = string.Format("discs/disc/tracks/track[trackID = '{0}']", amgTrackId);

                    XmlNode selectedTrackNode = albumValue.SelectSingleNode(xpath);

                    if (selectedTrackNode != null)
                    {
                        trackInfo = this.CreateResponseData(selectedTrackNode);
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty string for null; otherwise a new document holding a deep copy of the
        /// node under the wrapper root, as XML text.
        /// </summary>
        private string CreateResponseData(XmlNode node)
        {
            if (node == null)
            {
                return string.Empty;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(AMG_RESPONSE_FORMAT_XML);
            // ImportNode copies the node into the new document, so the cached album node stays in
            // its own document.
            doc.DocumentElement.AppendChild(doc.ImportNode(node, true));
            return doc.OuterXml;
        }

        /// <summary>
        /// Finds the row keyed by the Track sub id and track id in the sorted view; it returns true
        /// only when an index of 1 or more is found and that row's INT_VALUE1 is Completed.
        /// </summary>
        private bool FindTrack(string trackID)
        {
            int rowIndex = this._viewLassoInfo.Find(new object[] { (int)DatabaseLassoSubAttInfo.Track, trackID });
            if (rowIndex < 1)
            {
                return false;
            }
            int track = (int)this._viewLassoInfo[rowIndex]["INT_VALUE1"];
            if (track == (int)AmgLassoResponseState.Completed)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same lookup as FindTrack, keyed by the Album sub id and album id.
        /// </summary>
        private bool FindAlbum(string albumID)
        {
            int rowIndex = this._viewLassoInfo.Find(new object[] { (int)DatabaseLassoSubAttInfo.Album, albumID });
            if (rowIndex < 1)
            {
                return false;
            }
            int album = (int)this._viewLassoInfo[rowIndex]["INT_VALUE1"];
            if (album == (int)AmgLassoResponseState.Completed)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Composer情報の取得
        /// <summary>
        /// COMPOSER情報取得処理を開始する
        /// </summary>
        /// <returns></returns>
        private bool ComposetInfoRequestExecute()
        {
            // Counts are reset before queuing, so the progress shown for this OK starts at zero.
            _composerRequestCompleteCount = 0;
            this._composerRequestCount = SetComposerInfoRequest();
            // With nothing to request, saving goes ahead at once without a dialog.
            if (_composerRequestCount > 0)
            {
                composetRequestProgressForm = new GeneralProgressForm();
                composetRequestProgressForm.Setup(null, null);
                composetRequestProgressForm.Description = Zalnodor.Properties.Resources.String_Progress_ExtentionInformation;
                //Threadで処理開始
                this.composetRequestProgressForm.Setup(CompoerRequestMethod, true);
                // 戻り値がCancelの場合は、処理未完了なので、falseを返す
                if (this.composetRequestProgressForm.ShowDialog() == DialogResult.Cancel)
                {
                    // Cancel drops the queued composer requests and returns false, so
                    // buttonOk_Click saves nothing and the form stays open.
                    _fpAnalyzer.ClearComposerRequest();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Passed to the progress dialog as its work method.
        /// </summary>
        private void CompoerRequestMethod()
        {
            _fpAnalyzer.StartComposetRequest();
        }

        /// <summary>
        /// Queues each distinct composer id from the candidates users or ranking selected. It skips
        /// empty ids, ids that fail IsAvailableArtistID and ids the analyzer already holds, and
        /// returns how many it queued.
        /// </summary>
        private int SetComposerInfoRequest()
        {
            Dictionary<string, LookupCandidateTrackInfo> dict = _cadidateTrackInfoManager.GetTrackInfoList();
            Dictionary<string, ForegroundFingerprintAnalyzer.ArtistResultInfo> artsitIdManager = _fpAnalyzer.GetArtsitResultValue();
            List<string> composetRequestList = new List<string>();

            foreach (LookupCandidateTrackInfo selectedResult in dict.Values)
            {
                // Songs without a selected key have no chosen candidate and so add no composer.
                if (!string.IsNullOrEmpty(selectedResult.SelectedKeyID))
                {

                    int groupID = this.dataGridViewReplaceList.GetGroupID(selectedResult.SongID);

                    DataRow[] composetInfo = GetCandidateDataRow(groupID, selectedResult.SelectedKeyID);
                    if (composetInfo.Length > 0)
                    {
                        foreach (DataRow row in composetInfo)
                        {
                            string composer = row["AMG_COMPOSER_ID"].ToString();

                            // DBNull becomes an empty string through ToString and is skipped; the
                            // local list stops the same composer being queued twice across songs.
                            if (!string.IsNullOrEmpty(composer) && ArtistLookupUtility.IsAvailableArtistID(composer) && !artsitIdManager.ContainsKey(composer) && !composetRequestList.Contains(composer))
                            {
                                _fpAnalyzer.AddComposerRequest(composer);
                                composetRequestList.Add(composer);
                            }
                        }
                    }
                }
            }

            // The count becomes the progress total and decides whether a dialog is shown at all.
            return composetRequestList.Count;
        }

        /// <summary>
        /// Each notification advances the progress dialog; a failed request checks the network,
        /// then the server, and closes the dialog and the form when either check fails.
        /// </summary>
        private void _fpAnalyzer_NotifyComposerProgressEvent(string composetId, ForegroundFingerprintAnalyzer.ForegroundFingerprintAnalysisPhase phase, TaskState state)
        {
            if (this.composetRequestProgressForm != null)
            {
                // Only a Failed state triggers the checks; other states just advance the count.
                if (state == TaskState.Failed)
                {
                    if (!this.ComfirmNetworkAvailable())
                    {
                        this.composetRequestProgressForm.Close();
                        this.composetRequestProgressForm = null;
                        this.Close();
                        return;
                    }
                    else if (!this.ConfirmAmgServerAvailable())
                    {
                        this.composetRequestProgressForm.Close();
                        this.composetRequestProgressForm = null;
                        this.Close();
                        return;
                    }
                }
                // The count is clamped: with 3 queued and a fourth notification, the dialog still
                // shows 3 of 3.
                this._composerRequestCompleteCount++;
                if (this._composerRequestCompleteCount > this._composerRequestCount)
                {
                    this._composerRequestCompleteCount = this._composerRequestCount;
                }
                this.composetRequestProgressForm.SetProgress(this._composerRequestCompleteCount, this._composerRequestCount);
            }
        }

        private void _fpAnalyzer_NotifyComposerCompletedEvent()
        {
            // The reference is dropped at once, so later progress notifications see null and are
            // ignored. After a failure has already closed the form there is nothing to close.
            if (this.composetRequestProgressForm != null)
            {
                this.composetRequestProgressForm.FormCloseAfterWait(1000);
                this.composetRequestProgressForm = null;
            }
        }
        #endregion

        #region Candidateデータテーブルの取得
        /// <summary>
        /// Called at the end of the constructor, before any response can add candidate rows.
        /// </summary>
        private void InitializeCandidateDatatable()
        {
            this._dictCandidateDataTableManager = new Dictionary<int, LassoCandidateDataTable>();
        }

        /// <summary>
        /// Adds one candidate row to the group's table and returns false when a row with the same
        /// key exists. The key is the hash text of twelve fields joined by underscores; track name,
        /// album name, composer and duration are not part of it.
        /// </summary>
        private bool AddCadidateDataRow(int groupId, string trackId, string trackName, string artistId, string artistName, string albumId, string albumName, string genreCode,
            string genreName, int trackNo, string year, string publisher, string numOfTracks, string diskNo, string composerId, string composerName,
            string albumArtistId, string albumArtistName, int duration, string language, string composerNames, string trackKeyName, string artistKeyName)
        {
            // A group's table is created on its first candidate and reused afterwards.
            LassoCandidateDataTable dataTable = null;
            if (_dictCandidateDataTableManager.ContainsKey(groupId))
            {
                dataTable = _dictCandidateDataTableManager[groupId];
            }
            else 
            {
                dataTable = new LassoCandidateDataTable();
                _dictCandidateDataTableManager.Add(groupId, dataTable);
            }

            // Equal values in all twelve fields give the same key text and hash, so the same track
            // from the same release added twice is stored once.
            string tempValue = string.Format("{0}_{1}_{2}_{3}_{4}_{5}_{6}_{7}_{8}_{9}_{10}_{11}", trackId, artistId, albumId, genreCode,
            trackNo, year, publisher, numOfTracks, diskNo, language, trackKeyName, artistKeyName);
            string keyId = tempValue.GetHashCode().ToString();

            string searchExp = string.Format("{0}='{1}'", CandidateDataTableColumnName.KeyID, keyId);
            

            DataRow[] resultDuplicate = dataTable.Select(searchExp);
            DataRow newRow;

            // Only a new key adds a row; INDEX_NUMBER, INTERNAL_CONFIDENCE and GROUP_ID are left
            // unset.
            if (resultDuplicate.Length == 0)
            {
                newRow = dataTable.NewRow();

                newRow.BeginEdit();
                
                newRow[CandidateDataTableColumnName.KeyID] = keyId;
                newRow[CandidateDataTableColumnName.TrackID] = trackId;
                newRow[CandidateDataTableColumnName.TrackName] = trackName;
                newRow[CandidateDataTableColumnName.ArtistID] = artistId;
                newRow[CandidateDataTableColumnName.ArtistName] = artistName;
                newRow[CandidateDataTableColumnName.AlbumID] = albumId;
                newRow[CandidateDataTableColumnName.AlbumName] = albumName;
                newRow[CandidateDataTableColumnName.GenreCode] = genreCode;
                newRow[CandidateDataTableColumnName.GenreName] = genreName;
                newRow[CandidateDataTableColumnName.TrackNo] = trackNo;
                newRow[CandidateDataTableColumnName.Year] = year;
                newRow[CandidateDataTableColumnName.Publisher] = publisher;
                newRow[CandidateDataTableColumnName.NumOfTracks] = numOfTracks;
                newRow[CandidateDataTableColumnName.DiskNo] = diskNo;
                newRow[CandidateDataTableColumnName.ComposerID] = composerId;
                newRow[CandidateDataTableColumnName.ComposerName] = composerName;
                newRow[CandidateDataTableColumnName.AlbumArtistID] = albumArtistId;
                newRow[CandidateDataTableColumnName.AlbumArtistName] = albumArtistName;
                newRow[CandidateDataTableColumnName.Duration] = duration;
                newRow[CandidateDataTableColumnName.Language] = language;
                newRow[CandidateDataTableColumnName.ComposerNames] = composerNames;
                // Key names are stored lower-cased; empty ones stay DBNull, which CreateTrackInfo
                // reads back as null.
                if (!string.IsNullOrEmpty(trackKeyName))
                {
                    newRow[CandidateDataTableColumnName.TrackKeyName] = trackKeyName.ToLower();
                }   
                if (!string.IsNullOrEmpty(artistKeyName))
                {
                    newRow[CandidateDataTableColumnName.ArtistKeyName] = artistKeyName.ToLower();
                }  

                newRow.EndEdit();

                dataTable.Rows.Add(newRow);

                return true;
            }
            else
            {
                return false;
            }

            
        }

        
        /// <summary>
        /// Empties every group table, then forgets all groups, so the next candidates create fresh
        /// tables.
        /// </summary>
        private void ClearCandidateDataTable()
        {
            foreach (LassoCandidateDataTable item in this._dictCandidateDataTableManager.Values)
            {
                item.Clear();
            }
            this._dictCandidateDataTableManager.Clear();
        }

        /// <summary>
        /// Returns every row of the group's table, or null when the group has no table yet.
        /// </summary>
        private DataRow[] GetCandidateDataRow(int groupID)
        {
            DataRow[] result = null;

            if (this._dictCandidateDataTableManager.ContainsKey(groupID))
            {
                LassoCandidateDataTable dataTable = this._dictCandidateDataTableManager[groupID];

                result = dataTable.Select();
            }

            return result;
            
        }

        /// <summary>
        /// Returns the rows with the given key, usually at most one since duplicates are refused,
        /// or null when the group has no table.
        /// </summary>
        private DataRow[] GetCandidateDataRow(int groupID, string keyID)
        {
            DataRow[] result = null;
            if (this._dictCandidateDataTableManager.ContainsKey(groupID))
            {
                LassoCandidateDataTable dataTable = this._dictCandidateDataTableManager[groupID];
                string searchExp = string.Format("{0} = '{1}'", CandidateDataTableColumnName.KeyID, keyID);
                result = dataTable.Select(searchExp);
            }
            return result;
        }

        /// <summary>
        /// Returns 0 for a group without a table, which UpdateLookupState turns into NoData.
        /// </summary>
        private int GetCadudateRowCount(int groupID)
        {
            int count = 0;
            if (this._dictCandidateDataTableManager.ContainsKey(groupID))
            {
                LassoCandidateDataTable dataTable = this._dictCandidateDataTableManager[groupID];
                count = dataTable.Rows.Count;
            }
            return count;
        }
        /// <summary>
        /// Turns an album response into candidate rows for a group. For each album in an accepted
        /// language that the group has not expanded yet, every accepted release adds every disc's
        /// tracks, with that release's label and year. Rows whose key fields match dedupe in
        /// AddCadidateDataRow. The artist arguments are always replaced inside the loop.
        /// </summary>
        private void CreateCadidateData(int groupId, string artistId, string artistName, string artistKeyName, XmlDocument albumTracks)
        {

            XmlNodeList albumsFromTracks = albumTracks.SelectNodes("/dmrResponse/albumsFromTracks/album");

            if (albumsFromTracks != null)
            {
                foreach (XmlNode album in albumsFromTracks)
                {
                    string albumLanguage = GetTextNode(album.SelectSingleNode("language/text()"));
                    // Albums in other languages are skipped entirely, including from the album XML
                    // cache.
                    if (IsAvailableLanguage(albumLanguage))
                    {
                        // DoEvents runs pending window messages for each accepted album, so UI
                        // handlers can run in the middle of this loop.
                        Application.DoEvents();
    
                        string albumId;
                        string albumName;
                        string genreName;
                        string genreCode;

                        string trackId;
                        string trackName;
                        string numOfDiscs;
                        string numOfTracks;

                        string artsitNameInAlbum;
                        string albumArtistId;
                        string albumArtistKeyName;
                        string trackKeyName;

                        albumId = GetTextNode(album.SelectSingleNode("albumID/text()"));
                        
                        //全曲取得したり、検索対象変えたとかで、amgアルバムIDが重複するとすでに作ってたデータが得られない
                        if (!this._dictAlbumTracksResult.ContainsKey(albumId))
                        {
                            this._dictAlbumTracksResult.Add(albumId, album);
                        }

                        // An album is expanded once per group; the same album in another group is
                        // expanded again for that group.
                        if (!_groupAlbumManager.Contains(groupId, albumId))
                        {
                            _groupAlbumManager.Add(groupId, albumId);
                            albumName = GetTextNode(album.SelectSingleNode("title/text()"));
                            genreName = GetTextNode(album.SelectSingleNode("genreDesc/text()"));
                            numOfDiscs = GetTextNode(album.SelectSingleNode("numDiscs/text()"));

                            albumArtistId = GetTextNode(album.SelectSingleNode("artistID/text()"));
                            artsitNameInAlbum = GetTextNode(album.SelectSingleNode("artistName/text()"));
                            albumArtistKeyName = GetTextNode(album.SelectSingleNode("artistKeyName/text()"));

                            string releaseMedia;
                            XmlNodeList releases;
                            releases = album.SelectNodes("releases/release");
                            // Each accepted release repeats the full track list: an album with two
                            // releases of different labels and ten tracks gives up to twenty
                            // candidates.
                            foreach (XmlNode release in releases)
                            {
                                releaseMedia = GetTextNode(release.SelectSingleNode("releaseMedia/text()"));

                                if (IsAvailableReleaseMedia(releaseMedia))
                                {
                                    string releaseLabel;
                                    string year;
                                    // The return value is not needed because the media was already
                                    // checked; the year may still be null.
                                    this.GetReleaseValue(release, out releaseLabel, out year);

                                    XmlNodeList discs = album.SelectNodes("discs/disc");

                                    // Disc numbers start at 1 in document order, and each track's
                                    // number is its 1-based position on the disc, not a value from
                                    // the XML.
                                    int discCount = 1;
                                    foreach (XmlNode disc in discs)
                                    {
                                        XmlNodeList tracks = disc.SelectNodes("tracks/track");
                                        // NumOfTracks is the count of track nodes on the current
                                        // disc.
                                        numOfTracks = tracks.Count.ToString();
                                        int trackCount = 1;
                                        foreach (XmlNode track in tracks)
                                        {
                                            #region 演奏者情報の取得
                                            string artistIdInTrack = GetTextNode(track.SelectSingleNode("performers/shortPerformer/ID/text()"));
                                            string artistKeyNameInTrack = GetTextNode(track.SelectSingleNode("performers/shortPerformer/keyName/text()"));
                                            string artistNameInTrack = GetTextNode(track.SelectSingleNode("performers/shortPerformer/name/text()"));

                                            // If any of the performer's id, key name or name is
                                            // empty, all three come from the album artist instead.
                                            if (string.IsNullOrEmpty(artistIdInTrack) || string.IsNullOrEmpty(artistKeyNameInTrack) || string.IsNullOrEmpty(artistNameInTrack))
                                            {
                                                artistId = albumArtistId;
                                                artistName = artsitNameInAlbum;
                                                artistKeyName = albumArtistKeyName;
                                            }
                                            else
                                            {
                                                artistId = artistIdInTrack;
                                                artistName = artistNameInTrack;
                                                artistKeyName = artistKeyNameInTrack;
                                            }
                                            #endregion
                                            // Tracks with no artist id at all are skipped but
                                            // still counted, so later track numbers keep their
                                            // position.
                                            if (!string.IsNullOrEmpty(artistId))
                                            { 
                                                trackId = GetTextNode(track.SelectSingleNode("trackID/text()"));
                                                trackName = GetTextNode(track.SelectSingleNode("title/text()"));
                                                // Genre comes from the track node, replacing the
                                                // album genre read earlier; a track without
                                                // genreDesc gets an empty genre name.
                                                genreName = GetTextNode(track.SelectSingleNode("genreDesc/text()"));
                                                genreCode = GetTextNode(track.SelectSingleNode("genreCode/text()"));

                                                // The track time becomes an integer duration, or 0
                                                // when missing or non-numeric.
                                                int duration = GetIntNode(track.SelectSingleNode("time/text()"), 0);
                                                string language = GetTextNode(track.SelectSingleNode("language/text()"));
                                                trackKeyName = GetTextNode(track.SelectSingleNode("keyTitle/text()"));

                                                string composerId = string.Empty;
                                                string composerName = string.Empty;

                                                // The first shortComposer supplies the composer id
                                                // and name; GetComposerNames below joins every
                                                // composer name.
                                                XmlNode composerNode = track.SelectSingleNode("composers/shortComposer");
                                                if (composerNode != null)
                                                { 
                                                    composerId = GetTextNode(composerNode.SelectSingleNode("ID/text()"));
                                                    composerName = GetTextNode(composerNode.SelectSingleNode("name/text()"));
                                                }

                                                if (string.IsNullOrEmpty(artistId))
                                                {
                                                    artistId = albumArtistId;
                                                    artistName = artsitNameInAlbum;
                                                    artistKeyName = albumArtistKeyName;
                                                }
                                                string composerNames = this.GetComposerNames(track.SelectSingleNode("composers"));

                                                // Key names are normalized here the same way as the
                                                // song's own key names, so CompareString compares
                                                // like with like.
                                                trackKeyName = ReviseCompareString(trackKeyName);
                                                artistKeyName = ReviseCompareString(artistKeyName);

                                                // The disc text joins the disc position and the
                                                // album's disc count, for example "1 / 2".
                                                AddCadidateDataRow(groupId, trackId, trackName, artistId, artistName, albumId, albumName, genreCode, genreName, trackCount,
                                                    year, releaseLabel, numOfTracks, string.Format("{0} / {1}", discCount, numOfDiscs),
                                                    composerId, composerName, albumArtistId, artsitNameInAlbum, duration, language, composerNames, trackKeyName, artistKeyName);
                                            }
                                            
                                            trackCount++;
                                        }
                                        discCount++;
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Normalizes names for comparison: ASCII and ideographic spaces and apostrophes are
        /// removed, commas and full-width periods become periods, and the ellipsis becomes three
        /// middle dots. "Rock, Roll 'n' Fun" becomes "Rock.RollnFun". Null or empty is returned as
        /// is.
        /// </summary>
        private string ReviseCompareString(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                name = name.Replace(" ", "");
                name = name.Replace("　", "");
                name = name.Replace(",", ".");
                name = name.Replace("…", "・・・");
                name = name.Replace("．", ".");
                name = name.Replace("'", "");
            }
            return name;
        }
        /// <summary>
        /// Joins every shortComposer name with "/", for example "A/B" for two composers; no
        /// composers gives an empty string.
        /// </summary>
        private string GetComposerNames(XmlNode composers)
        {
            XmlNodeList composerlist = composers.SelectNodes("shortComposer");
            string composerStr = string.Empty;

            foreach (XmlNode composer in composerlist)
            {
                if (!string.IsNullOrEmpty(composerStr))
                {
                    composerStr += "/";
                }
                composerStr += GetTextNode(composer.SelectSingleNode("name/text()"));
            }

            return composerStr;
        } 
        #endregion

        #region 候補TrackのDataTableデータ取得

        /// <summary>
        /// Builds a LookupSongInfo for every candidate row of the song's group and returns them
        /// scored and sorted. A group with no table gives an empty list, which
        /// SortByOriginalMetaData still processes.
        /// </summary>
        private List<LookupSongInfo> GetSortedCandidateTrackInfoByMetaData(string songId, string amgTrackName, string amgArtistName, string metaTrackName, string metaArtistName)
        {
            int groupId = this.dataGridViewReplaceList.GetGroupID(songId);
            List<LookupSongInfo> songInfoList = new List<LookupSongInfo>();
            
            // Every candidate of the group is used, whichever song in the group produced it.
            DataRow[] rowList = GetCandidateDataRow(groupId);

            if (rowList != null)
            {
                int row = rowList.Length;
                LookupSongInfo trackInfoItem;
                for (int i = 0; i < row; i++)
                {
                    trackInfoItem = this.CreateTrackInfo(rowList[i]);
                    songInfoList.Add(trackInfoItem);
                }

            }


            // Scoring reads the song's own row, so two songs in one group can rank the same
            // candidates differently.
            songInfoList = this.SortByOriginalMetaData(songId, songInfoList);


            return songInfoList;
        }

        /// <summary>
        /// Rebuilds a candidate from a table row: DBNull key and duration become an empty string
        /// and 0, DBNull string columns become null through as, and the integer track number
        /// becomes text.
        /// </summary>
        private LookupSongInfo CreateTrackInfo(DataRow dataRow)
        {
            string keyId  = (dataRow["KEY_ID"] == DBNull.Value) ? string.Empty : dataRow["KEY_ID"].ToString();

            // DURATION is an int column, so the cast holds whenever the value is not DBNull.
            int duration = (dataRow["DURATION"] == DBNull.Value) ? 0 : (int)dataRow["DURATION"];

            LookupSongInfo trackInfoItem = new LookupSongInfo(keyId, dataRow["AMG_TRACK_ID"] as string, dataRow["AMG_ARTIST_ID"] as string,
                dataRow["AMG_ALBUM_ID"] as string, dataRow["GENRE_CODE"] as string, dataRow["AMG_COMPOSER_ID"] as string, dataRow["AMG_ALBUM_ARTIST_ID"] as string,
                dataRow["AMG_TRACK_NAME"] as string, dataRow["AMG_ALBUM_NAME"] as string, dataRow["AMG_ARTIST_NAME"] as string, dataRow["GENRE_NAME"] as string,
                dataRow["TRACK_NUMBER"].ToString(),
                dataRow["RELEASE_YEAR"] as string, dataRow["PUBLISHER"] as string,
                dataRow["DISK_NUMBER"] as string, dataRow["NUM_OF_TRACKS"] as string,
                dataRow["AMG_COMPOSER_NAME"] as string, dataRow["AMG_ALBUM_ARTIST_NAME"] as string,
                dataRow["COMPOSER_NAMES"] as string,
                duration, dataRow["AMG_TRACK_KEY_NAME"] as string, dataRow["AMG_ARTIST_KEY_NAME"] as string);
            return trackInfoItem;
        }

        #endregion
        #region 候補TRACKのDataTable内のデータ取得及び表示用データ取得

        /// <summary>
        /// Expands a completed response into candidates and records the song's track data. This
        /// needs a stored response with track XML, a non-empty track id and album XML; when any of
        /// these is missing, no track record is made, and UpdateLookupState then keeps the row's
        /// state.
        /// </summary>
        private void SetToCandidateDataTable(string songId)
        {
            ForegroundFingerprintAnalyzer.ForegroungFingerprintResponse result;

            // The response is read back from _dictResult, so the track-completed handler must
            // store it before calling here.
            if (this._dictResult.TryGetValue(songId, out result) && result.Track != null)
            {
                XmlDocument trackDoc = result.Track;
                string amgTrackId = AmgLassoTrackResponseXml.GetTrackID(trackDoc);

                if (!string.IsNullOrEmpty(amgTrackId))
                {
                    int groupId = this.dataGridViewReplaceList.GetGroupID(songId);

                    XmlDocument albumInfo = result.Album;
                    if (albumInfo != null)
                    {
                        string amgTrackName = string.Empty;
                        string amgArtistName = string.Empty;
                        string amgArtistId = string.Empty;
                        string trackKeyName = string.Empty;
                        string artistKeuName = string.Empty;

                        amgTrackName = AmgLassoTrackResponseXml.GetTrackName(trackDoc);
                        trackKeyName = AmgLassoTrackResponseXml.GetTrackKeyName(trackDoc);

                        // The first performer in the track response supplies the artist name, id
                        // and key name.
                        XmlNode performNode = result.Track.SelectSingleNode("/dmrResponse/track/performers/shortPerformer");
                        if (performNode != null)
                        {
                            amgArtistName = GetTextNode(performNode.SelectSingleNode("name/text()"));
                            amgArtistId = GetTextNode(performNode.SelectSingleNode("ID/text()"));
                            artistKeuName = GetTextNode(performNode.SelectSingleNode("keyName/text()"));
                        }
                        
                        // Key names go in raw here; CreateCadidateData normalizes the key names it
                        // reads from the album.
                        this.CreateCadidateData(groupId, amgArtistId, amgArtistName, artistKeuName, albumInfo);

                        trackKeyName = ReviseCompareString(trackKeyName);
                        artistKeuName = ReviseCompareString(artistKeuName);

                        DataGridViewRow row = this.dataGridViewReplaceList.GetRow(songId);

                        string metaTrackName = ((IxdavoAmgDataGridViewTextBlockCell)row.Cells["SongName"]).NowText;
                        string metaArtistName = ((IxdavoAmgDataGridViewTextBlockCell)row.Cells["ArtistName"]).NowText;

                        // Meta names are normalized and then cut at the first bracket: "My Song
                        // (Live)" becomes "MySong(Live)" and then "MySong".
                        metaTrackName = ReviseCompareString(metaTrackName);
                        metaArtistName = ReviseCompareString(metaArtistName);

                        metaTrackName = RemoveBracket(metaTrackName);
                        metaArtistName = RemoveBracket(metaArtistName);

                        // The record stores the group, song id, lookup names and ids, normalized
                        // key names and cleaned meta names; the third argument is always empty
                        // here.
                        this._cadidateTrackInfoManager.AddTrackInfo(groupId, songId, string.Empty, amgTrackName, amgArtistName, amgTrackId, amgArtistId,
                            trackKeyName, artistKeuName, metaTrackName, metaArtistName);

                        
                    }
                }
            }
        }
                                
        /// <summary>
        /// Records a song without lookup results: cleaned meta names under the song's group, with
        /// every lookup field empty, so UpdateLookupState can still mark it.
        /// </summary>
        private void SetToCandidateDataTableForNoData(string songId)
        {
            DataGridViewRow row = this.dataGridViewReplaceList.GetRow(songId);

            string metaTrackName = ((IxdavoAmgDataGridViewTextBlockCell)row.Cells["SongName"]).NowText;
            string metaArtistName = ((IxdavoAmgDataGridViewTextBlockCell)row.Cells["ArtistName"]).NowText;

            metaTrackName = ReviseCompareString(metaTrackName);
            metaArtistName = ReviseCompareString(metaArtistName);

            metaTrackName = RemoveBracket(metaTrackName);
            metaArtistName = RemoveBracket(metaArtistName);

            int groupId = this.dataGridViewReplaceList.GetGroupID(songId);

            // Empty lookup fields here mean key-name comparisons for this song score 0, leaving
            // only its cell texts to rank the group's candidates.
            this._cadidateTrackInfoManager.AddTrackInfo(groupId, songId, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
               string.Empty, string.Empty, metaTrackName, metaArtistName);

        }

        /// <summary>
        /// 候補リストの値を設定する。
        /// </summary>
        /// <param name="keyId"></param>
        /// <param name="trackInfoList"></param>
        private string DisplayAllCandidateValue(string keyId, List<LookupSongInfo> trackInfoList)
        {
            // Refills the virtual candidate grid and selects the row with the given key, or the
            // first row when the key is empty or missing. It returns the key of the row actually
            // selected; an empty list returns the given key unchanged.
            this._updateCandidateDGV = true;
            this.dataGridViewCandidateList.Rows.Clear();

            if (trackInfoList != null && trackInfoList.Count > 0)
            {
                //アップデート
                UpdateCadidateSongInfoList(trackInfoList);

                // An empty key gives -1, so the top-ranked row is selected and its key returned.
                int selectedIndx = this.GetIndexByKeyID(trackInfoList, keyId);

                if (selectedIndx < 0)
                {
                    selectedIndx = 0;
                }

                this.dataGridViewCandidateList.ClearSelection();

                try
                {
                    this.dataGridViewCandidateList.Rows[selectedIndx].Selected = true;

                    // The key is read back from the hidden keyId cell, which CellValueNeeded fills
                    // from the new list.
                    keyId = this.dataGridViewCandidateList.Rows[selectedIndx].Cells["keyId"].Value.ToString();
                }
                catch (Exception)
                {

                }
            }
            this._updateCandidateDGV = false;

            return keyId;
        }

        /// <summary>
        /// DataTableのリード用条件文字列を作成
        /// </summary>
        /// <returns></returns>
        private string MakeFileterString(int groupID, string trackKeyName, string artistKeyName, string metaTrackName, string metaArtistName)
        {
            // Builds a DataTable filter over the group's album ids and the allowed languages.
            // Albums X and Y with desired "ja" and UI "en" give ((AMG_ALBUM_ID='X') or
            // (AMG_ALBUM_ID='Y')) and ((LANGUAGE='en') or (LANGUAGE='ja') or (LANGUAGE='en')).
            string searchExp = string.Empty;

            List<string> albumIDList = this._groupAlbumManager.GetAlbumIDList(groupID);

            if (albumIDList.Count > 0)
            {
                string connector = string.Empty;
                foreach (string albumID in albumIDList)
                {
                    if (!string.IsNullOrEmpty(connector))
                    {
                        connector += " or ";
                    }
                    connector += string.Format("({0}='{1}')", CandidateDataTableColumnName.AlbumID, albumID);
                }
                if(!string.IsNullOrEmpty(connector))
                {
                    searchExp = string.Format("({0})", connector);
                }

            }
            else
            {
                // A group without albums gets an empty filter, with no language part.
                return string.Empty;
            }
            
            CultureInfo culture = this.GetDesiredLanguageSetting();

            string trackLanguage = culture.TwoLetterISOLanguageName;

            string uiLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

            if (!string.IsNullOrEmpty(searchExp))
            {
                searchExp += " and ";
            }

            // English is always allowed, along with the desired language's and the UI culture's
            // two-letter codes.
            searchExp += string.Format("(({2}='en') or ({2}='{0}') or ({2}='{1}'))", trackLanguage, uiLanguage, CandidateDataTableColumnName.Language);

            return searchExp;
        }

        /// <summary>
        /// Cuts a name at the first full-width square, lenticular or round bracket, or ASCII square
        /// or round bracket, then trims it. A bracket at index 0, or none at all, leaves the name
        /// unchanged.
        /// </summary>
        private string RemoveBracket(string name)
        {
           
            //［日本語バージョン］【"IT"型OPENING】
            string regName = name;
            char[] delimiters = { '［', '【', '（', '[', '(' };
            int indx = name.IndexOfAny(delimiters);

            // Index 0 is excluded, so a name that starts with a bracket is not cut down to an
            // empty string.
            if (indx >= 1)
            {
                regName = name.Substring(0, indx);
                regName = regName.Trim();
            }

            return regName;
        }

        /// <summary>
        /// keyIDで表示リストからTrackInfoを検索して取得する。
        /// </summary>
        /// <param name="keyId"></param>
        /// <param name="trackInfoList"></param>
        /// <returns></returns>
        private LookupSongInfo GetCandidateTrackInfoByKeyID(string keyId, List<LookupSongInfo> trackInfoList)
        {
            // Returns the first entry with the key, or null when the list is null or holds no
            // match.
            LookupSongInfo resultValue = null;
            if (trackInfoList != null)
            {
                int listIndex;
                int listCount = trackInfoList.Count;

                for (listIndex = 0; listIndex < listCount; listIndex++)
                {
                    if (trackInfoList[listIndex].KeyID == keyId)
                    {
                        resultValue = trackInfoList[listIndex];
                        break;
                    }
                }
            }
            return resultValue;
        }

        /// <summary>
        /// 対象アーティストの楽曲取得が完了したとき、選択されている楽曲が対象アーティストならば、候補リストを再描画
        /// </summary>
        /// <param name="songId"></param>
        private void UpdateCandidateListByCompleted(string songId)
        {
            // Refreshes the selected song's candidate list when another song with the same artist
            // id finishes, since that song's group may have gained rows.
            string songIdd = this.dataGridViewReplaceList.GetSelectedSongID();

            if (songIdd != songId)
            {

                LookupCandidateTrackInfo trackInfo1 = this._cadidateTrackInfoManager.GetTrackInfo(songIdd);
                LookupCandidateTrackInfo trackInfo2 = this._cadidateTrackInfoManager.GetTrackInfo(songId);

                if (trackInfo1 != null && trackInfo2 != null)
                {
                    if (trackInfo1.ArtsitID == trackInfo2.ArtsitID)
                    {
                        List<LookupSongInfo> songInfoList = this.GetSortedCandidateTrackInfoByMetaData(songIdd, trackInfo1.TrackKeyName, trackInfo1.ArtistKeyName, trackInfo1.MetaTrackName, trackInfo1.MetaArtistName);
                        // Redisplays only when the row count changed, which means new candidates
                        // were added since the grid was filled.
                        if (this.dataGridViewCandidateList.RowCount != songInfoList.Count)
                        {
                            string keyId = string.Empty;
                            // A key the user chose is kept; otherwise an empty key lets the
                            // top-ranked row be selected.
                            if (trackInfo1.IsSelectionChanged)
                            {
                                keyId = trackInfo1.SelectedKeyID;
                            }
                            // When the selected key differs from the one asked for, for example an
                            // empty key resolving to the top row, the new selection is copied into
                            // the replace row.
                            if (this.DisplayAllCandidateValue(keyId, songInfoList) != keyId)
                            {
                                this.SetCandidateTrackToRplaceList();
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the group has no table or the key is not in it.
        /// </summary>
        private LookupSongInfo GetTrackInfoByKeyID(int groupId, string keyId)
        {
            LookupSongInfo trackInfo = null;
            DataRow[] rows = this.GetCandidateDataRow(groupId, keyId);
            if (rows != null && rows.Length > 0)
            {
                trackInfo = this.CreateTrackInfo(rows[0]);
            }

            return trackInfo;

        }

        /// <summary>
        /// Copies the selected candidate's displayed values into the selected replace row and
        /// records its key. It needs a selected candidate row and a track record for the song. The
        /// composer text is the joined ComposerNames, because column 9 shows that value.
        /// </summary>
        private void SetCandidateTrackToRplaceList()
        {
            string songId = this.dataGridViewReplaceList.GetSelectedSongID();

            DataGridViewRow selectedCandidateTrack = this.dataGridViewCandidateList.SelectedRows[0];

            this.dataGridViewReplaceList.SetLookupData(songId, selectedCandidateTrack.Cells["SongName"].Value as string, selectedCandidateTrack.Cells["AlbumName"].Value as string,
                                                           selectedCandidateTrack.Cells["ArtistName"].Value as string, selectedCandidateTrack.Cells["GenreName"].Value as string,
                                                           selectedCandidateTrack.Cells["TrackNo"].Value as string, selectedCandidateTrack.Cells["Year"].Value as string,
                                                           selectedCandidateTrack.Cells["Publisher"].Value as string, selectedCandidateTrack.Cells["Composer"].Value as string,
                                                           false);

            LookupCandidateTrackInfo trackInfo = this._cadidateTrackInfoManager.GetTrackInfo(songId);

            // The recorded key is what later redraws, SetComposerInfoRequest and
            // SetTrackAlbumInfoToMasterDB use as this song's choice.
            trackInfo.SelectedKeyID = selectedCandidateTrack.Cells["keyId"].Value.ToString();
        }

        /// <summary>
        /// Swaps in the new backing list for the virtual grid; a null list changes nothing.
        /// </summary>
        private void UpdateCadidateSongInfoList(List<LookupSongInfo> list)
        {
            if (list == null)
            {
                return;
            }

            // The old list is detached from the field before it is emptied.
            if (_displayedCandidateSongInfoList != null)
            {
                List<LookupSongInfo> clear = _displayedCandidateSongInfoList;
                this._displayedCandidateSongInfoList = null;
                clear.Clear();
                clear = null;
            }
            this._displayedCandidateSongInfoList = list;

            // Setting RowCount last makes the grid ask CellValueNeeded for values from the new
            // list.
            this.dataGridViewCandidateList.RowCount = list.Count;
        }

        /// <summary>
        /// Returns the position of the first entry with the key, or -1 when none matches.
        /// </summary>
        private int GetIndexByKeyID(List<LookupSongInfo> list, string keyID)
        {
            int indx = -1;
            int cnt = 0;

            foreach (LookupSongInfo item in list)
            {
                if (item.KeyID == keyID)
                {
                    indx = cnt;
                    break;
                }
                cnt++;
            }
            return indx;
        }

        /// <summary>
        /// In virtual mode a row index is also the list index, so the selected row maps straight to
        /// its LookupSongInfo; at least one row must be selected.
        /// </summary>
        private LookupSongInfo GetSelectedCandidateRow()
        {
            int index = this.dataGridViewCandidateList.SelectedRows[0].Index;

            LookupSongInfo info = this._displayedCandidateSongInfoList[index];
            
            return info;
        }



        /// <summary>
        /// Supplies each candidate cell from the backing list by row index; nothing is supplied
        /// while the list is null or empty.
        /// </summary>
        private void dataGridViewCandidateList_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (this._displayedCandidateSongInfoList == null || this._displayedCandidateSongInfoList.Count == 0)
            {
                return;
            }

            LookupSongInfo songInfo = this._displayedCandidateSongInfoList[e.RowIndex];
            switch (e.ColumnIndex)
            {
                // The number column shows a 1-based position: row 0 shows 1.
                case 0:
                    {
                        e.Value = e.RowIndex + 1;
                        break;
                    }
                case 1:
                    {
                        e.Value = songInfo.DiscNumber;
                        break;
                    }
                case 2:
                    {
                        e.Value = songInfo.SongName;
                        break;
                    }
                case 3:
                    {
                        e.Value = songInfo.AlbumName;
                        break;
                    }
                case 4:
                    {
                        e.Value = songInfo.ArtistName;
                        break;
                    }
                case 5:
                    {
                        e.Value = songInfo.GenreName;
                        break;
                    }
                case 6:
                    {
                        e.Value = songInfo.TrackNo;
                        break;
                    }
                case 7:
                    {
                        e.Value = songInfo.Year;
                        break;
                    }
                case 8:
                    {
                        e.Value = songInfo.Publisher;
                        break;
                    }
                case 9:
                    {
                        // Column 9 shows every composer name joined with "/", not only the first
                        // composer.
                        e.Value = songInfo.ComposerNames;
                        break;
                    }
                case 10:
                    {
                        e.Value = songInfo.NumOfTracks;
                        break;
                    }
                case 11:
                    {
                        e.Value = songInfo.KeyID;
                        break;
                    }
            }
        }
        #endregion

        /// <summary>
        /// Disposes the designer container before the base form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// The two grids sit in the split container's panels under header strips whose clicks go to
        /// hedaerBarList_Click. buttonOk and buttonCancel carry the OK and Cancel dialog results
        /// and are the form's accept and cancel buttons, so Enter and Esc reach their click
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LookupSongsForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonSuspend = new System.Windows.Forms.Button();
            this.buttonOptionSetting = new System.Windows.Forms.Button();
            this.labelDescription = new System.Windows.Forms.Label();
            this.splitContainer = new Zalnodor.Controls.IxdavoSplitContainerNF();
            this.dataGridViewReplaceList = new Zalnodor.Controls.IxdavoAmgReplaceDataGridView();
            this.hedaerBarReplaceList = new Zalnodor.Controls.IxdavoHeaderStrip();
            this.hederBarReplaceListLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.dataGridViewCandidateList = new Zalnodor.Controls.IxdavoBasicDataGridView();
            this.headerBarCandidateList = new Zalnodor.Controls.IxdavoHeaderStrip();
            this.hederBarCandidateListLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewReplaceList)).BeginInit();
            this.hedaerBarReplaceList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCandidateList)).BeginInit();
            this.headerBarCandidateList.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonSuspend
            // 
            resources.ApplyResources(this.buttonSuspend, "buttonSuspend");
            this.buttonSuspend.Name = "buttonSuspend";
            this.buttonSuspend.UseVisualStyleBackColor = true;
            this.buttonSuspend.Click += new System.EventHandler(this.buttonSuspend_Click);
            // 
            // buttonOptionSetting
            // 
            resources.ApplyResources(this.buttonOptionSetting, "buttonOptionSetting");
            this.buttonOptionSetting.Name = "buttonOptionSetting";
            this.buttonOptionSetting.UseVisualStyleBackColor = true;
            this.buttonOptionSetting.Click += new System.EventHandler(this.buttonOptionSetting_Click);
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.DrawBackground = false;
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.dataGridViewReplaceList);
            this.splitContainer.Panel1.Controls.Add(this.hedaerBarReplaceList);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.dataGridViewCandidateList);
            this.splitContainer.Panel2.Controls.Add(this.headerBarCandidateList);
            this.splitContainer.TabStop = false;
            // 
            // dataGridViewReplaceList
            // 
            this.dataGridViewReplaceList.AllowDrop = true;
            this.dataGridViewReplaceList.AllowUserToAddRows = false;
            this.dataGridViewReplaceList.AllowUserToDeleteRows = false;
            this.dataGridViewReplaceList.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(219)))), ((int)(((byte)(219)))));
            this.dataGridViewReplaceList.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewReplaceList.AmgReplaceDataFlags = ((Zalnodor.Controls.AmgReplaceDataFlags)(0));
            this.dataGridViewReplaceList.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewReplaceList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridViewReplaceList.ColumnGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(58)))), ((int)(((byte)(58)))));
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(112)))), ((int)(((byte)(112)))));
            dataGridViewCellStyle2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewReplaceList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewReplaceList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewReplaceList.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.dataGridViewReplaceList, "dataGridViewReplaceList");
            this.dataGridViewReplaceList.EnableHeadersVisualStyles = false;
            this.dataGridViewReplaceList.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(181)))), ((int)(((byte)(181)))));
            this.dataGridViewReplaceList.HideSelection = false;
            this.dataGridViewReplaceList.ImageCanChange = ((System.Drawing.Image)(resources.GetObject("dataGridViewReplaceList.ImageCanChange")));
            this.dataGridViewReplaceList.ImageCannotChange = ((System.Drawing.Image)(resources.GetObject("dataGridViewReplaceList.ImageCannotChange")));
            this.dataGridViewReplaceList.ImageEqual = ((System.Drawing.Image)(resources.GetObject("dataGridViewReplaceList.ImageEqual")));
            this.dataGridViewReplaceList.MultiSelect = false;
            this.dataGridViewReplaceList.Name = "dataGridViewReplaceList";
            this.dataGridViewReplaceList.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("MS UI Gothic", 8F);
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewReplaceList.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewReplaceList.RowHeadersVisible = false;
            this.dataGridViewReplaceList.RowTemplate.Height = 46;
            this.dataGridViewReplaceList.SelectionActiveColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(138)))), ((int)(((byte)(253)))));
            this.dataGridViewReplaceList.SelectionActiveColorStart = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(0)))), ((int)(((byte)(61)))));
            this.dataGridViewReplaceList.SelectionActiveGradMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.dataGridViewReplaceList.SelectionDeactiveColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(235)))), ((int)(((byte)(248)))));
            this.dataGridViewReplaceList.SelectionDeactiveColorStart = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(205)))), ((int)(((byte)(228)))));
            this.dataGridViewReplaceList.SelectionDeactiveGradMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.dataGridViewReplaceList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewReplaceList.ShowCellToolTips = false;
            this.dataGridViewReplaceList.SortImageAscending = ((System.Drawing.Image)(resources.GetObject("dataGridViewReplaceList.SortImageAscending")));
            this.dataGridViewReplaceList.SortImageDescending = ((System.Drawing.Image)(resources.GetObject("dataGridViewReplaceList.SortImageDescending")));
            this.dataGridViewReplaceList.StandardTab = true;
            this.dataGridViewReplaceList.Enter += new System.EventHandler(this.dataGridViewReplaceList_Enter);
            this.dataGridViewReplaceList.Leave += new System.EventHandler(this.dataGridViewReplaceList_Leave);
            this.dataGridViewReplaceList.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dataGridView_ColumnWidthChanged);
            this.dataGridViewReplaceList.SelectionChanged += new System.EventHandler(this.dataGridViewReplaceList_SelectionChanged);
            // 
            // hedaerBarReplaceList
            // 
            resources.ApplyResources(this.hedaerBarReplaceList, "hedaerBarReplaceList");
            this.hedaerBarReplaceList.IsActive = false;
            this.hedaerBarReplaceList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hederBarReplaceListLabel});
            this.hedaerBarReplaceList.Name = "hedaerBarReplaceList";
            this.hedaerBarReplaceList.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this.hedaerBarReplaceList.SizingGrip = false;
            this.hedaerBarReplaceList.Click += new System.EventHandler(this.hedaerBarList_Click);
            // 
            // hederBarReplaceListLabel
            // 
            this.hederBarReplaceListLabel.ForeColor = System.Drawing.Color.White;
            this.hederBarReplaceListLabel.Name = "hederBarReplaceListLabel";
            resources.ApplyResources(this.hederBarReplaceListLabel, "hederBarReplaceListLabel");
            // 
            // dataGridViewCandidateList
            // 
            this.dataGridViewCandidateList.AllowDrop = true;
            this.dataGridViewCandidateList.AllowUserToAddRows = false;
            this.dataGridViewCandidateList.AllowUserToDeleteRows = false;
            this.dataGridViewCandidateList.AllowUserToResizeRows = false;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(219)))), ((int)(((byte)(219)))));
            this.dataGridViewCandidateList.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridViewCandidateList.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewCandidateList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridViewCandidateList.ColumnGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(58)))), ((int)(((byte)(58)))));
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(112)))), ((int)(((byte)(112)))));
            dataGridViewCellStyle6.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewCandidateList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this.dataGridViewCandidateList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewCandidateList.DefaultCellStyle = dataGridViewCellStyle7;
            resources.ApplyResources(this.dataGridViewCandidateList, "dataGridViewCandidateList");
            this.dataGridViewCandidateList.EnableHeadersVisualStyles = false;
            this.dataGridViewCandidateList.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(181)))), ((int)(((byte)(181)))));
            this.dataGridViewCandidateList.HideSelection = false;
            this.dataGridViewCandidateList.MultiSelect = false;
            this.dataGridViewCandidateList.Name = "dataGridViewCandidateList";
            this.dataGridViewCandidateList.ReadOnly = true;
            this.dataGridViewCandidateList.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("MS UI Gothic", 8F);
            dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewCandidateList.RowHeadersDefaultCellStyle = dataGridViewCellStyle8;
            this.dataGridViewCandidateList.RowHeadersVisible = false;
            this.dataGridViewCandidateList.RowTemplate.Height = 21;
            this.dataGridViewCandidateList.SelectionActiveColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(138)))), ((int)(((byte)(253)))));
            this.dataGridViewCandidateList.SelectionActiveColorStart = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(0)))), ((int)(((byte)(61)))));
            this.dataGridViewCandidateList.SelectionActiveGradMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.dataGridViewCandidateList.SelectionDeactiveColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(235)))), ((int)(((byte)(248)))));
            this.dataGridViewCandidateList.SelectionDeactiveColorStart = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(205)))), ((int)(((byte)(228)))));
            this.dataGridViewCandidateList.SelectionDeactiveGradMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.dataGridViewCandidateList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewCandidateList.ShowCellToolTips = false;
            this.dataGridViewCandidateList.SortImageAscending = ((System.Drawing.Image)(resources.GetObject("dataGridViewCandidateList.SortImageAscending")));
            this.dataGridViewCandidateList.SortImageDescending = ((System.Drawing.Image)(resources.GetObject("dataGridViewCandidateList.SortImageDescending")));
            this.dataGridViewCandidateList.StandardTab = true;
            this.dataGridViewCandidateList.Enter += new System.EventHandler(this.dataGridViewCandidateList_Enter);
            this.dataGridViewCandidateList.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.dataGridViewCandidateList_RowPrePaint);
            this.dataGridViewCandidateList.Leave += new System.EventHandler(this.dataGridViewCandidateList_Leave);
            this.dataGridViewCandidateList.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dataGridView_ColumnWidthChanged);
            this.dataGridViewCandidateList.SelectionChanged += new System.EventHandler(this.dataGridViewCandidateList_SelectionChanged);
            // 
            // headerBarCandidateList
            // 
            resources.ApplyResources(this.headerBarCandidateList, "headerBarCandidateList");
            this.headerBarCandidateList.IsActive = false;
            this.headerBarCandidateList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hederBarCandidateListLabel});
            this.headerBarCandidateList.Name = "headerBarCandidateList";
            this.headerBarCandidateList.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this.headerBarCandidateList.SizingGrip = false;
            this.headerBarCandidateList.Click += new System.EventHandler(this.hedaerBarList_Click);
            // 
            // hederBarCandidateListLabel
            // 
            this.hederBarCandidateListLabel.ForeColor = System.Drawing.Color.White;
            this.hederBarCandidateListLabel.Name = "hederBarCandidateListLabel";
            resources.ApplyResources(this.hederBarCandidateListLabel, "hederBarCandidateListLabel");
            // 
            // LookupSongsForm
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.buttonCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.buttonOptionSetting);
            this.Controls.Add(this.buttonSuspend);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.MinimizeBox = false;
            this.Name = "LookupSongsForm";
            this.ShowInTaskbar = false;
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.Panel2.PerformLayout();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewReplaceList)).EndInit();
            this.hedaerBarReplaceList.ResumeLayout(false);
            this.hedaerBarReplaceList.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCandidateList)).EndInit();
            this.headerBarCandidateList.ResumeLayout(false);
            this.headerBarCandidateList.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Designer container freed by Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonSuspend;
        private System.Windows.Forms.Button buttonOptionSetting;
        private System.Windows.Forms.Label labelDescription;
        private Zalnodor.Controls.IxdavoSplitContainerNF splitContainer;
        private Zalnodor.Controls.IxdavoHeaderStrip hedaerBarReplaceList;
        private System.Windows.Forms.ToolStripStatusLabel hederBarReplaceListLabel;
        private Zalnodor.Controls.IxdavoHeaderStrip headerBarCandidateList;
        private System.Windows.Forms.ToolStripStatusLabel hederBarCandidateListLabel;
        private Zalnodor.Controls.IxdavoAmgReplaceDataGridView dataGridViewReplaceList;
        private Zalnodor.Controls.IxdavoBasicDataGridView dataGridViewCandidateList;

        /// <summary>
        /// Albumのリリース単位での情報
        /// </summary>
        public class AlbumReleaseInfoValue
        {
            /// <summary>
            /// Set once in the constructor and exposed read-only; GetAlbumReleaseInfo compares both
            /// values to drop repeated releases.
            /// </summary>
            private string _releaseLabel;
            private string _year;

            public AlbumReleaseInfoValue(string releaseLabel, string yaer)
            {
                this._releaseLabel = releaseLabel;
                this._year = yaer;
            }

            public string ReleaseLabel
            {
                get { return _releaseLabel;} 
            }

            public string Year
            {
                get { return _year; }
            }
            
        }

        /// <summary>
        /// TrackListsの単位で情報
        /// </summary>
        public class AlbumTracksInfo : IComparable
        {
            /// <summary>
            /// Pairs an album track-list node with a confidence score; the score decides sort
            /// order.
            /// </summary>
            private XmlNode _albumTracksNode;
            private int _confidence;

            /// <summary>
            /// TrackListsのXMLノード
            /// </summary>
            public XmlNode AlbumTracksNode
            {
                get { return _albumTracksNode; }
                set { this._albumTracksNode = value; }
            }

            public int Confidence
            {
                get { return _confidence; }
                set { this._confidence = value; }
            }

            public AlbumTracksInfo(XmlNode albumTracksNode, int confidence)
            {
                this._albumTracksNode = albumTracksNode;
                this._confidence = confidence;
            }

            /// <summary>
            /// The comparison is negated, so sorting puts higher confidence first: 30, 10, 20 sort
            /// to 30, 20, 10. Comparing with another type makes the cast throw.
            /// </summary>
            public int CompareTo(object obj)
            {
                return -_confidence.CompareTo(((AlbumTracksInfo)obj)._confidence);
            }
        }

        internal class GroupAlbumManager
        {
            /// <summary>
            /// Maps each group id to the album ids already expanded for it, without duplicates.
            /// </summary>
            private Dictionary<int, List<string>> _dictGroupAlbumList = new Dictionary<int, List<string>>();

            public GroupAlbumManager()
            {
            }

            public void Add(int groupID, string amgAlbumId)
            {
                // Negative group ids and empty album ids are ignored, so they are never recorded.
                if (groupID < 0 || string.IsNullOrEmpty(amgAlbumId))
                {
                    return;
                }

                if (!_dictGroupAlbumList.ContainsKey(groupID))
                {
                    _dictGroupAlbumList.Add(groupID, new List<string>());
                }

                if (!_dictGroupAlbumList[groupID].Contains(amgAlbumId))
                {
                    _dictGroupAlbumList[groupID].Add(amgAlbumId);
                }
            }

            public void Clear()
            {

                _dictGroupAlbumList.Clear();
            }

            /// <summary>
            /// Returns the stored list itself for a known group and a new empty list otherwise, so
            /// an unknown group never throws.
            /// </summary>
            public List<string> GetAlbumIDList(int groupID)
            {
                if (_dictGroupAlbumList.ContainsKey(groupID))
                {
                    return _dictGroupAlbumList[groupID];
                }
                else
                {
                    return new List<string>();
                }

            }

            public bool Contains(int groupID, string albumID)
            {
                if (_dictGroupAlbumList.ContainsKey(groupID))
                {
                    return _dictGroupAlbumList[groupID].Contains(albumID);
                }
                else
                {
                    return false;
                }
            }


        }

        internal class CandidateDataTableColumnName
        {
            /// <summary>
            /// Column names shared by LassoCandidateDataTable, AddCadidateDataRow and the filter
            /// strings. CreateTrackInfo and SetComposerInfoRequest repeat some of them as literals,
            /// so renaming a constant means changing those literals too.
            /// </summary>
            public const string Index = "INDEX_NUMBER";
            public const string KeyID = "KEY_ID";

            public const string InternalConfidence = "INTERNAL_CONFIDENCE";
            
            public const string TrackID = "AMG_TRACK_ID";
            public const string TrackName= "AMG_TRACK_NAME";
            public const string ArtistID = "AMG_ARTIST_ID";
            public const string ArtistName = "AMG_ARTIST_NAME";
            public const string AlbumID = "AMG_ALBUM_ID";
            public const string AlbumName = "AMG_ALBUM_NAME";
            public const string GenreCode ="GENRE_CODE";
            public const string GenreName ="GENRE_NAME";
            public const string TrackNo = "TRACK_NUMBER";
            public const string Year = "RELEASE_YEAR";
            public const string Publisher = "PUBLISHER";
            public const string NumOfTracks = "NUM_OF_TRACKS";
            public const string DiskNo = "DISK_NUMBER";
            public const string ComposerID = "AMG_COMPOSER_ID";
            public const string ComposerName = "AMG_COMPOSER_NAME";
            public const string AlbumArtistID = "AMG_ALBUM_ARTIST_ID";
            public const string AlbumArtistName = "AMG_ALBUM_ARTIST_NAME";
            public const string Duration = "DURATION";
            public const string Language = "LANGUAGE";
            public const string ComposerNames = "COMPOSER_NAMES";
            public const string TrackKeyName = "AMG_TRACK_KEY_NAME";
            public const string ArtistKeyName = "AMG_ARTIST_KEY_NAME";

            public const string GroupID = "GROUP_ID";
        }

        internal class LassoCandidateDataTable : DataTable
        {
            public LassoCandidateDataTable()
            {
                this.TableName = "LassoCandidateDataTable";
                // Case-insensitive string comparison makes Select filters such as the KEY_ID and
                // LANGUAGE checks ignore letter case.
                this.CaseSensitive = false;
                this.Columns.Add(CandidateDataTableColumnName.Index, typeof(int));
                this.Columns.Add(CandidateDataTableColumnName.KeyID, typeof(string));
                this.Columns.Add(CandidateDataTableColumnName.InternalConfidence, typeof(int));
                this.Columns.Add(CandidateDataTableColumnName.TrackID, typeof(string));
                this.Columns.Add(CandidateDataTableColumnName.TrackName, typeof(string));
                this.Columns.Add(CandidateDataTableColumnName.ArtistID, typeof(string));
                this.Columns.Add(CandidateDataTableColumnName.ArtistName, typeof(string));
                this.Columns.Add(CandidateDataTableColumnName.AlbumID, typeof(string));
                this.Columns.Add(CandidateDataTableColumnName.AlbumName, typeof(string));
                this.Columns.Add(CandidateDataTableColumnName.GenreCode, typeof(string));
                this.Columns.Add(CandidateDataTableColumnName.GenreName, typeof(string));
                // TRACK_NUMBER is an integer column; CreateTrackInfo turns it into text, and a
                // DBNull becomes an empty string.
                this.Columns.Add(CandidateDataTableColumnName.TrackNo, typeof(int));
                this.Columns.Add(CandidateDataTableColumnName.Year, typeof(string));
                this.Columns.Add(CandidateDataTableColumnName.Publisher, typeof(string));
                this.Columns.Add(CandidateDataTableColumnName.NumOfTracks, typeof(string));
                this.Columns.Add(CandidateDataTableColumnName.DiskNo, typeof(string));
                this.Columns.Add(CandidateDataTableColumnName.ComposerID, typeof(string));
                this.Columns.Add(CandidateDataTableColumnName.ComposerName, typeof(string));
                this.Columns.Add(CandidateDataTableColumnName.AlbumArtistID, typeof(string));
                this.Columns.Add(CandidateDataTableColumnName.AlbumArtistName, typeof(string));
                this.Columns.Add(CandidateDataTableColumnName.Duration, typeof(int));
                this.Columns.Add(CandidateDataTableColumnName.Language, typeof(string));

                this.Columns.Add(CandidateDataTableColumnName.ComposerNames, typeof(string));
                this.Columns.Add(CandidateDataTableColumnName.TrackKeyName, typeof(string));
                this.Columns.Add(CandidateDataTableColumnName.ArtistKeyName, typeof(string));

                this.Columns.Add(CandidateDataTableColumnName.GroupID, typeof(int));
            }
        }

        /// <summary>
        /// Signatures match the master database's SetSongAtt and SetInfoTableValue, which the
        /// constructor binds to these delegates.
        /// </summary>
        public delegate void SetSongAttDelegate(string songID, int attID, int subID, IList<int> intValues, IList<string> strValues);
        public delegate void SetInfoTableDelegate(int attID, int subID, string key, IList<int> intValues, IList<string> strValues);
    }
}
