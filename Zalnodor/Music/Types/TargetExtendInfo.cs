/*
 * Serializable set of public fields for a target's model, sync options, free space and sync state;
 * the string fields start empty.
 */
using System;

namespace Zalnodor.Music.Types
{
    /// <summary>
    /// ターゲットの拡張情報(機種、同期の設定と状態)
    /// </summary>
    [Serializable]
    public class TargetExtendInfo
    {
        public string ModelType = "";
        public string ModelName = "";
        public string RegisterdProduct = "";
        public bool EnableAlbumArt;
        public bool EnableNormalize;
        public bool EnableSabiIntroScan;
        public bool EnableUpdateTag;
        public bool EnableM3UPlaylist;
        public UInt64 AvailableAreaSize;
        /// <summary>同期の状態(0:未同期)</summary>
        public int Sync_Stat;
        /// <summary>最後に同期状態を記録したプログラムのバージョン</summary>
        public string Sync_Version = "";
        public int TotalSongCount;
        public long TotalSongFileSize;

        /// <summary>
        /// 同期状態と、それを記録したプログラムのバージョンを保存します。
        /// </summary>
        public void Sync_Store(Version version, int stat)
        {
            Sync_Version = version.ToString();
            Sync_Stat = stat;
        }
    }
}
