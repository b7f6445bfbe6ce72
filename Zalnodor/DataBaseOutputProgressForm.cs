using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Data;
using System.Threading;
using System.Windows.Forms;

using Zalnodor.Controls;
using Zalnodor.Music.Database;
using Zalnodor.Music.Database.DAP;
using Zalnodor.Music.File;
using Zalnodor.Music.Types;
using Zalnodor.Utility;

namespace Zalnodor
{
	public partial class DataBaseOutputProgressForm : IxdavoForm
	{
        private delegate void StausMessageNotifyDelegate(string message);

        private STABackgroundWorker _backWarker = new STABackgroundWorker();
        private ManagedPathContext _ctx = null;
        private string driveLetter = string.Empty;
        private string rootDir = string.Empty;
        private FileSyncCallback _problemCallback = null;
        private bool _allowFormClose = false;

        public DataBaseOutputProgressForm(string driveLetter)
		{
			this.InitializeComponent();
			this.InitializeBackgroungWorker();

            this.driveLetter = driveLetter;
		}

        public bool Run(ManagedPathContext ctx, FileSyncCallback problemCallback)
        {
            this._ctx = ctx;
            this._problemCallback = problemCallback;

            try
            {
                // A bare letter, or a letter with a colon, is turned into a root path: "E" and
                // "E:" both become "E:\". A folder path gets a trailing separator.
                rootDir = driveLetter;
                if (rootDir.Length == 1)
                    rootDir += ":\\";
                else if (rootDir.EndsWith(":"))
                    rootDir += @"\";
                else if (!rootDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    rootDir += Path.DirectorySeparatorChar;

                if (Directory.Exists(rootDir) == false)
                    return false;

                return (ShowDialog() == DialogResult.OK);
            }
            finally
            {
                // The context and callback are held only while the dialog is shown.
                this._ctx = null;
                this._problemCallback = null;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            // The worker starts only once the dialog is visible, so its completion handler always
            // closes a shown form.
            _backWarker.RunWorkerAsync();

            base.OnShown(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The Cancel button carries DialogResult.Cancel and is the form's CancelButton, so a
            // click or Escape would close the modal dialog at once. Closing is refused until
            // RunWorkerCompleted sets _allowFormClose, which keeps the form open while the worker
            // runs.
            if (!this._allowFormClose)
            {
                e.Cancel = true;
            }
            
            base.OnFormClosing(e);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
		{
			// This only requests cancellation. The worker checks it before each file and on each
			// transfer phase, and the dialog stays open until the worker completes.
			_backWarker.CancelAsync();
		}

		private void InitializeBackgroungWorker()
		{
			_backWarker.DoWork += new DoWorkEventHandler(backWarker_DoWork);
			_backWarker.ProgressChanged += new ProgressChangedEventHandler(backWarker_ProgressChanged);
			_backWarker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backWarker_RunWorkerCompleted);
            this.progressBarCratingDataBase.Minimum = 0;
            this.progressBarCratingDataBase.Maximum = 100;
            this.progressBarCratingDataBase.Value = 0;
            this.progressBarCratingDataBase.Style = ProgressBarStyle.Marquee;
            this.labelFileName.Text = string.Empty;

		}

		private bool ExploreDirectory(DirectoryInfo dir, List<string> filePathList, bool cancellationPending)
		{
			bool blnReet = true;
			
			FileInfo[] argFiles = dir.GetFiles();
			foreach (FileInfo file in argFiles)
			{
				if (cancellationPending)
				{
					blnReet = false;
					break;
				}

				if (ConfirmExtension(file.Name))
				{
					string child_path = Path.Combine(dir.FullName, file.Name);
					filePathList.Add(child_path);
				}
			}

			if (cancellationPending == false)
			{
				DirectoryInfo[] argDirs = dir.GetDirectories();
				foreach (DirectoryInfo child_dir in argDirs)
				{
					if (cancellationPending)
					{
						blnReet = false;
						break;
					}
					ExploreDirectory(child_dir, filePathList, cancellationPending);
				}
			}
			return blnReet;
		}
		
		/// <summary>
		/// Matching is case-insensitive. A name without an extension yields an empty string and is
		/// rejected.
		/// </summary>
		private bool ConfirmExtension(string fileName)
		{
			bool ret = false;
			
			string ext = System.IO.Path.GetExtension(fileName);
			switch (ext.ToLower())
			{
				case ".mp3":
				case ".wma":
				case ".wav":
				case ".m4a":
					ret = true;
					break;
			}

            return ret;
		}

		private void backWarker_DoWork(object sender, DoWorkEventArgs e)
		{
			// The result starts as NoMusicFile and becomes Success only when a song row is added.
			// A drive without readable, unprotected songs therefore skips the transfer.
			e.Result = DataBaseOutputResult.NoMusicFile;
			string lastTableName = string.Empty;
			try
			{
                this.progressBarCratingDataBase.Minimum = 0;
                this.progressBarCratingDataBase.Maximum = 100;
                this.progressBarCratingDataBase.Value = 0;
                this.progressBarCratingDataBase.Style = ProgressBarStyle.Marquee;


				STABackgroundWorker bw = (STABackgroundWorker)sender;

                StatuaMessagNotifyEvent(Properties.Resources.String_Progress_ScanMissingFiles);

                string[] targetDirs = new string[] { rootDir };
                int all_file_count = 0;
                // The total file count is computed asynchronously. Until it arrives,
                // all_file_count stays 0, nPercent stays 0 and the bar remains a marquee.
                SongFinder.GetFind2CountDelegate e_find2_count = null;
                e_find2_count = new SongFinder.GetFind2CountDelegate(SongFinder.GetFind2Count);
                e_find2_count.BeginInvoke(targetDirs, delegate(IAsyncResult ar)
                {
                    all_file_count = e_find2_count.EndInvoke(ar);
                }, null);
                OverWriteConfirmDelegate overWriteChk = delegate(ISongInfo oldSong, ISongInfo newSong)
                {
                    return true;
                };

				IUSBDatabase2 usbDatabase = DatabaseObjectBuilder.CreateTmpUSBDatabase();
                try
                {
                    int nPercent = 0;
                    MasterDBObject3 dbObj = (MasterDBObject3)usbDatabase;
                    IDbTransaction trans = usbDatabase.BeginTrans();

                    DataTable table = _MasterDatabaseAccessor2.GetTable(dbObj, "T_SONG_MASTER");
                    UpdateSongsMask updateMask = unchecked((UpdateSongsMask)~0x40000000L);

                    HiddenChecker hiddenChecker = new HiddenChecker();

                    SafeTick tick = new SafeTick();
                    // Progress is reported at most about once per 125 ticks, so the UI thread is
                    // not flooded.
                    int nextUpdate = 125;

                    foreach (string file in (SongFinder.enumFiles(targetDirs)).Counter())
                    {
                        if (bw.CancellationPending)
                        {
                            e.Result = DataBaseOutputResult.Canceled;
                            break;
                        }

                        Thread.Sleep(1);

                        if (0 < all_file_count)
                        {
                            // Scanning fills 0 to 70 percent of the bar. Multiplying before
                            // dividing keeps integer precision: 350 of 1000 files gives
                            // 70*350/1000 = 24, whereas dividing first would give 0.
                            nPercent = 70 * LoopContext.Count / all_file_count;
                        }

                        if (nextUpdate <= tick.TickCount)
                        {
                            bw.ReportProgress(nPercent, file);
                            nextUpdate = tick.TickCount + 125;
                        }

                        // Remembers the file being processed so the exception handler can report
                        // it. It is cleared after the scan, so failures during the transfer report
                        // an empty path.
                        lastTableName = file;
                        ISongFile song = null;
                        if (!hiddenChecker.IsHidden(file))
                        {
                            song = SongFinder.GetSongFile(file);
                        }

                        if (song != null)
                        {
                            if (((DataBaseOutputResult)e.Result) == DataBaseOutputResult.NoMusicFile)
                            {
                                StatuaMessagNotifyEvent(Properties.Resources.String_Progress_ReadingFileInfomation);
                            }
                            ISongInfo song_info = null;
                            try
                            {
                                song_info = song.readSongInfo();
                            }
                            catch (Exception)
                            {
                                // A file whose tags cannot be read is skipped instead of failing
                                // the whole run.
                                continue;
                            }

                            if (song_info != null && !song_info.IS_PROTECTED)
                            {
                                DataRow data = table.NewRow();

                                string folder = Path.GetDirectoryName(song.filePath);
                                // The folder is stored relative to the drive with forward slashes,
                                // so "E:\Music\Rock" becomes "Music/Rock/". A file at the root
                                // gives an empty folder, which gets no trailing slash.
                                folder = (folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar).Replace(rootDir, "");
                                folder = folder.Replace("\\", "/");
                                if (folder != string.Empty && !folder.EndsWith("/"))
                                    folder += "/";

                                string filename = Path.GetFileName(song.filePath);
                                dbObj.songToRow(data, updateMask, song_info);
                                data["TARGET_FOLDER"] = folder;
                                data["PICT_ID"] = string.Empty;
                                data["CREATED"] = data["MODIFIED"] = Zalnodor.Music.Database.TableUtilitiy.CurrentDateTimeStr();
                                table.Rows.Add(data);

                                e.Result = DataBaseOutputResult.Success;
                            }
                        }
                    }

                    lastTableName = string.Empty;

                    DAPTransferor transferor = new DAPTransferor();
                    IManagedFilePath deviceRoot = _ctx.GetManagedPath(rootDir);
                    ITargetDevice targetDevice = StandardTargetDevice.CreateUSBDevice(string.Empty, deviceRoot, 0, null, FileMask.Any);
                    TargetExtendInfo info = new TargetExtendInfo();
                    info.ModelType = "07";
                    info.ModelName = "07";
                    MainFrameForm.SetTargetExtendInfo(targetDevice, info);
                    string systemFolder = _ctx.GetRealPath2(targetDevice.SystemFolder);
                    if (!Directory.Exists(systemFolder))
                    {
                        Directory.CreateDirectory(systemFolder);
                    }
                    ProgressDelegate progressCallback = delegate(int nPhase, int nTotalPhase)
                    {
                        // The transfer phase fills the remaining 70 to 100 percent; phase 1 of 3
                        // gives 70 + 30*1/3 = 80. Returning false asks the transferor to stop and
                        // marks the run Canceled.
                        nPercent = 70 + 30 * nPhase / nTotalPhase;
                        bw.ReportProgress(nPercent);

                        if (bw.CancellationPending)
                        {
                            e.Result = DataBaseOutputResult.Canceled;
                            return false;
                        }
                        return true;
                    };

                    // The database is written only if at least one song was added and the scan was
                    // not canceled.
                    if (((DataBaseOutputResult)e.Result) == DataBaseOutputResult.Success)
                    {
                        StatuaMessagNotifyEvent(Properties.Resources.String_Progress_CreatingDatabase);                            
                        transferor.Run(usbDatabase, targetDevice, progressCallback, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);

                        table.Clear();
                    }


                    trans.Commit();


                    if (((DataBaseOutputResult)e.Result) == DataBaseOutputResult.Success ||
                        ((DataBaseOutputResult)e.Result) == DataBaseOutputResult.NoMusicFile)
                    {
                        nPercent = 100;
                        bw.ReportProgress(nPercent);
                    }
                }
                finally
                {
                    // The temporary database is disposed on every path, including exceptions and
                    // cancellation.
                    if (usbDatabase != null)
                    {
                        ((IDisposable)usbDatabase).Dispose();
                    }
                }


			}
			catch (System.Exception e1)
			{
                if (this._problemCallback != null)
                {
                    // Each subscriber is called separately. A target that is a control needing
                    // Invoke is called on its own thread, and any other on the worker thread.
                    var handlers = this._problemCallback.GetInvocationList();
                    foreach (Delegate handler in handlers)
                    {
                        ISynchronizeInvoke target = handler.Target as ISynchronizeInvoke;
                        if (target != null && target.InvokeRequired == true)
                        {
                            object[] args = new object[] 
                            {
                                FileSyncProblem.Unknown, lastTableName , string.Empty, e1 
                            };
                            target.Invoke(handler, args);
                        }
                        else
                        {
                            handler.DynamicInvoke(FileSyncProblem.Unknown, lastTableName, string.Empty, e1);
                        }
                    }
                }
                e.Result = DataBaseOutputResult.Failed;
			}
		}

		private void backWarker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
            // Zero or a negative value means no total is known yet, so the marquee style is kept.
            if (e.ProgressPercentage <= 0)
            {
                this.progressBarCratingDataBase.Style = ProgressBarStyle.Marquee;
            }
			else
			{
				this.progressBarCratingDataBase.Value = e.ProgressPercentage;
				this.progressBarCratingDataBase.Style = ProgressBarStyle.Blocks;
			}

			// Transfer-phase reports carry no UserState, so the file label is cleared then.
			this.labelFileName.Text = (string)e.UserState;
		}

		private void backWarker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Set before DialogResult, which closes a modal form under Mono, so that OnFormClosing
			// lets this close through and the result is kept.
			this._allowFormClose = true;
			if (e.Cancelled == true)
			{
				MessageBox.Show(Zalnodor.Properties.Resources.String_Progress_DatabaseCreationWasCanceled, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				this.DialogResult = DialogResult.Cancel;				
			}
			else
			{
				string strMessage = string.Empty;
				switch ((DataBaseOutputResult)e.Result)
				{
                    case DataBaseOutputResult.Success:
                        strMessage = Zalnodor.Properties.Resources.String_Progress_DatabaseCreated;
                        this.DialogResult = DialogResult.OK;
                        break;
                    case DataBaseOutputResult.NoMusicFile:
                        strMessage = Zalnodor.Properties.Resources.String_Progress_NoSongFiles;
                        this.DialogResult = DialogResult.No;
                        break;
                    case DataBaseOutputResult.Canceled:
                        strMessage = Zalnodor.Properties.Resources.String_Progress_DatabaseCreationWasCanceled;
                        this.DialogResult = DialogResult.Cancel;
                        break;
                    case DataBaseOutputResult.Failed:
                    case DataBaseOutputResult.DataBaseOutputError:
                        strMessage = Zalnodor.Properties.Resources.String_Progress_DatabaseCreateionFailed;
                        this.DialogResult = DialogResult.No;
                        break;
				}
				MessageBox.Show(strMessage, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

            this.Close();
		}

	    private void StatuaMessagNotifyEvent(string mesage)
        {
            // BeginInvoke posts the label update to the UI thread without blocking the worker.
            this.BeginInvoke(new StausMessageNotifyDelegate(this.StausMessageNotify), new object[] { mesage });
        }


	    private void StausMessageNotify(string message)
	    {
            this.labelFileName.Text = string.Empty;
            this.labelMessage.Text = message;
	    }
	}
}
