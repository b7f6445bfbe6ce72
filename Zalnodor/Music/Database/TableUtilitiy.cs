/*
 * Static helpers shared by the table code. They produce fixed-width UTC timestamp text, join
 * filter conditions, save and restore a DataView's RowFilter and Sort, escape text for filter
 * literals, map sound navigator values to _SOM_X conditions, and copy matching columns between
 * rows. None of them keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// テーブル操作の共通処理
    /// </summary>
    public static class TableUtilitiy
    {
        /// <summary>
        /// Quoted separators keep '-', ' ' and ':' literal in any culture, so the stamps have a
        /// fixed width and sort as text in time order.
        /// </summary>
        private const string _dateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss";

        /// <summary>
        /// CREATED/MODIFIED/SYNCHRONIZEDに書く現在時刻(UTC)
        /// </summary>
        public static string CurrentDateTimeStr()
        {
            return DateTimeStr(DateTime.UtcNow);
        }

        /// <summary>
        /// Property form of CurrentDateTimeStr; each read takes a fresh time.
        /// </summary>
        public static string CurrentTimestampStr
        {
            get { return CurrentDateTimeStr(); }
        }

        public static string DateTimeStr(DateTime utc)
        {
            // No conversion is done: the value is formatted exactly as given, whatever its Kind,
            // so the caller must pass UTC.
            return utc.ToString(_dateTimeFormat, DateTimeFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// 空でない条件をopでつなぎます。条件がなければ""を返します。
        /// </summary>
        public static string JoinConditions(string op, string[] conditions)
        {
            List<string> parts = new List<string>();
            foreach (string cond in conditions)
            {
                if (!string.IsNullOrEmpty(cond))
                {
                    parts.Add(cond);
                }
            }
            // One condition is returned without parentheses. With "and", the conditions A, "" and
            // B give (A) and (B). When there are no conditions, or all are empty, the result is ""
            // because the loop appends nothing.
            if (parts.Count == 1)
            {
                return parts[0];
            }
            StringBuilder sb = new StringBuilder();
            foreach (string part in parts)
            {
                if (sb.Length > 0)
                {
                    sb.AppendFormat(" {0} ", op);
                }
                sb.AppendFormat("({0})", part);
            }
            return sb.ToString();
        }

        /// <summary>
        /// ビューのRowFilterとSortを保存し、Disposeで戻します。
        /// </summary>
        public static IDisposable SaveViewParam(DataView view)
        {
            return new ViewParamSaver(view);
        }

        private class ViewParamSaver : IDisposable
        {
            private DataView _view;
            private string _rowFilter;
            private string _sort;

            public ViewParamSaver(DataView view)
            {
                _view = view;
                _rowFilter = view.RowFilter;
                _sort = view.Sort;
            }

            public void Dispose()
            {
                if (_view != null)
                {
                    _view.RowFilter = _rowFilter;
                    _view.Sort = _sort;
                    // Clearing the view reference makes later Dispose calls do nothing, so the
                    // saved values are restored only once.
                    _view = null;
                }
            }
        }

        /// <summary>
        /// フィルタ式の文字列リテラル用に'を重ねます。forLikeのときはLIKEのワイルドカードも括弧で囲みます。
        /// </summary>
        public static string dbEsc(string s, bool forLike)
        {
            if (s == null)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                // Quotes are doubled in both modes. With forLike, a*b becomes a[*]b, so the filter
                // matches the asterisk itself rather than any text.
                if (c == '\'')
                {
                    sb.Append("''");
                }
                else if (forLike && (c == '*' || c == '%' || c == '[' || c == ']'))
                {
                    sb.Append('[').Append(c).Append(']');
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// サウンドナビゲータの分類(_SOM_X)で絞り込むフィルタ式を返します。
        /// 分類1～13はSilentからCrazyの順で、KME_*はそれを4つにまとめたものです。
        /// </summary>
        public static string GenerateSoundNavigator(SmartPlaylistSelectableValue value)
        {
            switch (value)
            {
                case SmartPlaylistSelectableValue.KME_Soft:
                    return "_SOM_X >= 1 and _SOM_X <= 3";
                case SmartPlaylistSelectableValue.KME_Standard:
                    return "_SOM_X >= 4 and _SOM_X <= 6";
                case SmartPlaylistSelectableValue.KME_Urban:
                    return "_SOM_X >= 7 and _SOM_X <= 9";
                case SmartPlaylistSelectableValue.KME_Powerful:
                    return "_SOM_X >= 10 and _SOM_X <= 13";
            }
            // Position relative to Silent gives the category, so Silent yields 1, Velvety 3 and
            // Crazy 13. Soft, Standard, Enabled and the format values fall outside 1 to 13 and
            // give "".
            int category = (int)value - (int)SmartPlaylistSelectableValue.Silent + 1;
            if (category < 1 || 13 < category)
            {
                return string.Empty;
            }
            return string.Format("_SOM_X = {0}", category);
        }

        /// <summary>
        /// 同名の、式でも読み取り専用でもない列の値をコピーします。
        /// </summary>
        public static void StandardRowCopy(DataRow dst, DataRow src)
        {
            DataColumnCollection srcCols = src.Table.Columns;
            foreach (DataColumn col in dst.Table.Columns)
            {
                // The destination decides what is copied. Its read-only and expression columns are
                // left alone, and source columns it lacks are never read.
                if (col.ReadOnly || col.Expression != string.Empty)
                {
                    continue;
                }
                // The name indexer returns null for a missing column, so that column is skipped
                // instead of throwing.
                DataColumn srcCol = srcCols[col.ColumnName];
                if (srcCol == null)
                {
                    continue;
                }
                object value = src[srcCol];
                // Assigning only when values differ leaves a row that already matches untouched,
                // so no change events fire and its RowState stays as it was.
                if (!object.Equals(dst[col], value))
                {
                    dst[col] = value;
                }
            }
        }

        /// <summary>
        /// 同期の書き戻し用のコピー(StandardRowCopyと同じ)
        /// </summary>
        public static void StandardSyncCopy(DataRow dst, DataRow src)
        {
            // Only forwards, so any change to StandardRowCopy also changes sync copying.
            StandardRowCopy(dst, src);
        }
    }
}
