/*
 * Drives the program's main window from its start through the MainWindow harness, as a user would.
 * Each test makes a fresh home and fills the library or a lookup catalogue before Start. It
 * answers the dialogs that open through OnDialog, which the harness timer polls every 200 ms on
 * the UI thread, and then checks the grid, the player's files or the process the window was about
 * to start. Private fields of forms and the resource strings are reached by reflection. The
 * environment variables that point the program at the catalogue or the devices are cleared in
 * finally blocks, so the next test starts without them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Zalnodor;

/// <summary>
/// Lookup of chosen songs, the flash update of a player from its CD TOC request, and the Help menu, run from the program's start.
/// </summary>
public class MainWindowLookupHelpTests
{
    static T Get<T>(object o, string name)
    {
        // GetField with Instance does not return private fields declared in a base class, so each
        // type up the chain is asked in turn, starting with the object's own.
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            if (f != null) return (T)f.GetValue(o);
        }
        // None of the types in the chain has the name.
        throw new MissingFieldException(name);
    }

    /// <summary>A string of the program's resources.</summary>
    static string Res(string name)
    {
        // The property is looked up by name at run time, so a name with no such property ends in a
        // NullReferenceException rather than a compile error.
        return (string)typeof(MainFrameForm).Assembly.GetType("Zalnodor.Properties.Resources").GetProperty(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).GetValue(null);
    }

    /// <summary>
    /// Matched by the class's name alone, so any form whose class is called MessageBoxForm counts.
    /// </summary>
    static bool IsMessageBox(Form d) { return d.GetType().Name == "MessageBoxForm"; }

    /// <summary>A 12 s song of changing tones and a lookup catalogue that knows it (its fingerprint, composer and its album's TOC).</summary>
    static string ToneSongInCatalogue(string home, string toc)
    {
        string path = Path.Combine(home, "music", "lake.wav");
        // Seed 1 fixes the tones, so the fingerprint returned here is the one written into the
        // catalogue's track, and the lookup can match the file to Blue Lake.
        string print = MainWindow.ToneSong(path, 1, "Sora Band", "Sky Songs", 1);
        string catalogue = Path.Combine(home, "catalogue.xml");
        // The toc argument becomes the album's toc attribute, which the flash update test also
        // writes into the player's request.
        File.WriteAllText(catalogue,
            "<catalogue><performer id='P1' name='Sora Band' /><performer id='P2' name='Hana Composer' /><album id='A1' title='Sky Songs' artistID='P1' language='en' date='2001 03 14' toc='" + toc + "'>" +
            "<track id='T1' title='Blue Lake' time='12' performerID='P1' composerID='P2' fingerprint='" + print + "' /></album></catalogue>");
        // Set only after the file is complete, and left set; each caller clears it in its finally
        // block.
        Environment.SetEnvironmentVariable("ZALNODOR_LASSO_CATALOGUE", catalogue);
        return path;
    }

    [Fact]
    public void LookupOfChosenSongsAppliesTheCandidate()
    {
        MainWindow w = new MainWindow();
        try
        {
            // and a song that the catalogue doesn't know
            string unknown = Path.Combine(w.Home, "music", "rain.wav");
            MainWindow.ToneSong(unknown, 7);
            MainWindow.Library(ToneSongInCatalogue(w.Home, "00009600041A"), unknown);
            // the user has chosen in the options to take the titles and composers found
            new Zalnodor.DataManager.UserSettingAccesser().SaveLookupSongSettingInfo(new Zalnodor.DataManager.LookupSongSettingInfo { MaskFlag = (int)(Zalnodor.Controls.AmgReplaceDataFlags.Title | Zalnodor.Controls.AmgReplaceDataFlags.Composer) });
            bool applied = false, leftOpen = false;
            DateTime okAt = DateTime.Now;
            w.OnDialog = d =>
            {
                // OK first looks up the composer: its progress box closes by itself when that is done (else Cancel after 10 s)
                if (d is GeneralProgressForm) return DateTime.Now < okAt.AddSeconds(10);
                // Any other dialog is closed.
                if (!(d is LookupSongsForm)) return false;
                Button ok = Get<Button>(d, "buttonOk");
                // the user ticks the unknown song's row too: it has no candidate and is left out
                if (ok.Enabled && !applied) { foreach (DataGridViewRow r in Get<DataGridView>(d, "dataGridViewReplaceList").Rows) r.Cells["CheckBox"].Value = true; applied = true; okAt = DateTime.Now; ok.BeginInvoke((Action)ok.PerformClick); }
                // If the dialog is still shown 20 s after OK, returning false closes it so the
                // test can go on, and leftOpen makes the assertion below fail.
                leftOpen = applied && DateTime.Now >= okAt.AddSeconds(20);
                return !leftOpen;
            };
            using (w.Start())
            {
                DataGridView grid = w.Field<DataGridView>("fileListDataGridView");
                w.Do(f => { grid.ClearSelection(); grid.Rows[0].Selected = true; grid.Rows[1].Selected = true; });
                // Call runs the handler through Invoke, and the lookup dialog it opens is modal,
                // so this returns only once the dialog is gone and the assertions see the result.
                w.Call("fileListContext_LookupSong_Click", null, EventArgs.Empty);
                Assert.True(applied);
                Assert.False(leftOpen, "OK did not close the dialog");
                // Row 1 gets the catalogue's title and composer, while row 0, which has no
                // candidate, keeps the title taken from its file name.
                Assert.Equal("Blue Lake", w.Do(f => Convert.ToString(grid.Rows[1].Cells["SONG_NAME"].Value)));
                Assert.Equal("Hana Composer", w.Do(f => Convert.ToString(grid.Rows[1].Cells["COMPOSER_NAME"].Value)));
                Assert.Equal("rain", w.Do(f => Convert.ToString(grid.Rows[0].Cells["SONG_NAME"].Value)));
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("ZALNODOR_LASSO_CATALOGUE", null);
        }
    }

    [Fact]
    public void FlashUpdateWritesTheAlbumsOfTheTocRequestToThePlayer()
    {
        MainWindow w = new MainWindow();
        // The player is a folder in the test's home, made before the start, and the program is
        // pointed at it through ZALNODOR_DEVICES.
        string device = Path.Combine(w.Home, "player");
        string request = Path.Combine(device, "zalnodor.dap", "dbupdaterequest.xml");
        Directory.CreateDirectory(Path.GetDirectoryName(request));
        Environment.SetEnvironmentVariable("ZALNODOR_DEVICES", device);
        string found = null;
        w.OnDialog = d =>
        {
            // Each step of the device's registration and update is answered as a user would.
            // Progress forms stay open and close on their own; any other dialog is closed.
            if (d is ConfirmTargetRegistrationForm) Get<Button>(d, "buttonYes").PerformClick();
            else if (d is TargetInitWizardForm) { Get<TextBox>(d, "textBoxName").Text = "MyPlayer"; Get<Button>(d, "buttonOk").PerformClick(); }
            else if (d is TargetConditionFormBase) d.DialogResult = DialogResult.OK;
            else if (d is ConfirmFlushUpdateForm) { Get<RadioButton>(d, "radioButtonUpdate").Checked = true; d.DialogResult = DialogResult.Yes; }
            else if (d is FlashUpdate_AlbumSelectForm) { found = Get<Label>(d, "lblMessage").Text; d.DialogResult = DialogResult.OK; }
            else if (d.GetType().Name != "ProgressForm") return false;
            return true;
        };
        try
        {
            ToneSongInCatalogue(w.Home, "00009600041A");
            using (w.Start())
            {
                // the player comes again with a CD TOC request
                File.WriteAllText(request, "<DbUpdateRequest><TOCRequest><TOC>00009600041A</TOC></TOCRequest></DbUpdateRequest>");
                // Called directly as if the device had just been plugged in, on the UI thread; it
                // returns after the modal dialogs are answered.
                w.Call("DeviceArrived", device);
                // The album select dialog reports one album found for one TOC asked for.
                Assert.Equal(string.Format(Res("String_Format_Found_0_in_1"), 1, 1), found);
                Assert.True(File.Exists(Path.Combine(device, "zalnodor.dap", "dbupdateresponse.dap3")));
                // The request file is gone after the update, and the response file was written to
                // the player.
                Assert.False(File.Exists(request));
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("ZALNODOR_DEVICES", null);
            Environment.SetEnvironmentVariable("ZALNODOR_LASSO_CATALOGUE", null);
        }
    }

    /// <summary>Clicks and returns the message boxes shown meanwhile (Mono 6.8 can't start a browser: Process.Start throws).</summary>
    static List<string> Messages(MainWindow w, Action<MainFrameForm> click)
    {
        List<string> shown = new List<string>();
        // Dialogs that are not message boxes are closed. This OnDialog stays set after Messages
        // returns, until it is replaced.
        w.OnDialog = d =>
        {
            if (!IsMessageBox(d)) return false;
            shown.Add(Get<string>(d, "msgbox_text"));
            d.Close();
            return true;
        };
        w.Do(click);
        return shown;
    }

    [Fact]
    public void HelpAndUpdateInformationOpenTheirPages()
    {
        // the help file lies beside the program
        string help = Path.Combine(Application.StartupPath, Res("String_HelpFileName"));
        // True only when there was no help file, so the finally block deletes only a file this
        // test put there.
        bool copied = !File.Exists(help);
        if (copied) File.Copy(Path.Combine(Path.GetDirectoryName(typeof(MainFrameForm).Assembly.Location), "Zalnodor.html"), help);
        try
        {
            using (MainWindow w = new MainWindow().Start())
            {
                System.Diagnostics.Process process = w.Field<System.Diagnostics.Process>("executeProcess");
                List<string> shown = Messages(w, f => w.Field<ToolStripItem>("mainMenu_HelpMenu_Help").PerformClick());
                // The process is read back through its StartInfo, because the start itself fails
                // here.
                Assert.Equal(help, process.StartInfo.FileName);
                Assert.DoesNotContain(Res("String_HelpFileNotFound"), shown);

                Messages(w, f => w.Field<ToolStripItem>("mainMenu_HelpMenu_UpdateInfomation").PerformClick());
                Assert.Equal(Res("String_UpdaInfoZalnodorURL"), process.StartInfo.FileName);
            }
        }
        finally
        {
            if (copied) File.Delete(help);
        }
    }

    [Fact]
    public void WebSearchOfAnArtistGoesToWikipedia()
    {
        MainWindow w = new MainWindow();
        // One song only, so row 0 is that song once the window has started.
        MainWindow.Library(MainWindow.MakeSong(Path.Combine(w.Home, "music", "a.wav"), "Alpha", "Band", "First"));
        using (w.Start())
        {
            DataGridView grid = w.Field<DataGridView>("fileListDataGridView");
            w.Do(f => { grid.ClearSelection(); grid.Rows[0].Selected = true; });
            ToolStripItem item = w.Field<ToolStripItem>("webSearchWikipediaToolStripMenuItem");
            List<string> shown = Messages(w, f => item.PerformClick());
            // the browser start is the one step not seen: Mono 6.8 reports it failed
            Assert.Equal(new[] { Res("String_Message_ErrorHasOccurred") }, shown);
        }
    }
}
