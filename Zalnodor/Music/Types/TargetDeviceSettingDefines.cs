namespace Zalnodor.Music.Types
{
    /// <summary>
    /// ターゲット(プレーヤー)上のフォルダ、ファイルの名前
    /// </summary>
    public static class TargetDeviceSettingDefines
    {
        /// <summary>プレーヤーの管理フォルダ(ルート直下)</summary>
        public const string ManagementFolderName = "zalnodor.dap";
        /// <summary>ターゲットの設定(SOAP形式)</summary>
        public const string ConfigSettingFileName = "TargetSetting.xml";
        /// <summary>曲ファイルを置くフォルダ(ルート直下)</summary>
        public const string SongFolderName = "MyMusic";
        /// <summary>同期用のデバイスDB(管理フォルダ内)</summary>
        public const string DatabaseFileName = "zalnodor.db";
        /// <summary>09GALDENIX機のプレーヤー用DB(管理フォルダ内)</summary>
        public const string GALDENIXDatabaseFileName = "zalnodor.dap3";
        /// <summary>その他の機種のプレーヤー用DB(管理フォルダ内)</summary>
        public const string DapDatabaseFileName = "zalnodor.xml";
    }
}
