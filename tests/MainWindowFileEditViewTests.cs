/*
 * Runs the main window's File, Edit, view and search features through its menu items and controls,
 * the way a user would. It then checks the file grid, the artist and album lists, the tree, the
 * master database and files on disk. Most tests open a window through StartWithSongs, which
 * imports three made songs, then set OnDialog to answer the forms an action opens and click a menu
 * item with Click. They read controls back through w.Do. Private fields of forms and common
 * dialogs are read and written by reflection with Get, Set and Ctl. ImportFolder and AddCdrTarget
 * reset OnDialog to null after their click, so their callbacks do not answer later dialogs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Zalnodor;
using Zalnodor.Controls;
using Zalnodor.Music.Database;

/// <summary>
/// The File, Edit and view jobs of the main window, run through its menus as the user does,
/// with the dialogs answered by the test.
/// </summary>
public class MainWindowFileEditViewTests
{
    private static object Get(object o, string name)
    {
        // Walks the runtime type and each base type with DeclaredOnly, so private fields of base
        // classes are found too, and the most derived match wins.
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(o);
        }
        // A name found on no type in the chain throws MissingFieldException naming the runtime
        // type.
        throw new MissingFieldException(o.GetType().Name, name);
    }

    private static void Set(object o, string name, object value)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            // Unlike Get, the flags leave out Public, so only non-public fields can be written.
            FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(o, value); return; }
        }
        throw new MissingFieldException(o.GetType().Name, name);
    }

    /// <summary>
    /// Casts whatever Get finds, so a wrong T throws InvalidCastException.
    /// </summary>
    private static T Ctl<T>(MainFrameForm f, string name) { return (T)Get(f, name); }

    /// <summary>Clicks a menu item of the window (once the idle time has enabled the menus) and waits until its handler returns.</summary>
    private static void Click(MainWindow w, string item)
    {
        // The 300 ms wait lets the menus be enabled first, since a disabled ToolStripItem ignores
        // PerformClick.
        w.Wait(300);
        w.Do(f => Ctl<ToolStripItem>(f, item).PerformClick());
    }

    /// <summary>The file or folder dialog whose window the form is, or null.</summary>
    private static CommonDialog DialogOf(Form form)
    {
        // File and folder dialogs appear as a form of type DialogForm whose owner field is the
        // CommonDialog; any other form gives null.
        return form.GetType().Name == "DialogForm" ? (CommonDialog)Get(form, "owner") : null;
    }

    /// <summary>Answers a file dialog (open or save) with the given names.</summary>
    private static void AnswerFileDialog(FileDialog dialog, params string[] names)
    {
        ((ComboBox)Get(dialog, "fileNameComboBox")).Text = names.Length == 1 ? names[0] : "\"" + string.Join("\" \"", names) + "\"";
        ((Button)Get(dialog, "openSaveButton")).PerformClick();
    }

    private static bool IsMessageBox(Form form) { return form.GetType().Name == "MessageBoxForm"; }

    /// <summary>Three tagged songs in the folder music of the home: two of Artist A, one of Artist B.</summary>
    private static string MakeSongs(MainWindow w)
    {
        string folder = Path.Combine(w.Home, "music");
        // The songs get genres and years Rock 2001, Jazz 2005 and Pop 1999, which the sort and
        // search tests rely on.
        MainWindow.MakeSong(Path.Combine(folder, "a1.wav"), "Alpha", "Artist A", "Album X", "Rock", 2001, 1);
        MainWindow.MakeSong(Path.Combine(folder, "a2.wav"), "Beta", "Artist A", "Album Y", "Jazz", 2005, 2);
        MainWindow.MakeSong(Path.Combine(folder, "b1.wav"), "Gamma", "Artist B", "Album Z", "Pop", 1999, 3);
        return folder;
    }

    /// <summary>File ▸ Import folder, the folder dialog answered with the folder.</summary>
    private static void ImportFolder(MainWindow w, string folder)
    {
        w.OnDialog = form =>
        {
            // Forms other than folder dialogs are handled only if they are MusicFileImportForm.
            FolderBrowserDialog dialog = DialogOf(form) as FolderBrowserDialog;
            if (dialog == null) return form is MusicFileImportForm;
            // The path goes straight into the private selectedPath field, and OK closes the dialog
            // with that folder.
            Set(dialog, "selectedPath", folder);
            form.DialogResult = DialogResult.OK;
            return true;
        };
        Click(w, "mainMenu_FileMenu_FolderImport");
        // The callback is cleared so that dialogs of the next action are not answered by it.
        w.OnDialog = null;
    }

    private static MainWindow Open(string home = null)
    {
        // A given home reopens that home, as the restart test does; null starts a window with a
        // new one.
        return (home == null ? new MainWindow() : new MainWindow(home)).Start();
    }

    private static MainWindow StartWithSongs()
    {
        MainWindow w = Open();
        ImportFolder(w, MakeSongs(w));
        return w;
    }

    /// <summary>A column of the file list, row by row as shown.</summary>
    private static List<string> Column(MainWindow w, string column)
    {
        return w.Do(f =>
        {
            List<string> values = new List<string>();
            // Convert.ToString turns null or DBNull cells into an empty string, so the list keeps
            // one entry per row.
            foreach (DataGridViewRow row in Ctl<DataGridView>(f, "fileListDataGridView").Rows) values.Add(Convert.ToString(row.Cells[column].Value));
            return values;
        });
    }

    /// <summary>
    /// The list is sorted in place by ordinal order, independent of culture, and the same list is
    /// returned.
    /// </summary>
    private static List<string> Sorted(List<string> values) { values.Sort(StringComparer.Ordinal); return values; }

    /// <summary>The entries of the artist or album list, without the "all" entry.</summary>
    private static List<string> ListEntries(MainWindow w, string list)
    {
        return w.Do(f =>
        {
            List<string> values = new List<string>();
            ListBox box = Ctl<ListBox>(f, list);
            // The loop starts at 1 to skip item 0: a box of all, Artist A and Artist B yields the
            // two artist names.
            for (int i = 1; i < box.Items.Count; i++) values.Add(((IxdavoMultiSelectableListBoxItemData)box.Items[i]).Text);
            return values;
        });
    }

    /// <summary>Selects the rows with the given titles in the file list and gives it the focus.</summary>
    private static void SelectRows(MainWindow w, params string[] titles)
    {
        w.Do(f =>
        {
            DataGridView grid = Ctl<DataGridView>(f, "fileListDataGridView");
            // The grid gets the focus and its old selection is cleared, then rows whose SONG_NAME
            // is in titles are selected; a title with no row is skipped.
            grid.Focus();
            grid.ClearSelection();
            foreach (DataGridViewRow row in grid.Rows) row.Selected = Array.IndexOf(titles, Convert.ToString(row.Cells["SONG_NAME"].Value)) >= 0;
        });
    }

    /// <summary>File ▸ Add CD-R folder, the wizard answered with a name and a folder in the home.</summary>
    private static uint AddCdrTarget(MainWindow w, string name)
    {
        w.OnDialog = form =>
        {
            // The wizard gets the name and a cdr folder under the home, which the CD-R test later
            // checks exists; the settings form that follows is accepted with OK.
            if (form is CdrTargetInitWizardForm)
            {
                ((TextBox)Get(form, "textBoxName")).Text = name;
                ((TextBox)Get(form, "textBoxFolder")).Text = Path.Combine(w.Home, "cdr");
                ((Button)Get(form, "buttonOk")).PerformClick();
                return true;
            }
            if (form is TargetConditionFormBase)
            {
                ((Button)Get(form, "buttonOk")).PerformClick();
                return true;
            }
            return false;
        };
        Click(w, "mainMenu_FileMenu_AddCdrFolder");
        w.OnDialog = null;
        // The new target's id is read from the tree's selection after the wizard closes.
        return w.Do(f => Ctl<IxdavoLibraryTargetTreeView>(f, "libraryTargetTreeView").GetSelectedTargetID());
    }

    [Fact]
    public void ImportedFilesAndFolderShowInTheArtistAlbumAndFileLists()
    {
        using (MainWindow w = Open())
        {
            string folder = MakeSongs(w);
            string other = Path.Combine(w.Home, "other");
            MainWindow.MakeSong(Path.Combine(other, "d1.wav"), "Delta", "Artist C", "Album W", "Soul", 2010, 4, 65);

            w.OnDialog = form =>
            {
                OpenFileDialog dialog = DialogOf(form) as OpenFileDialog;
                if (dialog == null) return form is MusicFileImportForm;
                // With two names, AnswerFileDialog quotes each and joins them with a space, giving
                // "…a1.wav" "…b1.wav" as a multi-file answer.
                AnswerFileDialog(dialog, Path.Combine(folder, "a1.wav"), Path.Combine(folder, "b1.wav"));
                return true;
            };
            Click(w, "mainMenu_FileMenu_FileImport");
            // Only the two chosen files are imported, so a2.wav from the same folder is missing.
            Assert.Equal(new[] { "Alpha", "Gamma" }, Sorted(Column(w, "SONG_NAME")));

            ImportFolder(w, other);
            Assert.Equal(new[] { "Alpha", "Delta", "Gamma" }, Sorted(Column(w, "SONG_NAME")));
            Assert.Equal(new[] { "Artist A", "Artist B", "Artist C" }, Sorted(Column(w, "ARTIST_NAME")));
            Assert.Equal(new[] { "Artist A", "Artist B", "Artist C" }, Sorted(ListEntries(w, "artistListBox")));
            Assert.Equal(new[] { "Album W", "Album X", "Album Z" }, Sorted(ListEntries(w, "albumListBox")));
            // FormattedValue is compared, so this checks the DURATION column's display format
            // rather than the stored value.
            Assert.Contains("1:05", w.Do(f => { List<object> shown = new List<object>(); foreach (DataGridViewRow row in Ctl<DataGridView>(f, "fileListDataGridView").Rows) shown.Add(row.Cells["DURATION"].FormattedValue); return shown; }));
        }
    }

    [Fact]
    public void CdrFolderTargetGetsNewPlaylistAndAutoPlaylist()
    {
        using (MainWindow w = Open())
        {
            // AddCdrTarget returns the selected target's id, which must be non-zero.
            uint target = AddCdrTarget(w, "My CD");
            Assert.True(target > 0);
            Assert.True(Directory.Exists(Path.Combine(w.Home, "cdr")));
            IMasterDatabase2 db = w.Field<IMasterDatabase2>("_dbMaster");
            // before counts the playlists the new target already has, so the check below does not
            // depend on them.
            int before = w.Do(f => db.GetAllPlaylistNames(target).Count);

            // Each of the two New playlist clicks and the auto playlist adds one playlist, hence
            // before + 3 below.
            Click(w, "mainMenu_FileMenu_NewPlaylist");
            w.Do(f => Ctl<IxdavoLibraryTargetTreeView>(f, "libraryTargetTreeView").SelectTargetAllSongs(target));
            Click(w, "mainMenu_FileMenu_NewPlaylist");
            w.OnDialog = form =>
            {
                if (!(form is SmartPlaylistForm)) return false;
                ((Button)Get(form, "buttonOk")).PerformClick();
                return true;
            };
            Click(w, "mainMenu_FileMenu_AutoPlaylist");

            List<string> names = w.Do(f => Ctl<IxdavoLibraryTargetTreeView>(f, "libraryTargetTreeView").GetTargetPlaylistNames(target));
            // The tree's list must agree with the master database on the count.
            Assert.Equal(before + 3, names.Count);
            Assert.Equal(before + 3, w.Do(f => db.GetAllPlaylistNames(target).Count));
        }
    }

    /// <summary>Answers the smart-playlist dialog with the one rule "artist contains <paramref name="artist"/>".</summary>
    private static bool ArtistRule(Form form, string artist)
    {
        if (!(form is SmartPlaylistForm)) return false;
        ((CheckBox)Get(form, "checkBoxUseRules")).Checked = true;
        // The rule goes into the first panel group: SelectedValue picks the artist key, and the
        // text box holds the value to match.
        PanelRuleGroup rule = ((List<PanelRuleGroup>)Get(form, "_panelGroupList"))[0];
        rule.comboBoxFirstKey.SelectedValue = SmartPlaylistTarget.Artist;
        rule.textBoxSecondKeyString.Text = artist;
        ((Button)Get(form, "buttonOk")).PerformClick();
        return true;
    }

    [Fact]
    public void AutoPlaylistPropertiesShowAndChangeItsRule()
    {
        using (MainWindow w = StartWithSongs())
        {
            AddCdrTarget(w, "My CD");
            w.OnDialog = form => ArtistRule(form, "Artist A");
            Click(w, "mainMenu_FileMenu_AutoPlaylist");
            // After the auto playlist is created, the grid shows only Artist A's songs.
            Assert.Equal(new[] { "Alpha", "Beta" }, Sorted(Column(w, "SONG_NAME")));

            // the tree's context menu > Property on the auto playlist: its stored rule is shown and changed
            string shown = null;
            w.OnDialog = form =>
            {
                // The rule text is read before ArtistRule overwrites it, so shown holds the rule
                // stored earlier.
                if (form is SmartPlaylistForm) shown = ((List<PanelRuleGroup>)Get(form, "_panelGroupList"))[0].textBoxSecondKeyString.Text;
                return ArtistRule(form, "Artist B");
            };
            w.Do(f => Ctl<ToolStripItem>(f, "libraryTargetContextMenu_Property").PerformClick());
            Assert.Equal("Artist A", shown);
            // After OK, the playlist shows only Artist B's song.
            Assert.Equal(new[] { "Gamma" }, Column(w, "SONG_NAME"));
        }
    }

    [Fact]
    public void SongsCopiedIntoAPlaylistAreExportedAndDeletedFromIt()
    {
        using (MainWindow w = StartWithSongs())
        {
            uint target = AddCdrTarget(w, "My CD");
            Click(w, "mainMenu_FileMenu_NewPlaylist");
            IxdavoLibraryTargetTreeView tree = w.Field<IxdavoLibraryTargetTreeView>("libraryTargetTreeView");
            string playlist = w.Do(f => tree.GetSelectedNode().Text);

            // copy two songs of the library ...
            w.Do(f => tree.SelectTargetAllSongs(0));
            SelectRows(w, "Alpha", "Gamma");
            Click(w, "mainMenu_EditMenu_Copy");
            // ... and paste them into the playlist
            w.Do(f => { tree.SelectPlaylist(target, playlist); tree.Focus(); });
            Click(w, "mainMenu_EditMenu_Paste");
            w.Do(f => { tree.SelectTargetAllSongs(target); tree.SelectPlaylist(target, playlist); });
            Assert.Equal(new[] { "Alpha", "Gamma" }, Sorted(Column(w, "SONG_NAME")));

            string m3u = Path.Combine(w.Home, "list.m3u");
            w.OnDialog = form =>
            {
                SaveFileDialog dialog = DialogOf(form) as SaveFileDialog;
                if (dialog == null) return false;
                AnswerFileDialog(dialog, m3u);
                return true;
            };
            Click(w, "mainMenu_FileMenu_ExportPlaylist");
            string text = File.ReadAllText(m3u);
            // The EXTINF line for Alpha and the full paths of both source files must appear in the
            // exported file.
            Assert.Contains("#EXTINF:2,Artist A - Alpha", text);
            Assert.Contains(Path.Combine(w.Home, "music", "a1.wav"), text);
            Assert.Contains(Path.Combine(w.Home, "music", "b1.wav"), text);

            SelectRows(w, "Alpha");
            w.OnDialog = form => { if (IsMessageBox(form)) form.DialogResult = DialogResult.Yes; return IsMessageBox(form); };
            // The delete, confirmed with Yes, removes Alpha only from the playlist, and the
            // library still shows all three songs.
            Click(w, "mainMenu_EditMenu_Delete");
            Assert.Equal(new[] { "Gamma" }, Column(w, "SONG_NAME"));
            w.Do(f => tree.SelectTargetAllSongs(0));
            Assert.Equal(3, Column(w, "SONG_NAME").Count);
        }
    }

    [Fact]
    public void SelectAllThenDeleteAndCleanupRemoveSongsFromTheLibrary()
    {
        using (MainWindow w = StartWithSongs())
        {
            w.Do(f => Ctl<DataGridView>(f, "fileListDataGridView").Focus());
            // Select All acts on the focused grid and must select all three rows.
            Click(w, "mainMenu_EditMenu_SelectAll");
            Assert.Equal(3, w.Do(f => Ctl<DataGridView>(f, "fileListDataGridView").SelectedRows.Count));

            SelectRows(w, "Beta");
            w.OnDialog = form => { if (IsMessageBox(form)) form.DialogResult = DialogResult.Yes; return IsMessageBox(form); };
            Click(w, "mainMenu_EditMenu_Delete");
            Assert.Equal(new[] { "Alpha", "Gamma" }, Sorted(Column(w, "SONG_NAME")));

            // a song whose file is gone is dropped by the clean-up
            File.Delete(Path.Combine(w.Home, "music", "b1.wav"));
            // The clean-up removes Gamma as well as the deleted Beta, leaving only Alpha and its
            // artist.
            Click(w, "mainMenu_FileMenu_CleanupDatabase");
            Assert.Equal(new[] { "Alpha" }, Column(w, "SONG_NAME"));
            Assert.Equal(new[] { "Artist A" }, ListEntries(w, "artistListBox"));
        }
    }

    [Fact]
    public void EditMenuServesTheFileListClickedAfterADialog()
    {
        using (MainWindow w = StartWithSongs())
        {
            SelectRows(w, "Alpha");
            w.OnDialog = form => { if (IsMessageBox(form)) form.DialogResult = DialogResult.No; return IsMessageBox(form); };
            // No answers the delete question, so nothing is removed, but a modal dialog has been
            // shown before the click that follows.
            Click(w, "mainMenu_EditMenu_Delete");
            // a click of the mouse on the second row
            w.Do(f =>
            {
                DataGridView grid = Ctl<DataGridView>(f, "fileListDataGridView");
                Rectangle cell = grid.GetCellDisplayRectangle(0, 1, true);
                // lParam packs y into the high 16 bits and x into the low ones, 2 pixels inside
                // the cell: a cell at (40, 22) gives (24 << 16) | 42.
                IntPtr at = (IntPtr)((cell.Y + 2) << 16 | (cell.X + 2));
                MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
                // The messages 0x201 and 0x202 are WM_LBUTTONDOWN and WM_LBUTTONUP, with wParam 1
                // marking the left button held on the down.
                wndProc.Invoke(grid, new object[] { Message.Create(grid.Handle, 0x201, (IntPtr)1, at) });
                wndProc.Invoke(grid, new object[] { Message.Create(grid.Handle, 0x202, IntPtr.Zero, at) });
            });
            w.Wait(300);
            // All four Edit items must be enabled after the click.
            foreach (string item in new[] { "mainMenu_EditMenu_Copy", "mainMenu_EditMenu_Property", "mainMenu_EditMenu_Delete", "mainMenu_EditMenu_SelectAll" })
            {
                Assert.True(w.Do(f => Ctl<ToolStripItem>(f, item).Enabled), item);
            }
        }
    }

    [Fact]
    public void CtrlClickAddsAndRemovesARowOfTheSelection()
    {
        using (MainWindow w = StartWithSongs())
        {
            // a click of the mouse on a row, with the keys of the mouse message (MK_CONTROL 8)
            Action<int, int> click = (row, keys) => w.Do(f =>
            {
                DataGridView grid = Ctl<DataGridView>(f, "fileListDataGridView");
                Rectangle cell = grid.GetCellDisplayRectangle(grid.Columns["SONG_NAME"].Index, row, true);
                IntPtr at = (IntPtr)((cell.Y + 2) << 16 | (cell.X + 2));
                MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
                // keys is OR'ed into wParam, so 8 with the left-button flag 1 gives 9.
                wndProc.Invoke(grid, new object[] { Message.Create(grid.Handle, 0x201, (IntPtr)(1 | keys), at) });
                wndProc.Invoke(grid, new object[] { Message.Create(grid.Handle, 0x202, (IntPtr)keys, at) });
            });
            Func<List<int>> selected = () => w.Do(f =>
            {
                List<int> rows = new List<int>();
                foreach (DataGridViewRow row in Ctl<DataGridView>(f, "fileListDataGridView").SelectedRows) rows.Add(row.Index);
                rows.Sort();
                return rows;
            });
            IntPtr window = w.Do(f => Ctl<DataGridView>(f, "fileListDataGridView").Handle);
            click(0, 0);
            MainWindow.XSend(window, 2, 0, 0xffe3, 0); // Control_L pressed, as the keyboard gives it (Mono's ModifierKeys reads it)
            w.Wait(300);
            click(2, 8);
            w.Wait(300);
            Assert.Equal(new[] { 0, 2 }, selected());
            foreach (string item in new[] { "mainMenu_EditMenu_Copy", "mainMenu_EditMenu_Property", "mainMenu_EditMenu_Delete" })
            {
                Assert.True(w.Do(f => Ctl<ToolStripItem>(f, item).Enabled), item);
            }
            click(2, 8);
            // Releasing the key after the second control click on row 2 leaves row 0 as the only
            // selected row.
            MainWindow.XSend(window, 3, 4, 0xffe3, 0);
            w.Wait(300);
            Assert.Equal(new[] { 0 }, selected());
        }
    }

    [Fact]
    public void PropertiesOfOneAndOfSeveralSongsAreSaved()
    {
        using (MainWindow w = StartWithSongs())
        {
            SelectRows(w, "Alpha");
            w.OnDialog = form =>
            {
                if (!(form is PropertySettingForm)) return false;
                ((TextBox)Get(form, "songNameTextBox")).Text = "Alpha Prime";
                ((Button)Get(form, "okButton")).PerformClick();
                return true;
            };
            Click(w, "mainMenu_EditMenu_Property");
            // Only Alpha is renamed; the others keep their titles.
            Assert.Equal(new[] { "Alpha Prime", "Beta", "Gamma" }, Sorted(Column(w, "SONG_NAME")));

            SelectRows(w, "Beta", "Gamma");
            w.OnDialog = form =>
            {
                if (!(form is MultiPropertySettingForm)) return false;
                ((TextBox)Get(form, "textBoxAlbum")).Text = "Best Of";
                ((CheckBox)Get(form, "checkBoxAlbum")).Checked = true;
                ((Button)Get(form, "buttonOk")).PerformClick();
                return true;
            };
            Click(w, "mainMenu_EditMenu_Property");
            // Only the checked album field is applied, and to both selected rows, so Alpha Prime
            // keeps Album X.
            Assert.Equal(new[] { "Album X", "Best Of", "Best Of" }, Sorted(Column(w, "ALBUM_NAME")));
            Assert.Equal(new[] { "Album X", "Best Of" }, Sorted(ListEntries(w, "albumListBox")));
        }
    }

    [Fact]
    public void ChosenArtistAndAlbumFilterTheFileList()
    {
        using (MainWindow w = StartWithSongs())
        {
            // Index 1 is the first artist after the all entry, and the album list narrows to that
            // artist's two albums.
            w.Do(f => Ctl<ListBox>(f, "artistListBox").SetSelected(1, true));
            Assert.Equal(new[] { "Album X", "Album Y" }, Sorted(ListEntries(w, "albumListBox")));
            Assert.Equal(new[] { "Alpha", "Beta" }, Sorted(Column(w, "SONG_NAME")));

            // Index 2 in the narrowed album list leaves Beta as the only song.
            w.Do(f => Ctl<ListBox>(f, "albumListBox").SetSelected(2, true));
            Assert.Equal(new[] { "Beta" }, Column(w, "SONG_NAME"));

            // Index 0, the all entry, brings back all three albums, and selecting all albums then
            // shows all three songs.
            w.Do(f => Ctl<ListBox>(f, "artistListBox").SetSelected(0, true));
            Assert.Equal(new[] { "Album X", "Album Y", "Album Z" }, Sorted(ListEntries(w, "albumListBox")));
            w.Do(f => Ctl<ListBox>(f, "albumListBox").SetSelected(0, true));
            Assert.Equal(3, Column(w, "SONG_NAME").Count);
        }
    }

    [Fact]
    public void ClickOnAColumnHeaderSortsTheFileList()
    {
        using (MainWindow w = StartWithSongs())
        {
            for (int i = 0; i < 2; i++)
            {
                w.Do(f =>
                {
                    DataGridView grid = Ctl<DataGridView>(f, "fileListDataGridView");
                    // The header click is raised by reflection with row -1, the header row; the
                    // first call sorts YEAR ascending and the second descending.
                    typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] {
                        new DataGridViewCellMouseEventArgs(grid.Columns["YEAR"].Index, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)) });
                });
                List<string> years = Column(w, "YEAR");
                Assert.Equal(i == 0 ? new[] { "1999", "2001", "2005" } : new[] { "2005", "2001", "1999" }, years);
            }
        }
    }

    [Fact]
    public void ChosenColumnsAreKeptAfterExitAndRestart()
    {
        string home;
        using (MainWindow w = Open())
        {
            home = w.Home;
            bool shown = w.Do(f => Ctl<DataGridView>(f, "fileListDataGridView").Columns["GENRE_NAME"].Visible);
            w.Do(f => Ctl<ContextMenuStrip>(f, "contextMenuDisplayItem").Show(f, 10, 10));
            Click(w, "contextMenuDisplayItem_Genre");
            Assert.Equal(!shown, w.Do(f => Ctl<DataGridView>(f, "fileListDataGridView").Columns["GENRE_NAME"].Visible));

            Click(w, "mainMenu_FileMenu_Exit");
            // The loop polls IsDisposed every 100 ms for up to 10 s after Exit.
            for (int i = 0; i < 100 && !w.Form.IsDisposed; i++) Thread.Sleep(100);
            Assert.True(w.Form.IsDisposed);

            // Reopening the same home must restore the genre column's visibility chosen before
            // Exit.
            using (MainWindow again = Open(home))
            {
                Assert.Equal(!shown, again.Do(f => Ctl<DataGridView>(f, "fileListDataGridView").Columns["GENRE_NAME"].Visible));
            }
        }
    }

    [Fact]
    public void SearchByEachFieldAndClear()
    {
        using (MainWindow w = StartWithSongs())
        {
            SelectRows(w, "Beta");
            // Favorite 3 is set on Beta for the favorite search at the end.
            w.Do(f => Ctl<ToolStripItem>(f, "fileListContext_Favarite_3").PerformClick());

            Action<string, string, string[]> search = (condition, text, expected) =>
            {
                Click(w, condition);
                w.Do(f => Ctl<TextBox>(f, "searchBar_SearchText").Text = text);
                Assert.Equal(expected, Sorted(Column(w, "SONG_NAME")));
            };
            search("searchBar_Condition_All", "Album Z", new[] { "Gamma" });
            // Title search matches substrings: "a" is in all three titles, and "mm" only in Gamma.
            search("searchBar_Condition_Title", "a", new[] { "Alpha", "Beta", "Gamma" });
            search("searchBar_Condition_Title", "mm", new[] { "Gamma" });
            search("searchBar_Condition_Artist", "Artist A", new[] { "Alpha", "Beta" });
            search("searchBar_Condition_Album", "Album X", new[] { "Alpha" });
            search("searchBar_Condition_Genre", "Jazz", new[] { "Beta" });
            search("searchBar_Condition_Year", "1999", new[] { "Gamma" });
            // The artist list follows the year search, so only Artist B remains.
            Assert.Equal(new[] { "Artist B" }, ListEntries(w, "artistListBox"));

            w.Call("searchBar_DeleteButton_Click", null, EventArgs.Empty);
            Assert.Equal(3, Column(w, "SONG_NAME").Count);

            Click(w, "searchBar_Condition_Favorite");
            w.Do(f =>
            {
                // a click on the third star
                IxdavoStarRatingButton stars = Ctl<IxdavoStarRatingButton>(f, "searchBar_SearchFavoriteButton");
                MethodInfo starsAt = typeof(IxdavoStarRatingButton).GetMethod("GetStarsAt", BindingFlags.NonPublic | BindingFlags.Instance);
                // x is scanned from 0 to 499 for the first point GetStarsAt maps to 3 stars, and
                // the click is sent there at y 2.
                int x = 0;
                while (x < 500 && (int)starsAt.Invoke(stars, new object[] { x }) != 3) x++;
                typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(stars, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, 2, 0) });
            });
            // Only Beta, rated 3 earlier, matches the favorite search.
            Assert.Equal(new[] { "Beta" }, Column(w, "SONG_NAME"));
        }
    }
}
