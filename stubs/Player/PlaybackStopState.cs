// Stand-in for the player of the QuickTime-driven Zalnodor.Music.Player, which this machine
// doesn't have: see MusicPlayer.cs.
namespace Zalnodor.Music.Player
{
    /// <summary>
    /// 再生が止まった理由
    /// </summary>
    public enum PlaybackStopState
    {
        /// <summary>曲(またはジャンプゾーン)の終わりまで再生した</summary>
        Finished,
        /// <summary>再生中・一時停止中に Reset された</summary>
        Stopped,
    }
}
