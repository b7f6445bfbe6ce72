using System;

namespace Zalnodor.Music.File
{
    /// <summary>
    /// 楽曲ファイルとして読めないときの例外
    /// </summary>
    public class MusicFileException : Exception
    {
        public MusicFileException(string filePath, string message, Exception innerException)
            : base(string.Format("{0}: {1}", filePath, message), innerException)
        {
            this.FilePath = filePath;
        }

        public string FilePath { get; private set; }
    }
}
