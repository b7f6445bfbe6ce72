/*
 * Drives the main window's device features end to end. A device folder containing zalnodor.dap is
 * offered through ZALNODOR_DEVICES at start, and an OnDialog callback answers the forms the window
 * opens. StartWithDevice handles the registration question and the wizard during start, then
 * passes later dialogs to the test's callback. Tests select the device in the tree, change its
 * panel or settings, and sync by clicking the sync button. They then check the master database,
 * the files under the device folder and its zalnodor.xml. Private fields, resource strings and
 * handlers are reached by reflection, and control work is wrapped in w.Do, which returns the
 * lambda's result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Zalnodor;
using Zalnodor.Controls;
using Zalnodor.Music.Database;
using Zalnodor.Music.Types;

/// <summary>
/// Jobs of the main window's devices part (target panel, sync and its questions, device database, free space), run from the program's start.
/// </summary>
public class MainWindowDeviceTests
{
    static string Res(string name)
    {
        // Reads a static string property of the application's Resources class, public or not, so
        // assertions compare with the exact message texts the window shows; an unknown name makes
        // GetProperty return null and the call throw NullReferenceException.
        return (string)typeof(MainFrameForm).Assembly.GetType("Zalnodor.Properties.Resources").GetProperty(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).GetValue(null);
    }

    static T Get<T>(object o, string name)
    {
        // Looks up the field on the runtime type only; without DeclaredOnly and a base-type walk,
        // GetField does not return private fields declared in base classes.
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o);
    }

    /// <summary>Songs in the library the window opens (made before the start).</summary>
    static List<string> LibraryWithSongs(MainWindow w, params string[] titles)
    {
        return MainWindow.Library(Array.ConvertAll(titles, title =>
        {
            // Appending "@First" gives every title an album: "Alpha" splits into Alpha and First,
            // while "Bravo@Second" splits into Bravo, Second and First, where index 1 picks
            // Second.
            string[] titleAlbum = (title + "@First").Split('@');
            // Files go under lib in the home with artist Band, and the list from
            // MainWindow.Library is what tests later pass to AddSongsToAllSongsForTarget.
            return MainWindow.MakeSong(Path.Combine(w.Home, "lib", titleAlbum[0] + ".wav"), titleAlbum[0], "Band", titleAlbum[1]);
        }));
    }

    /// <summary>
    /// Starts the window with a device folder given in ZALNODOR_DEVICES; at the start the device is registered
    /// with <paramref name="model"/> (wizard list index), or not (<paramref name="register"/> false). Later dialogs go to <paramref name="onDialog"/>.
    /// </summary>
    static MainWindow StartWithDevice(string[] titles, bool register, int model, Func<Form, bool> onDialog, out string device, out List<string> songs)
    {
        MainWindow w = new MainWindow();
        device = Path.Combine(w.Home, "player");
        // The zalnodor.dap folder is created empty before the start, and DeviceDatabase later
        // reads zalnodor.xml from it.
        Directory.CreateDirectory(Path.Combine(device, "zalnodor.dap"));
        // The variable is set only around Start and cleared in finally, so a failing start does
        // not leave it set for later tests.
        Environment.SetEnvironmentVariable("ZALNODOR_DEVICES", device);
        songs = LibraryWithSongs(w, titles);
        bool started = false;
        // While started is false, the callback answers the start-up forms itself; once it is true,
        // every dialog goes to onDialog.
        w.OnDialog = d =>
        {
            if (started) return onDialog(d);
            // register picks Yes or No on the registration question; No leaves the device
            // unregistered, which the unregistered-device tests rely on.
            if (d is ConfirmTargetRegistrationForm) Get<Button>(d, register ? "buttonYes" : "buttonNo").PerformClick();
            else if (d is TargetInitWizardForm)
            {
                Get<TextBox>(d, "textBoxName").Text = "MyPlayer";
                // model is an index into the wizard's model box; the settings test passes 2 and
                // reads the stored model type back later.
                Get<ComboBox>(d, "comboBoxModel").SelectedIndex = model;
                Get<Button>(d, "buttonOk").PerformClick();
            }
            else if (d is TargetConditionFormBase) d.DialogResult = DialogResult.OK;
            else return false;
            return true;
        };
        try
        {
            w.Start();
        }
        finally
        {
            Environment.SetEnvironmentVariable("ZALNODOR_DEVICES", null);
        }
        // started is set only after Start returns, so no dialog shown during start reaches
        // onDialog.
        started = true;
        return w;
    }

    static uint SelectDevice(MainWindow w)
    {
        // _dbMaster is read from the window, and the first key of TargetDevices is the id of the
        // only registered device; with none, the list indexer throws ArgumentOutOfRangeException.
        IMasterDatabase2 db = w.Field<IMasterDatabase2>("_dbMaster");
        uint id = w.Do(f => new List<uint>(db.TargetDevices.Keys)[0]);
        // Selecting the device's all-songs node brings up its panel, and the 300 ms Wait gives the
        // window time to update before the caller reads it.
        w.Do(f => w.Field<IxdavoLibraryTargetTreeView>("libraryTargetTreeView").SelectTargetAllSongs(id));
        w.Wait(300);
        return id;
    }

    static ITargetDevice Stored(MainWindow w, uint id)
    {
        // Each call reads the device record from the master database by id, so asserts check what
        // was stored rather than what the panel shows.
        return w.Do(f => w.Field<IMasterDatabase2>("_dbMaster").ReadDevices()[id]);
    }

    [Fact]
    public void TargetPanelAndSettingsDialogChangeNameIconAndOptions()
    {
        string device; List<string> songs;
        // A 16x16 bitmap with one red pixel at (3,3) lets the saved icon be identified by that
        // single pixel after it is stored and rebuilt.
        Bitmap icon = new Bitmap(16, 16);
        icon.SetPixel(3, 3, Color.Red);
        using (MainWindow w = StartWithDevice(new string[0], true, 2, d =>
        {
            if (d is SelectIconForm)
            {
                Get<PictureBox>(d, "pictureBoxTargetIcon").Image = icon;
                Get<Button>(d, "buttonOk").PerformClick();
            }
            else if (d.GetType().Name == "MessageBoxForm") d.DialogResult = DialogResult.OK;
            else if (d is TargetConditionFormBase)
            {
                // Unchecking update-tag here is what the later Property click must store, turning
                // EnableUpdateTag from true to false.
                Get<CheckBox>(d, "checkBoxUpdateTag").Checked = false;
                Get<Button>(d, "buttonOk").PerformClick();
            }
            else return false;
            return true;
        }, out device, out songs))
        {
            uint id = SelectDevice(w);
            // Album art starts enabled after registration, which gives the later uncheck something
            // to change.
            Assert.True(Stored(w, id).ExtendInfo().EnableAlbumArt);
            // the size and the free space of the device's drive
            DriveInfo drive = new DriveInfo(device);
            // The expected size is the drive total rounded down to whole MiB: >> 20 then << 20
            // clears the low 20 bits, so 1,048,577,000 bytes becomes 1,048,576,000.
            Assert.Equal(Zalnodor.Utility.MemorySizeUtility.ToDisplayString((drive.TotalSize >> 20) << 20), w.Field<Label>("labelTargetMediaSizeValue").Text);
            // Free space can move while the test runs, so the stored value only has to lie within
            // 16 MiB (1 << 24 = 16,777,216 bytes) of the current figure.
            Assert.InRange((long)Stored(w, id).ExtendInfo().AvailableAreaSize, drive.AvailableFreeSpace - (1 << 24), drive.AvailableFreeSpace + (1 << 24));
            w.Do(f => w.Field<TextBox>("textBoxTargetNameValue").Text = "Renamed");
            // The icon button's handler is run through w.Call with a null sender, and the dialog
            // it opens is answered by the SelectIconForm branch above.
            w.Call("ButtonChangeIcon_Click", null, EventArgs.Empty);
            w.Do(f => w.Field<CheckBox>("checkBoxSetting_AlbumArt").Checked = false);
            // The update handler runs after all three edits, so the record read next must show the
            // name, the icon and the album-art change together.
            w.Call("ButtonUpdateTargetInfo_Click", null, EventArgs.Empty);

            ITargetDevice stored = Stored(w, id);
            Assert.Equal("Renamed", stored.TargetName);
            // CreateBitmap rebuilds an image from the stored icon, and comparing pixel (3,3) with
            // red by ToArgb shows that the chosen picture was saved.
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)stored.Icon.CreateBitmap()).GetPixel(3, 3).ToArgb());
            Assert.False(stored.ExtendInfo().EnableAlbumArt);
            // The tree node's text must follow the rename as well as the stored record.
            Assert.Equal("Renamed", w.Do(f => w.Field<IxdavoLibraryTargetTreeView>("libraryTargetTreeView").GetTargetNode(id).Text));

            // the target's settings dialog (tree context menu > Property)
            Assert.True(stored.ExtendInfo().EnableUpdateTag);
            // Property opens the target's settings dialog, which the TargetConditionFormBase
            // branch answers by unchecking update-tag and pressing OK.
            w.Do(f => w.Field<ToolStripItem>("libraryTargetContextMenu_Property").PerformClick());
            stored = Stored(w, id);
            Assert.False(stored.ExtendInfo().EnableUpdateTag);
            // The model chosen by index 2 in the wizard must still be stored after the settings
            // dialog.
            Assert.Equal("09GALDENIX", stored.ExtendInfo().ModelType);
        }
    }

    /// <summary>Answers the message boxes: the abort question with <paramref name="abort"/>, the others with OK; their texts go to <paramref name="shown"/>.</summary>
    static bool MessageBoxes(Form d, List<string> shown, DialogResult abort)
    {
        // Forms are matched by type name, and any other form returns false untouched.
        if (d.GetType().Name != "MessageBoxForm") return false;
        string text = Get<string>(d, "msgbox_text");
        shown.Add(text);
        // Only a text equal to the String_SyncProc_DoesAbortSyncProc resource gets the abort
        // answer; every other box, such as the completion message, gets OK.
        d.DialogResult = text == Res("String_SyncProc_DoesAbortSyncProc") ? abort : DialogResult.OK;
        return true;
    }

    /// <summary>
    /// The field is static and only grows by 1000 per click, so every click is stamped one second
    /// after the one before it.
    /// </summary>
    static int clickTime;

    /// <summary>A left click on the window through the X server, as the mouse gives it (a disabled control gets none); a second after the last, so two clicks make no double click.</summary>
    static void Click(IntPtr window)
    {
        clickTime += 1000;
        // Press and release carry the same clickTime, so together they form a single click.
        foreach (int type in new[] { 4, 5 }) MainWindow.XSend(window, type, 0, 1, clickTime); // ButtonPress, ButtonRelease
    }

    /// <summary>Puts the songs on the device, selects the device's node and clicks the sync button shown for it.</summary>
    static void Sync(MainWindow w, uint id, List<string> songs, List<string> shown, int clicks)
    {
        // The given songs are added to the device's all-songs list first; an empty list adds none,
        // and the sync then works on what was added before.
        w.Call("AddSongsToAllSongsForTarget", id, 0u, songs.ToArray());
        // Selecting the device node and reading the button handle happen in one w.Do call, and the
        // clicks are sent through the X server after it returns.
        IntPtr button = w.Do(f =>
        {
            IxdavoLibraryTargetTreeView tree = w.Field<IxdavoLibraryTargetTreeView>("libraryTargetTreeView");
            tree.SelectedNode = tree.GetTargetNode(id);
            return w.Field<IxdavoSyncButton>("syncExcuteButton").Handle;
        });
        for (int i = 0; i < clicks; i++) Click(button);
        // After one second, the loop below polls IsSynchronousProcessing every 200 ms up to 100
        // times (about 20 s), stopping as soon as it is false; an unfinished sync then shows up in
        // the caller's asserts.
        w.Wait(1000);
        for (int i = 0; i < 100 && w.Do(f => (bool)typeof(MainFrameForm).GetProperty("IsSynchronousProcessing", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(f)); i++) w.Wait(200);
    }

    [Fact]
    public void SyncAsksWhenStoppedAndStops()
    {
        string device; List<string> songs;
        List<string> shown = new List<string>();
        // Yes to the abort question stops the first sync.
        using (MainWindow w = StartWithDevice(new[] { "Alpha", "Bravo" }, true, 0, d => MessageBoxes(d, shown, DialogResult.Yes), out device, out songs))
        {
            uint id = SelectDevice(w);
            // the second click while the sync runs asks whether to stop it
            Sync(w, id, songs, shown, 2);
            // shown holds the abort question alone, so no completion message appeared for the
            // stopped sync.
            Assert.Equal(new[] { Res("String_SyncProc_DoesAbortSyncProc") }, shown.ToArray());
            // the song being copied is finished, the next one is not
            Assert.Single(Directory.GetFiles(device, "*.wav", SearchOption.AllDirectories));

            // The second sync, with a single click, must copy the remaining song, giving two .wav
            // files and the completion message.
            shown.Clear();
            Sync(w, id, songs, shown, 1);
            Assert.Equal(new[] { Res("String_SyncProc_Completed") }, shown.ToArray());
            Assert.Equal(2, Directory.GetFiles(device, "*.wav", SearchOption.AllDirectories).Length);
        }
    }

    [Fact]
    public void SyncAfterARestartCopiesTheSongAndWritesTheDeviceDatabase()
    {
        string device; List<string> songs;
        List<string> shown = new List<string>();
        // The first window registers the device and is disposed right away; its callback, d =>
        // false, answers no dialog after the start.
        MainWindow w = StartWithDevice(new[] { "Alpha" }, true, 0, d => false, out device, out songs);
        w.Dispose();
        // the next start finds the device registered
        Environment.SetEnvironmentVariable("ZALNODOR_DEVICES", device);
        // w.Home is read before w is reassigned, so the second window opens in the same home as
        // the first.
        using (w = new MainWindow(w.Home) { OnDialog = d => MessageBoxes(d, shown, DialogResult.No) }.Start())
        {
            // The variable is cleared right after Start, as StartWithDevice does.
            Environment.SetEnvironmentVariable("ZALNODOR_DEVICES", null);
            Sync(w, SelectDevice(w), songs, shown, 1);
            Assert.Equal(new[] { Res("String_SyncProc_Completed") }, shown.ToArray());
            // The copy must land somewhere under MyMusic; AllDirectories accepts it at any depth
            // there.
            Assert.Single(Directory.GetFiles(Path.Combine(device, "MyMusic"), "Alpha.wav", SearchOption.AllDirectories));
            // The device database the sync wrote must hold exactly one song row.
            Assert.Single(DeviceDatabase(device).Tables["T_SONG_MASTER"].Rows);
        }
    }

    [Fact]
    public void SyncAsksAboutFilesOnTheDeviceAndWriteErrors()
    {
        string device; List<string> songs;
        List<string> shown = new List<string>();
        using (MainWindow w = StartWithDevice(new[] { "Alpha", "Bravo@Second" }, true, 0, d =>
        {
            // No to the overwrite question keeps the device's own Alpha.wav, and Ignore on the
            // write error lets the sync go on.
            if (d is ConfirmOverwiteForm) Get<Button>(d, "buttonNo").PerformClick();
            else if (d is ConfirmSyncFileWriteErrorForm) Get<Button>(d, "buttonIgnore").PerformClick();
            else return MessageBoxes(d, shown, DialogResult.No);
            // The names of the two question forms go into shown next to the message texts, so one
            // sorted list checks both kinds.
            shown.Add(d.GetType().Name);
            return true;
        }, out device, out songs))
        {
            string folder = Path.Combine(device, "MyMusic", "Band", "First");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Alpha.wav"), "mine");
            // a file where the folder of the other album goes
            File.WriteAllText(Path.Combine(device, "MyMusic", "Band", "Second"), "");
            Sync(w, SelectDevice(w), songs, shown, 1);
            // Sorting removes dependence on the order in which the questions came, and the
            // expected array is written in that sorted order.
            shown.Sort();
            Assert.Equal(new[] { "ConfirmOverwiteForm", "ConfirmSyncFileWriteErrorForm", Res("String_SyncProc_Completed") }, shown.ToArray());
            // Answering No to the overwrite leaves the existing file's text, mine, unchanged.
            Assert.Equal("mine", File.ReadAllText(Path.Combine(folder, "Alpha.wav")));
        }
    }

    [Fact]
    public void DeviceDatabaseIsCreatedForAnUnregisteredDevice()
    {
        string device; List<string> songs;
        // register false leaves the device unregistered; the callback returns true only for
        // DataBaseOutputProgressForm and leaves that form as it is.
        using (MainWindow w = StartWithDevice(new[] { "Alpha" }, false, 0, d => d is DataBaseOutputProgressForm, out device, out songs))
        {
            IxdavoLibraryTargetTreeView tree = w.Field<IxdavoLibraryTargetTreeView>("libraryTargetTreeView");
            Assert.True(w.Do(f => tree.IsExistUnregistTarget(device)));
            // A song file titled Own is placed in the device's Music folder, so a database built
            // from the device must contain it.
            MainWindow.MakeSong(Path.Combine(device, "Music", "own.wav"), "Own", "Band", "First");
            Click(SelectUnregisteredDevice(w, "buttonUnregistTarget_CreateDatabase"));
            // The 2000 ms wait gives the database creation time to finish before zalnodor.xml is
            // read.
            w.Wait(2000);

            // Finding Own in zalnodor.xml shows that the database was built from the device's
            // files.
            Assert.Contains("Own", File.ReadAllText(Path.Combine(device, "zalnodor.dap", "zalnodor.xml")));
            Assert.False(w.Do(f => tree.IsExistUnregistTarget(device)));
            // Creating the database does not register the device, so the master database has no
            // devices.
            Assert.Empty(w.Do(f => w.Field<IMasterDatabase2>("_dbMaster").ReadDevices().Keys));
            // the node is gone: the library is selected and the panel hidden
            Assert.Equal(IxdavoLibraryTargetTreeViewNodeType.Library, w.Do(f => tree.GetSelectedNode().Type));
            Assert.False(w.Do(f => w.Field<Panel>("panelUnregistTargetInfo").Visible));
        }
    }

    /// <summary>Selects the unregistered device's node; its panel shows, and the handle of its button <paramref name="button"/> is returned.</summary>
    static IntPtr SelectUnregisteredDevice(MainWindow w, string button)
    {
        IntPtr handle = w.Do(f =>
        {
            IxdavoLibraryTargetTreeView tree = w.Field<IxdavoLibraryTargetTreeView>("libraryTargetTreeView");
            // Every top-level node of type UnresistTarget is selected in turn, so with several the
            // last one stays selected; child nodes are not searched.
            foreach (IxdavoLibraryTargetTreeNode node in tree.Nodes) if (node.Type == IxdavoLibraryTargetTreeViewNodeType.UnresistTarget) tree.SelectedNode = node;
            // Only the handle is taken here; the caller sends the click afterwards through the X
            // server.
            return w.Field<Button>(button).Handle;
        });
        w.Wait(300);
        // Before returning, this checks that the unregistered panel is shown and the registered
        // one is hidden.
        Assert.True(w.Do(f => w.Field<Panel>("panelUnregistTargetInfo").Visible && !w.Field<Panel>("panelTargetInfo").Visible));
        return handle;
    }

    [Fact]
    public void UnregisteredDeviceIsRegisteredFromItsPanel()
    {
        string device; List<string> songs;
        using (MainWindow w = StartWithDevice(new string[0], false, 0, d =>
        {
            // Only the wizard is answered, with OK and its fields left as they are; any other form
            // returns false.
            if (!(d is TargetInitWizardForm)) return false;
            Get<Button>(d, "buttonOk").PerformClick();
            return true;
        }, out device, out songs))
        {
            Click(SelectUnregisteredDevice(w, "buttonUnregistTarget_Regist"));
            w.Wait(2000);

            // Assert.Single checks that exactly one device now exists and returns its id.
            uint id = Assert.Single(w.Do(f => w.Field<IMasterDatabase2>("_dbMaster").ReadDevices().Keys));
            IxdavoLibraryTargetTreeNode node = w.Do(f => w.Field<IxdavoLibraryTargetTreeView>("libraryTargetTreeView").GetTargetNode(id));
            Assert.Equal(IxdavoLibraryTargetTreeViewNodeType.Target, node.Type);
            // The registered device's node must have child nodes.
            Assert.NotEqual(0, w.Do(f => node.Nodes.Count));
            Assert.False(w.Do(f => w.Field<Panel>("panelUnregistTargetInfo").Visible));
        }
    }

    /// <summary>Song names and playlist rows in the device database the sync writes.</summary>
    static System.Data.DataSet DeviceDatabase(string device)
    {
        // Without a schema, DataSet.ReadXml infers tables from the element names, so T_SONG_MASTER
        // or T_PLAYLIST_SONG exists only if the file has such rows; a missing table makes the
        // indexer return null.
        System.Data.DataSet ds = new System.Data.DataSet();
        ds.ReadXml(Path.Combine(device, "zalnodor.dap", "zalnodor.xml"));
        return ds;
    }

    [Fact]
    public void SyncCopiesAPlaylistAndRemovesASongDeletedFromTheLibrary()
    {
        string device; List<string> songs;
        List<string> shown = new List<string>();
        using (MainWindow w = StartWithDevice(new[] { "Alpha", "Bravo" }, true, 0, d =>
        {
            // Every message box is answered Yes, including any confirmation the later Edit >
            // Delete shows, and its text is recorded.
            if (d.GetType().Name != "MessageBoxForm") return false;
            shown.Add(Get<string>(d, "msgbox_text"));
            d.DialogResult = DialogResult.Yes;
            return true;
        }, out device, out songs))
        {
            uint id = SelectDevice(w);
            IxdavoLibraryTargetTreeView tree = w.Field<IxdavoLibraryTargetTreeView>("libraryTargetTreeView");
            // File > New playlist on the device, the library's songs dropped on it
            w.Do(f => w.Field<ToolStripItem>("mainMenu_FileMenu_NewPlaylist").PerformClick());
            // The new playlist's name is read from the tree's selected node right after the menu
            // click.
            string playlist = w.Do(f => tree.GetSelectedNode().Text);
            w.Call("AddSongsToPlaylistForTarget", id, playlist, 0u, songs.ToArray());
            // No extra songs are passed, so what reaches the device comes from the playlist filled
            // above.
            Sync(w, id, new List<string>(), shown, 1);
            Assert.Equal(new[] { Res("String_SyncProc_Completed") }, shown.ToArray());
            Assert.Equal(2, Directory.GetFiles(device, "*.wav", SearchOption.AllDirectories).Length);
            // Select filters T_PLAYLIST_SONG by the playlist's name, and both songs must be listed
            // under it.
            Assert.Equal(2, DeviceDatabase(device).Tables["T_PLAYLIST_SONG"].Select("PLAYLIST_NAME = '" + playlist + "'").Length);

            // Edit > Delete of Alpha in the library, then sync again: Alpha leaves the device
            w.Do(f =>
            {
                // SelectTargetAllSongs(0) shows the library's songs, while device ids come from
                // TargetDevices.
                tree.SelectTargetAllSongs(0);
                DataGridView grid = w.Field<DataGridView>("fileListDataGridView");
                // The grid gets the focus, then the selection is rebuilt so that only Alpha's row
                // is selected when Delete runs.
                grid.Focus();
                grid.ClearSelection();
                foreach (DataGridViewRow row in grid.Rows) row.Selected = (string)row.Cells["SONG_NAME"].Value == "Alpha";
                w.Field<ToolStripItem>("mainMenu_EditMenu_Delete").PerformClick();
            });
            shown.Clear();
            Sync(w, id, new List<string>(), shown, 1);
            Assert.Equal(new[] { Res("String_SyncProc_Completed") }, shown.ToArray());
            // After the second sync, Bravo.wav is the only .wav left anywhere under the device.
            Assert.Equal(new[] { "Bravo.wav" }, Array.ConvertAll(Directory.GetFiles(device, "*.wav", SearchOption.AllDirectories), Path.GetFileName));
            Assert.Single(DeviceDatabase(device).Tables["T_SONG_MASTER"].Rows);
        }
    }
}

static class DeviceTestExtensions
{
    /// <summary>
    /// Casts to StandardTargetDevice, so any other ITargetDevice implementation throws
    /// InvalidCastException.
    /// </summary>
    public static TargetExtendInfo ExtendInfo(this ITargetDevice device)
    {
        return ((StandardTargetDevice)device).ExtendInfo;
    }
}
