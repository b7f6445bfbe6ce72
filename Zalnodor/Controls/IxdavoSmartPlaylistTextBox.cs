/*
 * A text box that keeps its base class's key filtering, or undoes that filtering's decision on
 * each key when OnlyNumber is false. It can also return its text reformatted as a short date.
 */
using System;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// スマートプレイリストの条件入力テキストボックス（数値のみの入力に切り替えられる）
    /// </summary>
    public class IxdavoSmartPlaylistTextBox : IxdavoNumericTextBox
    {
        private bool _onlyNumber = true;

        /// <summary>
        /// 数字のみ入力できるか
        /// </summary>
        public bool OnlyNumber
        {
            get { return _onlyNumber; }
            set { _onlyNumber = value; }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Handled is saved before the base call so it can be put back when numeric-only input
            // is off, which discards any change the base made to it.
            bool handled = e.Handled;
            base.OnKeyPress(e);
            if (!_onlyNumber)
            {
                // 数字以外も受け付ける
                e.Handled = handled;
            }
        }

        /// <summary>
        /// 入力文字列を日付として解釈した文字列（日付でない場合はnull）
        /// </summary>
        public string ToDateTimeFormatString()
        {
            DateTime date;
            // Parsing and formatting both use the current culture. Text that is empty or not a
            // date gives null instead of throwing.
            if (DateTime.TryParse(Text, out date))
            {
                return date.ToShortDateString();
            }
            return null;
        }
    }
}
