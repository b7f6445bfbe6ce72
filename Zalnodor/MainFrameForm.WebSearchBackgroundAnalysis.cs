/*
 * Handles the main form's web searches, error logging and background-analysis display. An album
 * search goes to an Amazon REST request at most once per second; the first DetailPageURL in the
 * XML reply, or a Wikipedia search URL for an artist, is opened with Process.Start. Exceptions and
 * bad replies are appended to a text log in the user's Personal folder. Events from the background
 * analysis module drive the file-name label, the progress bar, the grid's per-song status and the
 * player panel. Zap values are read from attribute 1001 rows of the song attribute table.
 */
namespace Zalnodor
{
    using Zalnodor.Controls;
    using Zalnodor.DataManager;
    using Zalnodor.Music.COM;
    using Zalnodor.Music.Database;
    using Zalnodor.Music.Database.DAP;
    using Zalnodor.Music.File;
    using Zalnodor.Music.Player;
    using Zalnodor.Music.Types;
    using Zalnodor.Utility;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Web;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.XPath;

    public partial class MainFrameForm : Form, IMessageFilter
    {
        /// <summary>
        /// Throttles Amazon requests with one shared WinForms timer. A call made while the timer is
        /// idle runs at once and starts the timer. A call made while it runs only stores its URL
        /// and title in the timer's Tag, replacing any waiting one. Example: three calls within one
        /// second run the first at once, and the third replaces the second; the next tick runs the
        /// third; the tick after that finds Tag empty and stops the timer.
        /// </summary>
        private void requestAmazonWithName(string sArtist, string sAlbumName)
        {
            string requestURL;
            string message = Properties.Resources.String_WebSearchAlbum;
            requestURL = AmazonConst.MakeSearchURL(sArtist, sAlbumName);
            // The timer and its Tick handler are created on the first call only and reused
            // afterwards, so the handler is attached exactly once.
            if (_amazonTimer == null)
            {
                _amazonTimer = new System.Windows.Forms.Timer();
                _amazonTimer.Interval = 1000;
                _amazonTimer.Tag = null;
                _amazonTimer.Tick += delegate(object s1, EventArgs e1)
                {
                    // Tag is read and cleared before the request runs, so each stored request is
                    // issued once.
                    string[] param = _amazonTimer.Tag as string[];
                    _amazonTimer.Tag = null;
                    if (param != null)
                    {
                        // The timer keeps running after a stored request, so a call arriving
                        // within the next second is still deferred.
                        requestAmazon(param[0], param[1]);
                    }
                    else
                    {
                        _amazonTimer.Stop();
                    }
                };
            }
            if (!_amazonTimer.Enabled)
            {
                requestAmazon(requestURL, Properties.Resources.String_WebSearchAlbum);
                _amazonTimer.Start();
            }
            else
            {
                _amazonTimer.Tag = new string[] { requestURL, Properties.Resources.String_WebSearchAlbum };
            }
        }

        /// <summary>
        /// Loads the REST reply synchronously, checks it in three stages (XML root, valid request,
        /// at least one item) and opens the first item's detail page. Each failure logs or shows a
        /// message box with messageTitle and returns. Any exception along the way is logged and
        /// shown as the generic error.
        /// </summary>
        private void requestAmazon(string restURL, string messageTitle)
        {
            SubDelegate<string> showErrorMessageBox = (message) =>
            {
                MessageBox.Show(this,
                      message,
                      messageTitle,
                      MessageBoxButtons.OK, MessageBoxIcon.Information);
            };

            try
            {
                // The response elements live in this namespace; it is bound to the prefix "a"
                // below, and if the reply used another namespace every XPath query would match
                // nothing.
                const string xmlns = @"http://webservices.amazon.com/AWSECommerceService/2011-08-01";

                XmlDocument xmlResult = new XmlDocument();
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // DTDs are ignored and no XmlResolver is set, so the reader loads the document at
                // restURL without following DTD or entity references.
                readerSettings.DtdProcessing = DtdProcessing.Ignore;
                readerSettings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(restURL, readerSettings))
                {
                    xmlResult.Load(reader);
                }

                // A reply with no root element counts as an error; it is logged and the generic
                // error message is shown.
                if (xmlResult.DocumentElement == null)
                {
                    using (TextWriter logWriter = GetLogWriter())
                    {
                        logWriter.WriteLine("--------------------------------------");
                        logWriter.WriteLine("Amazon ESC Response is not a XML Document.");
                        logWriter.WriteLine("--------------------------------------");
                    }
                    showErrorMessageBox(Properties.Resources.String_Message_ErrorHasOccurred);
                    return;
                }

                XmlNamespaceManager xmlns_manager = new XmlNamespaceManager(xmlResult.NameTable);
                xmlns_manager.AddNamespace("a", xmlns);

                // The search is accepted only when an Items/Request element has IsValid equal to
                // 'True'; otherwise each Error/Message node found triggers a log write.
                if (xmlResult.SelectSingleNode("/a:ItemSearchResponse/a:Items/a:Request[a:IsValid = 'True']", xmlns_manager) == null)
                {
                    using (TextWriter logWriter = GetLogWriter())
                    {
                        logWriter.WriteLine("--------------------------------------");
                        logWriter.WriteLine("Amazon ESC Result Error");

                        // エラーの場合、エラーメッセージを全部出力する
                        foreach (XmlNode xn in xmlResult.SelectNodes("/a:ItemSearchResponse/a:Items/a:Request/a:Errors/a:Error/a:Message/text()", xmlns_manager))
                        {
                            logWriter.WriteLine(xmlResult.OuterXml);
                        }
                        logWriter.WriteLine("--------------------------------------");
                    }
                    showErrorMessageBox(Properties.Resources.String_Message_ErrorHasOccurred);
                    return;
                }

                // 何も返ってこなても、下の部分そのままでOK
                XmlNodeList matchNodes;
                // Only the first matching item is used; an empty result set shows the "not
                // available" message instead of an error.
                matchNodes = xmlResult.SelectNodes("/a:ItemSearchResponse/a:Items/a:Item/a:DetailPageURL/text()", xmlns_manager);
                if (matchNodes.Count < 1)
                {
                    showErrorMessageBox(Properties.Resources.String_Propertye_NotAvailable);
                    return;
                }

                string fileName = String.Format(matchNodes[0].Value);

                Uri detailPageUri;
                // Only absolute http or https URLs reach Process.Start; anything else, including a
                // relative string, is rejected with the generic error.
                if (!Uri.TryCreate(fileName, UriKind.Absolute, out detailPageUri) ||
                    (detailPageUri.Scheme != Uri.UriSchemeHttp && detailPageUri.Scheme != Uri.UriSchemeHttps))
                {
                    showErrorMessageBox(Properties.Resources.String_Message_ErrorHasOccurred);
                    return;
                }

                // urlを開く
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                // The URL is given as the file name, so Process.Start hands it to the shell to
                // open.
                p.StartInfo.FileName = fileName;
                p.Start();
            }
            catch (Exception ex)
            {
                // Failures from loading, XPath or process start all end here: logged with their
                // inner-exception chain, then reported with the generic error text.
                WriteExceptionLog("Exception on Amazon ECS.", ex);
                showErrorMessageBox(Properties.Resources.String_Message_ErrorHasOccurred);
            }
        }

        /// <summary>
        /// Picks the artist to search from whichever control owns the clicked menu item. For the
        /// artist/album list, only a single selection whose index is not 0 counts. For the file
        /// list, the ARTIST_NAME cell of the first selected row is used.
        /// </summary>
        private void webSearchWikipediaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
            string searchName = null;

            // ARTIST_ALBUM_LIST
            if (menuItem.Owner.Name == contextMenu_ArtistAlbum.Name)
            {
                if (artistListBox.SelectedIndex != 0 &&
                    artistListBox.SelectedIndices.Count == 1)
                {
                    searchName = artistListBox.SelectedItem.ToString();
                }
            }
            // FILE_LIST
            else
            {
                DataGridView dgv = fileListDataGridView;
                if (dgv.SelectedRows.Count <= 0)
                {
                    return;
                }

                DataGridViewRow dr = dgv.SelectedRows[0];
                searchName = (string)dr.Cells["ARTIST_NAME"].Value;
            }

            // An empty name stops here; requestWikipediaWithName also returns on null or empty.
            if (searchName == string.Empty)
            {
                return;
            }

            this.requestWikipediaWithName(searchName);
        }

        private void requestWikipediaWithName(string sArtist)
        {
            if (string.IsNullOrEmpty(sArtist))
            {
                return;
            }

            // The artist is URL-encoded and the language comes from the current culture's
            // two-letter code. Example: "Bill Evans" under a Japanese culture gives
            // search=Bill+Evans&language=ja.
            string requestURL = string.Format(
                "http://www.wikipedia.org/search-redirect.php?search={0}&language={1}&go=Go",
                HttpUtility.UrlEncode(sArtist),
                CultureInfo.CurrentCulture.TwoLetterISOLanguageName);

            try
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = requestURL;
                p.Start();
            }
            catch (Exception ex)
            {
                // Errors are logged with the exception message as the header and reported under
                // the artist-search title.
                WriteExceptionLog(ex.Message, ex);
                MessageBox.Show(this,
                    Properties.Resources.String_Message_ErrorHasOccurred,
                    Properties.Resources.String_WebSearchArtist,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Appends one block per exception: a timestamp, the caller's message, then the message,
        /// type name and stack trace. It then walks InnerException until null, so every nested
        /// cause is written, innermost last. The outer stack trace also goes to Trace.
        /// </summary>
        static void WriteExceptionLog(string message, Exception ex)
        {
            using (TextWriter logWriter = GetLogWriter())
            {
                logWriter.WriteLine("========================");
                logWriter.WriteLine("Exception {0:yyyy/MM/dd HH:mm:ss}", DateTime.Now);
                logWriter.WriteLine(message);
                logWriter.WriteLine(ex.Message);
                logWriter.WriteLine(ex.GetType().Name);
                logWriter.WriteLine(ex.StackTrace);

                Exception innerException = ex.InnerException;
                while (innerException != null)
                {
                    logWriter.WriteLine("....................");
                    logWriter.WriteLine("InnterException");
                    logWriter.WriteLine(innerException.Message);
                    logWriter.WriteLine(innerException.GetType().Name);
                    logWriter.WriteLine(innerException.StackTrace);
                    innerException = innerException.InnerException;
                }
                logWriter.WriteLine("========================");
            }

            Trace.WriteLine(ex.StackTrace);
        }

        /// <summary>
        /// Opens the log in append mode, creating it if absent, in the folder returned for
        /// SpecialFolder.Personal. The caller owns the returned writer and must dispose it; every
        /// caller shown uses a using block, which also closes the FileStream.
        /// </summary>
        static TextWriter GetLogWriter()
        {
            string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string filePath = System.IO.Path.Combine(localAppData, "kme_exception_log.txt");
            TextWriter logWriter = new StreamWriter(new FileStream(filePath, FileMode.Append));
            return logWriter;
        }

        #region (SearchTrackList用)背景解析モジュールを開始する
        // 背景解析モジュールを開始する
        private void InitializeBackgroundAnalizeModule()
        {
            // 解析ファイル名前、進捗表示をリセット
            this.UpdateAnalysisFileName(null, 0);
            // A maximum of -1 hides the progress bar, so the display starts empty until the first
            // status event.
            this.UpdateAnalysisProgressBar(-1, -1);

            // スレッドを起動する
            _backgroundAnalyzeModule = new BackgroundAnalyze(this, this._dbMaster, false);

            // メニューを変更する
            fileListContext.Items.RemoveByKey("fileListContext_AnalyzeRequest");
            // Analysis-related menu entries are removed by key from both context menus once the
            // module is created.
            fileListContext.Items.RemoveByKey("toolStripMenuItem1");
            contextMenuDisplayItem.Items.RemoveByKey("contextMenuDisplayItem_AnalysisState");
        }
        #endregion

        #region （ディスク用）背景解析モジュールを開始する
        /// <summary>
        /// Shows the file that has just started, at 0%, and the overall progress counts.
        /// </summary>
        private void BackgroundAnalyzeModule_OnAnalyzeStartNotify(object sender, AnalyzeStartNotifyEventArgs e)
        {
            // 解析ファイル名前、進捗表示をセット
            this.UpdateAnalysisFileName(e.FileName, 0);
            this.UpdateAnalysisProgressBar(e.ProgressNow, e.ProgressMax);
        }
        #endregion

        #region 背景解析１ファイル成否結果通知
        /// <summary>
        /// 背景解析１ファイル成否結果通知。
        /// 再生中の場合は対象ファイルの最新情報を取得し直す。
        /// </summary>
        private void BackgroundAnalyzeFilsFinishNotifyEvent(object sender, AnalizFinishedFileNotifyEventArgs e)
        {
            // A fatal result shows both messages in one box and closes the form; the return skips
            // every grid and player update below.
            if (e.Result == BackAnalyisResult.FatalError)
            {
                String message;
                using (StringWriter sw = new StringWriter())
                {
                    sw.WriteLine(Properties.Resources.String_Message_SystemIsUnstable);
                    sw.WriteLine(Properties.Resources.String_Message_ApplicationWillBeTerminated);
                    sw.Flush();
                    message = sw.ToString();
                }
                MessageBox.Show(message, ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }

            // 表示中のプレイヤーパネル情報を更新する
            if (PlayerPanelInfo.IsReady == true &&
               (PlayerPanelInfo.SongID.Equals(e.SongId) ||
               (PlayerPanelInfo.MasterSongID != null && PlayerPanelInfo.MasterSongID == e.masterSongID)))
            {
                // The displayed song is refreshed when it matches the finished song by SongID or
                // by a non-null MasterSongID. If Zap playback is on, the user has not set a Zap
                // time and the player is playing, playback restarts with the new Zap values.
                UpdatePlayerPanelInfoByPropertySetting();
                if (playerPanel_ButtonZapPlaybackChange.Checked && !PlayerPanelInfo.IsUserZapSetting)
                {
                    if (_musicPlayer.PlayState == PlayState.Playing)
                    {
                        _musicPlayer.ZapPlay(PlayerPanelInfo.ZapTime, PlayerPanelInfo.ZapPlayTime);
                    }
                }
            }

            // WARN : SelectionChanged イベントは１行で複数回呼ばれる
            this.LockRowSelection();

            // Row selection is locked around the grid edits so the repeated SelectionChanged calls
            // are held off until the row data is consistent.
            this.UpdateAnalysisState(e.SongId, e.Result, e.Category, e.ZapTime);

            // グリッドビューの解析進捗ステータスを反映する
            fileListDataGridView.SetAnalyzingStatus(e.SongId, 101);

            // Cleared after the finished song's row is marked, because the status handler sets
            // this id again for the next song.
            analyzingSongID = "";

            // WARN : SelectionChanged イベントは１行で複数回呼ばれる
            this.UnlockRowSelection();

            // 解析ファイル進捗を表示する
            this.UpdateAnalysisProgressBar(e.ProgressNow, e.ProgressMax);

            // Refreshes the playback status icon after the row update.
            this.SetPlayBackStatusIcon();

            // 解析中止の場合はクリアする
            if (_backgroundAnalyzeModule.IsStopped == true)
            {
                // When the module has been stopped, the label and bar are hidden rather than left
                // at the last value.
                this.HideAnalysisStatusDisplay();
            }
        }

        #endregion

        /// <summary>
        /// Called for in-file progress: records which song is being analyzed and shows its
        /// percentage in the grid row and label.
        /// </summary>
        private void BackgroundAnalyze_StatusNotifyEvent(object sender, StatusNotifyEventArgs e)
        {
            // 解析ファイル名前、進捗表示をセット
            analyzingSongID = e.SongId;

            fileListDataGridView.SetAnalyzingStatus(e.SongId, e.Percentage);
            this.UpdateAnalysisFileName(e.FilePath, e.Percentage);

            // Gray is the paused marker set by analysisProgressBar_MouseClick; a status event
            // means work is going on, so the bar returns to blue and the next click suspends
            // again.
            if (analysisProgressBar.ProgressBarColor == Color.Gray)
            {
                analysisProgressBar.ProgressBarColor = Color.FromArgb(27, 91, 157);
            }

            this.UpdateAnalysisProgressBar(e.ProgressNow, e.ProgressMax);
        }

        /// <summary>
        /// Clears the label and hides the bar when the whole run completes.
        /// </summary>
        private void BackgroundAnalyzeModule_OnAnalyzeCompleted(object sender, EventArgs e)
        {

            // 解析ファイル名前、進捗表示をリセット
            this.HideAnalysisStatusDisplay();
        }

        private void BackgroundAnalyzeSuspend()
        {
        }

        private void BackgroundAnalyzeResume()
        {
        }

        /// <summary>
        /// 全ワーカースレッドを終了させます
        /// </summary>
        internal void StopWorkerThreads()
        {
            // The module exists only after InitializeBackgroundAnalizeModule, hence the null
            // check.
            if (this._backgroundAnalyzeModule != null)
                this._backgroundAnalyzeModule.Stop();
        }

        #region UpdateAnalysisState (指定したSongIDの解析状態を更新する
        /// <summary>
        /// 指定したSongIDの解析状態を更新する
        /// </summary>
        /// <param name="songId">ローカルデータベースのキーであるSongID</param>
        /// <param name="result">解析結果</param>
        /// <param name="category">解析結果のカテゴリ</param>
        /// <param name="zapTime">Zap時間</param>
        private void UpdateAnalysisState(string songId, BackAnalyisResult result, int category, int zapTime)
        {
            // 今画面に表示している楽曲一覧データベースにのみ入れている
            DataTable dataTable = fileListDataGridView.DataSource as DataTable;

            // 毎回MusicDatabaseから取得しているため。
            if (dataTable != null)
            {
                // Sorting on SONG_ID lets Find locate a matching row. The loop then walks forward
                // while SONG_ID still matches, so every following row with the same id in the
                // sorted view is updated. Editing columns other than the sort key keeps row
                // positions, so the index stays valid.
                using (DataView dv = new DataView())
                {
                    dv.Table = dataTable;
                    dv.Sort = "SONG_ID";
                    int index = dv.Find(songId);

                    if (index >= 0)
                    {
                        for (; index < dv.Count; ++index)
                        {
                            DataRowView row = dv[index];
                            if ((String)row["SONG_ID"] != songId)
                            {
                                break;
                            }

                            // Success marks the row finished; failure marks it out of target;
                            // cancel keeps the row's current _SOM_STAT; any other result writes
                            // None.
                            AnalzeStatus stat = AnalzeStatus.None;
                            switch (result)
                            {
                                case BackAnalyisResult.Successed:
                                    stat = AnalzeStatus.AnalyzeFinished;
                                    break;
                                case BackAnalyisResult.Failed:
                                    stat = AnalzeStatus.AnalysisOutOfTarget;
                                    category = -1;
                                    break;
                                case BackAnalyisResult.Canceled:
                                    stat = (AnalzeStatus)row["_SOM_STAT"];
                                    break;
                            }

                            // グリッドビューの行データを変更する
                            row.BeginEdit();
                            row["_SOM_STAT"] = (int)stat;
                            if (result == BackAnalyisResult.Successed)
                            {
                                // Category, analyzed flag and Zap time are written only on
                                // success. The Zap column is written only while it is visible.
                                row["_SOM_X"] = category;
                                row["_ANA_F"] = (int)AnalysisFlag.Analyzed;

                                // Zap表示設定が有効な場合はZap回数も反映する
                                if (fileListDataGridView.Columns["_ZAP_S"].Visible == true)
                                {
                                    row["_ZAP_S"] = zapTime;
                                }
                            }
                            row.EndEdit();
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 指定したキーの楽曲のZAp時間を取得する
        /// </summary>
        /// <param name="searchSongId">キー</param>
        /// <param name="valueX">解析済みマザーデータベースから取得した解析X値</param>
        /// <param name="valueY">解析済みマザーデータベースから取得した解析Y値</param>
        /// <param name="zapTime">解析済みマザーデータベースから取得したZap時間</param>
        /// <returns>検索対象があった場合はその種別 ない場合はNoneを返す</returns>
        private MusicSommelierDataType GetZapTime(string searchSongId, out int valueX, out int valueY, out int zapTime, MusicSommelierDataType musicSommelierDataType)
        {
            // Searches attribute 1001 rows, ATT_SUB_ID 1 for user data then 0 for the sommelier
            // data, skipping rows whose four INT values are all zero. The requested type narrows
            // the loop: MusicSommelier runs only i=1, UserData only i=0, and any other value tries
            // both, user data first. Example: with no user row but a sommelier row, i=0 finds
            // nothing and i=1 returns MusicSommelier with that row's values.
            MusicSommelierDataType type = MusicSommelierDataType.None;
            int starti = 0;
            int endi = 2;
            int[] attsubids = { 1, 0 };
            MusicSommelierDataType[] types = { MusicSommelierDataType.UserData, MusicSommelierDataType.MusicSommelier };
            if (MusicSommelierDataType.MusicSommelier == musicSommelierDataType)
            {
                starti = 1;
            }else if (MusicSommelierDataType.UserData == musicSommelierDataType)
            {
                endi = 1;
            }

            DataTable tbl = _dbMaster.GetSongAttTable();

            valueX = 0;
            valueY = 0;
            zapTime = 0;

            // A null id becomes empty, and single quotes are doubled so the id stays one literal
            // inside the Select filter expression.
            string escapedSongId = (searchSongId ?? string.Empty).Replace("'", "''");

            for (int i = starti; i < endi; i++)
            {
                IList<DataRow> rows = tbl.Select(
                    string.Format(
                    "{0}={1} and {2}={3} and NOT({4}=0 and {5}=0 and {6}=0 and {9}=0) and {7}='{8}'",
                        "ATT_ID",
                        1001,
                        "ATT_SUB_ID",
                        attsubids[i],
                        "INT_VALUE1",
                        "INT_VALUE2",
                        "INT_VALUE3",
                        "SONG_ID",
                        escapedSongId,
                        "INT_VALUE4"));

                int hitCount = rows.Count;
                if (hitCount > 0)
                {
                    // On a hit the values come from the first returned row, and the loop stops so
                    // a later sub-id cannot override it.
                    valueX = (int)rows[0]["INT_VALUE1"];
                    valueY = (int)rows[0]["INT_VALUE2"];
                    zapTime = (int)rows[0]["INT_VALUE3"];
                    type = types[i];
                    break;
                }
            }

            return  type;

        }

        /// <summary>
        /// 指定したキーの楽曲のZap再生時間を取得する
        /// </summary>
        /// <param name="songId">キー</param>
        /// <param name="zapPlaybackTime">Zap再生時間</param>
        /// <returns>検索対象があった場合はtrue ない場合はfalseを返す</returns>
        private bool GetZapPlaybackTime(string songId, out int zapPlaybackTime)
        {
            // Reads INT_VALUE4 from the attribute 1001, sub-id 2 row of the song. A null or empty
            // id returns false with 0. If several rows match, the last one's value is kept.
            bool result = false;

            // デフォルトは0秒
            zapPlaybackTime = 0;

            if (string.IsNullOrEmpty(songId))
            {
                return false;
            }

            // 楽曲のAttributes情報が格納されるSongAttテーブル（DataTable型）を取得する。
            DataTable dataTable = _dbMaster.GetSongAttTable();

            // 取得したテーブルから指定したキーの楽曲を検索する。
            string condition = string.Format("{0}='{1}' and {2}={3} and {4}={5}",
                "SONG_ID",
                songId.Replace("'", "''"),
                "ATT_ID",
                1001,
                "ATT_SUB_ID",
                2);

            // 指定したキーの楽曲をSONG_IDで検索し
            DataRow[] rows = dataTable.Select(condition);
            foreach (DataRow row in rows)
            {
                // 指定したキーの楽曲のZap再生時間を取得する。
                zapPlaybackTime = (int)row["INT_VALUE4"];
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 解析状況表示を非表示にする
        /// </summary>
        private void HideAnalysisStatusDisplay()
        {
            // 解析ファイル名前、進捗表示をリセット
            this.UpdateAnalysisFileName(null, 0);
            // Same reset as at module start: empty label, hidden bar.
            this.UpdateAnalysisProgressBar(-1, -1);
        }

        /// <summary>
        /// 解析状況用ファイルパス表示コントロールを更新する
        /// </summary>
        /// <param name="fileName">ファイルパス</param>
        private void UpdateAnalysisFileName(string fileName, int percentage)
        {
            // 認証用のファイルはnullで飛んでくる
            if (fileName == null || fileName == string.Empty)
            {
                // Refresh repaints the label at once instead of waiting for the next paint cycle.
                this.labelAnalysisFileName.Text = string.Empty;
                this.labelAnalysisFileName.Refresh();
                return;
            }

            // Shows the name with the percentage, for example "song.mp3 (42%)"; the full name also
            // goes to the tooltip.
            this.labelAnalysisFileName.Text = string.Format("{0} ({1}%)", fileName, percentage);

            // ToolTipの中にファイル名を表示させる
            toolTipMainFrame.SetToolTip(this.labelAnalysisFileName, fileName);
        }

        /// <summary>
        /// 解析状況用プログレスバーを更新する
        /// </summary>
        /// <param name="now">現在値</param>
        /// <param name="max">最大値 (-1を指定した場合はコントロールを非表示にする)</param>
        private void UpdateAnalysisProgressBar(int now, int max)
        {
            // 認証用のファイルは-1で飛んでくる
            if (max == -1)
            {
                // A maximum of -1 hides and zeroes the bar and detaches the click handler;
                // removing a handler that is not attached has no effect.
                this.analysisProgressBar.MouseClick -= new MouseEventHandler(analysisProgressBar_MouseClick);
                this.analysisProgressBar.Visible = false;
                this.analysisProgressBar.ProgressValue = 0;
                this.analysisProgressBar.Refresh();
                return;
            }

            if (this.analysisProgressBar.Visible == false)
            {
                this.analysisProgressBar.Visible = true;
            }

            // MaximumValueより大きいValueをセットすると例外が発生する
            if (now > max)
            {
                // now is clamped to max first, then the maximum is raised before the value and
                // lowered after it, so the value never exceeds the maximum in between. Example:
                // with maximum 100 and value 90, a call (5, 10) sets the value to 5 and only then
                // drops the maximum to 10; with maximum 10, a call (50, 200) raises the maximum to
                // 200 before setting 50.
                now = max;
            }

            if (this.analysisProgressBar.ProgressMaximumValue < max)
            {
                this.analysisProgressBar.ProgressMaximumValue = max;
            }

            if (this.analysisProgressBar.ProgressValue != now)
            {
                this.analysisProgressBar.ProgressValue = now;
            }

            if (this.analysisProgressBar.ProgressMaximumValue != max)
            {
                this.analysisProgressBar.ProgressMaximumValue = max;
            }

            // The text shows the clamped count, for example "5 / 10".
            this.analysisProgressBar.DisplayText = string.Format("{0} / {1}", now, max);
        }

        /// <summary>
        /// 解析状況用プログレスバーがクリックされたら一時停止/再開する
        /// </summary>
        private void analysisProgressBar_MouseClick(object sender, MouseEventArgs e)
        {
            // The bar color doubles as the pause state: gray means suspended, so a click resumes
            // and turns it blue; otherwise it suspends and turns gray.
            if (_backgroundAnalyzeModule != null)
            {
                if (this.analysisProgressBar.ProgressBarColor == Color.Gray)
                {
                    _backgroundAnalyzeModule.Resume();
                    this.analysisProgressBar.ProgressBarColor = Color.FromArgb(27, 91, 157);
                }
                else
                {
                    _backgroundAnalyzeModule.Suspend();
                    this.analysisProgressBar.ProgressBarColor = Color.Gray;
                }
            }
        }


        #region コンテキストメニューを実装する
        private void ButtonBackgroundAnalysisSetting_MouseClick_EventHandler(object sender, MouseEventArgs e)
        {
        }

        // 背景解析設定をするコンテキストメニューを初期化する
        private void InitializeBackgroundAnalysisContextMenu()
        {
        }

        /// <summary>
        /// メインフレームのコンテキストメニューの表示を行います。
        /// </summary>
        /// <param name="setting">BackgroundAnalyze.AnalysisSettingの値</param>
        private void SetContextMenuBackAnalysisSetting(int setting)
        {
        }

        private void ContextMenu_BackAnalysisSetting_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;

            if (menuItem != null)
            {
                // The menu item's Tag must hold a boxed int. The value is saved to user settings
                // and assigned to the module before the range check. Values 0 to 2 go on to
                // refresh the menu; any other value returns before the menu is refreshed.
                int newSetting = (int)menuItem.Tag;
                _userSettingAccesser.SaveBackgroundAnalysisSetting(newSetting);
                _backgroundAnalyzeModule.AnalysisSetting = newSetting;

                switch (_backgroundAnalyzeModule.AnalysisSetting)
                {
                    case 0:
                    case 1:
                    case 2:
                        break;

                    default:
                        return;
                }

                _backgroundAnalyzeModule.AnalysisSetting = newSetting;
                SetContextMenuBackAnalysisSetting(newSetting);
            }
        }

        #endregion

        #region Lasso FingerPrint
        internal void lassoInit()
        {
            // Attaches the completion and suspend/resume handlers, then passes the analyzer the
            // service address, the key constant, the song attribute, info and T_SONG_MASTER
            // tables, and the findSong and updateLookupData callbacks.
            backgroundFP.NotifyCompletedEvent += new Zalnodor.Lasso.BackgroundFingerPrintAnalyzer.NotifyCompletedDelegate(backgroundFP_NotifyCompletedEvent);
            backgroundFP.NotifyLookupSuspendedResumedEvent += new Zalnodor.Lasso.BackgroundFingerPrintAnalyzer.NotifyLookupSuspendResumedEventDelegate(backgroundFP_NotifyLookupSuspendedResumedEvent);
            backgroundFP.SetupForFingerPrint(
                "http://dmr.allmusic.com",
                MainFrameForm.LassoConst.SAK,
                this._dbMaster.GetSongAttTable(),
                new Zalnodor.Lasso.BackgroundFingerPrintAnalyzer.FindSongDelegate(findSong),
                this._dbMaster.GetInfoTable(),
                Zalnodor.Music.Database._MasterDatabaseAccessor2.GetTable(this._dbMaster, "T_SONG_MASTER"),
                new Zalnodor.Lasso.BackgroundFingerPrintAnalyzer.TableUpdateDelegate(updateLookupData));
        }
        #endregion
    }
}
