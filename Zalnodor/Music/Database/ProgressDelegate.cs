namespace Zalnodor.Music.Database
{
    /// <summary>
    /// 進捗を知らせます。falseを返すと中止します。
    /// </summary>
    public delegate bool ProgressDelegate(int now, int max);
}
