/*
 * Holds the data for an event raised when a group is collapsed or expanded: whether it is now
 * collapsed, its height afterward, and how much the height changed. The constructor sets all three
 * values, and read-only getters expose them, so handlers cannot change what other handlers see.
 */
using System;

namespace Zalnodor.Controls
{
    /// <summary>
    /// GroupBoxCollapsedEventArgsクラスは、<see cref="IxdavoAlbumListView.GroupCollapsed" />
    /// イベントに使われるデータを含みます。
    /// </summary>
    public class GroupBoxCollapsedEventArgs : EventArgs
    {
        private bool _collapsed;
        private int _height;
        private int _diffHeight;

        /// <summary>
        /// 新しいGroupBoxCollapsedEventArgsクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="collapsed">グループが折りたたまれていればTrue。展開されていればFalse。</param>
        /// <param name="height">変更後のグループの高さを一時。折りたたまれたら折りたたまれた時点の高さ。</param>
        /// <param name="diffHeight">折りたたみ/展開で高さが変更された高さ。</param>
        public GroupBoxCollapsedEventArgs(bool collapsed, int height, int diffHeight)
        {
            // Nothing is checked here, so a zero height or a negative difference reaches handlers
            // exactly as the raiser computed it.
            _collapsed = collapsed;
            _height = height;
            _diffHeight = diffHeight;
        }

        /// <summary>
        /// グループが折りたたまれていればTrueを取得します。
        /// </summary>
        public bool Collapsed
        {
            get
            {
                return _collapsed;
            }
        }

        /// <summary>
        /// 変更後のグループの高さを一時取得します。
        /// 折りたたまれたら折りたたまれた時点の高さ。
        /// </summary>
        public int Height
        {
            get
            {
                return _height;
            }
        }

        /// <summary>
        /// 折りたたみ/展開で高さが変更された高さを取得します。
        /// </summary>
        public int DiffHeight
        {
            // The sign of this value is whatever the raiser passed; this class does not tie it to
            // Collapsed.
            get
            {
                return _diffHeight;
            }
        }
    }

}
