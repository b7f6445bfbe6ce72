namespace Zalnodor.Music.Database
{
    /// <summary>
    /// ATT_IDの値
    /// </summary>
    public enum AttIDType
    {
        /// <summary>AMG LASSOの情報</summary>
        ID_1004 = 1004,
    }
}
