/*
 * An immutable list item that pairs display text with an integer state, which the list box passes
 * to its icon callback; ToString returns the text, so plain list display uses it.
 */
namespace Zalnodor.Controls
{
    /// <summary>
    /// IxdavoMultiSelectableListBoxの項目
    /// </summary>
    public class IxdavoMultiSelectableListBoxItemData
    {
        private string _text;
        private int _state;

        /// <param name="text">表示文字列</param>
        /// <param name="state">状態（アイコンの選択に使う）</param>
        public IxdavoMultiSelectableListBoxItemData(string text, int state)
        {
            _text = text;
            _state = state;
        }

        public string Text
        {
            get { return _text; }
        }

        public int State
        {
            get { return _state; }
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
