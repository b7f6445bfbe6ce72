using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ボタンとして使うイメージセル
    /// </summary>
    public class IxdavoBasicImageButtonCell : DataGridViewImageCell
    {
        /// <summary>
        /// 画像の無い行(DBNull)は画像なしで描く(Mono の DataGridViewImageCell は DBNull を画像に変換しようとして例外になる)
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            return base.GetFormattedValue(value == DBNull.Value ? null : value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }
    }
}
