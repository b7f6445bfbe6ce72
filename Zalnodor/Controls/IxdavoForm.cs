using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ダイアログの基本フォーム
    /// </summary>
    public class IxdavoForm : Form
    {
    }
}
