/*
 * Keeps an ordered list of computed-column definitions for the accessor's DataTable and adds or
 * removes them as a set. Define only records a definition. SetAllExpression adds each enabled
 * definition not already present, and ClearAllExpression removes them in reverse order.
 * _bSetExpression records which of the two ran last.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// テーブルの計算列(式の列)。大量に行を書き換える間は外しておき、後で付け直します。
    /// </summary>
    public class TableExpression
    {
        private class Definition
        {
            public string Name;
            public Type DataType;
            public string Expression;
            public Predicate<DBEnableFunction> Enabled;
        }

        private TableAccessor _accessor;
        private List<Definition> _definitions = new List<Definition>();

        /// <summary>
        /// 計算列が付いているかどうか
        /// </summary>
        public bool _bSetExpression;

        public TableExpression(TableAccessor accessor)
        {
            _accessor = accessor;
        }

        /// <summary>
        /// 計算列を登録します。enabledがnullなら常に付けます。
        /// </summary>
        public void Define(string name, Type dataType, string expression, Predicate<DBEnableFunction> enabled)
        {
            Definition def = new Definition();
            def.Name = name;
            def.DataType = dataType;
            def.Expression = expression;
            def.Enabled = enabled;
            _definitions.Add(def);
        }

        public void SetAllExpression(DBEnableFunction func)
        {
            DataTable table = _accessor.Table;
            foreach (Definition def in _definitions)
            {
                if (def.Enabled != null && !def.Enabled(func)) continue;
                // Names already in the table are skipped, so calling SetAllExpression twice does
                // not fail on a duplicate column.
                if (table.Columns.Contains(def.Name)) continue;
                table.Columns.Add(def.Name, def.DataType, def.Expression);
            }
            // Set even when no definition was enabled, so the flag reflects the call rather than
            // whether any column exists.
            _bSetExpression = true;
        }

        public void ClearAllExpression()
        {
            DataTable table = _accessor.Table;
            // later columns may refer to earlier ones, so they go first
            for (int i = _definitions.Count - 1; 0 <= i; i--)
            {
                Definition def = _definitions[i];
                // Only expression columns are removed; a plain column of the same name stays, and
                // names not in the table are ignored.
                if (table.Columns.Contains(def.Name) && table.Columns[def.Name].Expression != string.Empty)
                {
                    table.Columns.Remove(def.Name);
                }
            }
            _bSetExpression = false;
        }
    }
}
