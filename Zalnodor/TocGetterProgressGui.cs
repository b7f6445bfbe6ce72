/*
 * Looks up album data for a list of CD TOC strings while a modal progress form is shown. Run seeds
 * foundTocs with a null entry per TOC and blocks in ShowDialog. The Shown handler queues one
 * TaskTocGet per key, and each state change from the task manager fills that key with a pruned
 * reply or a notFound placeholder and advances the bar. Once no null entry remains, the form
 * closes with OK unless the user cancelled. A communication-class error instead cancels all tasks
 * and closes the form with Abort, leaving the exception in OccuredException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using AMG.Lasso;
using Zalnodor.Lasso;
using Zalnodor.Properties;
using Zalnodor.Utility;

namespace Zalnodor {
    /// <summary>
    /// TOC問い合わせ進捗表示Guiクラス
    /// </summary>
    internal class TocGetterProgressGui {

        private static readonly XmlDocument XML_ERROR_RESULT = new XmlDocument();


        #region フィールド

        private AsyncOperation asyncOp;

        private ProgressForm frmProgress;

        /// <summary>
        /// Set when the form closes with DialogResult Cancel; it stops the final handler from
        /// overwriting that result with OK.
        /// </summary>
        public bool bCancel = false;

        private IBackgroundTaskManager taskManGetToc = new DelegateBackgroundTaskManagerImpl(1);

        /// <summary>
        /// TocIdをキーにしてそれに対応する検索結果を返す
        /// </summary>
        public Dictionary<string, XmlDocument> foundTocs = new Dictionary<string, XmlDocument>();


        /// <summary>
        /// Holds the exception that made the form close with Abort; other errors leave it null.
        /// </summary>
        public Exception OccuredException;

        private CultureInfo culture;

        private int startTime;
       
        #endregion


        #region コンストラクタ
        /// <summary>
        /// TocGetterProgressGuiのコンストラクタ
        /// </summary>
        /// <param name="culture">CultureInfo</param>
        public TocGetterProgressGui(CultureInfo culture) {
            this.culture = culture;
            this.frmProgress = new ProgressForm();
            this.frmProgress.FormClosing += new FormClosingEventHandler(frmProgress_FormClosing);
            this.frmProgress.cancelButton.Click += new EventHandler(cancelButton_Click);
            this.frmProgress.Text = Application.ProductName;
            this.frmProgress.filePathLabel.Text = Resources.String_Progress_CDInformation;
            // The Marquee style shows activity until Run switches the bar to Continuous, with one
            // step per TOC.
            this.frmProgress.fileImportProgressBar.Style = ProgressBarStyle.Marquee;
            this.taskManGetToc.TaskStateChangeEvent += new TaskStateChangeEventHandler(taskManTocGet_TaskStateChangeEvent);
        }
        #endregion


        #region メソッド
        /// <summary>
        /// 処理開始時に呼び出す
        /// </summary>
        public DialogResult Run(IList<string> tocs) {
            this.startTime = Environment.TickCount;
            this.asyncOp = AsyncOperationManager.CreateOperation(null);
            this.frmProgress.Shown += new EventHandler(this.frmProgress_Shown);
            this.frmProgress.fileImportProgressBar.Minimum = 0;
            // One progress step per TOC: with 3 TOCs the bar runs from 0 to 3.
            this.frmProgress.fileImportProgressBar.Maximum = tocs.Count;
            this.frmProgress.fileImportProgressBar.Style = ProgressBarStyle.Continuous;
            this.foundTocs.Clear();
            foreach(string toc in tocs){
                // Dictionary.Add throws ArgumentException on a duplicate TOC string, so the list
                // must hold distinct TOCs; a null value marks a TOC that is still pending.
                this.foundTocs.Add(toc, null);
            }
            return this.frmProgress.ShowDialog();
        }
        #endregion


        #region 内部メソッド群

        /// <summary>
        /// 画面表示時に呼び出される
        /// 問い合わせ開始
        /// </summary>
        private void frmProgress_Shown(object sender, EventArgs e) {
            // Unsubscribing makes the queueing happen once per Run call, even though Run
            // subscribes each time.
            this.frmProgress.Shown -= new EventHandler(frmProgress_Shown);

            foreach (string toc in this.foundTocs.Keys) {
                TaskTocGet task = new TaskTocGet("http://dmr.allmusic.com", MainFrameForm.LassoConst.SAK, this.culture, toc);
                // The task is also passed as the user parameter, so the state change handler can
                // cast it back to read tocID and the result.
                this.taskManGetToc.AddRequest(new TaskMethodHandler(task.Exec), task);
            }
        }


        /// <summary>
        /// キャンセルボタンイベント処理
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e) {
            this.frmProgress.Close();
        }


        /// <summary>
        /// 画面を閉じる時のイベント処理
        /// </summary>
        private void frmProgress_FormClosing(object sender, FormClosingEventArgs e) {
            // While the form is disabled, the user's attempts to close it are refused.
            if (e.CloseReason == CloseReason.UserClosing && !this.frmProgress.Enabled) {
                e.Cancel = true;
                return;
            }
            if (this.frmProgress.DialogResult == DialogResult.Cancel) {
                this.bCancel = true;
                // Cancelling stops pending lookups; handlers that still arrive see bCancel and do
                // not set OK.
                this.taskManGetToc.CalcelAll();
            }            
        }

        /// <summary>
        /// Prunes an album lookup reply in place. Each album must have an ID and a title, exactly
        /// one disc with a media number of 1 or more, and exactly trackCount tracks, each with an
        /// ID, a title and a time of at least 1. It must have no repeated track ID and a confidence
        /// of at least minConfidence. Failing albums and later repeats of an album ID are removed,
        /// and the count attribute is rewritten to the number kept.
        /// </summary>
        private void cleanupTocResult(XmlDocument xml, int trackCount, int minConfidence) {

            XmlNode node = xml.SelectSingleNode("/dmrResponse/@count");
            if (node == null) {
                // Without a count attribute on the root, the reply is left untouched.
                return;
            }

            Dictionary<string, XmlNode> albumIDs = new Dictionary<string, XmlNode>();

            foreach (XmlNode albumNode in xml.DocumentElement.SelectNodes("album")) {
                string albumID = XMLUtil.GetNodeValueIndirect(albumNode, "albumID");
                string title = XMLUtil.GetNodeValueIndirect(albumNode, "title");
                string artistName = XMLUtil.GetNodeValueIndirect(albumNode, "artistName");
                int discCount = XMLUtil.GetNodeValueIndirect(albumNode, "discs/@count", 0);
                XmlNodeList discNodeList = albumNode.SelectNodes("discs/disc");
                int mediaNumber = XMLUtil.GetNodeValueIndirect(albumNode, "discs/disc/mediaNumber", 0);
                int trackNodeCount = XMLUtil.GetNodeValueIndirect(albumNode, "discs/disc/tracks/@count", 0);
                XmlNodeList trackNodeList = albumNode.SelectNodes("discs/disc/tracks/track");
                int confidence = XMLUtil.GetNodeValueIndirect(albumNode, "confidence", 0);

                // Both the declared track count and the actual track nodes must equal the count
                // derived from the TOC; for a 13-track TOC, an album listing 12 or 14 tracks is
                // dropped.
                if (albumID == string.Empty || title == string.Empty || discCount != 1 || discNodeList.Count != 1
                    || mediaNumber < 1 || trackNodeCount != trackCount || trackNodeList.Count != trackCount || confidence < minConfidence) {
                    // 通常ではありえないデータが含まれている
                    albumNode.ParentNode.RemoveChild(albumNode);
                    continue;
                }

                bool ng = false;

                // Track
                {
                    Dictionary<string, XmlNode> trackIDs = new Dictionary<string, XmlNode>();
                    foreach (XmlNode trackNode in trackNodeList) {
                        string trackID = XMLUtil.GetNodeValueIndirect(trackNode, "trackID");
                        string trackTitle = XMLUtil.GetNodeValueIndirect(trackNode, "title");
                        int time = XMLUtil.GetNodeValueIndirect(trackNode, "time", 0);
                        if (trackID == string.Empty || trackTitle == string.Empty || time < 1) {
                            ng = true;
                            break;
                        }
                        if (trackIDs.ContainsKey(trackID)) {
                            ng = true;
                            break;
                        }
                        trackIDs.Add(trackID, trackNode);
                    }
                }

                if (ng) {
                    albumNode.ParentNode.RemoveChild(albumNode);
                    continue;
                }

                // The first album with a given ID is kept; later duplicates are removed.
                if (albumIDs.ContainsKey(albumID)) {
                    albumNode.ParentNode.RemoveChild(albumNode);
                    continue;
                }

                albumIDs.Add(albumID, albumNode);
            }
            // For example, a reply with 5 albums of which 2 are dropped ends with count 3.
            node.Value = albumIDs.Count.ToString();
        }

        internal static int GetSongCountFromAMGTocString(string toc) {
            // Integer division by 6, minus one: an 84-character string gives 14 - 1 = 13.
            int result = toc.Length / 6;
            return result - 1;
        }

        /// <summary>
        /// 問い合わせ開始後、クエリーごとの状態を受け取るイベント
        /// 状態に応じて進捗画面を更新する
        /// </summary>
        private void taskManTocGet_TaskStateChangeEvent(ITaskStateChangeArgs args) {
            // UserParams is the TaskTocGet passed to AddRequest in frmProgress_Shown.
            TaskTocGet task = (TaskTocGet)args.UserParams;

            switch (args.TaskState) {
                // Only the four exception types tested below end the whole run; any other error
                // falls through, and the TOC gets a notFound placeholder.
                case TaskState.Error:
                    // 例外発生時はログに出力する
                    ExceptionLog.Write(args.OccuredException, "TocLookupError");

                    // 通信関連の例外は致命的なエラーなので処理終了
                    if (args.OccuredException is CommunicationException || args.OccuredException is LassoServerException || args.OccuredException is TimeoutException || args.OccuredException is UnexpectedErrorException) {
                        this.OccuredException = args.OccuredException;
                        this.taskManGetToc.CalcelAll();
                        this.frmProgress.DialogResult = DialogResult.Abort;
                        this.frmProgress.Close();
                        return;
                    }
                    break;
                case TaskState.Finished:
                    if (!args.TaskCanceled) {
                        this.foundTocs[task.tocID] = task.GetResult();
                        // minConfidence 10 drops albums whose confidence is below 10.
                        this.cleanupTocResult(this.foundTocs[task.tocID], TocGetterProgressGui.GetSongCountFromAMGTocString(task.tocID), 10);
                    }
                    break;
                default:
                    // Other states do not settle a TOC, so neither the map nor the bar changes.
                    return;
            }
            // Reached for non-fatal errors and cancelled tasks, so every settled TOC ends up with
            // a non-null document.
            if(this.foundTocs[task.tocID] == null) {
                // データが取れなかった時もしくは例外発生時は<notfound/>を入れる
                System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
                xml.LoadXml(@"<dmrResponse count='1' xml:space='preserve'><notFound/></dmrResponse>");
                this.foundTocs[task.tocID] = xml;
            }

            // Completion test: a null value still means a pending TOC.
            if (!this.foundTocs.ContainsValue(null)) {
                // 全要求に対する応答終了時(成功、失敗を含む)
                this.frmProgress.fileImportProgressBar.Value = this.frmProgress.fileImportProgressBar.Maximum;
                if (!this.bCancel) {
                    int ms = Environment.TickCount - this.startTime;
                    int s = ms / 1000;
                    this.frmProgress.DialogResult = DialogResult.OK;
                }
                this.frmProgress.Close();
            } else {
                int findingTocs = this.foundTocs.Count;
                int foundTocs = 0;

                foreach (XmlDocument x in this.foundTocs.Values) {
                    if (x != null) {
                        foundTocs++;
                    }
                }

                // Math.Min keeps Value within Maximum, which the ProgressBar would otherwise
                // reject with ArgumentOutOfRangeException.
                this.frmProgress.fileImportProgressBar.Value = Math.Min(this.frmProgress.fileImportProgressBar.Maximum, this.frmProgress.fileImportProgressBar.Value + 1);
            }
        }
        #endregion
    }
}
