// Stands in for Zalnodor's QuickTime-driven music player (Zalnodor.Music.Player.MusicPlayer):
// QuickTime, its player engine and a sound device are not available on this machine, so this
// player produces no sound. It keeps the state and the position a real player has: the position
// advances with the clock from where play or seek put it, up to the song's end, and reaching the
// end raises OnStopMusicPlayback. QuickTime is reported as not available.
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Zalnodor.Music.Types;
using Zalnodor.Music.File;

namespace Zalnodor.Music.Player
{
    using File = System.IO.File;

    /// <summary>
    /// 音楽ファイルの再生 (通常再生とジャンプゾーン再生)
    /// 位置・長さは秒単位。
    /// </summary>
    public class MusicPlayer
    {
        private const int PositionNotifyInterval = 200;

        // The clock's notifications come from a WinForms timer, so they are raised on the thread
        // that started playback (the main window's), where the handlers may touch controls.
        private readonly Timer _positionTimer = new Timer();
        private readonly Stopwatch _clock = new Stopwatch();

        private PlayState _playState = PlayState.Unset;
        private string _filePath;
        private double _duration;
        private double _position;
        private int _zapTime;
        private int _zapPlayTime;
        private int _volume;
        private bool _volumeMute;

        public event EventHandler<PlayStateChangedEventArgs> OnPlayStateChanged;
        public event EventHandler<CurrentPositionChangedEventArgs> OnCurrentPositionChanged;
        public event EventHandler<StopMusicPlaybackEventArgs> OnStopMusicPlayback;

        public MusicPlayer()
        {
            _positionTimer.Interval = PositionNotifyInterval;
            _positionTimer.Tick += PositionTimer_Tick;
        }

        /// <summary>
        /// QuickTimeが使用可能か (ここには QuickTime が無い)
        /// </summary>
        public bool IsQuickTimeAvailable
        {
            get { return false; }
        }

        public PlayState PlayState
        {
            get { return _playState; }
        }

        public int Volume
        {
            get { return _volume; }
            set { _volume = value; }
        }

        public bool VolumeMute
        {
            get { return _volumeMute; }
            set { _volumeMute = value; }
        }

        /// <summary>
        /// 再生位置を移動します。再生中はその位置から再生を続けます。
        /// </summary>
        public int SeekPosition
        {
            set
            {
                _position = Math.Max(0, Math.Min(value, _duration));
                if (_clock.IsRunning) {
                    _clock.Restart();
                }
                RaiseCurrentPositionChanged();
            }
        }

        /// <summary>
        /// 再生するファイル、ジャンプゾーン (開始秒・再生秒数)、ボリュームをセットし、再生可能(SetOk)にします。
        /// </summary>
        public bool SetPlayFileInfo(string filePath, int zapTime, int zapPlayTime, int duration, int volume)
        {
            if (!File.Exists(filePath)) {
                return false;
            }
            Hold();
            _filePath = filePath;
            _duration = ReadDuration(filePath, duration);
            _position = 0;
            ChangeZapTime(zapTime, zapPlayTime);
            _volume = volume;
            ChangeState(PlayState.SetOk);
            return true;
        }

        /// <summary>
        /// 現在位置から曲の終わりまで再生します (終わりまで再生済みなら先頭から)。
        /// </summary>
        public void Play()
        {
            if (_filePath == null) {
                return;
            }
            Hold();
            if (_position >= _duration) {
                _position = 0;
            }
            Start(PlayState.PlayStarted);
        }

        /// <summary>
        /// ジャンプゾーンを指定し、その開始位置から再生します。
        /// </summary>
        public void ZapPlay(int zapTime, int zapPlayTime)
        {
            ChangeZapTime(zapTime, zapPlayTime);
            if (_filePath == null) {
                return;
            }
            Hold();
            _position = Math.Min(_zapTime, _duration);
            Start(PlayState.ZapPlayStarted);
        }

        /// <summary>
        /// セット済みのジャンプゾーンで再生します。一時停止中ならその位置から再開します。
        /// </summary>
        public void ZapPlay()
        {
            if (_filePath == null) {
                return;
            }
            Hold();
            if (_playState != PlayState.ZapPaused) {
                _position = Math.Min(_zapTime, _duration);
            }
            Start(PlayState.ZapPlayStarted);
        }

        public void Pause()
        {
            if (_playState == PlayState.PlayStarted) {
                Hold();
                ChangeState(PlayState.Paused);
            } else if (_playState == PlayState.ZapPlayStarted) {
                Hold();
                ChangeState(PlayState.ZapPaused);
            }
        }

        /// <summary>
        /// 再生を止め、位置を先頭に戻して未再生(Unset)にします。セットされたファイルは再び再生できます。
        /// </summary>
        public void Reset()
        {
            bool wasPlaying = IsPlayingOrPaused;
            Hold();
            _position = 0;
            ChangeState(PlayState.Unset);
            if (wasPlaying) {
                RaiseStopMusicPlayback(PlaybackStopState.Stopped);
            }
        }

        /// <summary>
        /// ジャンプゾーン (開始秒・再生秒数) を変更します。
        /// </summary>
        public void ChangeZapTime(int zapTime, int zapPlayTime)
        {
            _zapTime = zapTime;
            _zapPlayTime = zapPlayTime;
        }

        /// <summary>
        /// 再生中・一時停止中の曲をジャンプゾーン再生に切り替えます。位置がゾーンの外ならゾーンの開始へ移ります。
        /// </summary>
        public void ChangeToZapPlay(int zapTime, int zapPlayTime)
        {
            ChangeZapTime(zapTime, zapPlayTime);
            if (!IsPlayingOrPaused) {
                return;
            }
            bool playing = _clock.IsRunning;
            Hold();
            if (_position < _zapTime || _position >= _zapTime + _zapPlayTime) {
                _position = Math.Min(_zapTime, _duration);
            }
            if (playing) {
                Start(PlayState.ZapPlayStarted);
            } else {
                ChangeState(PlayState.ZapPaused);
                RaiseCurrentPositionChanged();
            }
        }

        /// <summary>
        /// ジャンプゾーン再生を、現在位置からの通常再生に切り替えます。
        /// </summary>
        public void ChangeToNormalPlay()
        {
            if (_playState == PlayState.ZapPlayStarted) {
                ChangeState(PlayState.PlayStarted);
            } else if (_playState == PlayState.ZapPaused) {
                ChangeState(PlayState.Paused);
            }
        }

        /// <summary>
        /// ジャンプゾーンのフェードイン/アウト音量を戻します。音を出さないので、戻す音量はありません。
        /// </summary>
        public void ResetFadeInOutVolume()
        {
        }

        private bool IsPlayingOrPaused
        {
            get
            {
                return _playState == PlayState.PlayStarted || _playState == PlayState.ZapPlayStarted ||
                    _playState == PlayState.Paused || _playState == PlayState.ZapPaused;
            }
        }

        private bool IsZapMode
        {
            get { return _playState == PlayState.ZapPlayStarted || _playState == PlayState.ZapPaused; }
        }

        private double EndPosition
        {
            get { return IsZapMode ? Math.Min(_zapTime + _zapPlayTime, _duration) : _duration; }
        }

        private double CurrentPosition
        {
            get { return Math.Min(_position + _clock.Elapsed.TotalSeconds, EndPosition); }
        }

        /// <summary>
        /// 曲の長さ: 音楽ファイルから読めればその長さ、読めなければライブラリの長さ
        /// </summary>
        private static double ReadDuration(string filePath, int duration)
        {
            try {
                ISongFile songFile = SongFinder.GetSongFile(filePath);
                if (songFile != null && songFile.getFineDuration() > 0) {
                    return songFile.getFineDuration();
                }
            } catch (Exception) {
                // Nothing is decoded here, so a file the music-file classes can't read still plays
                // for the length the library holds.
            }
            return duration;
        }

        private void Start(PlayState state)
        {
            _clock.Restart();
            _positionTimer.Start();
            ChangeState(state);
            RaiseCurrentPositionChanged();
        }

        /// <summary>
        /// 時計を止め、その時点の位置を保持します。
        /// </summary>
        private void Hold()
        {
            _position = CurrentPosition;
            _clock.Reset();
            _positionTimer.Stop();
        }

        private void PositionTimer_Tick(object sender, EventArgs e)
        {
            if (!_clock.IsRunning) {
                return;
            }
            bool finished = CurrentPosition >= EndPosition;
            if (finished) {
                Hold();
            }
            RaiseCurrentPositionChanged();
            if (finished) {
                ChangeState(PlayState.Stopped);
                RaiseStopMusicPlayback(PlaybackStopState.Finished);
            }
        }

        private void ChangeState(PlayState state)
        {
            if (_playState == state) {
                return;
            }
            _playState = state;
            OnPlayStateChanged?.Invoke(this, new PlayStateChangedEventArgs(state));
        }

        private void RaiseCurrentPositionChanged()
        {
            OnCurrentPositionChanged?.Invoke(this, new CurrentPositionChangedEventArgs((int)CurrentPosition, (int)_duration));
        }

        private void RaiseStopMusicPlayback(PlaybackStopState state)
        {
            OnStopMusicPlayback?.Invoke(this, new StopMusicPlaybackEventArgs(state));
        }
    }
}
