/*
 * Format names used as keys for drag-and-drop and clipboard data. Initialize(true) looks up each
 * name through DataFormats.GetFormat. That registers the name as a clipboard format and caches it.
 */
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ドラッグ＆ドロップ・クリップボードのデータ形式名
    /// </summary>
    public static class DragDropDataFormats
    {
        /// <summary>曲ID（string[]）</summary>
        public static readonly string SongID = "Zalnodor.SongID";
        /// <summary>ターゲットID（uint）</summary>
        public static readonly string TargetId = "Zalnodor.TargetId";
        /// <summary>プレイリストID（string）</summary>
        public static readonly string TargetPlaylist = "Zalnodor.TargetPlaylist";
        /// <summary>ツリービューのドラッグノード（IxdavoLibraryTargetTreeNode）</summary>
        public static readonly string LibraryTargetDragNode = "Zalnodor.LibraryTargetDragNode";
        /// <summary>アーティスト名</summary>
        public static readonly string ArtistName = "Zalnodor.ArtistName";
        /// <summary>アルバム名</summary>
        public static readonly string AlbumName = "Zalnodor.AlbumName";
        /// <summary>プレイリスト情報</summary>
        public static readonly string PaylistInfo = "Zalnodor.PaylistInfo";
        /// <summary>プレイリストID</summary>
        public static readonly string PlaylistID = "Zalnodor.PlaylistID";
        /// <summary>ライブラリのキーワード</summary>
        public static readonly string LibraryKeyword = "Zalnodor.LibraryKeyword";

        /// <summary>
        /// データ形式をクリップボード形式として登録する
        /// </summary>
        /// <param name="registerClipboardFormat">登録するか</param>
        public static void Initialize(bool registerClipboardFormat)
        {
            // Passing false skips the whole loop, and nothing is registered here.
            if (registerClipboardFormat)
            {
                // The array lists all nine format fields declared above. A newly added field must
                // be added here too, or it will not be registered.
                foreach (string name in new string[] { SongID, TargetId, TargetPlaylist, LibraryTargetDragNode, ArtistName, AlbumName, PaylistInfo, PlaylistID, LibraryKeyword })
                {
                    // Only the registration matters, so the returned Format object is thrown away.
                    DataFormats.GetFormat(name);
                }
            }
        }
    }
}
