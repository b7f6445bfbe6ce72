/*
 * Holds two per-user boolean options, both defaulting to true. Each is read and written by name
 * through the ApplicationSettingsBase indexer and reached through the shared Default instance.
 */
using System.Configuration;

namespace Zalnodor.Properties
{
	/// <summary>
	/// アプリケーション設定
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		/// <summary>
		/// One instance serves the whole process. Synchronized wraps it so that calls from several
		/// threads go through a synchronized wrapper.
		/// </summary>
		private static Settings defaultInstance = (Settings)ApplicationSettingsBase.Synchronized(new Settings());

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		/// <summary>
		/// 拡張情報（AMG）の機能を使う
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("True")]
		public bool AMGEnabled
		{
			get { return (bool)this["AMGEnabled"]; }
			set { this["AMGEnabled"] = value; }
		}

		/// <summary>
		/// QuickTime 未インストールの警告を表示する
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("True")]
		public bool IsDisplayUnavailableQT
		{
			get { return (bool)this["IsDisplayUnavailableQT"]; }
			set { this["IsDisplayUnavailableQT"] = value; }
		}
	}
}
