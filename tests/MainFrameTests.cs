/*
 * Checks that the main window lists the songs of a library prepared before it starts. Two .wav
 * files are made under the window's home and handed to MainWindow.Library. After Start, the
 * FILE_NAME cells of the file grid are read through w.Do and compared with the expected names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

public class MainFrameTests
{
    [Fact]
    public void MainWindowShowsTheSongsOfTheLibrary()
    {
        // The window is created first so that its Home can place the song files before the library
        // is built.
        MainWindow w = new MainWindow();

        // the library the window opens: its database with two songs
        MainWindow.Library(Array.ConvertAll(new[] { "first song", "second song" }, name => MainWindow.MakeSong(Path.Combine(w.Home, name + ".wav"), name, "Band", "Album")));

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
            // Sorting makes the check independent of the grid's row order.
            shown.Sort();
            Assert.Equal(new[] { "first song.wav", "second song.wav" }, shown);
        }
    }
}
