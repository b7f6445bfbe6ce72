/*
 * Six lookup states for artist and album list entries, from not yet requested through finished.
 */
namespace Zalnodor.Controls
{
    /// <summary>
    /// アーティスト・アルバムリストのAMG問い合わせ状態
    /// </summary>
    public enum ListBoxAMGRequestState
    {
        None,
        NotYet,
        LookingUp,
        Finished,
        NoData,
        NoFinished
    }
}
