using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 条件パネルのチェックボックス
    /// </summary>
    public class IxdavoFocusCheckBox : CheckBox
    {
    }
}
