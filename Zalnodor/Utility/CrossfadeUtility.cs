/*
 * Decides from the model type alone whether a model can use crossfade playlists.
 */
namespace Zalnodor.Utility
{
    /// <summary>
    /// クロスフェードの機種判定
    /// </summary>
    public static class CrossfadeUtility
    {
        /// <summary>
        /// クロスフェードプレイリストを扱える機種か(機種タイプ "08" / "09")
        /// </summary>
        public static bool IsAvailableModel(string modelName, string modelType)
        {
            // The match is exact and case-sensitive, so an empty or null type gives false.
            return modelType == "08" || modelType == "09";
        }
    }
}
