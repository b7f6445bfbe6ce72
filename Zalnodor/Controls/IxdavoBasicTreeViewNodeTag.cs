namespace Zalnodor.Controls
{
    /// <summary>
    /// ツリービューノードのタグ基本クラス
    /// </summary>
    public class IxdavoBasicTreeViewNodeTag
    {
    }
}
