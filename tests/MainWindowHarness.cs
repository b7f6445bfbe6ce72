using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Zalnodor;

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
}
