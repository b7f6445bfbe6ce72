/*
 * Exception for record operations that carries the database path, the table name and an ErrorType,
 * all set once in the constructor. It has no constructor that takes an inner exception.
 */
using System;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// レコード操作の例外
    /// </summary>
    public class MusicRecordException : Exception
    {
        public enum ErrorType
        {
            RECORD_NOT_FOUND,
            SameName,
            SamePlaylistName,
            SamePlaylistNameOnRecord,
        }

        public readonly ErrorType errorType;

        public readonly string DatabasePath;

        public readonly string TableName;

        public MusicRecordException(string dbPath, string table, ErrorType type, string msg)
            : base(msg)
        {
            DatabasePath = dbPath;
            TableName = table;
            errorType = type;
        }
    }
}
