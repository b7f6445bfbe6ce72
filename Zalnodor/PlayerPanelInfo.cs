/*
 * Holds the song the player panel currently targets in process-wide static fields that any code in
 * the assembly can read or overwrite, with no locking.
 */
namespace Zalnodor
{
    /// <summary>
    /// プレイヤーパネルで再生対象になっている曲の情報
    /// </summary>
    internal static class PlayerPanelInfo
    {
        public static uint TargetID;
        public static string SongID;
        public static string MasterSongID;
        public static string PlaylistName;
        public static int ListSongId;
        public static int RowIndex;
        public static string FilePath;
        public static int Duration;
        public static int ZapTime;
        public static int ZapPlayTime;
        public static int OriginalZapTime;
        public static bool IsZapReady;
        public static bool IsUserZapSetting;
        public static int ValueX;
        public static int ValueY;

        /// <summary>
        /// 曲がセットされているか
        /// </summary>
        public static bool IsReady
        {
            // A null SongID means no song is set; the other fields are not cleared or checked
            // here.
            get { return SongID != null; }
        }
    }
}
