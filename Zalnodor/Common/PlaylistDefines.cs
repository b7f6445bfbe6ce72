namespace Zalnodor.Common
{
    /// <summary>
    /// 플레이리스트 생성 관련 상수 관리
    /// </summary>
    public static class PlaylistDefines
    {
        /// <summary>
        /// 플레이리스트 생성 가능한 최대 갯수
        /// </summary>
        public static int MaxPlaylistAllowLimit = 99;

        /// <summary>
        /// 플레이리스트 별로 추가 가능한 최대 곡 갯수
        /// </summary>
        public static int MaxPlaylistSongAllowLimit = 9999;
    }
}
