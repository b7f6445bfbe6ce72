namespace Zalnodor.Controls
{
    /// <summary>
    /// メイン画面の分割コンテナの制御
    /// </summary>
    public class SplitContainerMainController
    {
    }
}
