using System;
using System.Collections;
using System.Collections.Generic;

namespace Zalnodor.Utility
{
    /// <summary>
    /// 繰り返しの回数を数えるクラス。Countは実行中の一番内側のCounterが返した要素の数です。
    /// </summary>
    public static class LoopContext
    {
        [ThreadStatic]
        private static List<int> _counts;

        public static int Count
        {
            get
            {
                if (_counts == null || _counts.Count == 0) return 0;
                return _counts[_counts.Count - 1];
            }
        }

        public static IEnumerable<int> Counter(int count)
        {
            return Counter<int>(range(count));
        }

        public static IEnumerable Counter(IEnumerable items)
        {
            foreach (object item in Counter<object>(objects(items)))
            {
                yield return item;
            }
        }

        public static IEnumerable<T> Counter<T>(this IEnumerable<T> items)
        {
            if (_counts == null) _counts = new List<int>();
            _counts.Add(0);
            int level = _counts.Count - 1;
            try
            {
                foreach (T item in items)
                {
                    _counts[level]++;
                    yield return item;
                }
            }
            finally
            {
                _counts.RemoveAt(level);
            }
        }

        private static IEnumerable<int> range(int count)
        {
            for (int i = 0; i < count; ++i) yield return i;
        }

        private static IEnumerable<object> objects(IEnumerable items)
        {
            foreach (object item in items) yield return item;
        }
    }
}
