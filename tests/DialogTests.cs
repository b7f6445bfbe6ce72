/*
 * Opens the program's dialogs on a fresh library database, drives them through their controls,
 * then checks what they stored. Each test instance creates and opens its own database file in a
 * temp folder, and Dispose closes it before deleting the folder. Songs are real WAV files made
 * with sox, tagged with TagLib and brought in through the import form. Grid shows the library view
 * with chosen rows selected, and the property dialogs take that grid as their input. Controls are
 * found by name, so renaming a control in a form breaks these tests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Zalnodor;
using Zalnodor.Controls;
using Zalnodor.DataManager;
using Zalnodor.Music.Database;
using Zalnodor.Music.File;
using Zalnodor.Music.Types;

// Dialogs of 005 driven through their own code against a library database in a temp folder.
public class DialogTests : IDisposable
{
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "dlgtest_" + Guid.NewGuid().ToString("N"));
    private readonly IMasterDatabase2 _db;

    public DialogTests()
    {
        Directory.CreateDirectory(_dir);
        // Setup has to run before CreateMasterDBObject2; the file is then created and opened at
        // the same path.
        DatabaseObjectBuilder.Setup(new DBInitParameter("3.0", null));
        _db = DatabaseObjectBuilder.CreateMasterDBObject2();
        string path = Path.Combine(_dir, "zalnodor.db");
        _db.CreateDatabase(path);
        _db.OpenDatabase(path);
    }

    public void Dispose()
    {
        // The database is closed before its folder is removed, and an IOException while deleting
        // is swallowed so cleanup cannot fail a test.
        _db.CloseDatabase();
        try { Directory.Delete(_dir, true); } catch (IOException) { }
    }

    // A tagged 1-second WAV made with sox and TagLib.
    private string MakeSong(string folder, string name, string title, string artist)
    {
        Directory.CreateDirectory(folder);
        string file = Path.Combine(folder, name);
        // Makes 1 s of a 440 Hz sine at 44.1 kHz, stereo, 16-bit; WaitForExit makes sure the file
        // exists before TagLib opens it.
        Process.Start(new ProcessStartInfo("sox", "-n -r 44100 -c 2 -b 16 \"" + file + "\" synth 1 sine 440") { UseShellExecute = false }).WaitForExit();
        using (var tf = TagLib.File.Create(file))
        {
            tf.Tag.Title = title;
            tf.Tag.Performers = new[] { artist };
            // Every song gets album "Album", which MultiPropertyDialogWritesOnlyTickedField
            // expects to survive unchanged.
            tf.Tag.Album = "Album";
            tf.Save();
        }
        return file;
    }

    private int Import(params string[] paths)
    {
        using (var f = new MusicFileImportForm(_db, false, null, false, "t", "c", "p", "n"))
        {
            f.SetImportFileMask(FileMask.Any);
            f.FilePaths = paths;
            // ShowDialog blocks until the import form closes itself; ImportedFileNumber then
            // counts the files actually added.
            f.ShowDialog();
            return f.ImportedFileNumber;
        }
    }

    private DataTable Songs()
    {
        return _MasterDatabaseAccessor2.GetTable(_db, "T_SONG_MASTER");
    }

    private IxdavoDataGridView Grid(Form host, params int[] selected)
    {
        // RefreshView comes first so that FilteredView reflects the songs imported so far.
        _db.RefreshView();
        var grid = new IxdavoDataGridView();
        host.Controls.Add(grid);
        grid.DataSource = _db.FilteredView.ToTable();
        // The host is shown before selecting, so the grid has rows; ClearSelection removes any
        // selection made while it was filled, leaving exactly the requested rows.
        host.Show();
        grid.ClearSelection();
        foreach (int i in selected) grid.Rows[i].Selected = true;
        return grid;
    }

    private static T Find<T>(Control form, string name) where T : Control
    {
        // Searches all descendants; an unknown name leaves an empty result, and indexing [0] then
        // throws.
        return (T)form.Controls.Find(name, true)[0];
    }

    [Fact]
    public void ImportAddsFilesAndFolderWithTagsAndAsksBeforeOverwriting()
    {
        string a = MakeSong(_dir, "a.wav", "Song A", "Artist A");
        string b = MakeSong(_dir, "b.wav", "Song B", "Artist B");
        MakeSong(Path.Combine(_dir, "sub"), "c.wav", "Song C", "Artist C");

        // Two files and one folder give 3 songs, because c.wav is found inside the folder.
        Assert.Equal(3, Import(a, b, Path.Combine(_dir, "sub")));
        DataRow[] rows = Songs().Select("SONG_NAME = 'Song C'");
        Assert.Single(rows);
        Assert.Equal("Artist C", rows[0]["ARTIST_NAME"]);

        // A changed file that is already in the library is imported only after the question.
        File.SetLastWriteTimeUtc(a, DateTime.UtcNow.AddMinutes(5));
        bool asked = false;
        // A Windows Forms timer ticks on the UI thread while ShowDialog's loop runs, so it can
        // find the confirmation form and answer No; it stops itself so it answers only once.
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            var confirm = Application.OpenForms.OfType<ConfirmImportFileOverwriteForm>().FirstOrDefault();
            if (confirm != null) { asked = true; confirm.DialogResult = DialogResult.No; timer.Stop(); }
        };
        timer.Start();
        // Answering No imports nothing, and the library keeps its 3 rows.
        Assert.Equal(0, Import(a));
        timer.Stop();
        Assert.True(asked);
        Assert.Equal(3, Songs().Rows.Count);
    }

    [Fact]
    public void ImportRefusesNonMusicFile()
    {
        string text = Path.Combine(_dir, "readme.txt");
        File.WriteAllText(text, "not music");
        // A text file adds nothing to the library.
        Assert.Equal(0, Import(text));
        Assert.Equal(0, Songs().Rows.Count);
    }

    [Fact]
    public void PropertyDialogWritesTitleAndRating()
    {
        Import(MakeSong(_dir, "a.wav", "Old", "Artist"));
        using (var host = new Form())
        using (var f = new PropertySettingForm(_db, Grid(host, 0), null))
        {
            f.Show();
            Find<TextBox>(f, "songNameTextBox").Text = "New";
            Find<IxdavoStarRatingButton>(f, "ratingStarButton").SelectedStars = 4;
            // Clicking OK writes both the new name and the rating into T_SONG_MASTER.
            Find<Button>(f, "okButton").PerformClick();
        }
        DataRow row = Songs().Rows[0];
        Assert.Equal("New", row["SONG_NAME"]);
        Assert.Equal(4, Convert.ToInt32(row["USER_RATING"]));
    }

    [Fact]
    public void MultiPropertyDialogWritesOnlyTickedField()
    {
        Import(MakeSong(_dir, "a.wav", "A", "Artist A"), MakeSong(_dir, "b.wav", "B", "Artist B"));
        using (var host = new Form())
        using (var f = new MultiPropertySettingForm(_db, Grid(host, 0, 1), null))
        {
            f.Show();
            Find<CheckBox>(f, "checkBoxArtist").Checked = true;
            Find<TextBox>(f, "textBoxArtist").Text = "Same";
            Find<TextBox>(f, "textBoxAlbum").Text = "Not written";
            // typing ticks the field: untick it again
            Find<CheckBox>(f, "checkBoxAlbum").Checked = false;
            // Only the artist box stays ticked, so only ARTIST_NAME is written and the album keeps
            // its tag value.
            Find<Button>(f, "buttonOk").PerformClick();
        }
        foreach (DataRow row in Songs().Rows)
        {
            Assert.Equal("Same", row["ARTIST_NAME"]);
            Assert.Equal("Album", row["ALBUM_NAME"]);
        }
    }

    [Fact]
    public void SmartPlaylistRulesMadeInFormAreStoredAndReadBack()
    {
        var prop = new SmartPlaylistProperty();
        using (var f = new SmartPlaylistForm(AutoplaylistEditMode.New, prop))
        {
            f.Show();
            // The first rule's panel is found as the parent of its first-key combo box, and the
            // rule's other controls are searched within that panel.
            var rule = f.Controls.Find("comboBoxFirstKey", true)[0].Parent;
            Find<ComboBox>(rule, "comboBoxFirstKey").SelectedValue = SmartPlaylistTarget.Artist;
            Find<TextBox>(rule, "textBoxSecondKeyString").Text = "Beatles";
            Find<Button>(f, "buttonOk").PerformClick();
        }
        // The rules are turned into a string and back, then shown in Propery mode to prove that
        // the form reads them again.
        SmartPlaylistProperty read = SmartPlaylistFunction.FromString(SmartPlaylistFunction.ToString(prop));
        using (var f = new SmartPlaylistForm(AutoplaylistEditMode.Propery, read))
        {
            f.Show();
            Assert.Equal("Beatles", Find<TextBox>(f, "textBoxSecondKeyString").Text);
            Assert.Equal(SmartPlaylistTarget.Artist, Find<ComboBox>(f, "comboBoxFirstKey").SelectedValue);
        }

        // a date rule picked by its "before" label keeps the dates before the value
        var dated = new SmartPlaylistProperty();
        using (var f = new SmartPlaylistForm(AutoplaylistEditMode.New, dated))
        {
            f.Show();
            Find<ComboBox>(f, "comboBoxFirstKey").SelectedValue = SmartPlaylistTarget.RegistDate;
            ComboBox operators = Find<ComboBox>(f, "comboBoxThirdKey");
            // The operator is picked by its displayed resource label, so the test follows the text
            // a user sees.
            operators.SelectedIndex = operators.FindStringExact(Zalnodor.Properties.Resources.String_SmartPlaylistRule3_Before);
            Find<Button>(f, "buttonOk").PerformClick();
        }
        Assert.Equal(SmartPlaylistOperatorType.Before, dated.Rules[0].Operator);
    }

    [Fact]
    public void UserSettingsAreReadBackAfterRestart()
    {
        // XDG_CONFIG_HOME points the settings file into the temp folder; the variable stays set
        // for the rest of the process.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _dir);
        var settings = new UserSettingAccesser();
        settings.Volume = 33;
        settings.SameNameSetting = (int)TrnasSettingSameName.NotOverwrite;
        settings.SaveFileSettingInfo(new UserSettingEnableFileType { EnableWMA = false });
        settings.Save();

        // A second instance reads the saved file, as the program does after a restart.
        var restarted = new UserSettingAccesser();
        Assert.StartsWith(_dir, UserSettingAccesser.SettingFilePath);
        Assert.Equal(33, restarted.Volume);
        Assert.Equal((int)TrnasSettingSameName.NotOverwrite, restarted.SameNameSetting);
        // With WMA disabled, the mask holds only MP3, WAV and M4A.
        Assert.Equal(FileMask.MP3 | FileMask.WAV | FileMask.M4A, restarted.LoadFileSettingFileMask());
    }
}
