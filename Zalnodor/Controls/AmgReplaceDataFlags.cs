/*
 * Bit flags, each a distinct power of two, so several fields can be combined with |. For example
 * Title|Year is 1+32=33.
 */
using System;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ルックアップ結果で置き換える項目
    /// </summary>
    [Flags]
    public enum AmgReplaceDataFlags
    {
        Title = 1,
        AlbumName = 2,
        ArtistName = 4,
        GenreName = 8,
        AlbumTrack = 16,
        Year = 32,
        Publisher = 64,
        Composer = 128
    }
}
