/*
 * Library database contract built on the base open, close and transaction calls, grouped into view
 * state, devices, songs and playlists. Most song and playlist calls name a target by a uint ID, so
 * one set of calls serves several devices. Most calls name playlists by playlist name, but the
 * attribute calls use the playlist ID; GetPlaylistID and GetPlaylistName convert between the two.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Zalnodor.Music.Types;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// ライブラリのデータベース
    /// </summary>
    public interface IMasterDatabase2 : IMasterDatabaseBase
    {
        #region 表示中のビュー
        DataView FilteredView { get; }
        IList<string> ArtistNames { get; }
        IList<string> AlbumNames { get; }
        bool IsTargetSelected { get; }
        uint TargetDevice { get; set; }
        ITargetDictionary TargetDevices { get; }
        string PlaylistName { get; set; }
        string TargetPlaylistName { get; set; }
        SearchColumn SearchColumn { get; set; }
        string SearchKeyword { get; set; }
        void RefreshView();
        void SelectArtists(string[] names);
        void SelectAlbums(string[] names);
        IList<string> GetSelectedArtists();
        IList<string> GetSelectedAlbums();
        DataView CreateCustomFilteredView(uint targetID, string playlistName, string[] artistNames, string[] albumNames);
        #endregion

        #region デバイス
        ITargetDictionary ReadDevices();
        void AddDevice(ITargetDevice dev);
        void UpdateDevice(ITargetDevice dev);
        /// <summary>
        /// Takes two callbacks: progressCallback reports progress, and problemCallback answers each
        /// file problem with a FileSyncAnswer.
        /// </summary>
        bool SyncToTarget(IUSBDatabase2 usb, ITargetDevice dev, ProgressDelegate progressCallback, FileSyncCallback problemCallback);
        #endregion

        #region 曲
        ISongInfo FindSongByID(uint targetID, string songID);
        string AddSong_NoEvent(uint targetID, ISongInfo info, OverWriteConfirmDelegate confirm);
        void UpdateSong(uint targetID, ISongInfo info, UpdateSongsMask mask);
        void UpdateSongs(uint targetID, IList<string> songIDs, UpdateSongsMask mask, ISongInfo info);
        void DeleteSongs(uint targetID, IList<string> songIDs, ProgressDelegate progress);
        void DeleteSpecifiedSongWhichIsNotPlaylist(uint targetID, IList<string> songIDs, ProgressDelegate progress);
        IDictionary<string, DateTime> GetFileDateTimeDictionary(ProgressDelegate progress);
        /// <summary>
        /// attID and subID take values such as DatabaseAttInfo.LassoAttInfo (1004) with a
        /// DatabaseLassoSubAttInfo sub-ID, matching T_SONGATT's ATT_ID and ATT_SUB_ID columns.
        /// </summary>
        void SetSongAtt(string songID, int attID, int subID, IList<int> intValues, IList<string> strValues);
        DataTable GetSongAttTable();
        DataTable GetInfoTable();
        /// <summary>
        /// Uses the same attID/subID pair as SetSongAtt plus a string key, matching T_INFO's
        /// ATT_ID, ATT_SUB_ID and KEY columns.
        /// </summary>
        void SetInfoTableValue(int attID, int subID, string key, IList<int> intValues, IList<string> strValues);
        DataTable GetPlaylistAttTable();
        DataTable GetTable(string tableName);
        IList<string> ReadWatchFolders();
        #endregion

        #region プレイリスト
        Dictionary<string, string> GetAllPlaylistNames(uint targetID);
        void AddNewPlaylist(uint targetID, string playlistName);
        void RenamePlaylist(uint targetID, string oldName, string newName);
        void DeletePlaylist(uint targetID, string playlistName);
        /// <summary>
        /// The destination comes first: toTarget, then fromTarget.
        /// </summary>
        void CopyPlaylist(uint toTarget, uint fromTarget, string playlistName);
        /// <summary>
        /// The destination target and playlist come first; the source target comes after them,
        /// followed by the song IDs.
        /// </summary>
        void AddPlaylistSongs(uint destTargetID, string playlistName, uint srcTargetID, IList<string> songIDs, ProgressDelegate progress);
        void ReplacePlaylistSong(uint targetID, string playlistName, IList<string> songIDs);
        /// <summary>
        /// Takes int IDs, unlike the string song IDs used by the other song calls.
        /// </summary>
        void DeletePlaylistSong(uint targetID, string playlistName, IList<int> listSongIDs);
        IList<string> ReadPlaylistSong(uint targetID, string playlistName);
        string GetPlaylistID(uint targetID, string playlistName);
        string GetPlaylistName(uint targetID, string playlistID);
        /// <summary>
        /// Names the playlist by ID, not by name; use GetPlaylistID to get the ID from a name.
        /// </summary>
        void SetPlaylistAtt(uint targetID, string playlistID, int attID, int subID, IList<int> intValues, IList<string> strValues);
        PlaylistAttTableInfo GetPlaylistTableInfo(uint targetID, string playlistID, int attID, int subID);
        #endregion
    }
}
