/*
 * Base class for every table: data grows only through Append at the end of an in-memory stream,
 * and Write copies the whole buffer out.
 */
using System.IO;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    /// <summary>
    /// DBファイルの表。レコードは作成順に詰めて置かれ、位置は表の先頭からのバイト数です。
    /// </summary>
    public abstract class WWNDB_Table
    {
        /// <summary>
        /// Its position always equals its length, because only Append writes to it, so each write
        /// lands at the end.
        /// </summary>
        private MemoryStream _data = new MemoryStream();

        public uint OwnSize
        {
            get { return (uint)_data.Length; }
        }

        public void Write(Stream stream)
        {
            // Writes the entire contents regardless of position; calling it twice writes the table
            // twice.
            _data.WriteTo(stream);
        }

        /// <summary>
        /// 表の末尾に加え、その位置を返します。
        /// </summary>
        protected uint Append(byte[] bytes)
        {
            uint offset = (uint)_data.Length;
            _data.Write(bytes, 0, bytes.Length);
            return offset;
        }
    }
}
