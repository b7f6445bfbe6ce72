// Stand-in for the player of the QuickTime-driven Zalnodor.Music.Player, which this machine
// doesn't have: see MusicPlayer.cs.
using System;

namespace Zalnodor.Music.Player
{
    public class PlayStateChangedEventArgs : EventArgs
    {
        private readonly PlayState _state;

        public PlayStateChangedEventArgs(PlayState state)
        {
            _state = state;
        }

        public PlayState State
        {
            get { return _state; }
        }
    }
}
