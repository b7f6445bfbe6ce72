// Stand-in for the player of the QuickTime-driven Zalnodor.Music.Player, which this machine
// doesn't have: see MusicPlayer.cs.
namespace Zalnodor.Music.Player
{
    /// <summary>
    /// プレイヤーの再生状態。
    /// The files read the state under several names; names of the same state share one value.
    /// </summary>
    public enum PlayState
    {
        Unset,
        None = Unset,
        // 停止中: nothing playing or paused (the Play menu and the crossfade preview start playback from it)
        停止中 = Unset,
        SetOk,
        Stopped,
        PlayStarted,
        Playing = PlayStarted,
        ZapPlayStarted,
        Paused,
        Pause = Paused,
        PAUSE = Paused,
        ZapPaused,
        FReverse,
        FForward,
    }
}
