using System;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 選択された星の数が変わった
    /// </summary>
    public delegate void SelectedStarChangedEventHandler(object sender, EventArgs e);
}
