/*
 * File-list display modes numbered 0 to 4 in declaration order, plus alias names that reuse those
 * values. For example SONG, DatabaseView and PC_ALLSONG all equal MASTER (1), so any of them
 * selects the same mode.
 */
namespace Zalnodor.Controls
{
    /// <summary>
    /// ファイルリストの表示モード
    /// </summary>
    public enum DISPLAY_MODE
    {
        LIBRARY,
        /// <summary>ライブラリの全曲</summary>
        MASTER,
        /// <summary>ライブラリのプレイリスト</summary>
        MASTER_PLAYLIST,
        /// <summary>ターゲットの全曲</summary>
        TARGET,
        /// <summary>ターゲットのプレイリスト</summary>
        TARGET_PLAYLIST,

        // 別バージョンの名称
        PC_ALLSONG = MASTER,
        /// <summary>
        /// Because aliases share values, comparisons cannot tell them apart, and a switch cannot
        /// list both MASTER and one of its aliases as separate cases.
        /// </summary>
        DatabaseView = MASTER,
        SONG = MASTER,
        PC_PLAYLIST = MASTER_PLAYLIST,
        PlaylistView = MASTER_PLAYLIST,
        PLAYLIST = MASTER_PLAYLIST,
        VIEW_ON_TARGET = MASTER_PLAYLIST,
        TARGET_ALLSONG = TARGET,
        DeviceView = TARGET,
        VIEW_ON_TARGET_SAVEDPLAYLIST = TARGET,
        TargetPlaylistView = TARGET_PLAYLIST,
        VIEW_ON_TARGET_TARGETPLAYLIST = TARGET_PLAYLIST
    }
}
