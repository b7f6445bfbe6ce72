/*
 * Event data for an item drag; it carries only the dragged item's text as Name, which is set once
 * and read-only.
 */
using System;

namespace Zalnodor.Controls
{
    /// <summary>
    /// リストボックスの項目ドラッグイベントの引数
    /// </summary>
    public class IxdavoListBoxDragEventArgs : EventArgs
    {
        private string _name;

        public IxdavoListBoxDragEventArgs(string name)
        {
            _name = name;
        }

        /// <summary>
        /// ドラッグされた項目の文字列
        /// </summary>
        public string Name
        {
            get { return _name; }
        }
    }
}
