/*
 * Data attached to a tree node. Its one public flag is set by the constructor and can be changed
 * later.
 */
namespace Zalnodor.Controls
{
    /// <summary>
    /// データ更新ターゲットノードのユーザーデータ
    /// </summary>
    public class FlashUpdateTargetUserData
    {
        /// <summary>
        /// メディアのデータ更新を行うか
        /// </summary>
        public bool bUpdateMedia;

        public FlashUpdateTargetUserData(bool updateMedia)
        {
            bUpdateMedia = updateMedia;
        }
    }
}
