// Stand-in for the player of the QuickTime-driven Zalnodor.Music.Player, which this machine
// doesn't have: see MusicPlayer.cs.
using System;

namespace Zalnodor.Music.Player
{
    public class StopMusicPlaybackEventArgs : EventArgs
    {
        private readonly PlaybackStopState _state;

        public StopMusicPlaybackEventArgs(PlaybackStopState state)
        {
            _state = state;
        }

        public PlaybackStopState State
        {
            get { return _state; }
        }
    }
}
