namespace Zalnodor.Controls
{
    /// <summary>
    /// 置き換えリストの項目の状態アイコン
    /// </summary>
    public enum AmgReplaceIconImageType
    {
        /// <summary>新しい値なし</summary>
        None,
        /// <summary>新しい値で置き換える</summary>
        IconEqual,
        /// <summary>新しい値があるが置き換えない設定</summary>
        IconCanChange,
        /// <summary>新しい値が空で置き換えられない</summary>
        IconCannotChange
    }
}
