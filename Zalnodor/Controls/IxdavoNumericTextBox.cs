/*
 * Restricts a text box to digit characters and converts its contents to an integer between
 * MinValue and MaxValue. Key presses that are neither control characters nor digits are dropped.
 * ToInteger maps full-width digits to ASCII, rejects any other non-ASCII-digit text, parses,
 * range-checks, and returns -1 on any failure. On success it writes the ASCII form back to Text.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 数値入力専用テキストボックスコントロール
    /// </summary>
    public class IxdavoNumericTextBox : TextBox
    {
        #region Win32のAPI定数

        private const int WM_CHAR = 0x102;

        #endregion

        #region メンバ変数定義

        /// <summary>
        /// With these defaults any non-negative Int32 is accepted. ToInteger never returns a
        /// negative value, since '-' fails its digit check.
        /// </summary>
        private int _maxValue = Int32.MaxValue;
        private int _minValue = 0;
        #endregion

        #region プロパティの定義
        /// <summary>
        /// 入力可能な最大値を取得又は設定し
        /// ます
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("設定可能な最大値を設定します。")]
        [Category("動作")]

        public int MaxValue
        {
            get
            {
                return _maxValue;
            }
            set
            {
                if (value > Int32.MaxValue)
                {
                    _maxValue = Int32.MaxValue;
                }
                else
                {
                    _maxValue = value;
                }
            }
        }

        /// <summary>
        /// 入力可能な最小値を取得又は設定しま
        /// す
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("設定可能な最小を設定します。")]
        [Category("動作")]
        public int MinValue
        {
            get
            {
                return _minValue;
            }
            set
            {
                // Clamping against the current _maxValue means the order matters: with MaxValue
                // 10, setting MinValue to 20 stores 10.
                if (value > _maxValue)
                {
                    _minValue = _maxValue;
                }
                else
                {
                    _minValue = value;
                }
            }
        }
        #endregion

        #region イベント定義

        protected override void OnKeyPress(KeyPressEventArgs e)
        {

            base.OnKeyPress(e);
            // Full-width digits pass because Char.IsDigit accepts them, which is why ToInteger
            // converts them later. Pasted text bypasses this filter.
            if (Char.IsControl(e.KeyChar) == false && Char.IsDigit(e.KeyChar) == false)
            {
                e.Handled = true;
            }
        }
        #endregion

        #region メソッドの定義

        private char[] TransZenkakuToHankaku(string inputString)
        {

            char[] zenkaku = new char[] { '０', '１', '２', '３', '４', '５', '６', '７',
                                              '８', '９' };
            char[] charArray;
            char[] transCharArray;
            charArray = inputString.ToCharArray();
            transCharArray = new char[inputString.Length];

            for (int i = 0; i < charArray.Length; i++)
            {
                transCharArray[i] = charArray[i];

                for (int j = 0; j < zenkaku.Length; j++)
                {
                    if (zenkaku[j].Equals(charArray[i]))
                    {
                        // The table index is the digit value, so '３' found at j = 3 becomes
                        // (char)0x33, '3'.
                        transCharArray[i] = (char)(0x30 + j);
                        break;
                    }
                }
            }

            return transCharArray;
        }

        private string TransToString(char[] transCharArray)
        {
            string transStr = null;
            for (int i = 0; i < transCharArray.Length; i++)
            {
                transStr += transCharArray[i];
            }
            // Concatenation starts from null, so an empty array would return null. ToInteger calls
            // this only when Text is non-empty.
            return transStr;
        }
        #endregion

        #region パブリックメソッド

        public int ToInteger()
        {
            int i = 0;
            string transStr = null;

            if (Text.Length > 0)
            {
                char[] transCharArray = TransZenkakuToHankaku(Text);

                transStr = TransToString(transCharArray);

                foreach (char ch in transCharArray)
                {
                    if ((ch < '0') || (ch > '9'))
                    {
                        i = -1;
                        break;
                    }
                }
            }
            else
            {
                i = -1;
            }

            if (!i.Equals(-1))
            {
                // Digit strings too long for Int32 fail here and give -1, as do values outside
                // MinValue..MaxValue.
                if (!int.TryParse(transStr, out i))
                {
                    i = -1;
                }
                else if (i > _maxValue)
                {
                    i = -1;
                }
                else if (i < _minValue)
                {
                    i = -1;
                }
                else
                {
                    // Only a successful parse rewrites Text, turning "１２" into "12" and returning
                    // 12. Failures leave the text as typed.
                    Text = transStr;
                }
            }

            return i;
        }

        #endregion
    }
}
