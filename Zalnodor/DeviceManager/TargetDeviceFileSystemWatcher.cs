using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace Zalnodor.DeviceManager
{
    /// <summary>
    /// Target Device File system watcher
    /// </summary>
    public class TargetDeviceFileSystemWatcher
    {
        private FileSystemWatcher _fileSystemWatcher = new FileSystemWatcher();
        /// <summary>
        /// This is a Windows Forms timer, so it ticks on the thread that owns the message loop.
        /// </summary>
        private Timer timerWatcher = new Timer();

        /// <summary>Free area changed event handler</summary>
        public delegate void FreeAreaChanedEventHandler(object sender, EventArgs e);
        /// <summary>Free area changed</summary>
        public event FreeAreaChanedEventHandler FreeAreaChanged;

        private int _counter;
        private int _holdCounter;

        private long _availableFreeArea;

        /// <summary>Target device file syetem watcher</summary>
        public TargetDeviceFileSystemWatcher()
        {
            _fileSystemWatcher.Changed += new FileSystemEventHandler(FileSystemWatcher_Changed);
            _fileSystemWatcher.Deleted += new FileSystemEventHandler(FileSystemWatcher_Deleted);
            _fileSystemWatcher.Error += new System.IO.ErrorEventHandler(FileSystemWatcher_Error);
            timerWatcher.Tick += new EventHandler(TimerWatcher_Tick);

            // Enabling and then stopping leaves a stopped timer with a 1 s interval. It runs only
            // once a change arrives.
            timerWatcher.Interval = 1000;
            timerWatcher.Enabled = true;
            timerWatcher.Stop();
        }

        /// <summary>
        /// Filesystem watcher 시작
        /// </summary>
        /// <param name="path">감시 대상 폴더의 경로</param>
        public void StartWatcher(string path)
        {
            StopWatcher();
            // With no usable path, watching stays off and AvailableFreeArea reads 0.
            if (path == null || path == string.Empty || !Directory.Exists(path))
            {
                _availableFreeArea = 0;
                return;
            }
            if (this._fileSystemWatcher.Path != path)
            {
                this._fileSystemWatcher.Path = path;
            }
            _availableFreeArea = new DriveInfo(path).AvailableFreeSpace;
            // Adds Size to the default filter so a file growing during a copy raises Changed.
            this._fileSystemWatcher.NotifyFilter |= NotifyFilters.Size;
            this._fileSystemWatcher.EnableRaisingEvents = true;
            this._fileSystemWatcher.IncludeSubdirectories = true;
            // The first handler's target is used to marshal FSW events to that control's thread,
            // where the Forms timer must start. This happens only if FreeAreaChanged already has a
            // subscriber, so subscribe before StartWatcher.
            if (FreeAreaChanged != null && _fileSystemWatcher.SynchronizingObject == null)
            {
                this._fileSystemWatcher.SynchronizingObject = FreeAreaChanged.Target as ISynchronizeInvoke;
            }
        }

        /// <summary>
        /// Filesystem watcher 중지
        /// </summary>
        public void StopWatcher()
        {
            // Skipped while no path has been set.
            if (this._fileSystemWatcher.Path != null && _fileSystemWatcher.Path != string.Empty)
            {
                this._fileSystemWatcher.EnableRaisingEvents = false;
            }
        }

        /// <summary>
        /// 사용 가능한 byte
        /// </summary>
        public long AvailableFreeArea
        {
            get { return _availableFreeArea; }
        }

        /// <summary>
        /// FSW가 변경 이벤트를 처리하였을 때 발생하는 이벤트
        /// </summary>
        /// <param name="sender">FSW</param>
        /// <param name="e">Event 인자</param>
        private void FileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            // Debounce: every event bumps _counter. The first event of a burst starts the timer
            // and records the count.
            _counter++;
            if (_holdCounter == 0)
            {
                timerWatcher.Start();
                _holdCounter = _counter;
            }
        }

        /// <summary>
        /// FSW가 삭제 이벤트를 처리하였을 때 발생하는 이벤트
        /// </summary>
        /// <param name="sender">FSW</param>
        /// <param name="e">Event 인자</param>
        private void FileSystemWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            _counter++;
            if (_holdCounter == 0)
            {
                timerWatcher.Start();
                _holdCounter = _counter;
            }
        }

        /// <summary>
        /// FileSystemWatcher error event
        /// </summary>
        /// <param name="sender">FileSystemWatcher</param>
        /// <param name="e">event args</param>
        private void FileSystemWatcher_Error(object sender, System.IO.ErrorEventArgs e)
        {
        }

        /// <summary>
        /// 타이머를 실행하고, 일정 시간이 경과되었을 때 발생하는 이벤트 
        /// </summary>
        /// <param name="sender">타이머</param>
        /// <param name="e">Event 인자</param>
        private void TimerWatcher_Tick(object sender, EventArgs e)
        {
            // Raises once a full tick passes with no new events. Example: 5 events, then the tick
            // sees 5 == 5 and raises. If a 6th event had come, hold becomes 6 and the check
            // repeats next tick.
            if (_counter == _holdCounter)
            {
                timerWatcher.Stop();
                _availableFreeArea = new DriveInfo(_fileSystemWatcher.Path).AvailableFreeSpace;
                if (FreeAreaChanged != null)
                {
                    // Raised only if the first handler's target is an ISynchronizeInvoke such as a
                    // Control; otherwise nothing is raised. BeginInvoke does not wait for the
                    // handlers.
                    ISynchronizeInvoke synch = FreeAreaChanged.Target as ISynchronizeInvoke;
                    if (synch != null)
                    {
                        IAsyncResult ar = synch.BeginInvoke(FreeAreaChanged, new object[] { this, EventArgs.Empty });
                    }
                }

                // Zeroing _holdCounter lets the next event start a new burst.
                _holdCounter = _counter = 0;
            }
            else
            {
                _holdCounter = _counter;
            }
        }
    }
}
