/*
 * Drives the running main window through the MainWindow helper to check playlists in the
 * library/target tree, the file-list grid, the player panel, ratings and album art. Start builds
 * each test's library before the window opens: three tagged 12-second WAV songs, a CD-R folder
 * device and, if asked, one playlist. It then closes the database and shows the window. Tests act
 * on the UI thread through Do, Field and Call, and stand in for mouse and drag input by raising
 * the controls' protected On* methods by reflection. They check both the database and the static
 * PlayerPanelInfo fields, polling with Until where playback ends on its own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Zalnodor;
using Zalnodor.Common;
using Zalnodor.Controls;
using Zalnodor.Music.Database;
using Zalnodor.Music.File;
using Zalnodor.Music.Player;
using Zalnodor.Music.Types;

/// <summary>
/// The playlists of the library/target tree, the player panel, the rating and the album art, run in the main window as the program starts it.
/// </summary>
public class MainWindowPlaylistPlayerTests
{
    /// <summary>
    /// The one playlist name that Start creates and that the tests later look up with
    /// GetPlaylistNode and ReadPlaylistSong; both sides must use the same constant.
    /// </summary>
    private const string ListName = "リスト";

    /// <summary>
    /// Starts the window on a library of three songs (Alpha and Beta by "Artist A" on "Album 1", Gamma by "Artist B" on "Album 2")
    /// and a CD-R folder target; with <paramref name="list"/> the target holds a playlist of those songs (by index, in that order).
    /// </summary>
    private static MainWindow Start(out string[] ids, out uint target, int[] list = null)
    {
        // Must run before OpenLibrary: the constructor points XDG_DATA_HOME at a new temporary
        // home, and on Unix LocalApplicationData follows that variable, so the library below is
        // made inside this test's home.
        MainWindow w = new MainWindow();
        // the panel's playing song is kept for the process: a window of an earlier test must not leave one
        typeof(MainFrameForm).Assembly.GetType("Zalnodor.PlayerPanelInfo").GetField("SongID").SetValue(null, null);
        // The window opens this database file itself once started, so it is filled here and closed
        // before w.Start.
        IMasterDatabase2 db = MainWindow.OpenLibrary();
        // Each entry is title, artist, album; entry i becomes track i + 1, so Alpha is 1, Beta 2
        // and Gamma 3.
        string[][] songs = { new[] { "Alpha", "Artist A", "Album 1" }, new[] { "Beta", "Artist A", "Album 1" }, new[] { "Gamma", "Artist B", "Album 2" } };
        ids = new string[songs.Length];
        for (int i = 0; i < songs.Length; i++)
        {
            // Twelve seconds gives room for the later seek to 10 s and the climax point at 7 s,
            // with the song still ending soon enough for Until.
            string wav = MainWindow.MakeSong(Path.Combine(w.Home, "music", songs[i][0] + ".wav"), songs[i][0], songs[i][1], songs[i][2], track: (uint)i + 1, seconds: 12);
            // ids[i] belongs to songs[i], so the indices passed in list refer to this order.
            // Target 0 is the library, as in FindSongByID(0, ...) and the TargetId 0u drag data
            // below.
            ids[i] = db.AddSong_NoEvent(0, SongFinder.GetSongFile(wav).readSongInfo(), null);
        }
        string folder = Path.Combine(w.Home, "cdr");
        Directory.CreateDirectory(folder);
        // A CD-R device over the new folder, with 100 as its capacity argument, a blank 16x16
        // picture and FileMask.Any; its TargetID is read after AddDevice and returned through
        // target.
        ITargetDevice dev = StandardTargetDevice.CreateCDRDevice("CDR", ManagedPathContext.Create().GetManagedPath(folder), 100, PictureContents.FromImage(new Bitmap(16, 16)), FileMask.Any);
        db.AddDevice(dev);
        target = dev.TargetID;
        // A null list makes no playlist. An empty array makes an empty playlist (used by the drop
        // test), and AddPlaylistSongs is then skipped because there is nothing to add.
        if (list != null)
        {
            db.AddNewPlaylist(target, ListName);
            // Copied to a local because C# does not let a lambda use an out parameter such as ids.
            string[] songIds = ids;
            // Songs are inserted from position 0 in the given order; for example {0, 1, 2} gives
            // Alpha, Beta, Gamma.
            if (list.Length > 0) db.AddPlaylistSongs(target, ListName, 0, Array.ConvertAll(list, i => songIds[i]), null);
        }
        db.CloseDatabase();
        return w.Start();
    }

    /// <summary>
    /// Reads a static field of PlayerPanelInfo by name (SongID, PlaylistName, ZapTime,
    /// ZapPlayTime). Static values outlive a window, which is why Start clears SongID first.
    /// </summary>
    private static object Panel(string field)
    {
        return typeof(MainFrameForm).Assembly.GetType("Zalnodor.PlayerPanelInfo").GetField(field).GetValue(null);
    }

    /// <summary>Raises a control's event as the framework does (OnDragOver, OnDoubleClick ...).</summary>
    private static void Raise(Control c, string method, EventArgs e)
    {
        // The overload is chosen by the runtime type of e, so a DragEventArgs finds
        // OnDragOver(DragEventArgs). Callers run it inside w.Do because the handlers touch
        // controls.
        c.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
    }

    /// <summary>Drags data over a point of a control and drops it there if the control accepts it; gives the effect shown.</summary>
    private static DragDropEffects Drop(Control c, Point client, IDataObject data)
    {
        // DragEventArgs carries screen coordinates, as in a real drag, so a handler that converts
        // back with PointToClient lands on the given client point.
        Point p = c.PointToScreen(client);
        // Key state 0, Copy and Move allowed, and effect None at first; the control's enter and
        // over handlers must set Effect.
        DragEventArgs e = new DragEventArgs(data, 0, p.X, p.Y, DragDropEffects.Copy | DragDropEffects.Move, DragDropEffects.None);
        Raise(c, "OnDragEnter", e);
        Raise(c, "OnDragOver", e);
        DragDropEffects effect = e.Effect;
        // As in a real drag, nothing is dropped when the control refuses the data (effect None).
        if (effect != DragDropEffects.None) Raise(c, "OnDragDrop", e);
        return effect;
    }

    /// <summary>
    /// The middle of the node's bounds in the tree's client coordinates, a point that hits this
    /// node when Drop converts it.
    /// </summary>
    private static Point Center(TreeNode node)
    {
        return new Point(node.Bounds.X + node.Bounds.Width / 2, node.Bounds.Y + node.Bounds.Height / 2);
    }

    /// <summary>Opens a menu and clicks one of its items, as the user does; gives the item's caption as shown.</summary>
    private static string Menu(MainWindow w, string menu, string item)
    {
        // The whole sequence runs on the UI thread. The caption is read before the click, so it is
        // the text shown while the menu was open and not what the click may change it to.
        return w.Do(f =>
        {
            w.Field<ToolStripMenuItem>(menu).ShowDropDown();
            string caption = w.Field<ToolStripMenuItem>(item).Text;
            w.Field<ToolStripMenuItem>(item).PerformClick();
            w.Field<ToolStripMenuItem>(menu).HideDropDown();
            return caption;
        });
    }

    /// <summary>
    /// rows needs at least one index, and rows[0] becomes the current cell. The first visible
    /// column is used because DataGridView refuses to make a cell of a hidden column current.
    /// </summary>
    private static void SelectRows(DataGridView grid, params int[] rows)
    {
        grid.ClearSelection();
        DataGridViewColumn shown = null;
        foreach (DataGridViewColumn c in grid.Columns) if (c.Visible && shown == null) shown = c;
        grid.CurrentCell = grid.Rows[rows[0]].Cells[shown.Index];
        foreach (int r in rows) grid.Rows[r].Selected = true;
    }

    /// <summary>
    /// Finds a row by its SONG_ID cell and returns -1 when no row has that id.
    /// </summary>
    private static int RowOf(DataGridView grid, string id)
    {
        foreach (DataGridViewRow row in grid.Rows) if ((string)row.Cells["SONG_ID"].Value == id) return row.Index;
        return -1;
    }

    private static string[] RowIds(DataGridView grid)
    {
        List<string> list = new List<string>();
        foreach (DataGridViewRow row in grid.Rows) list.Add((string)row.Cells["SONG_ID"].Value);
        return list.ToArray();
    }

    /// <summary>
    /// Checks done on the UI thread every 100 ms, and each Wait lets posted work and timers run. It
    /// gives up quietly after the limit (50 checks by default), so the caller asserts afterwards.
    /// </summary>
    private static void Until(MainWindow w, Func<bool> done, int milliseconds = 5000)
    {
        for (int waited = 0; waited < milliseconds && !w.Do(f => done()); waited += 100) w.Wait(100);
    }

    [Fact]
    public void PlaylistIsCreatedRenamedAndDeletedInTheTree()
    {
        using (MainWindow w = Start(out string[] ids, out uint target))
        {
            IxdavoLibraryTargetTreeView tree = w.Field<IxdavoLibraryTargetTreeView>("libraryTargetTreeView");
            IMasterDatabase2 db = w.Field<IMasterDatabase2>("_dbMaster");

            // The target's first child node is selected so that New Playlist makes the list under
            // this device.
            w.Do(f => tree.SelectedNode = tree.GetTargetNode(target).Nodes[0]);
            Menu(w, "mainMenu_FileMenu", "mainMenu_FileMenu_NewPlaylist");
            List<string> names = w.Do(f => new List<string>(db.GetAllPlaylistNames(target).Keys));
            // The test takes whatever default name the program gives, and only requires that
            // exactly one playlist exists.
            string name = Assert.Single(names);
            Assert.NotNull(w.Do(f => tree.GetPlaylistNode(target, name)));

            // rename from the tree's context menu: the new name typed into the node's label
            w.Do(f =>
            {
                tree.SelectedNode = tree.GetPlaylistNode(target, name);
                w.Field<ToolStripMenuItem>("libraryTargetContextMenu_Rename").PerformClick();
                // The label editor is looked for among the tree's child controls. EndEdit(false)
                // then commits the typed text instead of cancelling it.
                foreach (Control c in tree.Controls) if (c is TextBox) c.Text = "ドライブ用";
                tree.SelectedNode.EndEdit(false);
            });
            Assert.Equal(new[] { "ドライブ用" }, w.Do(f => new List<string>(db.GetAllPlaylistNames(target).Keys)));

            // delete from the tree's context menu, confirmed
            w.OnDialog = d => { d.DialogResult = DialogResult.OK; return true; };
            // The delete confirmation opens during PerformClick; the harness timer answers it
            // through OnDialog with OK, and Invoke returns after the click has finished.
            w.Do(f => { tree.SelectedNode = tree.GetPlaylistNode(target, "ドライブ用"); w.Field<ToolStripMenuItem>("libraryTargetContextMenu_Delete").PerformClick(); });
            Assert.Empty(w.Do(f => db.GetAllPlaylistNames(target)));
            Assert.Null(w.Do(f => tree.GetPlaylistNode(target, "ドライブ用")));
        }
    }

    [Fact]
    public void PlaylistRowsAreReorderedByDragging()
    {
        using (MainWindow w = Start(out string[] ids, out uint target, new[] { 0, 1, 2 }))
        {
            IxdavoLibraryTargetTreeView tree = w.Field<IxdavoLibraryTargetTreeView>("libraryTargetTreeView");
            IxdavoDataGridView grid = w.Field<IxdavoDataGridView>("fileListDataGridView");
            w.Do(f => tree.SelectedNode = tree.GetPlaylistNode(target, ListName));
            Assert.Equal(ids, w.Do(f => RowIds(grid)));

            // the first row dragged below the last one
            DragDropEffects effect = w.Do(f =>
            {
                SelectRows(grid, 0);
                DataObject data = new DataObject();
                // The drag data holds the selected song IDs and the grid's current target, the
                // same two formats that the tree drop test uses.
                data.SetData(DragDropDataFormats.SongID, grid.GetSelectedRowList().ToArray());
                data.SetData(DragDropDataFormats.TargetId, grid.NowTargetID);
                Rectangle last = grid.GetRowDisplayRectangle(grid.Rows.Count - 1, false);
                // A point 20 px in and 5 px below the last row's bottom edge, which is past the
                // end of the list.
                return Drop(grid, new Point(last.X + 20, last.Bottom + 5), data);
            });

            // Move rather than Copy, because the rows stay within the same target; moving row 0
            // past the end gives Beta, Gamma, Alpha.
            Assert.Equal(DragDropEffects.Move, effect);
            string[] expected = { ids[1], ids[2], ids[0] };
            // Both the stored playlist order and the rows the grid shows must follow the new
            // order.
            Assert.Equal(expected, w.Do(f => new List<string>(w.Field<IMasterDatabase2>("_dbMaster").ReadPlaylistSong(target, ListName)).ToArray()));
            Assert.Equal(expected, w.Do(f => RowIds(grid)));
        }
    }

    [Fact]
    public void SongsArtistsAndAlbumsDroppedOnAPlaylistOrADevice()
    {
        using (MainWindow w = Start(out string[] ids, out uint target, new int[0]))
        {
            IxdavoLibraryTargetTreeView tree = w.Field<IxdavoLibraryTargetTreeView>("libraryTargetTreeView");
            IMasterDatabase2 db = w.Field<IMasterDatabase2>("_dbMaster");
            Func<string, List<string>> songsOf = name => w.Do(f => new List<string>(db.ReadPlaylistSong(target, name)));

            // songs dragged from the library's file list onto the playlist
            DataObject songs = new DataObject();
            songs.SetData(DragDropDataFormats.SongID, new[] { ids[2] });
            // TargetId 0u marks the songs as dragged from the library's list.
            songs.SetData(DragDropDataFormats.TargetId, 0u);
            Assert.Equal(DragDropEffects.Copy, w.Do(f => Drop(tree, Center(tree.GetPlaylistNode(target, ListName)), songs)));
            Assert.Equal(new[] { ids[2] }, songsOf(ListName));

            // an artist dragged onto the device's songs
            DataObject artist = new DataObject();
            artist.SetData(DragDropDataFormats.ArtistName, new DragDropDataArtistAlbum(0, string.Empty) { ArtistName = new[] { "Artist A" } });
            // Nodes[0] of the target is the device's songs node, the same node that New Playlist
            // was made under in the first test.
            Assert.Equal(DragDropEffects.Copy, w.Do(f => Drop(tree, Center(tree.GetTargetNode(target).Nodes[0]), artist)));
            List<string> device = songsOf(string.Empty);
            device.Sort();
            List<string> expected = new List<string> { ids[0], ids[1], ids[2] };
            expected.Sort();
            // Sorted because only the set is checked: Alpha and Beta from Artist A, and Gamma,
            // which the earlier drop put into the playlist.
            Assert.Equal(expected, device);

            // an album dragged onto the playlist
            DataObject album = new DataObject();
            album.SetData(DragDropDataFormats.AlbumName, new DragDropDataArtistAlbum(0, string.Empty) { AlbumName = new[] { "Album 1" } });
            Assert.Equal(DragDropEffects.Copy, w.Do(f => Drop(tree, Center(tree.GetPlaylistNode(target, ListName)), album)));
            List<string> list = songsOf(ListName);
            Assert.Equal(3, list.Count);
            // Album 1 adds Alpha and Beta after the Gamma already there; the order between those
            // two is not checked.
            Assert.Equal(ids[2], list[0]);
            Assert.Contains(ids[0], list);
            Assert.Contains(ids[1], list);
        }
    }

    [Fact]
    public void DoubleClickOnAPlaylistPlaysIt()
    {
        using (MainWindow w = Start(out string[] ids, out uint target, new[] { 0, 1, 2 }))
        {
            IxdavoLibraryTargetTreeView tree = w.Field<IxdavoLibraryTargetTreeView>("libraryTargetTreeView");
            MusicPlayer player = w.Field<MusicPlayer>("_musicPlayer");
            // Selecting the node and raising OnDoubleClick stands in for a double click on the
            // playlist.
            w.Do(f => { tree.SelectedNode = tree.GetPlaylistNode(target, ListName); Raise(tree, "OnDoubleClick", EventArgs.Empty); });

            Assert.Equal(PlayState.PlayStarted, w.Do(f => player.PlayState));
            Assert.Equal(ids[0], Panel("SongID"));
            Assert.Equal(ListName, Panel("PlaylistName"));
            Assert.Equal("Alpha", w.Do(f => w.Field<IxdavoTrackNameLabel>("playerPanel_TrackName").DisplayText));
        }
    }

    [Fact]
    public void PlayPauseNextPreviousAndShowThePlayingSong()
    {
        using (MainWindow w = Start(out string[] ids, out uint target))
        {
            IxdavoDataGridView grid = w.Field<IxdavoDataGridView>("fileListDataGridView");
            MusicPlayer player = w.Field<MusicPlayer>("_musicPlayer");
            // Expected IDs come from the grid rows, since the grid's order need not match ids.
            string[] rows = w.Do(f => RowIds(grid));
            w.Do(f => SelectRows(grid, 0));

            // Each click toggles play and pause. The caption seen before the click follows the
            // state, switching between the two menu texts.
            Assert.Equal("再生(&P)", Menu(w, "mainMenu_PlayMenu", "mainMenu_PlayMenu_Play"));
            Assert.Equal(PlayState.PlayStarted, w.Do(f => player.PlayState));
            Assert.Equal(rows[0], Panel("SongID"));
            Assert.Equal("一時停止(&P)", Menu(w, "mainMenu_PlayMenu", "mainMenu_PlayMenu_Play"));
            Assert.Equal(PlayState.Paused, w.Do(f => player.PlayState));
            Assert.Equal("再生(&P)", Menu(w, "mainMenu_PlayMenu", "mainMenu_PlayMenu_Play"));
            Assert.Equal(PlayState.PlayStarted, w.Do(f => player.PlayState));

            Menu(w, "mainMenu_PlayMenu", "mainMenu_PlayMenu_Next");
            Assert.Equal(rows[1], Panel("SongID"));
            Assert.Equal(PlayState.PlayStarted, w.Do(f => player.PlayState));
            Menu(w, "mainMenu_PlayMenu", "mainMenu_PlayMenu_Previous");
            Assert.Equal(rows[0], Panel("SongID"));
            Assert.Equal(PlayState.PlayStarted, w.Do(f => player.PlayState));

            // another row chosen, then the playing song is shown again
            w.Do(f => SelectRows(grid, 2));
            // Called with a null sender; the handler must move the selection back to the row of
            // the playing song.
            w.Call("buttonShowSong_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { rows[0] }, w.Do(f => grid.GetSelectedRowList().ToArray()));
        }
    }

    [Fact]
    public void PlayFromTheListSeekAndStopAtTheEnd()
    {
        using (MainWindow w = Start(out string[] ids, out uint target))
        {
            IxdavoDataGridView grid = w.Field<IxdavoDataGridView>("fileListDataGridView");
            IxdavoPlayTimeBar bar = w.Field<IxdavoPlayTimeBar>("playerPanel_TimeBar");
            MusicPlayer player = w.Field<MusicPlayer>("_musicPlayer");
            int last = w.Do(f => grid.Rows.Count - 1);
            string lastId = w.Do(f => (string)grid.Rows[last].Cells["SONG_ID"].Value);

            // Column 1, last row: a double click on the last song plays it as the final song of
            // the list.
            w.Do(f => Raise(grid, "OnCellDoubleClick", new DataGridViewCellEventArgs(1, last)));
            Assert.Equal(PlayState.PlayStarted, w.Do(f => player.PlayState));
            Assert.Equal(lastId, Panel("SongID"));

            w.Call("playerPanel_TimeBar_OnDragTimeBarChanged", bar, new DragTimeBarEventArgs(10));
            // The range allows for up to a second of playback after the seek.
            Assert.InRange(w.Do(f => bar.TimeNow), 10, 11);

            // the last song of the list plays to its end and the player stops
            Until(w, () => Panel("SongID") == null);
            Assert.Null(Panel("SongID"));
            Assert.Equal(PlayState.Unset, w.Do(f => player.PlayState));
        }
    }

    [Fact]
    public void VolumeAndMuteReachThePlayer()
    {
        using (MainWindow w = Start(out string[] ids, out uint target))
        {
            MusicPlayer player = w.Field<MusicPlayer>("_musicPlayer");
            IxdavoVolume volume = w.Field<IxdavoVolume>("playerPanel_Volume");
            // Start from 50 so that one step down (45) and two steps up (55) show the step size of
            // 5.
            w.Do(f => volume.NowVolumeValue = 50);

            Menu(w, "mainMenu_PlayMenu", "mainMenu_PlayMenu_VolumeDown");
            Assert.Equal(45, w.Do(f => player.Volume));
            Menu(w, "mainMenu_PlayMenu", "mainMenu_PlayMenu_VolumeUp");
            Menu(w, "mainMenu_PlayMenu", "mainMenu_PlayMenu_VolumeUp");
            Assert.Equal(55, w.Do(f => player.Volume));
            Menu(w, "mainMenu_PlayMenu", "mainMenu_PlayMenu_VolumeMute");
            Assert.True(w.Do(f => player.VolumeMute));
            Menu(w, "mainMenu_PlayMenu", "mainMenu_PlayMenu_VolumeMute");
            Assert.False(w.Do(f => player.VolumeMute));
        }
    }

    [Fact]
    public void ClimaxPointAndIntroSkipLengthAreMovedAndUndone()
    {
        using (MainWindow w = Start(out string[] ids, out uint target))
        {
            IxdavoDataGridView grid = w.Field<IxdavoDataGridView>("fileListDataGridView");
            IxdavoPlayTimeBar bar = w.Field<IxdavoPlayTimeBar>("playerPanel_TimeBar");
            IMasterDatabase2 db = w.Field<IMasterDatabase2>("_dbMaster");
            w.Do(f => Raise(grid, "OnCellDoubleClick", new DataGridViewCellEventArgs(1, 0)));
            string song = (string)Panel("SongID");
            // Reads INT_VALUE3 (when column is 3) or INT_VALUE4 from the song's attribute rows
            // with ATT_ID 1001 and the given sub id; an empty array means no row. Sub 1 holds the
            // climax point and sub 2 the intro-skip length.
            Func<int, int, int[]> att = (sub, column) => w.Do(f => Array.ConvertAll(db.GetSongAttTable().Select(string.Format("SONG_ID='{0}' and ATT_ID=1001 and ATT_SUB_ID={1}", song, sub)), r => (int)r[column == 3 ? "INT_VALUE3" : "INT_VALUE4"]));

            // the climax point dragged to 7 s and let go: kept for the song, played from there
            w.Call("playerPanel_TimeBar_OnChangedClimaxTime", bar, new ChangedClimaxTimeEventArgs(ClimaxTimeChangedAction.ClimaxPositionChanged, 7));
            // The move alone is followed by the hand-down, and only after both does the test
            // expect the value stored and playback moved to 7 s.
            w.Call("playerPanel_TimeBar_OnChangedClimaxTime", bar, new ChangedClimaxTimeEventArgs(ClimaxTimeChangedAction.ClimaxPositionHandDown, 7));
            Assert.Equal(new[] { 7 }, att(1, 3));
            Assert.Equal(7, Panel("ZapTime"));
            Assert.InRange(w.Do(f => bar.TimeNow), 7, 8);
            Assert.Equal(PlayState.PlayStarted, w.Do(f => w.Field<MusicPlayer>("_musicPlayer").PlayState));
            // Undo deletes the stored row and resets the panel's ZapTime to 0.
            w.Do(f => w.Field<ToolStripMenuItem>("contextMenu_ClimaxTime_Undo").PerformClick());
            Assert.Empty(att(1, 3));
            Assert.Equal(0, Panel("ZapTime"));

            // the intro-skip length set to 15 s, then undone back to 30 s
            w.Call("playerPanel_TimeBar_OnChangedClimaxPlaybackTime", bar, new ChangedClimaxPlaybackTimeEventArgs(ClimaxTimeChangedAction.ClimaxPositionHandDown, 15));
            // The intro-skip length is kept in the sub 2 row, in INT_VALUE4.
            Assert.Equal(new[] { 15 }, att(2, 4));
            Assert.Equal(15, Panel("ZapPlayTime"));
            w.Do(f => w.Field<ToolStripMenuItem>("contextMenu_IntroSkipTime_Undo").PerformClick());
            Assert.Empty(att(2, 4));
            Assert.Equal(30, Panel("ZapPlayTime"));
        }
    }

    [Fact]
    public void RatingIsSetFromTheFileListMenu()
    {
        using (MainWindow w = Start(out string[] ids, out uint target))
        {
            IxdavoDataGridView grid = w.Field<IxdavoDataGridView>("fileListDataGridView");
            IMasterDatabase2 db = w.Field<IMasterDatabase2>("_dbMaster");
            // Reads a row's stored USER_RATING from the library through its SONG_ID cell.
            Func<int, int> rating = row => w.Do(f => db.FindSongByID(0, (string)grid.Rows[row].Cells["SONG_ID"].Value).USER_RATING);

            // Two rows get rating 5 in one click; the third row must stay at 0.
            w.Do(f => { SelectRows(grid, 0, 1); w.Field<ToolStripMenuItem>("fileListContext_Favarite_5").PerformClick(); });
            Assert.Equal(5, rating(0));
            Assert.Equal(5, rating(1));
            Assert.Equal(0, rating(2));
            // The grid's own cell is updated too, not only the database.
            Assert.Equal(5, w.Do(f => (int)grid.Rows[0].Cells["USER_RATING"].Value));

            // Clearing row 0 must leave row 1 at 5.
            w.Do(f => { SelectRows(grid, 0); w.Field<ToolStripMenuItem>("fileListContext_Favarite_None").PerformClick(); });
            Assert.Equal(0, rating(0));
            Assert.Equal(5, rating(1));
        }
    }

    [Fact]
    public void AlbumArtDroppedOnThePlayerIsKeptForTheSong()
    {
        using (MainWindow w = Start(out string[] ids, out uint target))
        {
            IxdavoDataGridView grid = w.Field<IxdavoDataGridView>("fileListDataGridView");
            IxdavoAlbumArtPictureBox art = w.Field<IxdavoAlbumArtPictureBox>("playerPanel_AlbumArt");
            IMasterDatabase2 db = w.Field<IMasterDatabase2>("_dbMaster");
            string png = Path.Combine(w.Home, "cover.png");
            // A 40x30 image with one red pixel at (3, 4), so both the stored size and the stored
            // content can be checked.
            using (Bitmap b = new Bitmap(40, 30)) { b.SetPixel(3, 4, Color.Red); b.Save(png, System.Drawing.Imaging.ImageFormat.Png); }
            w.Do(f => Raise(grid, "OnCellDoubleClick", new DataGridViewCellEventArgs(1, 0)));
            string song = (string)Panel("SongID");

            // A plain FileDrop list, as a file manager gives it.
            DataObject data = new DataObject(DataFormats.FileDrop, new[] { png });
            Assert.Equal(DragDropEffects.Copy, w.Do(f => Drop(art, new Point(5, 5), data)));

            IPictureContents pict = w.Do(f => db.FindSongByID(0, song).PICT_ID);
            Assert.NotNull(pict);
            // The stored picture must match the dropped file in size and in that one red pixel.
            using (Bitmap stored = new Bitmap(pict.CreateBitmap()))
            {
                Assert.Equal(new Size(40, 30), stored.Size);
                Assert.Equal(Color.Red.ToArgb(), stored.GetPixel(3, 4).ToArgb());
            }
        }
    }
}
