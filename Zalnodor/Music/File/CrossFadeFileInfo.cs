using System;

namespace Zalnodor.Music.File
{
    /// <summary>
    /// 作成したクロスフェードファイルの情報
    /// </summary>
    public class CrossFadeFileInfo
    {
        public string FileName;
        public string LastUpdate;
        public long FileSize;
        public int OverlapTime;
        public Guid ProfileID;
    }
}
