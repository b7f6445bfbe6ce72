using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Zalnodor;
using Zalnodor.Music.Database;
using Zalnodor.Music.File;

public class MainFrameTests
{
    /// <summary>
    /// Writes a one-second silent 16-bit mono WAV file.
    /// </summary>
    static void WriteWav(string path)
    {
        const int rate = 44100;
        byte[] data = new byte[rate * 2];
        using (BinaryWriter w = new BinaryWriter(File.Create(path)))
        {
            w.Write("RIFF".ToCharArray()); w.Write(36 + data.Length); w.Write("WAVE".ToCharArray());
            w.Write("fmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
            w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
            w.Write("data".ToCharArray()); w.Write(data.Length); w.Write(data);
        }
    }

    [Fact]
    public void MainWindowShowsTheSongsOfTheLibrary()
    {
        string home = Path.Combine(Path.GetTempPath(), "zalnodor-main-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, "data"));
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, "config"));

        // the library the window opens: its database with two songs
        string dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zalnodor_Corporation", "KMEEX", "zalnodor.db");
        Directory.CreateDirectory(Path.GetDirectoryName(dbPath));
        DatabaseObjectBuilder.Setup(new DBInitParameter("3.0", null));
        IMasterDatabase2 db = DatabaseObjectBuilder.CreateMasterDBObject2();
        db.CreateDatabase(dbPath);
        db.OpenDatabase(dbPath);
        foreach (string name in new[] { "first song", "second song" })
        {
            string wav = Path.Combine(home, name + ".wav");
            WriteWav(wav);
            db.AddSong_NoEvent(0, SongFinder.GetSongFile(wav).readSongInfo(), null);
        }
        db.CloseDatabase();

        List<string> shown = new List<string>();
        Thread ui = new Thread(() =>
        {
            MainFrameForm form = new MainFrameForm();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 500 };
            Stopwatch clock = Stopwatch.StartNew();
            timer.Tick += (s, e) =>
            {
                // dialogs of the start (QuickTime notice ...) are answered with Cancel; the window is closed
                // at a later tick, after their modal loop has ended (Mono's Application.Run misses a close made inside it)
                bool dialogs = false;
                foreach (Form open in new List<Form>(Application.OpenForms.Cast()))
                {
                    if (open != form) { open.Close(); dialogs = true; }
                }
                if (dialogs) return;
                DataGridView grid = (DataGridView)typeof(MainFrameForm).GetField("fileListDataGridView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                if (form.Visible && grid.Rows.Count > 0 || clock.Elapsed.TotalSeconds > 60)
                {
                    foreach (DataGridViewRow row in grid.Rows)
                    {
                        shown.Add(Convert.ToString(row.Cells["FILE_NAME"].Value));
                    }
                    timer.Stop();
                    form.Close();
                }
            };
            timer.Start();
            Application.Run(form);
        });
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        Assert.True(ui.Join(TimeSpan.FromSeconds(120)));

        shown.Sort();
        Assert.Equal(new[] { "first song.wav", "second song.wav" }, shown);
    }
}

static class FormCollectionExtensions
{
    public static IEnumerable<Form> Cast(this FormCollection forms)
    {
        foreach (Form f in forms) yield return f;
    }
}
