/*
 * PropertyInfo holds one song's tag values, album art and grid row, and sorts by index so a list
 * of them can be put back in row order. PropertyAutoCompleteDataRequestArgs carries the kind of
 * autocomplete data wanted and a settable list for the answer.
 */
using System.Collections.Generic;

using Zalnodor.Common;

namespace Zalnodor
{
    /// <summary>
    /// ソート可能なデータ情報クラスです。
    /// </summary>
    public class PropertyInfo : System.IComparable<PropertyInfo>
    {
        internal string songId;
        internal bool modified;
        internal int index;
        internal string songName;
        internal string artsitName;
        internal string albumName;
        internal int albumTrack;
        internal string genreName;
        internal string year;
        internal int userRating;
        internal string composer;
        internal AlbumArt albumArtInfo;
        internal System.Windows.Forms.DataGridViewRow row;
        /// <summary>
        /// Orders by index alone, so entries with equal index compare as equal whatever their other
        /// fields hold; a null argument throws when mi.index is read.
        /// </summary>
        public int CompareTo(PropertyInfo mi)
        {
            return this.index.CompareTo(mi.index);
        }
        internal struct AlbumArt
        {
            internal System.Drawing.Image image;
            internal bool IsChange;
        }
    }

    public delegate void PropertyAutoCompleteDataRequestEventHandler(object sender, PropertyAutoCompleteDataRequestArgs e);

    public class PropertyAutoCompleteDataRequestArgs : System.EventArgs
    {
        private AutoCompleteDataType _type;
        private List<string> _nameList;

        public PropertyAutoCompleteDataRequestArgs(AutoCompleteDataType type)
        {
            _type = type;
        }

        public AutoCompleteDataType AutoCompleteDataType
        {
            get { return _type; }
        }

        /// <summary>
        /// Null until set; the constructor fills only the type.
        /// </summary>
        public List<string> AutoCompleteDataList
        {
            get { return _nameList; }
            set { _nameList = value; }
        }
    }

}
