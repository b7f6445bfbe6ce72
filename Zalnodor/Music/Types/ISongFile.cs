using System.IO;

namespace Zalnodor.Music.Types
{
    /// <summary>
    /// 楽曲ファイル一つ分。SongFinder が拡張子に合わせて作る。
    /// </summary>
    public interface ISongFile
    {
        /// <summary>
        /// ファイルの実パス
        /// </summary>
        string filePath { get; }

        /// <summary>
        /// タグと音声情報を読む。音楽として読めないファイルは MusicFileException。
        /// </summary>
        ISongInfo readSongInfo();

        /// <summary>
        /// タグを書き込む。書けない形式は NotSupportedException。
        /// </summary>
        void writeSongInfo(ISongInfo info);

        /// <summary>
        /// 復号して測った演奏時間(秒)
        /// </summary>
        double getFineDuration();

        /// <summary>
        /// ファイル本来の形式の PCM (16bit LE, インターリーブ)。読めない形式は null。
        /// </summary>
        BinaryReader getPCMReader();

        /// <summary>
        /// 指定の形式の PCM。その形式で出せなければ null。
        /// </summary>
        BinaryReader getPCMReaderConvertedSampleRate(int sampleRate, int channels, int bits);
    }
}
