/*
 * Playlist icon values taken from IxdavoLibraryTargetTreeViewNodeIconIndex, so an int cast keeps
 * the two enums aligned.
 */
namespace Zalnodor.Controls
{
    /// <summary>
    /// ツリービューのプレイリストアイコン（値はIxdavoLibraryTargetTreeViewNodeIconIndexと同じ）
    /// </summary>
    public enum TreeViewPlaylistIcon
    {
        Playlist = (int)IxdavoLibraryTargetTreeViewNodeIconIndex.Playlist,
        SmartPlaylist = (int)IxdavoLibraryTargetTreeViewNodeIconIndex.SmartPlaylist,
        Crossfade = (int)IxdavoLibraryTargetTreeViewNodeIconIndex.CrossfadePlaylist,

        // 別バージョンの名称
        Static = Playlist,
        /// <summary>
        /// Static and Dynamic share values with Playlist and SmartPlaylist, so a shared value may
        /// convert to either name.
        /// </summary>
        Dynamic = SmartPlaylist
    }
}
