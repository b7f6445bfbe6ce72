/*
 * Builds a target's default container PLAYLIST_ID as its number in decimal text, so target 5 gives
 * "5".
 */
namespace Zalnodor.Music.Database
{
    public static class Const
    {
        /// <summary>
        /// ターゲットの既定のコンテナ(すべての曲)のPLAYLIST_ID
        /// </summary>
        public static string GetDefaultContainerID(uint targetID)
        {
            return targetID.ToString();
        }
    }
}
