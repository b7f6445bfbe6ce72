/*
 * Drives the main window end to end. Each test starts a MainWindow, answers the modal dialogs it
 * expects through OnDialog, and clicks a menu item or calls a handler. It then checks the file
 * list grid, the master database, the stored settings or the files on disk. Reflection helpers
 * read the controls inside dialogs. Environment variables set before Start point the program at a
 * device folder or a lookup catalogue, and finally blocks clear them so later tests do not see
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Zalnodor;
using Zalnodor.DataManager;
using Zalnodor.Music.Database;

/// <summary>
/// Jobs of the main window's Tools, device, lookup and Help parts, run from the program's start.
/// </summary>
public class MainWindowToolsDeviceLookupTests
{
    /// <summary>A private field of a dialog.</summary>
    static T Get<T>(object o, string name)
    {
        // GetField searches only the object's own runtime type, so a wrong name gives null and
        // GetValue then throws, and a wrong T fails on the cast: a renamed dialog control fails
        // the test here.
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o);
    }

    /// <summary>The titles in the file list.</summary>
    static List<string> Titles(MainWindow w)
    {
        // The titles are sorted so that the assertions do not depend on the order of the grid's
        // rows.
        return w.Do(f =>
        {
            List<string> titles = new List<string>();
            foreach (DataGridViewRow row in w.Field<DataGridView>("fileListDataGridView").Rows)
            {
                // Convert.ToString turns a null cell value into an empty string instead of
                // throwing.
                titles.Add(Convert.ToString(row.Cells["SONG_NAME"].Value));
            }
            titles.Sort();
            return titles;
        });
    }

    static void Click(MainWindow w, string menuItem)
    {
        // menuItem is the name of a window field, and PerformClick raises that item's Click as a
        // user's click would.
        w.Do(f => w.Field<ToolStripItem>(menuItem).PerformClick());
    }

    [Fact]
    public void UpdateLibraryTakesNewFilesOfTheWatchedFolderAndDropsRemovedOnes()
    {
        using (MainWindow w = new MainWindow().Start())
        {
            string music = Path.Combine(w.Home, "music");
            // One tagged song is in the folder before the library is first updated.
            MainWindow.MakeSong(Path.Combine(music, "a.wav"), "Alpha", "Band", "First");
            // the watched folder is set in the options
            w.OnDialog = d =>
            {
                if (d is OptionSettingForm)
                {
                    Get<ListBox>(d, "listBoxWatchFolders").Items.Add(music);
                    Get<Button>(d, "buttonOk").PerformClick();
                }
                return d is MusicFileImportForm;
            };
            // The options are saved first so that the update that follows has a watched folder to
            // scan.
            Click(w, "mainMenu_ToolMenu_OptionSetting");
            Click(w, "mainMenu_ToolMenu_UpdateLibrary");
            Assert.Equal(new[] { "Alpha" }, Titles(w));

            // The second round swaps the files: b.wav is added and a.wav removed, so a single
            // update must both add a row and drop one to leave only Bravo.
            MainWindow.MakeSong(Path.Combine(music, "b.wav"), "Bravo", "Band", "First", track: 2);
            File.Delete(Path.Combine(music, "a.wav"));
            Click(w, "mainMenu_ToolMenu_UpdateLibrary");
            Assert.Equal(new[] { "Bravo" }, Titles(w));
        }
    }

    [Fact]
    public void OptionsKeepTheFileTypesAndTheUpdateUsesThem()
    {
        using (MainWindow w = new MainWindow().Start())
        {
            string music = Path.Combine(w.Home, "music");
            MainWindow.MakeSong(Path.Combine(music, "a.wav"), "Alpha", "Band", "First");
            w.OnDialog = d =>
            {
                if (d is OptionSettingForm)
                {
                    Get<ListBox>(d, "listBoxWatchFolders").Items.Add(music);
                    // Unchecking WAV makes a.wav, the only song in the folder, a type that the
                    // update must skip.
                    Get<CheckBox>(d, "checkBoxWAV").Checked = false;
                    Get<Button>(d, "buttonOk").PerformClick();
                }
                return d is MusicFileImportForm;
            };
            Click(w, "mainMenu_ToolMenu_OptionSetting");
            // A fresh UserSettingAccesser reads the stored settings, so this checks the saved
            // value and not just the dialog's state.
            Assert.False(new UserSettingAccesser().LoadFileSettingInfo().EnableWAV);

            Click(w, "mainMenu_ToolMenu_UpdateLibrary");
            // The list is empty because the folder's only song is a WAV file.
            Assert.Empty(Titles(w));
        }
    }

    [Fact]
    public void DeviceFolderAtStartIsRegisteredAndSynced()
    {
        // The window is built but not started, so the device folder and the environment variable
        // exist before start-up.
        MainWindow w = new MainWindow();
        string device = Path.Combine(w.Home, "player");
        // The device is a folder holding an empty zalnodor.dap folder. After the sync, that folder
        // must hold files.
        Directory.CreateDirectory(Path.Combine(device, "zalnodor.dap"));
        Environment.SetEnvironmentVariable("ZALNODOR_DEVICES", device);
        List<string> songs = MainWindow.Library(Array.ConvertAll(new[] { "Alpha", "Bravo" }, title => MainWindow.MakeSong(Path.Combine(w.Home, "lib", title + ".wav"), title, "Band", "First")));
        bool completed = false;
        // The handler answers the dialogs in turn: yes to registering, the name MyPlayer in the
        // init wizard, OK on any condition form. A MessageBoxForm, matched by type name, sets
        // completed. Any other dialog gets false.
        w.OnDialog = d =>
        {
            if (d is ConfirmTargetRegistrationForm) Get<Button>(d, "buttonYes").PerformClick();
            else if (d is TargetInitWizardForm)
            {
                Get<TextBox>(d, "textBoxName").Text = "MyPlayer";
                Get<Button>(d, "buttonOk").PerformClick();
            }
            else if (d is TargetConditionFormBase) d.DialogResult = DialogResult.OK;
            else if (d.GetType().Name == "MessageBoxForm") { completed = true; d.DialogResult = DialogResult.OK; }
            else return false;
            return true;
        };
        try
        {
            using (w.Start())
            {
                IMasterDatabase2 db = w.Field<IMasterDatabase2>("_dbMaster");
                // Only one device folder is listed, so the first key is taken as the registered
                // device's id.
                uint id = w.Do(f => new List<uint>(db.TargetDevices.Keys)[0]);
                Assert.Equal("MyPlayer", w.Do(f => db.TargetDevices[id].TargetName));

                // The songs go into the target's all-songs list and that node is selected before
                // the sync handler is called directly, with a null sender.
                w.Call("AddSongsToAllSongsForTarget", id, 0u, songs.ToArray());
                w.Do(f => w.Field<Zalnodor.Controls.IxdavoLibraryTargetTreeView>("libraryTargetTreeView").SelectTargetAllSongs(id));
                w.Call("SyncButton_Click", null, EventArgs.Empty);
                // Polls with at most 100 calls of w.Wait(200), stopping early once the message box
                // has set completed.
                for (int i = 0; i < 100 && !completed; i++) w.Wait(200);
                Assert.True(completed);
                // Both WAV files must arrive somewhere under the device folder, at any depth.
                Assert.Equal(2, Directory.GetFiles(device, "*.wav", SearchOption.AllDirectories).Length);
                Assert.NotEmpty(Directory.GetFiles(Path.Combine(device, "zalnodor.dap")));
            }
        }
        finally
        {
            // Runs even when an assertion fails, so later tests start with no device variable.
            Environment.SetEnvironmentVariable("ZALNODOR_DEVICES", null);
        }
    }

    [Fact]
    public void BackgroundLookupGivesFoundSongsTheirDataAndStopsOnSecondClick()
    {
        MainWindow w = new MainWindow();
        // Songs without tags, two of them in the catalogue (in two albums), one not.
        string dir = Path.Combine(w.Home, "music"), one = MainWindow.ToneSong(Path.Combine(dir, "one.wav"), 1), two = MainWindow.ToneSong(Path.Combine(dir, "two.wav"), 2);
        MainWindow.ToneSong(Path.Combine(dir, "three.wav"), 3);
        // Tracks point to performers by id, and P3 is used only as a composer.
        File.WriteAllText(Path.Combine(w.Home, "catalogue.xml"), "<catalogue><performer id='P1' name='Sora Band' /><performer id='P2' name='Kaze Trio' /><performer id='P3' name='Hana' />" +
            "<album id='A1' title='Sky Songs' artistID='P1'><track id='T1' title='Blue Lake' time='12' performerID='P1' composerID='P3' fingerprint='" + one + "' /></album>" +
            "<album id='A2' title='Night Roads' artistID='P2'><track id='T3' title='Moon Road' time='12' performerID='P2' fingerprint='" + two + "' /></album></catalogue>");
        Environment.SetEnvironmentVariable("ZALNODOR_LASSO_CATALOGUE", Path.Combine(w.Home, "catalogue.xml"));
        w.OnDialog = d =>
        {
            if (d is OptionSettingForm)
            {
                Get<ListBox>(d, "listBoxWatchFolders").Items.Add(dir);
                // the title, album and artist found replace the songs' own
                for (int i = 0; i < 3; i++) Get<CheckedListBox>(d, "checkedListBoxReplace").SetItemChecked(i, true);
                Get<Button>(d, "buttonOk").PerformClick();
            }
            return d is MusicFileImportForm;
        };
        try
        {
            using (w.Start())
            {
                Click(w, "mainMenu_ToolMenu_OptionSetting");
                Click(w, "mainMenu_ToolMenu_UpdateLibrary");
                IMasterDatabase2 db = w.Field<IMasterDatabase2>("_dbMaster");
                // Builds "status id title/artist/album" from the T_SONG_MASTER row with that
                // FILE_NAME, and Select(...)[0] throws if no row matches. An empty id leaves two
                // spaces, as in "3  three//".
                Func<string, string> song = file => w.Do(f =>
                {
                    System.Data.DataRow row = db.GetTable("T_SONG_MASTER").Select("FILE_NAME='" + file + "'")[0];
                    return row["_AMG_TRK_STS"] + " " + row["_AMG_TRK_ID"] + " " + row["SONG_NAME"] + "/" + row["ARTIST_NAME"] + "/" + row["ALBUM_NAME"];
                });
                Zalnodor.Lasso.BackgroundFingerPrintAnalyzer lookup = w.Field<Zalnodor.Lasso.BackgroundFingerPrintAnalyzer>("backgroundFP");
                // a click on the button above the file list, as the user's
                Action click = () => w.Do(f => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(w.Field<Control>("buttonLassoBackAnalysis"), new object[] { EventArgs.Empty }));

                // The first click starts the lookup and the second stops it straight away, so song
                // one still has status 0, no id and only its own title.
                click();
                click();
                Assert.True(lookup.IsStopped);
                Assert.Equal("0  one//", song("one.wav"));

                // The third click starts the lookup again, and the loop polls at most 150 times
                // until it reports stopped.
                click();
                for (int i = 0; i < 150 && !lookup.IsStopped; i++) w.Wait(200);
                // Found songs get status 2, the catalogue id, and the catalogue's title, performer
                // and album. The unmatched song gets status 3 and keeps its own data.
                Assert.Equal("2 T1 Blue Lake/Sora Band/Sky Songs", song("one.wav"));
                Assert.Equal("2 T3 Moon Road/Kaze Trio/Night Roads", song("two.wav"));
                Assert.Equal("3  three//", song("three.wav"));
                // Exactly seven rows of the info table with ATT_ID 1004 are expected after the
                // lookup.
                Assert.Equal(7, w.Do(f => db.GetInfoTable().Select("ATT_ID=1004").Length));
                // The album list item at index 1 must be in the Finished state.
                Assert.Equal((int)Zalnodor.Controls.ListBoxAMGRequestState.Finished, w.Do(f => ((Zalnodor.Controls.IxdavoMultiSelectableListBoxItemData)w.Field<ListBox>("albumListBox").Items[1]).State));
            }
        }
        finally
        {
            // Cleared even on failure, so other tests do not read this catalogue.
            Environment.SetEnvironmentVariable("ZALNODOR_LASSO_CATALOGUE", null);
        }
    }

    [Fact]
    public void VersionShowsTheProgramsVersion()
    {
        using (MainWindow w = new MainWindow().Start())
        {
            string shown = null;
            w.OnDialog = d =>
            {
                // Only VersionForm is handled; any other dialog returns false.
                if (!(d is VersionForm)) return false;
                shown = Get<Label>(d, "labelVersion").Text;
                // Closed after its label is read so that the dialog does not stay open.
                d.Close();
                return true;
            };
            Click(w, "mainMenu_HelpMenu_Version");
            // The expected text is built from MainFrameForm's assembly version, so the test holds
            // whatever version is built.
            Assert.Equal("Version " + typeof(MainFrameForm).Assembly.GetName().Version.ToString(), shown);
        }
    }
}
