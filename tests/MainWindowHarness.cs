using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Zalnodor;
using Zalnodor.Music.Database;

// The program keeps its library and settings per user, in folders taken from the environment: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts MainFrameForm as Program.Main does, on its own STA thread, in a new home with its own library and settings.
/// Dialogs that open meanwhile are handed to <see cref="OnDialog"/>; without it they are closed (Cancel).
/// </summary>
public sealed class MainWindow : IDisposable
{
    public readonly string Home;
    public MainFrameForm Form;
    /// <summary>Answers a dialog (on the UI thread); false closes it (Cancel).</summary>
    public Func<Form, bool> OnDialog;
    private readonly ManualResetEvent _shown = new ManualResetEvent(false);
    private Thread _ui;
    private static readonly FieldInfo InvokeControl = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);

    public MainWindow() : this(Path.Combine(Path.GetTempPath(), "zalnodor-home-" + Guid.NewGuid().ToString("N"))) { }

    public MainWindow(string home)
    {
        Home = home;
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, "data"));
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, "config"));
    }

    /// <summary>Starts the window and waits until it is shown and the start dialogs are answered.</summary>
    public MainWindow Start()
    {
        Exception error = null;
        Thread ui = _ui = new Thread(() =>
        {
            try
            {
                Application.EnableVisualStyles();
                // Mono hands the results of every BackgroundWorker to one control that the first UI thread of the
                // process made, and the window class keeps its first thread as the UI thread: each window of the
                // tests runs on a new thread, so both are set to this one.
                Control control = new Control();
                IntPtr handle = control.Handle;
                InvokeControl.SetValue(null, control);
                Form = new MainFrameForm();
                typeof(MainFrameForm).GetField("MainThreadID", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Thread.CurrentThread.ManagedThreadId);
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form open in OpenForms())
                    {
                        if (open != Form && open.Visible && (OnDialog == null || !OnDialog(open))) open.Close();
                    }
                    if (Form.Visible && OpenForms().Count == 1) _shown.Set();
                };
                timer.Start();
                Application.Run(Form);
            }
            catch (Exception ex) { error = ex; _shown.Set(); }
        });
        ui.SetApartmentState(ApartmentState.STA);
        ui.IsBackground = true;
        ui.Start();
        Assert.True(_shown.WaitOne(TimeSpan.FromSeconds(60)), "the main window did not show");
        Assert.Null(error);
        Thread.Sleep(500);
        return this;
    }

    private static List<Form> OpenForms()
    {
        List<Form> forms = new List<Form>();
        foreach (Form f in Application.OpenForms) forms.Add(f);
        return forms;
    }

    /// <summary>Runs on the UI thread and waits for it (modal dialogs are answered meanwhile).</summary>
    public T Do<T>(Func<MainFrameForm, T> action)
    {
        return (T)Form.Invoke(action, Form);
    }

    public void Do(Action<MainFrameForm> action)
    {
        Form.Invoke(action, Form);
    }

    /// <summary>Lets the window's timers and posted work run for a while.</summary>
    public void Wait(int milliseconds)
    {
        Thread.Sleep(milliseconds);
        Do(f => Application.DoEvents());
    }

    /// <summary>A private field of the window (its controls, its database ...).</summary>
    public T Field<T>(string name)
    {
        return Do(f => (T)typeof(MainFrameForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(f));
    }

    /// <summary>Calls a private method of the window, e.g. a handler that the designer wires.</summary>
    public object Call(string name, params object[] args)
    {
        return Do(f => typeof(MainFrameForm).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(f, args));
    }

    public void Dispose()
    {
        if (Form != null && Form.IsHandleCreated)
        {
            OnDialog = null;
            Form.BeginInvoke((Action)(() => Form.Close()));
        }
        // the next window reads the same start values of the window class and the same home
        if (_ui != null) _ui.Join(TimeSpan.FromSeconds(30));
        // the window's thread has ended: what is handed on from now on goes to this thread
        Control control = new Control();
        IntPtr handle = control.Handle;
        InvokeControl.SetValue(null, control);
    }

    /// <summary>Writes a silent 16-bit stereo WAV file with tags.</summary>
    public static string MakeSong(string path, string title, string artist, string album, string genre = "Rock", uint year = 2001, uint track = 1, int seconds = 2)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        int data = 44100 * 4 * seconds;
        using (BinaryWriter w = new BinaryWriter(File.Create(path)))
        {
            w.Write("RIFF".ToCharArray()); w.Write(36 + data); w.Write("WAVEfmt ".ToCharArray());
            w.Write(16); w.Write((short)1); w.Write((short)2); w.Write(44100); w.Write(44100 * 4);
            w.Write((short)4); w.Write((short)16); w.Write("data".ToCharArray()); w.Write(data);
            w.Write(new byte[data]);
        }
        using (TagLib.File f = TagLib.File.Create(path))
        {
            f.Tag.Title = title;
            f.Tag.Performers = new[] { artist };
            f.Tag.Album = album;
            f.Tag.Genres = new[] { genre };
            f.Tag.Year = year;
            f.Tag.Track = track;
            f.Save();
        }
        return path;
    }

    /// <summary>12 s of 44.1 kHz 16-bit stereo tones that change every 0.25 s, chosen by seed (a song a fingerprint can tell), tagged as
    /// <see cref="MakeSong"/> does with the file's name as title (no artist, album or track by default); returns its fingerprint.</summary>
    public static string ToneSong(string path, int seed, string artist = "", string album = "", uint track = 0)
    {
        MakeSong(path, Path.GetFileNameWithoutExtension(path), artist, album, track: track, seconds: 12);
        byte[] file = File.ReadAllBytes(path);
        int data = 44100 * 4 * 12, start = file.Length - data;
        // MakeSong writes the samples last when the tags go in front (ID3) or first (RIFF chunk)
        for (int i = 0; i < file.Length - 3; i++) { if (file[i] == 'd' && file[i + 1] == 'a' && file[i + 2] == 't' && file[i + 3] == 'a') { start = i + 8; break; } }
        Random random = new Random(seed);
        double f1 = 0, f2 = 0;
        for (int i = 0; i < data / 4; i++)
        {
            if (i % 11025 == 0) { f1 = 300 + random.Next(2700); f2 = 300 + random.Next(2700); }
            short v = (short)(8000 * Math.Sin(2 * Math.PI * f1 * i / 44100) + 8000 * Math.Sin(2 * Math.PI * f2 * i / 44100));
            BitConverter.GetBytes(v).CopyTo(file, start + i * 4);
            BitConverter.GetBytes(v).CopyTo(file, start + i * 4 + 2);
        }
        File.WriteAllBytes(path, file);
        int pos = start;
        return AMG.Lasso.Fingerprint.Generate((int)(Zalnodor.Music.File.SongFinder.GetSongFile(path).getFineDuration() * 1000.0), 2, 44100, 2, delegate(int skipMs)
        {
            byte[] buf = new byte[44100 * 4];
            Array.Copy(file, pos, buf, 0, Math.Max(0, Math.Min(buf.Length, start + data - pos)));
            pos = Math.Min(start + data, pos + buf.Length);
            return buf;
        }).ToString();
    }

    /// <summary>Makes the library the window opens, new and open (before the start).</summary>
    public static IMasterDatabase2 OpenLibrary()
    {
        string dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zalnodor_Corporation", "KMEEX", "zalnodor.db");
        Directory.CreateDirectory(Path.GetDirectoryName(dbPath));
        DatabaseObjectBuilder.Setup(new DBInitParameter("3.0", null));
        IMasterDatabase2 db = DatabaseObjectBuilder.CreateMasterDBObject2();
        db.CreateDatabase(dbPath);
        db.OpenDatabase(dbPath);
        return db;
    }

    /// <summary>The library the window opens, with the given song files (made before the start); returns their song IDs.</summary>
    public static List<string> Library(params string[] files)
    {
        IMasterDatabase2 db = OpenLibrary();
        List<string> ids = new List<string>();
        foreach (string file in files) ids.Add(db.AddSong_NoEvent(0, Zalnodor.Music.File.SongFinder.GetSongFile(file).readSongInfo(), null));
        db.CloseDatabase();
        return ids;
    }

    [StructLayout(LayoutKind.Sequential, Size = 192)]
    struct XInputEvent { public int type; public IntPtr serial; public int sendEvent; public IntPtr display, window, root, subwindow, time; public int x, y, xRoot, yRoot; public uint state, detail; public int sameScreen; }
    [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
    [DllImport("libX11.so.6")] static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XInputEvent e);
    [DllImport("libX11.so.6")] static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
    [DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);

    /// <summary>
    /// Sends the window an event through the X server, as the keyboard or the mouse gives it: a key press or release
    /// (type 2, 3; <paramref name="detail"/> a keysym) or a button press or release at (5, 5) (type 4, 5; the button).
    /// </summary>
    public static void XSend(IntPtr window, int type, uint state, uint detail, int time)
    {
        IntPtr display = XOpenDisplay(IntPtr.Zero);
        XInputEvent e = new XInputEvent { type = type, window = window, time = (IntPtr)time, x = 5, y = 5, state = state, detail = type < 4 ? XKeysymToKeycode(display, (IntPtr)detail) : detail, sameScreen = 1 };
        XSendEvent(display, window, false, (IntPtr)(1 << (type - 2)), ref e); // the event's mask: KeyPress 1, KeyRelease 2, ButtonPress 4, ButtonRelease 8
        XCloseDisplay(display);
    }
}
