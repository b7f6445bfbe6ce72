// Stand-in for the player of the QuickTime-driven Zalnodor.Music.Player, which this machine
// doesn't have: see MusicPlayer.cs.
using System;

namespace Zalnodor.Music.Player
{
    /// <summary>
    /// 再生位置の通知 (秒)
    /// </summary>
    public class CurrentPositionChangedEventArgs : EventArgs
    {
        private readonly int _currentPosition;
        private readonly int _duration;

        public CurrentPositionChangedEventArgs(int currentPosition, int duration)
        {
            _currentPosition = currentPosition;
            _duration = duration;
        }

        public int CurrentPosition
        {
            get { return _currentPosition; }
        }

        public int Duration
        {
            get { return _duration; }
        }
    }
}
