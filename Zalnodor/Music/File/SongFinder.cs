using System;
using System.Collections.Generic;
using System.IO;
using Zalnodor.Music.Types;

namespace Zalnodor.Music.File
{
    using File = System.IO.File;

    /// <summary>
    /// 楽曲ファイルを探し、拡張子に合った ISongFile を作る。
    /// 探す種類(FileMask)はプロセス全体で一つ。
    /// </summary>
    public static class SongFinder
    {
        /// <summary>
        /// Same signature as GetFind2Count, so the count can be run through this delegate off the
        /// calling thread.
        /// </summary>
        public delegate int GetFind2CountDelegate(string[] paths);

        /// <summary>
        /// Volatile because the count may run on another thread while the mask is read or set.
        /// </summary>
        private static volatile FileMask _fileMask = FileMask.Any;

        public static FileMask GetFileMask()
        {
            return _fileMask;
        }

        public static void SetFileMask(FileMask mask)
        {
            _fileMask = mask;
        }

        /// <summary>
        /// 拡張子の種類。楽曲でなければ None。
        /// </summary>
        private static FileMask GetFileType(string path)
        {
            // A path with no extension gives an empty string, which matches no case and yields
            // None.
            switch (Path.GetExtension(path).ToLower())
            {
                case ".mp3": return FileMask.MP3;
                case ".wma": return FileMask.WMA;
                case ".wav": return FileMask.WAV;
                case ".m4a": return FileMask.M4A;
            }
            return FileMask.None;
        }

        private static bool IsTarget(string path)
        {
            // A file counts only if its type flag is also set in the mask. None never matches.
            return (GetFileType(path) & _fileMask) != FileMask.None;
        }

        /// <summary>
        /// 指定のファイルとフォルダ(サブフォルダを含む)から、今のマスクに合う楽曲ファイルを列挙する。
        /// 開けないフォルダは飛ばす。
        /// </summary>
        public static IEnumerable<string> enumFiles(string[] paths)
        {
            foreach (string path in paths)
            {
                if (Directory.Exists(path))
                {
                    // An explicit stack instead of recursion, so deep trees cannot overflow the
                    // call stack.
                    Stack<string> dirs = new Stack<string>();
                    dirs.Push(path);
                    while (dirs.Count > 0)
                    {
                        string dir = dirs.Pop();
                        string[] files;
                        string[] subDirs;
                        // Both listings share one try. If either fails, the folder's files and its
                        // whole subtree are skipped.
                        try
                        {
                            files = Directory.GetFiles(dir);
                            subDirs = Directory.GetDirectories(dir);
                        }
                        catch (UnauthorizedAccessException)
                        {
                            continue;
                        }
                        catch (IOException)
                        {
                            continue;
                        }
                        // Sorting makes the order repeatable, so a count and a later enumeration
                        // walk the same sequence.
                        Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                        foreach (string file in files)
                        {
                            if (IsTarget(file))
                            {
                                yield return file;
                            }
                        }
                        Array.Sort(subDirs, StringComparer.OrdinalIgnoreCase);
                        // Pushed in reverse so the stack pops subfolders in ascending order. A
                        // folder's files always come before its subfolders.
                        for (int i = subDirs.Length - 1; i >= 0; i--)
                        {
                            dirs.Push(subDirs[i]);
                        }
                    }
                }
                else if (File.Exists(path) && IsTarget(path))
                {
                    yield return path;
                }
            }
        }

        /// <summary>
        /// enumFiles が返すファイルの数(進捗表示用、非同期で呼ばれる)
        /// </summary>
        public static int GetFind2Count(string[] paths)
        {
            // Walks the whole tree again. It equals a later enumFiles result only if the mask and
            // the disk are unchanged.
            int count = 0;
            foreach (string file in enumFiles(paths))
            {
                count++;
            }
            return count;
        }

        /// <summary>
        /// 今のマスクに合う楽曲ファイルなら ISongFile、そうでなければ null。
        /// </summary>
        public static ISongFile GetSongFile(string path)
        {
            // Rechecks existence because the file may have gone since it was listed.
            if (!IsTarget(path) || !File.Exists(path))
            {
                return null;
            }
            switch (GetFileType(path))
            {
                case FileMask.MP3: return new Mp3SongFile(path);
                case FileMask.WAV: return new WavSongFile(path);
                // Other accepted types, such as WMA and M4A, use the generic SongFile.
                default: return new SongFile(path);
            }
        }

        /// <summary>
        /// ファイルまたはフォルダの下の楽曲ファイル
        /// </summary>
        public static IList<ISongFile> find(string path)
        {
            List<ISongFile> list = new List<ISongFile>();
            foreach (string file in enumFiles(new string[] { path }))
            {
                ISongFile song = GetSongFile(file);
                // Null if the file vanished or the mask changed after enumFiles yielded it.
                if (song != null)
                {
                    list.Add(song);
                }
            }
            return list;
        }

        /// <summary>
        /// ID3v1 のジャンル名 (0～125)
        /// </summary>
        public static string GetGenreString(int id3GenreIndex)
        {
            return TagLib.Genres.IndexToAudio((byte)id3GenreIndex);
        }
    }
}
