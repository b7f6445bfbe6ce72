using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ボタンとして使うイメージセル
    /// </summary>
    public class IxdavoBasicImageButtonCell : DataGridViewImageCell
    {
    }
}
