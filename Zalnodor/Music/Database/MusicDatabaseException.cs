/*
 * Exception that carries the database path and an ErrorType. The short constructor builds the
 * message from the type name, a colon and the path, and attaches no inner exception.
 */
using System;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// データベースファイルを開けないときの例外
    /// </summary>
    public class MusicDatabaseException : Exception
    {
        public enum ErrorType
        {
            /// <summary>ファイルがない</summary>
            FileNotFound,
            /// <summary>
            /// This alias has the same value as FileNotFound, so the two compare equal and cannot
            /// be told apart once the exception is built.
            /// </summary>
            DatabaseNotFound = FileNotFound,
            /// <summary>開けない(ファイルが壊れている、パスが解決できないなど)</summary>
            CannotOpen,
        }

        public readonly ErrorType errorType;

        public readonly string DatabasePath;

        public MusicDatabaseException(string path, ErrorType type)
            : this(path, type, string.Format("{0}: {1}", type, path), null)
        {
        }

        public MusicDatabaseException(string path, ErrorType type, string msg, Exception inner)
            : base(msg, inner)
        {
            DatabasePath = path;
            errorType = type;
        }
    }
}
