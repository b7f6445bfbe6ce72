using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;
using Zalnodor.Music.Database;
using Zalnodor.Music.File;

public class MainFrameTests
{
    [Fact]
    public void MainWindowShowsTheSongsOfTheLibrary()
    {
        MainWindow w = new MainWindow();

        // the library the window opens: its database with two songs
        string dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zalnodor_Corporation", "KMEEX", "zalnodor.db");
        Directory.CreateDirectory(Path.GetDirectoryName(dbPath));
        DatabaseObjectBuilder.Setup(new DBInitParameter("3.0", null));
        IMasterDatabase2 db = DatabaseObjectBuilder.CreateMasterDBObject2();
        db.CreateDatabase(dbPath);
        db.OpenDatabase(dbPath);
        foreach (string name in new[] { "first song", "second song" })
        {
            string wav = MainWindow.MakeSong(Path.Combine(w.Home, name + ".wav"), name, "Band", "Album");
            db.AddSong_NoEvent(0, SongFinder.GetSongFile(wav).readSongInfo(), null);
        }
        db.CloseDatabase();

        using (w.Start())
        {
            List<string> shown = w.Do(f =>
            {
                List<string> names = new List<string>();
                foreach (DataGridViewRow row in w.Field<DataGridView>("fileListDataGridView").Rows)
                {
                    names.Add(Convert.ToString(row.Cells["FILE_NAME"].Value));
                }
                return names;
            });
            shown.Sort();
            Assert.Equal(new[] { "first song.wav", "second song.wav" }, shown);
        }
    }
}
