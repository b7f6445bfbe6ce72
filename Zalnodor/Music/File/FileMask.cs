using System;

namespace Zalnodor.Music.File
{
    /// <summary>
    /// SongFinder が探すファイルの種類。0 は何も探さない。
    /// </summary>
    [Flags]
    public enum FileMask
    {
        None = 0,
        MP3 = 0x01,
        WMA = 0x02,
        WAV = 0x04,
        M4A = 0x08,
        Any = MP3 | WMA | WAV | M4A
    }
}
