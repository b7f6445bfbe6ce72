namespace Zalnodor.Controls
{
    /// <summary>
    /// ジャンプゾーン操作の種類
    /// </summary>
    public enum ClimaxTimeChangedAction
    {
        /// <summary>ドラッグ開始</summary>
        ClimaxPositionChanged,
        /// <summary>ドラッグ終了（確定）</summary>
        ClimaxPositionHandDown,
        /// <summary>マーカー上にマウスがある</summary>
        ClimaxTimeMouseHovering,
        /// <summary>再生時間ゲージ上にマウスがある</summary>
        ClimaxPositionGaugeHovering
    }
}
