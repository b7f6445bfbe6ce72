/*
 * Lifecycle shared by library and device databases: open or create a file by path, close it, begin
 * transactions and take a lock, with Dispose coming from IDisposable.
 */
using System;
using System.Data;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// ライブラリとデバイスのデータベースに共通の操作
    /// </summary>
    public interface IMasterDatabaseBase : IDisposable
    {
        /// <summary>
        /// 開きます。ファイルがなければMusicDatabaseException(FileNotFound)を投げます。
        /// </summary>
        void OpenDatabase(string path);

        /// <summary>
        /// スキーマを実行して新しいファイルを作ります(既存のファイルは作り直します)。
        /// </summary>
        void CreateDatabase(string path);

        void CloseDatabase();

        /// <summary>
        /// トランザクションを開始します。すでに開始している場合は何もしないトランザクションを返します。
        /// </summary>
        IDbTransaction BeginTrans();

        LockProc Lock();
    }
}
