/*
 * Declares types nested in the form: private delegate signatures that take a tree view with node
 * text, a library target node, a file path, error text or an exception; three int-backed enums;
 * and two serializable structs holding a device number and a pair of transfer byte counts.
 */
using System;
using System.Windows.Forms;

using Zalnodor.Controls;
using Zalnodor.Music.Database;
using Zalnodor.Music.Database.DAP;
using Zalnodor.Music.File;
using Zalnodor.Music.Player;
using Zalnodor.Music.Types;
using Zalnodor.Music.COM;
using Zalnodor.Lasso;
using Zalnodor.Win32;
using Zalnodor.Utility;

namespace Zalnodor
{
    /// <summary>
    /// フォーム
    /// </summary>
    public partial class MainFrameForm : System.Windows.Forms.Form, IMessageFilter
    {
        private delegate void CancelLabelEditHandler(TreeView view, string editNodeText);
        /// <summary>
        /// Only this signature returns a value, a bool, so invoking it hands the caller an answer
        /// for the given node; every other delegate here returns void.
        /// </summary>
        private delegate bool ConfirmFalshUpdateFormDisplayDelegate(IxdavoLibraryTargetTreeNode node);
        private delegate void ConfirmOverwriteShowDialogDelegate(string overwriteFile);
        private delegate void ConfirmSyncAbortShowDialogDelegate();
        private delegate void ConfirmSyncWriteErrorShowDialogDelegate(string errorFile, Exception exReason);
        private delegate void DelegateNextPlaybackSong();
        private delegate void IOErrorShowDialogDelegate(string errorMessage);

        /// <summary>
        /// Values are explicit, so casting to or from int maps these exact numbers;
        /// default(MusicSommelierDataType) is None because None is 0.
        /// </summary>
        public enum MusicSommelierDataType : int
        {
            None = 0,
            MusicSommelier = 1,
            UserData = 2,
            PlaybackTimeData = 3,
        }

        /// <summary>
        /// An unassigned field of this type defaults to None, the 0 value, rather than to either
        /// direction.
        /// </summary>
        public enum PlaybackSearchDirection : int
        {
            None = 0,
            Forward = 1,
            Backward = 2,
        }

        /// <summary>
        /// Ok is 0, so default(PlaybackSongReady) or an unassigned field reads as Ok, not as one of
        /// the failure values.
        /// </summary>
        public enum PlaybackSongReady : int
        {
            Ok = 0,
            NoSong = 1,
            FileNotFount = 2,
        }

        /// <summary>転送中のデバイス番号を特定するための引数クラス</summary>
        [Serializable]
        public struct SyncProcWorkerThreadArgs
        {
            /// <summary>デバイス番号</summary>
            public UInt32 TargetId;
        }

        /// <summary>転送中のデバイス進捗状況を特定するための復帰値クラス</summary>
        [Serializable]
        public struct SyncProcWorkerThreadProgressResult
        {
            /// <summary>転送済みバイト数</summary>
            public int Now;
            /// <summary>総転送バイト数</summary>
            public int Max;
        }
    }
}
