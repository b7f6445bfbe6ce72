/*
 * Looks up a meta genre or meta tone by ID; as the code stands, both lookups return the shared
 * NotFound instance for every ID, null included.
 */
namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    /// <summary>
    /// スタイル、トーンのIDに対応する、プレーヤーのメタジャンル、メタトーン。
    /// 対応表はまだ無いので、どのIDにも NotFound を返します(呼出し側はメタ情報なしで書き出します)。
    /// </summary>
    public class GALDENIXMetaDesc
    {
        public class Info
        {
            public string ID = string.Empty;
            public string Name = string.Empty;
        }

        /// <summary>
        /// One instance shared by every caller; its fields are public, so changing them changes
        /// what every lookup returns.
        /// </summary>
        public static readonly Info NotFound = new Info();

        public Info FindMetaGenre(string styleID)
        {
            return NotFound;
        }

        public Info FindMetaTone(string toneID)
        {
            return NotFound;
        }
    }
}
