/*
 * Lists the kinds of nodes in the library/target tree, with alias names that share the values of
 * the main members and a separate block that starts at 100.
 */
namespace Zalnodor.Controls
{
    /// <summary>
    /// ライブラリターゲットツリービューのノード種別
    /// </summary>
    public enum IxdavoLibraryTargetTreeViewNodeType
    {
        None,
        Library,
        LibraryAllSongs,
        MusicCategory,
        DetailMusicCategory,
        Target,
        TargetAllSongs,
        Playlist,
        UnresistTarget,
        FlashUpdateTarget,

        // 別バージョンの名称
        TopNode = Library,
        AllSongs = LibraryAllSongs,
        LocalAllSongs = LibraryAllSongs,
        AllSongsOfTarget = TargetAllSongs,
        TargetPlaylist = Playlist,

        // このツリーでは作成されないノード
        SharedPlaylist = 100,
        LiveUpdatePlaylist,
        Memo,
        PlaylistInPlaylistFolder,
        TargetLockStatus,
        User,
        Device,
        Complete
    }
}
