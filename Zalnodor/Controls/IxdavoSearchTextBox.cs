/*
 * A text box that switches input off by becoming read-only, while it keeps the normal window
 * background instead of the read-only look.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 検索文字列の入力テキストボックス
    /// </summary>
    public class IxdavoSearchTextBox : TextBox
    {
        /// <summary>
        /// 入力を受け付けるか（同期処理中は受け付けない）
        /// </summary>
        public bool ControlEnabled
        {
            get { return !ReadOnly; }
            set
            {
                ReadOnly = !value;
                // 読み取り専用でも背景を変えない
                BackColor = SystemColors.Window;
            }
        }
    }
}
