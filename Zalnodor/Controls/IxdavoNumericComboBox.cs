/*
 * Restricts a combo box to digit input and turns its text into a bounded integer. OnKeyPress drops
 * every non-control, non-digit character. Char.IsDigit also accepts full-width digits, so
 * ToInteger first maps '０'–'９' to ASCII and rejects anything else outside '0'–'9'. It then parses
 * and checks MinValue and MaxValue, and on success rewrites Text in ASCII digits. -1 signals
 * failure.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 数値入力専用コンボボックスコントロール
    /// </summary>
    public class IxdavoNumericComboBox : ComboBox
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The defaults accept 0 through Int32.MaxValue. ToInteger accepts only digit strings, so
        /// no negative value is ever returned whatever MinValue holds.
        /// </summary>
        private int _maxValue = Int32.MaxValue;
        private int _minValue = 0;

        public IxdavoNumericComboBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #region イベント定義

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // The base handler runs first so KeyPress subscribers see every character. Control
            // characters such as Backspace still pass. KeyPress does not see pasted text, so Text
            // can still hold other characters, which ToInteger rejects.
            base.OnKeyPress(e);
            if (Char.IsControl(e.KeyChar) == false && Char.IsDigit(e.KeyChar) == false)
            {
                e.Handled = true;
            }
        }
        #endregion

        #region メソッドの定義

        /// <summary>
        /// Position j in the table equals the digit's value, so a match becomes 0x30 + j: '７' at j
        /// = 7 becomes 0x37, '7'. Other characters are copied unchanged and the length is
        /// preserved.
        /// </summary>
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
                        transCharArray[i] = (char)(0x30 + j);
                        break;
                    }
                }
            }

            return transCharArray;
        }

        /// <summary>
        /// For an empty array the result stays null, but ToInteger calls this only for non-empty
        /// text.
        /// </summary>
        private string TransToString(char[] transCharArray)
        {
            string transStr = null;
            for (int i = 0; i < transCharArray.Length; i++)
            {
                transStr += transCharArray[i];
            }
            return transStr;
        }
        #endregion

        #region パブリックメソッド

        public int ToInteger()
        {
            // i serves both as the result and as the -1 failure flag checked below.
            int i = 0;
            string transStr = null;

            if (this.Text.Length > 0)
            {
                char[] transCharArray = TransZenkakuToHankaku(this.Text);

                transStr = TransToString(transCharArray);

                foreach (char ch in transCharArray)
                {
                    // Letters from pasted text, or digits of other scripts that Char.IsDigit
                    // accepts but the table does not convert, make the result -1.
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
                // TryParse also fails on values beyond the Int32 range, so "99999999999" gives -1.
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
                    // Text is rewritten only on success. "０４２" returns 42 and leaves Text as
                    // "042"; with MaxValue 100, "１５０" returns -1 and Text stays full-width.
                    this.Text = transStr;
                }
            }

            return i;
        }

        #endregion

        #region プロパティの定義
        /// <summary>
        /// 入力可能な最大値を取得又は設定しま
        /// す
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
        [Category("動作")]
        [Description("設定可能な最小を設定します。")]
        public int MinValue
        {
            get
            {
                return _minValue;
            }
            set
            {
                // The clamp uses the current _maxValue, so MaxValue should be set first. Example:
                // with MaxValue 50, setting MinValue to 80 stores 50.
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

    }
}
