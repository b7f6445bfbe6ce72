/*
 * A target device record built by two factories that share setup: one returns a plain device, the
 * other a private subclass that adds ICDRDevice, so callers tell CD-R targets apart by type. setup
 * stores the name, size, icon and format mask and keeps the root with a trailing slash. The song
 * folder, system folder and database file are built from that root on every read by plain string
 * concatenation. TargetID stays 0 until assigned.
 */
using System;
using Zalnodor.Music.File;

namespace Zalnodor.Music.Types
{
    /// <summary>
    /// USB接続のプレーヤー、CD-Rフォルダのターゲット。
    /// ルート(TargetFolder)の下に曲フォルダ(MyMusic)と管理フォルダ(zalnodor.dap)を持ちます。
    /// </summary>
    [Serializable]
    public class StandardTargetDevice : ITargetDevice
    {
        /// <summary>
        /// CD-Rフォルダのターゲット
        /// </summary>
        [Serializable]
        private class CDRTargetDevice : StandardTargetDevice, ICDRDevice
        {
        }

        private uint _targetID;
        private string _targetName = string.Empty;
        private string _targetPlayer = string.Empty;
        private uint _targetSize;
        private IPictureContents _icon;
        private IManagedFilePath _targetFolder;
        private FileMask _mediaFormatMask = FileMask.Any;
        /// <summary>
        /// Each device starts with its own extended info, which can be replaced through ExtendInfo.
        /// </summary>
        private TargetExtendInfo _extendInfo = new TargetExtendInfo();

        /// <summary>
        /// USB接続のプレーヤーを作成します。TargetIDはデータベースへの登録で決まります。
        /// </summary>
        public static ITargetDevice CreateUSBDevice(string name, IManagedFilePath root, uint sizeMB, IPictureContents icon, FileMask mask)
        {
            return setup(new StandardTargetDevice(), name, root, sizeMB, icon, mask);
        }

        /// <summary>
        /// CD-Rフォルダのターゲットを作成します。
        /// </summary>
        public static ITargetDevice CreateCDRDevice(string name, IManagedFilePath root, uint sizeMB, IPictureContents icon, FileMask mask)
        {
            return setup(new CDRTargetDevice(), name, root, sizeMB, icon, mask);
        }

        private static StandardTargetDevice setup(StandardTargetDevice dev, string name, IManagedFilePath root, uint sizeMB, IPictureContents icon, FileMask mask)
        {
            string rootPath = root.ManagedPath;
            // A root without a trailing slash or backslash gets "/", so "[PLAYER]" becomes
            // "[PLAYER]/" and sub-paths can be appended directly.
            if (!rootPath.EndsWith("/") && !rootPath.EndsWith("\\"))
            {
                rootPath += "/";
            }
            dev._targetName = name;
            dev._targetFolder = new ManagedFilePath(rootPath);
            dev._targetSize = sizeMB;
            dev._icon = icon;
            dev._mediaFormatMask = mask;
            return dev;
        }

        public uint TargetID
        {
            get { return _targetID; }
            set { _targetID = value; }
        }

        public string TargetName
        {
            get { return _targetName; }
            set { _targetName = value; }
        }

        public string TargetPlayer
        {
            get { return _targetPlayer; }
            set { _targetPlayer = value; }
        }

        /// <summary>容量(MB)</summary>
        public uint TargetSize
        {
            // Read-only after setup, as are MediaFormatMask and TargetFolder.
            get { return _targetSize; }
        }

        public IPictureContents Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        /// <summary>転送する曲ファイルの種類</summary>
        public FileMask MediaFormatMask
        {
            get { return _mediaFormatMask; }
        }

        /// <summary>機種、同期の設定と状態</summary>
        public TargetExtendInfo ExtendInfo
        {
            get { return _extendInfo; }
            set { _extendInfo = value; }
        }

        public IManagedFilePath TargetFolder
        {
            get { return _targetFolder; }
        }

        public IManagedFilePath SongFolder
        {
            // Root "[PLAYER]/" gives "[PLAYER]/MyMusic/"; a root stored as "E:\Music\" gives
            // "E:\Music\MyMusic/", and ManagedPathContext unifies the mixed separators when
            // resolving it.
            get { return sub(TargetDeviceSettingDefines.SongFolderName + "/"); }
        }

        public IManagedFilePath SystemFolder
        {
            get { return sub(TargetDeviceSettingDefines.ManagementFolderName + "/"); }
        }

        public IManagedFilePath DatabaseFile
        {
            // Root "[PLAYER]/" gives "[PLAYER]/zalnodor.dap/zalnodor.db".
            get { return sub(TargetDeviceSettingDefines.ManagementFolderName + "/" + TargetDeviceSettingDefines.DatabaseFileName); }
        }

        private IManagedFilePath sub(string relative)
        {
            // A new ManagedFilePath is made on every call, so two reads give equal strings but
            // different objects.
            return new ManagedFilePath(_targetFolder.ManagedPath + relative);
        }
    }
}
