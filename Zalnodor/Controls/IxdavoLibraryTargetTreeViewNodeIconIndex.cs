/*
 * The values are indices into the tree's icon image list, and None (-1) means no icon.
 */
namespace Zalnodor.Controls
{
    /// <summary>
    /// ライブラリターゲットツリービューのアイコン（ツリーのIconImageListのインデックス）
    /// </summary>
    public enum IxdavoLibraryTargetTreeViewNodeIconIndex
    {
        None = -1,
        Library = 0,
        LibraryAllSongs = 1,
        TargetAllSongs = 2,
        Playlist = 3,
        SmartPlaylist = 4,
        CrossfadePlaylist = 5
    }
}
