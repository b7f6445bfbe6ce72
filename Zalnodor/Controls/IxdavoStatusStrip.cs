using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ステータスバー
    /// </summary>
    public class IxdavoStatusStrip : StatusStrip
    {
    }
}
