/*
 * One attribute row: a settable ID pair and value lists created together with the object.
 */
using System;
using System.Collections.Generic;

namespace Zalnodor.Music.Types
{
    [Serializable]
    public class SongAttribute : ISongAttribute
    {
        private List<int> _intValue = new List<int>();
        private List<string> _strValue = new List<string>();

        public int ATT_ID { get; set; }

        public int ATT_SUB_ID { get; set; }

        /// <summary>
        /// The list is never replaced; callers fill it through this property.
        /// </summary>
        public IList<int> INT_VALUE
        {
            get { return _intValue; }
        }

        public IList<string> STR_VALUE
        {
            get { return _strValue; }
        }
    }
}
