/*
 * Exposes the embedded Zalnodor.Properties.Resources entries as typed static properties. Each
 * string property calls GetString and each Bitmap property calls GetObject, using its own name as
 * the key, through one shared ResourceManager created on first use. Every lookup passes Culture,
 * so setting it switches the language of all later reads in this class. The properties keep
 * nothing themselves, and each read asks the ResourceManager again.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Zalnodor.Properties
{
	/// <summary>
	/// 文字列・画像リソース（Zalnodor.Properties.Resources.resources）
	/// </summary>
	internal static class Resources
	{
		/// <summary>
		/// Stays null until ResourceManager is first read, so loading the class alone opens no
		/// resources.
		/// </summary>
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					// The base name must equal the embedded .resources name without its extension;
					// if nothing matches, creation still succeeds and the first GetString or
					// GetObject throws MissingManifestResourceException.
					resourceMan = new ResourceManager("Zalnodor.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// When null, the ResourceManager uses the current thread's UI culture. In either case, a
		/// key missing from that culture is looked up in its parent culture and then in the neutral
		/// resources.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// GetString returns null when no culture along that chain has the key, and it throws
		/// InvalidOperationException when the entry exists but is not a string.
		/// </summary>
		internal static string String_AllAlbum { get { return ResourceManager.GetString("String_AllAlbum", Culture); } }
		internal static string String_AllArtist { get { return ResourceManager.GetString("String_AllArtist", Culture); } }
		internal static string String_AllSongsCopy_IsOk { get { return ResourceManager.GetString("String_AllSongsCopy_IsOk", Culture); } }
		/// <summary>
		/// The key is matched exactly as written, spelling and case included, so editing the
		/// literal without renaming the resource entry makes this return null.
		/// </summary>
		internal static string String_AlreadyImpotedOverwiteSongInfo { get { return ResourceManager.GetString("String_AlreadyImpotedOverwiteSongInfo", Culture); } }
		internal static string String_Amazon { get { return ResourceManager.GetString("String_Amazon", Culture); } }
		internal static string String_AutoPlaylistProperty { get { return ResourceManager.GetString("String_AutoPlaylistProperty", Culture); } }
		internal static string String_AutoPlaylist_NoPlaylistName { get { return ResourceManager.GetString("String_AutoPlaylist_NoPlaylistName", Culture); } }
		internal static string String_ClimaxPositionGauge { get { return ResourceManager.GetString("String_ClimaxPositionGauge", Culture); } }
		internal static string String_ConfirmSyncOverwrite_FollowingAlreadyTransfered { get { return ResourceManager.GetString("String_ConfirmSyncOverwrite_FollowingAlreadyTransfered", Culture); } }
		internal static string String_Confirm_PreviousMyMusicFolderWillBeDeleted { get { return ResourceManager.GetString("String_Confirm_PreviousMyMusicFolderWillBeDeleted", Culture); } }
		internal static string String_Confirm_ScanHDDSong { get { return ResourceManager.GetString("String_Confirm_ScanHDDSong", Culture); } }
		/// <summary>
		/// Properties follow ordinal key order, in which upper-case letters sort before lower-case,
		/// which is why DRM comes before Default; keeping new entries in that order keeps keys easy
		/// to find.
		/// </summary>
		internal static string String_DRM_Invalid { get { return ResourceManager.GetString("String_DRM_Invalid", Culture); } }
		internal static string String_DRM_Valid { get { return ResourceManager.GetString("String_DRM_Valid", Culture); } }
		internal static string String_DefaultAutoPlaylistName { get { return ResourceManager.GetString("String_DefaultAutoPlaylistName", Culture); } }
		/// <summary>
		/// The text depends on Culture at the moment of the read, so a value stored earlier keeps
		/// its old language after Culture changes.
		/// </summary>
		internal static string String_DefaultPlaylist_FavariteSongs { get { return ResourceManager.GetString("String_DefaultPlaylist_FavariteSongs", Culture); } }
		internal static string String_DefaultPlaylist_LatestReleasedSongs { get { return ResourceManager.GetString("String_DefaultPlaylist_LatestReleasedSongs", Culture); } }
		internal static string String_DefaultPlaylist_LatestResisteredSongs { get { return ResourceManager.GetString("String_DefaultPlaylist_LatestResisteredSongs", Culture); } }
		internal static string String_DefaultPlaylist_TransferList { get { return ResourceManager.GetString("String_DefaultPlaylist_TransferList", Culture); } }
		internal static string String_DeleteMessage_Music { get { return ResourceManager.GetString("String_DeleteMessage_Music", Culture); } }
		internal static string String_DeleteMessage_MusicSubMessage { get { return ResourceManager.GetString("String_DeleteMessage_MusicSubMessage", Culture); } }
		internal static string String_DeleteMessage_Playlist { get { return ResourceManager.GetString("String_DeleteMessage_Playlist", Culture); } }
		internal static string String_DeleteMessage_PlaylistSongDeleteFromTarget { get { return ResourceManager.GetString("String_DeleteMessage_PlaylistSongDeleteFromTarget", Culture); } }
		internal static string String_DoYouWantToDeleteAllMusic { get { return ResourceManager.GetString("String_DoYouWantToDeleteAllMusic", Culture); } }
		/// <summary>
		/// A key is reachable through this class only once it has a property here; an entry without
		/// one can still be read through ResourceManager directly.
		/// </summary>
		internal static string String_ExtentionInfo_AlbumArtist { get { return ResourceManager.GetString("String_ExtentionInfo_AlbumArtist", Culture); } }
		internal static string String_ExtentionInfo_Followers { get { return ResourceManager.GetString("String_ExtentionInfo_Followers", Culture); } }
		internal static string String_ExtentionInfo_Infuluences { get { return ResourceManager.GetString("String_ExtentionInfo_Infuluences", Culture); } }
		internal static string String_ExtentionInfo_NoInfomation { get { return ResourceManager.GetString("String_ExtentionInfo_NoInfomation", Culture); } }
		internal static string String_ExtentionInfo_SimilarAlbum { get { return ResourceManager.GetString("String_ExtentionInfo_SimilarAlbum", Culture); } }
		internal static string String_ExtentionInfo_SimilarArtist { get { return ResourceManager.GetString("String_ExtentionInfo_SimilarArtist", Culture); } }
		internal static string String_ExtentionInfo_Styles { get { return ResourceManager.GetString("String_ExtentionInfo_Styles", Culture); } }
		internal static string String_ExtentionInfo_Themes { get { return ResourceManager.GetString("String_ExtentionInfo_Themes", Culture); } }
		internal static string String_ExtentionInfo_Tones { get { return ResourceManager.GetString("String_ExtentionInfo_Tones", Culture); } }
		internal static string String_FileCheckingTitle { get { return ResourceManager.GetString("String_FileCheckingTitle", Culture); } }
		internal static string String_FileImportFilter { get { return ResourceManager.GetString("String_FileImportFilter", Culture); } }
		internal static string String_FileImport_NotImportMusicFileWithDRM { get { return ResourceManager.GetString("String_FileImport_NotImportMusicFileWithDRM", Culture); } }
		/// <summary>
		/// These return text only; nothing in this class ties a key to a grid column or any other
		/// control.
		/// </summary>
		internal static string String_FileListColumn_AlbumName { get { return ResourceManager.GetString("String_FileListColumn_AlbumName", Culture); } }
		internal static string String_FileListColumn_ArtistName { get { return ResourceManager.GetString("String_FileListColumn_ArtistName", Culture); } }
		internal static string String_FileListColumn_Composer { get { return ResourceManager.GetString("String_FileListColumn_Composer", Culture); } }
		internal static string String_FileListColumn_DiscNumber { get { return ResourceManager.GetString("String_FileListColumn_DiscNumber", Culture); } }
		internal static string String_FileListColumn_GenreName { get { return ResourceManager.GetString("String_FileListColumn_GenreName", Culture); } }
		internal static string String_FileListColumn_NumOfTracks { get { return ResourceManager.GetString("String_FileListColumn_NumOfTracks", Culture); } }
		internal static string String_FileListColumn_Publisher { get { return ResourceManager.GetString("String_FileListColumn_Publisher", Culture); } }
		internal static string String_FileListColumn_SongName { get { return ResourceManager.GetString("String_FileListColumn_SongName", Culture); } }
		internal static string String_FileListColumn_TrackNumber { get { return ResourceManager.GetString("String_FileListColumn_TrackNumber", Culture); } }
		internal static string String_FileListColumn_Year { get { return ResourceManager.GetString("String_FileListColumn_Year", Culture); } }
		internal static string String_FileOpneDlalogTitle { get { return ResourceManager.GetString("String_FileOpneDlalogTitle", Culture); } }
		internal static string String_Filter_AudioFile { get { return ResourceManager.GetString("String_Filter_AudioFile", Culture); } }
		/// <summary>
		/// Each extension entry is returned on its own; this class does not join them into a dialog
		/// filter.
		/// </summary>
		internal static string String_Filter_EXT_M4A { get { return ResourceManager.GetString("String_Filter_EXT_M4A", Culture); } }
		internal static string String_Filter_EXT_MP3 { get { return ResourceManager.GetString("String_Filter_EXT_MP3", Culture); } }
		internal static string String_Filter_EXT_WAV { get { return ResourceManager.GetString("String_Filter_EXT_WAV", Culture); } }
		internal static string String_Filter_EXT_WMA { get { return ResourceManager.GetString("String_Filter_EXT_WMA", Culture); } }
		internal static string String_FolderOpenDlalogDiscription { get { return ResourceManager.GetString("String_FolderOpenDlalogDiscription", Culture); } }
		/// <summary>
		/// Returned as stored; the property does no formatting, so any placeholders are filled by
		/// whoever uses the string.
		/// </summary>
		internal static string String_Format_Found_0_in_1 { get { return ResourceManager.GetString("String_Format_Found_0_in_1", Culture); } }
		internal static string String_Format_Seconds { get { return ResourceManager.GetString("String_Format_Seconds", Culture); } }
		internal static string String_HelpFileName { get { return ResourceManager.GetString("String_HelpFileName", Culture); } }
		internal static string String_HelpFileNotFound { get { return ResourceManager.GetString("String_HelpFileNotFound", Culture); } }
		internal static string String_ImportFileChecking { get { return ResourceManager.GetString("String_ImportFileChecking", Culture); } }
		internal static string String_ImportedFileNumber { get { return ResourceManager.GetString("String_ImportedFileNumber", Culture); } }
		internal static string String_ImportingFileTitle { get { return ResourceManager.GetString("String_ImportingFileTitle", Culture); } }
		/// <summary>
		/// ResourceManager keeps each culture's resource set once loaded, so reads after the first
		/// don't load the resources again.
		/// </summary>
		internal static string String_LookUpState { get { return ResourceManager.GetString("String_LookUpState", Culture); } }
		internal static string String_LookUpState_Failed { get { return ResourceManager.GetString("String_LookUpState_Failed", Culture); } }
		internal static string String_LookUpState_Finished { get { return ResourceManager.GetString("String_LookUpState_Finished", Culture); } }
		internal static string String_LookUpState_LookingUp { get { return ResourceManager.GetString("String_LookUpState_LookingUp", Culture); } }
		internal static string String_LookUpState_NoData { get { return ResourceManager.GetString("String_LookUpState_NoData", Culture); } }
		internal static string String_LookUpState_NotYet { get { return ResourceManager.GetString("String_LookUpState_NotYet", Culture); } }
		internal static string String_LookUp_Resume { get { return ResourceManager.GetString("String_LookUp_Resume", Culture); } }
		internal static string String_LookUp_Suspend { get { return ResourceManager.GetString("String_LookUp_Suspend", Culture); } }
		/// <summary>
		/// Removing one of these entries from the resources still compiles; the gap shows only at
		/// run time, as null from GetString.
		/// </summary>
		internal static string String_Message_ApplicationWillBeTerminated { get { return ResourceManager.GetString("String_Message_ApplicationWillBeTerminated", Culture); } }
		internal static string String_Message_CanNotDeleteDongInPlaylist { get { return ResourceManager.GetString("String_Message_CanNotDeleteDongInPlaylist", Culture); } }
		internal static string String_Message_ErrorHasOccurred { get { return ResourceManager.GetString("String_Message_ErrorHasOccurred", Culture); } }
		internal static string String_Message_ExtentionInfomationOfThisSongWillBeDeleted { get { return ResourceManager.GetString("String_Message_ExtentionInfomationOfThisSongWillBeDeleted", Culture); } }
		internal static string String_Message_NotAvailableAmgServer { get { return ResourceManager.GetString("String_Message_NotAvailableAmgServer", Culture); } }
		internal static string String_Message_NotAvailableNetwork { get { return ResourceManager.GetString("String_Message_NotAvailableNetwork", Culture); } }
		internal static string String_Message_SelectedDeviceMustBeDap { get { return ResourceManager.GetString("String_Message_SelectedDeviceMustBeDap", Culture); } }
		internal static string String_Message_SystemIsUnstable { get { return ResourceManager.GetString("String_Message_SystemIsUnstable", Culture); } }
		internal static string String_Message_TargetsExceedsTheAllowedLimit { get { return ResourceManager.GetString("String_Message_TargetsExceedsTheAllowedLimit", Culture); } }
		internal static string String_Message_TheSongHasAlreadyBeenAcquiredToObtainInformationAgain { get { return ResourceManager.GetString("String_Message_TheSongHasAlreadyBeenAcquiredToObtainInformationAgain", Culture); } }
		internal static string String_Message_Wait { get { return ResourceManager.GetString("String_Message_Wait", Culture); } }
		internal static string String_MsgBox_NotSupportedFile { get { return ResourceManager.GetString("String_MsgBox_NotSupportedFile", Culture); } }
		internal static string String_NewPlaylistName { get { return ResourceManager.GetString("String_NewPlaylistName", Culture); } }
		internal static string String_NoExistFolderPathForCDImage { get { return ResourceManager.GetString("String_NoExistFolderPathForCDImage", Culture); } }
		internal static string String_NoTargetName { get { return ResourceManager.GetString("String_NoTargetName", Culture); } }
		internal static string String_NotConnected { get { return ResourceManager.GetString("String_NotConnected", Culture); } }
		/// <summary>
		/// The PlayMenu and Player entries are separate keys, so each pair can hold different text
		/// in each culture.
		/// </summary>
		internal static string String_PlayMenu_Pause { get { return ResourceManager.GetString("String_PlayMenu_Pause", Culture); } }
		internal static string String_PlayMenu_Play { get { return ResourceManager.GetString("String_PlayMenu_Play", Culture); } }
		internal static string String_Player_Plause { get { return ResourceManager.GetString("String_Player_Plause", Culture); } }
		internal static string String_Player_Play { get { return ResourceManager.GetString("String_Player_Play", Culture); } }
		internal static string String_PlaylistExeedAllowLimit { get { return ResourceManager.GetString("String_PlaylistExeedAllowLimit", Culture); } }
		/// <summary>
		/// Read-only: no property here writes back to the resources, and this class offers no way
		/// to change a string at run time.
		/// </summary>
		internal static string String_Progress_CDInformation { get { return ResourceManager.GetString("String_Progress_CDInformation", Culture); } }
		internal static string String_Progress_CreatingDatabase { get { return ResourceManager.GetString("String_Progress_CreatingDatabase", Culture); } }
		internal static string String_Progress_DatabaseCreated { get { return ResourceManager.GetString("String_Progress_DatabaseCreated", Culture); } }
		internal static string String_Progress_DatabaseCreateionFailed { get { return ResourceManager.GetString("String_Progress_DatabaseCreateionFailed", Culture); } }
		internal static string String_Progress_DatabaseCreationWasCanceled { get { return ResourceManager.GetString("String_Progress_DatabaseCreationWasCanceled", Culture); } }
		internal static string String_Progress_ExtentionInformation { get { return ResourceManager.GetString("String_Progress_ExtentionInformation", Culture); } }
		internal static string String_Progress_NoSongFiles { get { return ResourceManager.GetString("String_Progress_NoSongFiles", Culture); } }
		internal static string String_Progress_ReadingFileInfomation { get { return ResourceManager.GetString("String_Progress_ReadingFileInfomation", Culture); } }
		internal static string String_Progress_ScanMissingFiles { get { return ResourceManager.GetString("String_Progress_ScanMissingFiles", Culture); } }
		internal static string String_Property_ImportImageDialogTitle { get { return ResourceManager.GetString("String_Property_ImportImageDialogTitle", Culture); } }
		internal static string String_Property_ImportImageFilter { get { return ResourceManager.GetString("String_Property_ImportImageFilter", Culture); } }
		internal static string String_Propertye_NotAvailable { get { return ResourceManager.GetString("String_Propertye_NotAvailable", Culture); } }
		internal static string String_SamePlaylistNameErrorForAddNewPlaylist { get { return ResourceManager.GetString("String_SamePlaylistNameErrorForAddNewPlaylist", Culture); } }
		/// <summary>
		/// The Rule1, Rule2 and Rule3 families are independent entries; this class imposes no link
		/// or count between them.
		/// </summary>
		internal static string String_SmartPlaylistRule1_Album { get { return ResourceManager.GetString("String_SmartPlaylistRule1_Album", Culture); } }
		internal static string String_SmartPlaylistRule1_Artist { get { return ResourceManager.GetString("String_SmartPlaylistRule1_Artist", Culture); } }
		internal static string String_SmartPlaylistRule1_BitRate { get { return ResourceManager.GetString("String_SmartPlaylistRule1_BitRate", Culture); } }
		internal static string String_SmartPlaylistRule1_Comment { get { return ResourceManager.GetString("String_SmartPlaylistRule1_Comment", Culture); } }
		internal static string String_SmartPlaylistRule1_Composer { get { return ResourceManager.GetString("String_SmartPlaylistRule1_Composer", Culture); } }
		internal static string String_SmartPlaylistRule1_CreationDate { get { return ResourceManager.GetString("String_SmartPlaylistRule1_CreationDate", Culture); } }
		internal static string String_SmartPlaylistRule1_Duration { get { return ResourceManager.GetString("String_SmartPlaylistRule1_Duration", Culture); } }
		internal static string String_SmartPlaylistRule1_EncodeFormat { get { return ResourceManager.GetString("String_SmartPlaylistRule1_EncodeFormat", Culture); } }
		internal static string String_SmartPlaylistRule1_Favarite { get { return ResourceManager.GetString("String_SmartPlaylistRule1_Favarite", Culture); } }
		internal static string String_SmartPlaylistRule1_FileSize { get { return ResourceManager.GetString("String_SmartPlaylistRule1_FileSize", Culture); } }
		internal static string String_SmartPlaylistRule1_Genre { get { return ResourceManager.GetString("String_SmartPlaylistRule1_Genre", Culture); } }
		internal static string String_SmartPlaylistRule1_Publisher { get { return ResourceManager.GetString("String_SmartPlaylistRule1_Publisher", Culture); } }
		internal static string String_SmartPlaylistRule1_ResistrationDate { get { return ResourceManager.GetString("String_SmartPlaylistRule1_ResistrationDate", Culture); } }
		internal static string String_SmartPlaylistRule1_SamplingRate { get { return ResourceManager.GetString("String_SmartPlaylistRule1_SamplingRate", Culture); } }
		internal static string String_SmartPlaylistRule1_SongWriter { get { return ResourceManager.GetString("String_SmartPlaylistRule1_SongWriter", Culture); } }
		internal static string String_SmartPlaylistRule1_Synchronized { get { return ResourceManager.GetString("String_SmartPlaylistRule1_Synchronized", Culture); } }
		internal static string String_SmartPlaylistRule1_TrackNo { get { return ResourceManager.GetString("String_SmartPlaylistRule1_TrackNo", Culture); } }
		internal static string String_SmartPlaylistRule1_Year { get { return ResourceManager.GetString("String_SmartPlaylistRule1_Year", Culture); } }
		/// <summary>
		/// The String_SmartPlaylistRule2_Uint_* entries are separate from the String_Unit_* entries
		/// further down, so changing the text of one leaves the other as it was.
		/// </summary>
		internal static string String_SmartPlaylistRule2_AAC { get { return ResourceManager.GetString("String_SmartPlaylistRule2_AAC", Culture); } }
		internal static string String_SmartPlaylistRule2_MP3 { get { return ResourceManager.GetString("String_SmartPlaylistRule2_MP3", Culture); } }
		internal static string String_SmartPlaylistRule2_Powerful { get { return ResourceManager.GetString("String_SmartPlaylistRule2_Powerful", Culture); } }
		internal static string String_SmartPlaylistRule2_Soft { get { return ResourceManager.GetString("String_SmartPlaylistRule2_Soft", Culture); } }
		internal static string String_SmartPlaylistRule2_Standard { get { return ResourceManager.GetString("String_SmartPlaylistRule2_Standard", Culture); } }
		internal static string String_SmartPlaylistRule2_Synchronized { get { return ResourceManager.GetString("String_SmartPlaylistRule2_Synchronized", Culture); } }
		internal static string String_SmartPlaylistRule2_Uint_Hz { get { return ResourceManager.GetString("String_SmartPlaylistRule2_Uint_Hz", Culture); } }
		internal static string String_SmartPlaylistRule2_Uint_MB { get { return ResourceManager.GetString("String_SmartPlaylistRule2_Uint_MB", Culture); } }
		internal static string String_SmartPlaylistRule2_Uint_kbps { get { return ResourceManager.GetString("String_SmartPlaylistRule2_Uint_kbps", Culture); } }
		internal static string String_SmartPlaylistRule2_Urban { get { return ResourceManager.GetString("String_SmartPlaylistRule2_Urban", Culture); } }
		internal static string String_SmartPlaylistRule2_WAV { get { return ResourceManager.GetString("String_SmartPlaylistRule2_WAV", Culture); } }
		internal static string String_SmartPlaylistRule2_WMA { get { return ResourceManager.GetString("String_SmartPlaylistRule2_WMA", Culture); } }
		internal static string String_SmartPlaylistRule3_After { get { return ResourceManager.GetString("String_SmartPlaylistRule3_After", Culture); } }
		internal static string String_SmartPlaylistRule3_Before { get { return ResourceManager.GetString("String_SmartPlaylistRule3_Before", Culture); } }
		internal static string String_SmartPlaylistRule3_Contains { get { return ResourceManager.GetString("String_SmartPlaylistRule3_Contains", Culture); } }
		internal static string String_SmartPlaylistRule3_Days { get { return ResourceManager.GetString("String_SmartPlaylistRule3_Days", Culture); } }
		internal static string String_SmartPlaylistRule3_GreaterThan { get { return ResourceManager.GetString("String_SmartPlaylistRule3_GreaterThan", Culture); } }
		internal static string String_SmartPlaylistRule3_InTheLast { get { return ResourceManager.GetString("String_SmartPlaylistRule3_InTheLast", Culture); } }
		internal static string String_SmartPlaylistRule3_Is { get { return ResourceManager.GetString("String_SmartPlaylistRule3_Is", Culture); } }
		internal static string String_SmartPlaylistRule3_IsNot { get { return ResourceManager.GetString("String_SmartPlaylistRule3_IsNot", Culture); } }
		internal static string String_SmartPlaylistRule3_LessThan { get { return ResourceManager.GetString("String_SmartPlaylistRule3_LessThan", Culture); } }
		internal static string String_SmartPlaylistRule3_Months { get { return ResourceManager.GetString("String_SmartPlaylistRule3_Months", Culture); } }
		internal static string String_SmartPlaylistRule3_NotContains { get { return ResourceManager.GetString("String_SmartPlaylistRule3_NotContains", Culture); } }
		internal static string String_SmartPlaylistRule3_NotInTheLast { get { return ResourceManager.GetString("String_SmartPlaylistRule3_NotInTheLast", Culture); } }
		internal static string String_SmartPlaylistRule3_Weeks { get { return ResourceManager.GetString("String_SmartPlaylistRule3_Weeks", Culture); } }
		/// <summary>
		/// These limit unit keys are also their own entries, apart from both the Rule2 and Unit
		/// families.
		/// </summary>
		internal static string String_SmartPlaylistRuleLimit_GB { get { return ResourceManager.GetString("String_SmartPlaylistRuleLimit_GB", Culture); } }
		internal static string String_SmartPlaylistRuleLimit_Hour { get { return ResourceManager.GetString("String_SmartPlaylistRuleLimit_Hour", Culture); } }
		internal static string String_SmartPlaylistRuleLimit_MB { get { return ResourceManager.GetString("String_SmartPlaylistRuleLimit_MB", Culture); } }
		internal static string String_SmartPlaylistRuleLimit_Minutue { get { return ResourceManager.GetString("String_SmartPlaylistRuleLimit_Minutue", Culture); } }
		internal static string String_SmartPlaylistRuleLimit_Song { get { return ResourceManager.GetString("String_SmartPlaylistRuleLimit_Song", Culture); } }
		/// <summary>
		/// Like every key here, these literals must match the entry names in the resources exactly
		/// as written.
		/// </summary>
		internal static string String_SmartPlaylistRuleOder_Album { get { return ResourceManager.GetString("String_SmartPlaylistRuleOder_Album", Culture); } }
		internal static string String_SmartPlaylistRuleOder_Artist { get { return ResourceManager.GetString("String_SmartPlaylistRuleOder_Artist", Culture); } }
		internal static string String_SmartPlaylistRuleOder_Favatite { get { return ResourceManager.GetString("String_SmartPlaylistRuleOder_Favatite", Culture); } }
		internal static string String_SmartPlaylistRuleOder_Genre { get { return ResourceManager.GetString("String_SmartPlaylistRuleOder_Genre", Culture); } }
		internal static string String_SmartPlaylistRuleOder_Random { get { return ResourceManager.GetString("String_SmartPlaylistRuleOder_Random", Culture); } }
		internal static string String_SmartPlaylistRuleOder_ResistrationDate { get { return ResourceManager.GetString("String_SmartPlaylistRuleOder_ResistrationDate", Culture); } }
		internal static string String_SmartPlaylistRuleOder_Year { get { return ResourceManager.GetString("String_SmartPlaylistRuleOder_Year", Culture); } }
		internal static string String_Status_NotSynchronizedSong { get { return ResourceManager.GetString("String_Status_NotSynchronizedSong", Culture); } }
		internal static string String_SyncButton { get { return ResourceManager.GetString("String_SyncButton", Culture); } }
		internal static string String_SyncProc_Completed { get { return ResourceManager.GetString("String_SyncProc_Completed", Culture); } }
		internal static string String_SyncProc_DoesAbortSyncProc { get { return ResourceManager.GetString("String_SyncProc_DoesAbortSyncProc", Culture); } }
		internal static string String_SyncProc_WriteError { get { return ResourceManager.GetString("String_SyncProc_WriteError", Culture); } }
		internal static string String_TargetIconFilter { get { return ResourceManager.GetString("String_TargetIconFilter", Culture); } }
		internal static string String_Tooltip_LassoBackgroundAnalysisStart { get { return ResourceManager.GetString("String_Tooltip_LassoBackgroundAnalysisStart", Culture); } }
		internal static string String_Tooltip_LassoBackgroundAnalysisStop { get { return ResourceManager.GetString("String_Tooltip_LassoBackgroundAnalysisStop", Culture); } }
		/// <summary>
		/// Read through the same Culture as every other property, so these switch language together
		/// with the messages.
		/// </summary>
		internal static string String_Unit_GB { get { return ResourceManager.GetString("String_Unit_GB", Culture); } }
		internal static string String_Unit_MB { get { return ResourceManager.GetString("String_Unit_MB", Culture); } }
		internal static string String_Unit_kHz { get { return ResourceManager.GetString("String_Unit_kHz", Culture); } }
		internal static string String_Unit_kbps { get { return ResourceManager.GetString("String_Unit_kbps", Culture); } }
		internal static string String_UnknownErrorForAddNewPlaylist { get { return ResourceManager.GetString("String_UnknownErrorForAddNewPlaylist", Culture); } }
		/// <summary>
		/// Returned as plain text like any other entry; the property neither checks nor parses the
		/// value.
		/// </summary>
		internal static string String_UpdaInfoZalnodorURL { get { return ResourceManager.GetString("String_UpdaInfoZalnodorURL", Culture); } }
		internal static string String_UpdatedFileNumber { get { return ResourceManager.GetString("String_UpdatedFileNumber", Culture); } }
		internal static string String_UpdatingFileChecking { get { return ResourceManager.GetString("String_UpdatingFileChecking", Culture); } }
		internal static string String_UpdatingFileTitle { get { return ResourceManager.GetString("String_UpdatingFileTitle", Culture); } }
		internal static string String_WatchedFolderIsNotSet { get { return ResourceManager.GetString("String_WatchedFolderIsNotSet", Culture); } }
		internal static string String_WebSearchAlbum { get { return ResourceManager.GetString("String_WebSearchAlbum", Culture); } }
		internal static string String_WebSearchArtist { get { return ResourceManager.GetString("String_WebSearchArtist", Culture); } }
		internal static string String_Wikipedia { get { return ResourceManager.GetString("String_Wikipedia", Culture); } }
		internal static string String_WriteError_NoFreeAreaForWritting { get { return ResourceManager.GetString("String_WriteError_NoFreeAreaForWritting", Culture); } }

		/// <summary>
		/// Comes from GetObject: a missing key yields null through the cast, and an entry of
		/// another type throws InvalidCastException.
		/// </summary>
		internal static Bitmap garnelia_CopyrightStatements { get { return (Bitmap)ResourceManager.GetObject("garnelia_CopyrightStatements", Culture); } }
		/// <summary>
		/// Uses the same ResourceManager and Culture as the string properties above.
		/// </summary>
		internal static Bitmap garnelia_logo { get { return (Bitmap)ResourceManager.GetObject("garnelia_logo", Culture); } }
	}
}
