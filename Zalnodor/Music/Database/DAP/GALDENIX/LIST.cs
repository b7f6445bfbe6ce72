using System.Runtime.InteropServices;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    /// <summary>
    /// 一覧の表(StringList, AlbumTracks, Credits, TrackIndices, KmePlaylistTrack)の中の位置と要素数
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LIST
    {
        public uint Offset;
        public uint Count;
    }
}
