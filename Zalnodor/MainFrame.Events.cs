/*
 * Decides which Edit and Tool menu items are enabled, keeps clipboard contents consistent after
 * deletions, deletes selected songs from the library or from a target playlist, and copies a
 * playlist onto another target, all as part of the main window form. When a menu opens, its
 * handler reads a set of availability properties; these look at which control has focus, what it
 * has selected and what the clipboard holds. The delete methods collect the selected grid rows,
 * run the database changes inside a `_dbMaster` transaction (with a `WaitModalForm` progress
 * dialog for large selections), then reset the player panel if the current song went away and
 * prune the clipboard. Shared state is the grid, the library tree, `_dbMaster`'s current target
 * and playlist, and `PlayerPanelInfo`.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Zalnodor.Common;
using Zalnodor.Controls;
using Zalnodor.DataManager;
using Zalnodor.Lasso;
using Zalnodor.Music.Database;
using Zalnodor.Music.Player;
using Zalnodor.Music.Types;
using Zalnodor.Properties;
using Zalnodor.Utility;
using Zalnodor.Win32;

namespace Zalnodor
{
    partial class MainFrameForm : Form, IMessageFilter
    {
        /// <summary>
        /// Clears the clipboard when it holds a playlist that is being deleted. Both the playlist
        /// id and the target id must match, because the same playlist id can exist on different
        /// targets.
        /// </summary>
        private void UpdateClipboardPlaylistInfoAfterDeletePlaylist(uint deleteTargetId, string deletePlaylistId)
        {
            // Both formats must be present before reading them; the casts below assume each one is
            // there.
            if (Clipboard.ContainsData(DragDropDataFormats.TargetPlaylist) == true &&
                Clipboard.ContainsData(DragDropDataFormats.TargetId) == true)
            {
                IDataObject dataObj = Clipboard.GetDataObject();
                string sourcePlaylistId = (string)dataObj.GetData(DragDropDataFormats.TargetPlaylist);
                uint nSourceId = (uint) dataObj.GetData(DragDropDataFormats.TargetId);
                if (sourcePlaylistId == deletePlaylistId && nSourceId == deleteTargetId)
                {
                    Clipboard.Clear();
                }
            }
        }

        /// <summary>
        /// Removes deleted songs from clipboard content copied from the same target. Example: the
        /// clipboard holds {a, b, c} and {b} is deleted, so the clipboard is rebuilt as {a, c}. If
        /// every song is deleted the clipboard is left empty; if none matched, it is not touched.
        /// </summary>
        private void UpdateClipboardMusicInfoAfterDeleteMusic(uint deleteTargetId, List<string> deleteSongIds)
        {
            if(Clipboard.ContainsData(DragDropDataFormats.SongID) == true &&
                Clipboard.ContainsData(DragDropDataFormats.TargetId) == true)
            {
                List<string> newClipboardData = new List<string>();

                IDataObject dataObj = Clipboard.GetDataObject();
                uint sourceTargetId = (uint)dataObj.GetData(DragDropDataFormats.TargetId);
                // Song ids are only meaningful per target, so clipboard content from another
                // target is left alone.
                if (sourceTargetId == deleteTargetId)
                {
                    string[] sourceSongIds = (string[])dataObj.GetData(DragDropDataFormats.SongID);
                    if (null != sourceSongIds)
                    {
                        foreach (string songId in sourceSongIds)
                        {
                            // `List.Contains` is a linear scan, so this filter costs clipboard
                            // count times delete count.
                            if (false == deleteSongIds.Contains(songId))
                            {
                                newClipboardData.Add(songId);
                            }
                        }
                    }

                    // A count that differs means at least one copied song was deleted. Equal
                    // counts mean nothing changed, which avoids rewriting the clipboard.
                    if (newClipboardData.Count != sourceSongIds.Length)
                    {
                        Clipboard.Clear();

                        if (newClipboardData.Count > 0)
                        {
                            // The rebuilt object carries only the SongID and TargetId formats. Any
                            // other formats on the old clipboard object (artist, album and so on)
                            // are not carried over.
                            DataObject newDataObj = new DataObject();
                            string[] sourceIds = newClipboardData.ToArray();
                            newDataObj.SetData(DragDropDataFormats.SongID, sourceIds);
                            newDataObj.SetData(DragDropDataFormats.TargetId, sourceTargetId);
                            Clipboard.SetDataObject(newDataObj);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the clipboard whenever its content came from the target being deleted, whatever
        /// kind of data it is.
        /// </summary>
        private void UpdateClipboardTargetInfoAfterDeleteTarget(uint deleteTargetId)
        {
            if (Clipboard.ContainsData(DragDropDataFormats.TargetId) == true)
            {
                IDataObject dataObj = Clipboard.GetDataObject();
                uint sourceTargetId = (uint)dataObj.GetData(DragDropDataFormats.TargetId);

                if (sourceTargetId == deleteTargetId)
                {
                    Clipboard.Clear();
                }
            }
        }

        /// <summary>
        /// Returns true when the clipboard holds song ids together with their source target, and
        /// reports that target through `srcTargetId`. The ref value is reset to 0 first, so callers
        /// see 0 whenever the result is false.
        /// </summary>
        private bool IsMusicInfoClipboardAvailable(ref uint srcTargetId)
        {
            srcTargetId = 0;
            IDataObject dataObj = Clipboard.GetDataObject();
            if (dataObj.GetDataPresent(DragDropDataFormats.SongID))
            {
                if (dataObj.GetDataPresent(DragDropDataFormats.TargetId))
                {
                    srcTargetId = (uint)dataObj.GetData(DragDropDataFormats.TargetId);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reports only whether playlist info is on the clipboard. `srcTargetId` is set to 0 and
        /// not filled from the clipboard in this method.
        /// </summary>
        private bool IsPlaylistInfoClipboardAvailable(ref uint srcTargetId)
        {
            srcTargetId = 0;
            IDataObject dataObj = Clipboard.GetDataObject();
            if (dataObj.GetDataPresent(DragDropDataFormats.PaylistInfo))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copy is enabled for a grid with selected rows, a playlist node in the library tree, or
        /// an artist/album list with a selection past the first entry.
        /// </summary>
        private bool IsCopyMenuAvialable
        {
            get
            {
                if (fileListDataGridView.Focused)
                {
                    if (fileListDataGridView.SelectedRows.Count > 0)
                    {
                        return true;
                    }
                }
                else if (libraryTargetTreeView.Focused)
                {
                    IxdavoLibraryTargetTreeNode selectedNode = libraryTargetTreeView.GetSelectedNode();
                    if (selectedNode != null &&
                        selectedNode.Type == IxdavoLibraryTargetTreeViewNodeType.Playlist)
                    {
                        return true;
                    }
                }
                else if (artistListBox.Focused || albumListBox.Focused)
                {
                    ListBox foucedListBox = artistListBox.Focused ? artistListBox : albumListBox;
                    // `SelectedIndex` is -1 with no selection, and index 0 is also excluded here,
                    // so only entries from index 1 on can be copied.
                    if (0 < foucedListBox.SelectedIndex)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Paste is allowed only into a focused tree or grid on a selected, registered target, and
        /// depends on what kind of data the clipboard holds. Any exception while checking is logged
        /// and treated as "not available".
        /// </summary>
        private bool IsPasteMenuAvialable
        {
            get
            {
                try
                {
                    {
                        if (!libraryTargetTreeView.Focused && !fileListDataGridView.Focused)
                        {
                            return false;
                        }

                        if (libraryTargetTreeView.IsUnregistTargetNode)
                        {
                            return false;
                        }

                        // With no target selected, `targetId` becomes 0 and the check below
                        // returns false, so the `PlaylistName` fallback never reaches the later
                        // tests.
                        uint targetId = (_dbMaster.IsTargetSelected) ? _dbMaster.TargetDevice : 0;
                        string playlistId = (_dbMaster.IsTargetSelected) ? _dbMaster.TargetPlaylistName : _dbMaster.PlaylistName;

                        if (targetId == 0)
                        {
                            return false;
                        }
                        // All pasteable clipboard data is expected to carry its source TargetId;
                        // without it there is nothing to resolve the ids against.
                        IDataObject dragDropData = Clipboard.GetDataObject();
                        if (dragDropData.GetDataPresent(DragDropDataFormats.TargetId) == false)
                        {
                            return false;
                        }
                        uint srcTargetId = (uint)dragDropData.GetData(DragDropDataFormats.TargetId);

                        // Song, artist or album data pastes into the current view. An empty
                        // playlist id means the target itself is shown, and pasting there from the
                        // same target is refused. A named playlist refuses only dynamic playlists
                        // with live update.
                        if (dragDropData.GetDataPresent(DragDropDataFormats.SongID) == true ||
                            dragDropData.GetDataPresent(DragDropDataFormats.ArtistName) == true ||
                            dragDropData.GetDataPresent(DragDropDataFormats.AlbumName) == true)
                        {
                            if (playlistId == string.Empty)
                            {
                                if (srcTargetId == targetId)
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                PlaylistTypeInfo playlistInfo = GetTargetPlaylistType(targetId, playlistId);
                                if (playlistInfo.PlaylistTypes == PlaylistTypes.Dynamic &&
                                    playlistInfo.PlaylistSubTypes == PlaylistSubTypes.WithLiveUpdate)
                                {
                                    return false;
                                }
                            }
                            return true;
                        }
                        else if (srcTargetId != targetId &&
                            dragDropData.GetDataPresent(DragDropDataFormats.TargetPlaylist) == true)
                        {
                            PlaylistTypeInfo srcPlaylistInfo = GetTargetPlaylistType(srcTargetId, _dbMaster.GetPlaylistName(srcTargetId,
                                dragDropData.GetData(DragDropDataFormats.TargetPlaylist).ToString()));

                            // Crossfade playlists are accepted only if the destination target's
                            // model supports crossfade. Other subtypes are always accepted here.
                            if (srcPlaylistInfo.PlaylistSubTypes == PlaylistSubTypes.Crossfade)
                            {
                                // The destination is looked up through `_dbMaster.TargetDevice`,
                                // which is the same value as `targetId` on this path.
                                ITargetDevice dest = _dbMaster.TargetDevices[_dbMaster.TargetDevice];
                                TargetExtendInfo extInfo = GetTargetExtendInfo(dest);
                                return CrossfadeUtility.IsAvailableModel(
                                    extInfo.ModelName,
                                    extInfo.ModelType);
                            }

                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    ExceptionLog.Write(e, "catch and continue, on IsPasteMenuAvialable");
                }
                return false;
            }
        }

        /// <summary>
        /// Delete is enabled for the grid when `IsFileDeleteMenuAvailable` agrees. In the library
        /// tree it is enabled only for memo, live-update playlist and ordinary playlist nodes.
        /// </summary>
        private bool IsDeleteMenuAvialable
        {
            get
            {
                if (fileListDataGridView.Focused)
                {
                    if (IsFileDeleteMenuAvailable())
                    {
                        return true;
                    }
                }
                else if (libraryTargetTreeView.Focused)
                {
                    IxdavoLibraryTargetTreeNode selectedNode = libraryTargetTreeView.GetSelectedNode();
                    if (selectedNode != null)
                    {
                        if (selectedNode.Type == IxdavoLibraryTargetTreeViewNodeType.Memo ||
                            selectedNode.Type == IxdavoLibraryTargetTreeViewNodeType.LiveUpdatePlaylist ||
                            selectedNode.Type == IxdavoLibraryTargetTreeViewNodeType.Playlist)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Properties are available for a selected playlist node, for grid rows, or for
        /// artist/album selections. List selections are refused if they include index 0, even when
        /// other entries are also selected.
        /// </summary>
        public bool IsPropertyMenuAvailable
        {
            get
            {
                if (libraryTargetTreeView.Focused)
                {
                    if (libraryTargetTreeView.IsPlaylistNodeSelected)
                    {
                        return true;
                    }
                }
                else if (artistListBox.Focused)
                {
                    if (false == artistListBox.SelectedIndices.Contains(0))
                    {
                        return true;
                    }
                }
                else if (albumListBox.Focused)
                {
                    if (false == albumListBox.SelectedIndices.Contains(0))
                    {
                        return true;
                    }
                }
                else if (fileListDataGridView.Focused)
                {
                    if (0 < fileListDataGridView.SelectedRows.Count)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Select All needs something to select: a non-empty grid, either directly focused or
        /// reached through a tree node whose contents the grid shows. Artist and album lists are
        /// always allowed.
        /// </summary>
        private bool IsSelectAllMenuAvailable
        {
            get
            {
                if (fileListDataGridView.Focused)
                {
                    int count = fileListDataGridView.Rows.Count;
                    if (count.Equals(0))
                    {
                        return false;
                    }
                    return true;
                }
                else if (libraryTargetTreeView.Focused)
                {
                    // Only top, target and playlist-type nodes fill the grid with selectable rows;
                    // memo and other node types return false.
                    switch (libraryTargetTreeView.GetSelectedNodeType())
                    {
                        case IxdavoLibraryTargetTreeViewNodeType.TopNode:
                        case IxdavoLibraryTargetTreeViewNodeType.Target:
                        //playlist
                        case IxdavoLibraryTargetTreeViewNodeType.Playlist:
                        //live up date playlist
                        case IxdavoLibraryTargetTreeViewNodeType.LiveUpdatePlaylist:
                            int count = fileListDataGridView.Rows.Count;
                            if (count.Equals(0))
                            {
                                return false;
                            }
                            return true;
                        default:
                            return false;
                    }
                }
                else if (artistListBox.Focused)
                {
                    return true;
                }
                else if (albumListBox.Focused)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Refreshes the Edit menu each time it opens, so item states follow the current focus and
        /// clipboard.
        /// </summary>
        private void mainMenu_EditMenu_DropDownOpening(object sender, EventArgs e)
        {
            // During synchronous processing the menu is left in the disabled state and none of the
            // availability properties are evaluated.
            if (IsSynchronousProcessing)
            {
                EditMenuEnabledForSynchronousProcessing(false);
                return;
            }

            // Everything is disabled first, then each item below is re-enabled from its own
            // availability check.
            EditMenuEnabledForSynchronousProcessing(false);

            if (IsCopyMenuAvialable)
            {
                mainMenu_EditMenu_Copy.Enabled = true;
            }
            else
            {
                mainMenu_EditMenu_Copy.Enabled = false;
            }

            if (IsPasteMenuAvialable)
            {
                mainMenu_EditMenu_Paste.Enabled = true;
            }
            else
            {
                mainMenu_EditMenu_Paste.Enabled = false;
            }

            if (IsDeleteMenuAvialable)
            {
                mainMenu_EditMenu_Delete.Enabled = true;
            }
            else
            {
                mainMenu_EditMenu_Delete.Enabled = false;
            }

            if (IsSelectAllMenuAvailable)
            {
                mainMenu_EditMenu_SelectAll.Enabled = true;
            }
            else
            {
                mainMenu_EditMenu_SelectAll.Enabled = false;
            }

        }

        /// <summary>
        /// Tool menu items are enabled as a group unless synchronous processing is running.
        /// </summary>
        private void mainMenu_ToolMenu_DropDownOpening(object sender, EventArgs e)
        {
            if (IsSynchronousProcessing)
            {
                ToolMenuEnabledForSynchronousProcessing(false);
                return;
            }
            ToolMenuEnabledForSynchronousProcessing(true);
        }

        /// <summary>
        /// Deletes the selected grid rows after confirmation. A target with a named playlist goes
        /// to `DeleteSelectedPlaylistSongs`; otherwise songs are deleted by `DeleteSongs` (library
        /// view, or a target shown without a playlist). Returns true once the user confirms and the
        /// work finishes, and false when the user declines, nothing is selected, the progress
        /// dialog aborts or no deletable row remains.
        /// </summary>
        private bool DeleteSelectedSongInfo()
        {
            bool processSuccesse = false;

            if (fileListDataGridView.SelectedRows.Count > 0)
            {
                try
                {
                    // Background work is suspended before the dialog and the deletion, so it does
                    // not touch rows being removed; the finally block resumes it.
                    backgroundFP.Suspend();
                    BackgroundAnalyzeSuspend();

                    DialogResult dr = MessageBox.Show(Resources.String_DeleteMessage_Music
                        + Environment.NewLine + Resources.String_DeleteMessage_MusicSubMessage,
                        this.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dr.Equals(DialogResult.Yes))
                    {
                        List<string> songList = new List<string>();
                        fileListDataGridView.GetStartSeletedRowIndex();

                        // `NowTargetID` 0 stands for the library, which has no playlist, so
                        // `playlistId` is forced empty and the song-deletion branch runs.
                        UInt32 targetID = fileListDataGridView.NowTargetID;
                        bool isTargetDevice = true;
                        string playlistId = null;
                        if (targetID.Equals(0))
                        {
                            playlistId = string.Empty;
                        }
                        else
                        {
                            playlistId = _dbMaster.TargetPlaylistName;
                        }

                        // A target with no playlist selected also yields an empty name and is
                        // handled like the library, deleting songs by id.
                        if (playlistId.Equals(""))
                        {
                            isTargetDevice = false;
                        }

                        if (isTargetDevice)
                        {
                            DeleteSelectedPlaylistSongs(targetID, playlistId);
                        }
                        else
                        {
                            // The cursor is saved before switching to the wait cursor and restored
                            // in the finally block, even on early return.
                            Cursor reChartCursor = Cursor;

                            try
                            {
                                WaitModalForm.PrepareMethodDelegate prepareMethod = null;
                                WaitModalForm.DoWorkMethodDelegate doWorkMethod = null;
                                {
                                    Cursor = Cursors.WaitCursor;
                                    bool isDeletedPlayingSong = false;

                                    WaitModalForm progressFrm = null;

                                    int deleteSongCount = fileListDataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected);
                                    // Only selections larger than
                                    // `C_DELETE_PROGRESS_ITEM_MIN_COUNT` get the modal progress
                                    // dialog. Smaller ones run inline in the else branch with the
                                    // same row filtering.
                                    if (C_DELETE_PROGRESS_ITEM_MIN_COUNT < deleteSongCount)
                                    {
                                        progressFrm = new WaitModalForm();
                                        progressFrm.Text = ProductName;
                                        progressFrm.Label.Text = Resources.String_Message_Wait;

                                        // `prepareMethod` is still null here, so the `??` always
                                        // assigns and uses this lambda. It gathers deletable song
                                        // ids and returns false when none remain.
                                        progressFrm.PrepareMethod = prepareMethod ??
                                            (
                                                prepareMethod = () =>
                                                {
                                                    fileListDataGridView.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                                                    bool isExistDynamic = false;
                                                    foreach (DataGridViewRow row in fileListDataGridView.SelectedRows)
                                                    {
                                                        // Rows that `ContainsDynamicPlaylistSongs` flags are
                                                        // skipped and only reported once by the message
                                                        // below, so a mixed selection still deletes the
                                                        // rest.
                                                        if (false == ContainsDynamicPlaylistSongs(row))
                                                        {
                                                            string songId = (string)row.Cells["SONG_ID"].Value;
                                                            // Each collected row is deselected and removed from
                                                            // the grid's saved selection, so the deleted songs
                                                            // are not restored as selected after the refresh.
                                                            row.Selected = false;
                                                            songList.Add(songId);

                                                            fileListDataGridView.RemoveCurrentGridSelectionFromSaveList(
                                                                songId,
                                                                (int)row.Cells["LISTSONG_ID"].Value);

                                                            // The player panel is cleared after the deletion
                                                            // only if it shows one of these songs on this
                                                            // target.
                                                            if (IsPlayingSongDeleted(targetID, songId))
                                                            {
                                                                isDeletedPlayingSong = true;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            isExistDynamic = true;
                                                        }
                                                        // Pumps messages between rows so the progress dialog
                                                        // stays responsive during long selections.
                                                        Application.DoEvents();
                                                    }
                                                    if (isExistDynamic == true)
                                                    {
                                                        MessageBox.Show(Resources.String_Message_CanNotDeleteDongInPlaylist, ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                                    }
                                                    if (songList.Count > 0)
                                                    {
                                                        return true;
                                                    }
                                                    else
                                                    {
                                                        return false;
                                                    }
                                                }
                                            );

                                        progressFrm.DoWorkMethod = doWorkMethod ??
                                            (doWorkMethod =
                                            () =>
                                            {
                                                progressFrm.ProgressBar.Maximum = 100;
                                                progressFrm.ProgressBar.Style = ProgressBarStyle.Blocks;
                                                // All song deletions commit as one transaction.
                                                // Progress is reported per phase, for example phase
                                                // 3 of 8 gives (3/8)*100 = 37.5, which truncates to
                                                // 37.
                                                using (IDbTransaction trans = _dbMaster.BeginTrans())
                                                {

                                                    int percentage = 0;

                                                    _dbMaster.DeleteSongs(
                                                    targetID,
                                                        songList,
                                                        delegate(int nPhase, int nTotalPhase)
                                                        {
                                                            percentage = (int)(((float)nPhase / (float)nTotalPhase) * 100);
                                                            // The bar is redrawn only when the whole-number
                                                            // percentage changes, which keeps `DoEvents` calls
                                                            // down to about one per percent.
                                                            if (progressFrm.ProgressBar.Value != percentage)
                                                            {
                                                                progressFrm.ProgressBar.Value = percentage;
                                                                Application.DoEvents();
                                                            }
                                                            return true;
                                                        }
                                                        );

                                                    Application.DoEvents();
                                                    trans.Commit();
                                                }
                                                progressFrm.Close();
                                                return true;
                                            }
                                            );

                                        // An Abort result returns false without the player,
                                        // clipboard and view updates below.
                                        if (progressFrm.ShowDialog() == DialogResult.Abort)
                                        {
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        fileListDataGridView.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                                        bool isExistDynamic = false;
                                        foreach (DataGridViewRow row in fileListDataGridView.SelectedRows)
                                        {
                                            if (false == ContainsDynamicPlaylistSongs(row))
                                            {
                                                string songId = (string)row.Cells["SONG_ID"].Value;
                                                row.Selected = false;
                                                songList.Add(songId);

                                                fileListDataGridView.RemoveCurrentGridSelectionFromSaveList(
                                                    songId,
                                                    (int)row.Cells["LISTSONG_ID"].Value);

                                                if (true == IsPlayingSongDeleted(targetID, songId))
                                                {
                                                    isDeletedPlayingSong = true;
                                                }
                                            }
                                            else
                                            {
                                                isExistDynamic = true;
                                            }
                                        }
                                        if (isExistDynamic == true)
                                        {
                                            MessageBox.Show(Resources.String_Message_CanNotDeleteDongInPlaylist, ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                        }
                                        // No deletable rows (all dynamic-playlist songs) means
                                        // nothing to delete and no refresh.
                                        if (songList.Count == 0)
                                        {
                                            return false;
                                        }

                                        using (IDbTransaction trans = _dbMaster.BeginTrans())
                                        {
                                            // The inline path passes a callback that only returns
                                            // true, so progress is ignored for small selections.
                                            _dbMaster.DeleteSongs(
                                                    targetID,
                                                    songList,
                                                    delegate(int nPhase, int nTotalPhase)
                                                    {
                                                        return true;
                                                    }
                                                    );

                                            trans.Commit();
                                        }



                                    }
                                    // This runs after the transaction commits, so the player is
                                    // reset only for songs that were actually deleted.
                                    if (isDeletedPlayingSong)
                                    {
                                        ClearPlayerPanelInfo();
                                        UpdatePlaybackButtonEnabled();
                                    }

                                    // Drops the deleted songs from any song-id clipboard content
                                    // for this target.
                                    UpdateClipboardMusicInfoAfterDeleteMusic(targetID, songList);
                                }
                            }
                            finally
                            {
                                Cursor = reChartCursor;
                            }

                        }

                        // Free space is refreshed only for a real target; the library (id 0) has
                        // none to report.
                        if (targetID > 0)
                        {
                            UpdateTargetFreeSpace();
                        }

                        // The database view is refreshed before the form's views, which read from
                        // it.
                        _dbMaster.RefreshView();
                        RefreshViewWithoutTargetView();

                        return true;
                    }
                }
                finally
                {
                    if (backgroundFP.IsSuspended)
                    {
                        backgroundFP.Resume();
                    }
                    else
                    {
                        BackgroundAnalyzeResume();
                    }
                }

            }

            return processSuccesse;
        }

        /// <summary>
        /// Matches the playing song by target and song id. This is used when songs themselves are
        /// deleted, so every occurrence of the song counts.
        /// </summary>
        private bool IsPlayingSongDeleted(uint targetID, string songId)
        {
            if (PlayerPanelInfo.IsReady &&
                targetID == PlayerPanelInfo.TargetID &&
                songId == PlayerPanelInfo.SongID)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches by target, playlist name and list-song id, not song id. Removing one playlist
        /// entry affects playback only if that exact entry is playing, not another copy of the same
        /// song.
        /// </summary>
        private bool IsPlayingSongDeleted(uint targetID, string songId, string playlistName, int listSongId)
        {
            if (PlayerPanelInfo.IsReady &&
                targetID == PlayerPanelInfo.TargetID &&
                playlistName == PlayerPanelInfo.PlaylistName &&
                listSongId == PlayerPanelInfo.ListSongId)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the selected entries from a target playlist and, if the user agrees, deletes
        /// those songs from the target via `DeleteSpecifiedSongWhichIsNotPlaylist`. Returns false
        /// at once for target 0 or an empty playlist name. All database changes share one
        /// transaction that commits at the end.
        /// </summary>
        private bool DeleteSelectedPlaylistSongs(uint targetId, string playlistName)
        {
            if (targetId == 0 || string.IsNullOrEmpty(playlistName))
            {
                return false;
            }

            bool processSuccesse = false;

            // An Abort from the progress dialog returns inside this block, leaving it without
            // calling Commit.
            using (IDbTransaction trans = _dbMaster.BeginTrans())
            {
                WaitModalForm.PrepareMethodDelegate prepareMethod = null;
                WaitModalForm.DoWorkMethodDelegate doWorkMethod = null;
                {
                    WaitModalForm progressFrm = null;
                    List<int> listSongIds = new List<int>();
                    List<string> playlistSongs = new List<string>();

                    bool isDeletedPlayingSong = false;

                    int deleteSongCount = fileListDataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected);
                    if (C_DELETE_PROGRESS_ITEM_MIN_COUNT < deleteSongCount)
                    {
                        progressFrm = new WaitModalForm();
                        progressFrm.Text = ProductName;
                        progressFrm.Label.Text = Resources.String_Message_Wait;

                        // `prepareMethod` is null here, so this lambda is always used. It collects
                        // list-song ids for the playlist removal and song ids for the optional
                        // removal from the target, then asks the follow-up question.
                        progressFrm.PrepareMethod = prepareMethod ??
                            (
                                prepareMethod = () =>
                                {
                                    fileListDataGridView.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                                    foreach (DataGridViewRow row in fileListDataGridView.SelectedRows)
                                    {
                                        string songId = (string)row.Cells["SONG_ID"].Value;
                                        int listSongId = (int)row.Cells["LISTSONG_ID"].Value;

                                        listSongIds.Add(listSongId);

                                        // The guard at the top already rejects target 0, so every
                                        // song id is collected here.
                                        if (targetId != 0)
                                        {
                                            playlistSongs.Add(songId);
                                        }

                                        fileListDataGridView.RemoveCurrentGridSelectionFromSaveList(
                                            songId,
                                            listSongId);

                                        if (IsPlayingSongDeleted(targetId, songId, playlistName, listSongId))
                                        {
                                            isDeletedPlayingSong = true;
                                        }
                                        Application.DoEvents();
                                    }

                                    if (0 < playlistSongs.Count)
                                    {
                                        // Answering No clears `playlistSongs`, which keeps the
                                        // playlist removal but skips deleting the songs from the
                                        // target.
                                        if (MessageBox.Show(Resources.String_DeleteMessage_PlaylistSongDeleteFromTarget,
                                            AssemblyInfoAccesser.ProductName, MessageBoxButtons.YesNo,
                                            MessageBoxIcon.Question) == DialogResult.No)
                                        {
                                            playlistSongs.Clear();
                                        }
                                    }
                                    return true;
                                }
                            );
                        progressFrm.DoWorkMethod = doWorkMethod ??
                            (doWorkMethod =
                                () =>
                                {
                                    // Playlist entries are removed before the song cleanup, so
                                    // songs are no longer held by this playlist when the cleanup
                                    // runs.
                                    _dbMaster.DeletePlaylistSong(targetId, playlistName, listSongIds);
                                    Application.DoEvents();

                                    progressFrm.ProgressBar.Maximum = 100;
                                    progressFrm.ProgressBar.Style = ProgressBarStyle.Blocks;
                                    int percentage = 0;
                                    _dbMaster.DeleteSpecifiedSongWhichIsNotPlaylist(targetId, playlistSongs,
                                        delegate(int nPhase, int nTotalPhase)
                                        {
                                            // Same percentage scheme as song deletion: phase 1 of
                                            // 4 gives 25.
                                            percentage = (int)(((float)nPhase / (float)nTotalPhase) * 100);
                                            if (progressFrm.ProgressBar.Value != percentage)
                                            {
                                                progressFrm.ProgressBar.Value = percentage;
                                                Application.DoEvents();
                                            }
                                            return true;
                                        }
                                    );
                                    Application.DoEvents();
                                    progressFrm.Close();
                                    return true;
                                }
                            );
                        if (progressFrm.ShowDialog() == DialogResult.Abort)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // The small-selection path does the same collection without `DoEvents` or
                        // a progress dialog.
                        foreach (DataGridViewRow row in fileListDataGridView.SelectedRows)
                        {
                            string songId = (string)row.Cells["SONG_ID"].Value;
                            int listSongId = (int)row.Cells["LISTSONG_ID"].Value;

                            listSongIds.Add(listSongId);
                            if (targetId != 0)
                            {
                                playlistSongs.Add(songId);
                            }

                            fileListDataGridView.RemoveCurrentGridSelectionFromSaveList(
                                songId,
                                listSongId);
                            if (true == IsPlayingSongDeleted(targetId, songId, playlistName, listSongId))
                            {
                                isDeletedPlayingSong = true;
                            }
                        }

                        if (0 < playlistSongs.Count)
                        {
                            if (MessageBox.Show(Resources.String_DeleteMessage_PlaylistSongDeleteFromTarget,
                                AssemblyInfoAccesser.ProductName, MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question) == DialogResult.No)
                            {
                                playlistSongs.Clear();
                            }
                        }

                        _dbMaster.DeletePlaylistSong(targetId, playlistName, listSongIds);
                        // The inline path calls the song cleanup only when songs remain after the
                        // confirmation question.
                        if (0 < playlistSongs.Count)
                        {
                            _dbMaster.DeleteSpecifiedSongWhichIsNotPlaylist(targetId, playlistSongs,
                                delegate(int nPhase, int nTotalPhase)
                                {
                                    return true;
                                }
                                );
                        }

                    }
                    trans.Commit();

                    // The player panel is reset after commit if the exact playing playlist entry
                    // was among those removed.
                    if (isDeletedPlayingSong)
                    {
                        ClearPlayerPanelInfo();
                        UpdatePlaybackButtonEnabled();
                    }
                }
            }

            return processSuccesse;
        }

        #region AddPlaylist

        /// <summary>
        /// Creates a playlist named `addPlaylistName` on `destTargetId` and fills it with the songs
        /// of the playlist of the same name on `srcTargetId`. Returns false if the destination
        /// already has `MaxPlaylistAllowLimit` playlists or if creating the playlist fails.
        /// </summary>
        private bool AddPlaylistToTarget(uint destTargetId, uint srcTargetId, string addPlaylistName)
        {
            bool isSucceseed = false;

            // The current target is captured first so it can be restored after the copy.
            uint settingTargetID = _dbMaster.TargetDevice;
            if (_dbMaster.GetAllPlaylistNames(destTargetId).Count >= PlaylistDefines.MaxPlaylistAllowLimit)
            {
                MessageBox.Show(Resources.String_PlaylistExeedAllowLimit,
                    this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            try
            {
                _dbMaster.AddNewPlaylist(destTargetId, addPlaylistName);
                isSucceseed = true;
            }
            catch (MusicRecordException ex)
            {
                // A duplicate name gets its own message; every other `MusicRecordException` shows
                // the generic add-playlist error. Songs are not copied in either case.
                string message = null;
                if (ex.errorType == MusicRecordException.ErrorType.SamePlaylistNameOnRecord)
                {
                    message = Resources.String_SamePlaylistNameErrorForAddNewPlaylist;
                }
                else
                {
                    message = Resources.String_UnknownErrorForAddNewPlaylist;
                }
                MessageBox.Show(message,
                   this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                isSucceseed = false;
            }

            if (isSucceseed)
            {
                Cursor = Cursors.WaitCursor;

                // Songs are read by name from the source target, so the source playlist must have
                // exactly the name given for the new one.
                IList<string> destSongs = _dbMaster.ReadPlaylistSong(srcTargetId, addPlaylistName);
                _dbMaster.AddPlaylistSongs(destTargetId, addPlaylistName, srcTargetId, destSongs, null);

                Cursor = Cursors.Default;

                // If the selected target differs from the destination, `_dbMaster.TargetDevice` is
                // set back to the value captured at entry.
                if (settingTargetID != destTargetId)
                {
                    _dbMaster.TargetDevice = settingTargetID;
                }

                // When the source is the library (id 0), the new playlist becomes the current
                // playlist, and the view title and free space are updated to show it.
                if (srcTargetId == 0)
                {
                    _dbMaster.PlaylistName = addPlaylistName;
                    UpdateFileListViewTitle(addPlaylistName);
                    UpdateTargetFreeSpace();
                }
            }

            return isSucceseed;
        }
        #endregion AddPlaylist
    }
}
