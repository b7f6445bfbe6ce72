/*
 * Values chosen in rules. Their order matters: GenerateSoundNavigator turns the positions from
 * Silent to Crazy into categories 1 to 13, while the KME_ members stand for ranges of those
 * categories.
 */
namespace Zalnodor.Music.Database
{
    /// <summary>
    /// スマートプレイリストの条件で選ぶ値(サウンドナビゲータの分類、エンコード形式など)
    /// </summary>
    public enum SmartPlaylistSelectableValue
    {
        KME_Soft,
        KME_Standard,
        KME_Urban,
        KME_Powerful,
        Silent,
        Simple,
        Velvety,
        Calm,
        Amber,
        Orthodox,
        Upbeat,
        Drift,
        Urban,
        Sync,
        Sledge,
        Powerful,
        Crazy,
        Soft,
        Standard,
        Enabled,
        AAC,
        MP3,
        WAV,
        WMA,
    }
}
