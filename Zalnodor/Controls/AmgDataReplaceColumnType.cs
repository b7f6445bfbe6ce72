namespace Zalnodor.Controls
{
    /// <summary>
    /// 置き換えリストの列の種類
    /// </summary>
    public enum AmgDataReplaceColumnType
    {
        /// <summary>非表示のデータ列</summary>
        None,
        /// <summary>文字列</summary>
        Normal,
        /// <summary>チェックボックス</summary>
        CheckBox,
        /// <summary>現在の値と新しい値を並べて表示</summary>
        TextCell
    }
}
