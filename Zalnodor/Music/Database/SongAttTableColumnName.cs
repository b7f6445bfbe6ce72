/*
 * Packs four integers into a new four-element array in argument order, for INT_VALUE1 to
 * INT_VALUE4, without checking or storing them.
 */
namespace Zalnodor.Music.Database
{
    /// <summary>
    /// T_SONGATTの値の並び
    /// </summary>
    public static class SongAttTableColumnName
    {
        /// <summary>
        /// INT_VALUE1～4に入れる値の並びを作ります。
        /// </summary>
        public static int[] MakeSongAttIntValue(int intValue1, int intValue2, int intValue3, int intValue4)
        {
            return new int[] { intValue1, intValue2, intValue3, intValue4 };
        }
    }
}
