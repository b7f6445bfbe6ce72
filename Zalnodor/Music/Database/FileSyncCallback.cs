namespace Zalnodor.Music.Database
{
    /// <summary>
    /// 同期中のファイル操作の問題を呼び出し側に問い合わせます。
    /// </summary>
    public delegate FileSyncAnswer FileSyncCallback(FileSyncProblem problem, string readFile, string writeFile, System.Exception ex);
}
