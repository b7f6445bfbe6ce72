namespace Zalnodor.Lasso
{
    /// <summary>
    /// 拡張情報の値の状態(INT_VALUE1-3)
    /// </summary>
    public enum KeyValuteStatus
    {
        HasValue = 2,
    }
}
