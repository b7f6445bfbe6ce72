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
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o);
    }

    /// <summary>The titles in the file list.</summary>
    static List<string> Titles(MainWindow w)
    {
        return w.Do(f =>
        {
            List<string> titles = new List<string>();
            foreach (DataGridViewRow row in w.Field<DataGridView>("fileListDataGridView").Rows)
            {
                titles.Add(Convert.ToString(row.Cells["SONG_NAME"].Value));
            }
            titles.Sort();
            return titles;
        });
    }

    static void Click(MainWindow w, string menuItem)
    {
        w.Do(f => w.Field<ToolStripItem>(menuItem).PerformClick());
    }

    [Fact]
    public void UpdateLibraryTakesNewFilesOfTheWatchedFolderAndDropsRemovedOnes()
    {
        using (MainWindow w = new MainWindow().Start())
        {
            string music = Path.Combine(w.Home, "music");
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
            Click(w, "mainMenu_ToolMenu_OptionSetting");
            Click(w, "mainMenu_ToolMenu_UpdateLibrary");
            Assert.Equal(new[] { "Alpha" }, Titles(w));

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
                    Get<CheckBox>(d, "checkBoxWAV").Checked = false;
                    Get<Button>(d, "buttonOk").PerformClick();
                }
                return d is MusicFileImportForm;
            };
            Click(w, "mainMenu_ToolMenu_OptionSetting");
            Assert.False(new UserSettingAccesser().LoadFileSettingInfo().EnableWAV);

            Click(w, "mainMenu_ToolMenu_UpdateLibrary");
            Assert.Empty(Titles(w));
        }
    }
}
