/*
 * Runs MusicPlayer against a temporary silent WAV, the way the main window does, and checks its
 * play states, positions and stop events. The constructor writes the file and hooks the handlers
 * that collect positions and stop states into lists. Each test calls SetPlayFileInfo first, then
 * starts playback and calls Pump to run the message loop until the wanted event has been
 * collected. Dispose deletes the file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Zalnodor.Music.Player;

namespace Zalnodor.Tests
{
    /// <summary>
    /// MusicPlayer driven as the main window drives it (MainFrameForm.PlayerPanel.cs): its clock events come
    /// through the message loop, which the tests pump.
    /// </summary>
    public class PlayerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the random name gives every test its own
        /// file.
        /// </summary>
        private readonly string _songPath = Path.Combine(Path.GetTempPath(), "player_" + Guid.NewGuid().ToString("N") + ".wav");
        private readonly MusicPlayer _player = new MusicPlayer();
        private readonly List<int> _positions = new List<int>();
        private readonly List<PlaybackStopState> _stops = new List<PlaybackStopState>();

        public PlayerTests()
        {
            // Three seconds is the song end that the tests expect as the last position.
            WriteSilentWav(_songPath, 3);
            _player.OnCurrentPositionChanged += (sender, e) => _positions.Add(e.CurrentPosition);
            _player.OnStopMusicPlayback += (sender, e) => _stops.Add(e.State);
        }

        public void Dispose()
        {
            File.Delete(_songPath);
        }

        [Fact]
        public void PlayPauseSeekAndEndOfSong()
        {
            PlayState shown = PlayState.Unset;
            _player.OnPlayStateChanged += (sender, e) => shown = e.State;
            Assert.True(_player.SetPlayFileInfo(_songPath, 1, 1, 3, 40));
            Assert.Equal(PlayState.SetOk, shown);
            _player.VolumeMute = true;

            _player.Play();
            Assert.Equal(PlayState.Playing, _player.PlayState);
            // Pump returns quietly on timeout, so the assertion after it is what reports a stalled
            // clock.
            Pump(() => _positions.Count > 0 && _positions[_positions.Count - 1] >= 1, 5000);
            Assert.Equal(1, _positions[_positions.Count - 1]);

            _player.Pause();
            Assert.Equal(PlayState.Paused, shown);
            _player.SeekPosition = 2;
            int reported = _positions.Count;
            // The condition is never true, so this just runs the message loop for 400 ms; no new
            // position may arrive while paused.
            Pump(() => false, 400);
            Assert.Equal(reported, _positions.Count);
            _player.Play();
            // Nothing is pumped between Play and this check, so the seek to 2 must be reported
            // during Play itself.
            Assert.Equal(2, _positions[_positions.Count - 1]);

            Pump(() => _stops.Count > 0, 5000);
            Assert.Equal(PlaybackStopState.Finished, Assert.Single(_stops));
            Assert.Equal(PlayState.Stopped, shown);
            Assert.Equal(3, _positions[_positions.Count - 1]);

            // The next song keeps the mute and takes the volume the main window hands in.
            Assert.True(_player.SetPlayFileInfo(_songPath, 0, 30, 3, 55));
            Assert.Equal(55, _player.Volume);
            Assert.True(_player.VolumeMute);
            Assert.False(_player.SetPlayFileInfo(_songPath + ".missing", 0, 30, 3, 55));
        }

        [Fact]
        public void ZapPlayPlaysTheClimaxWindow()
        {
            _player.SetPlayFileInfo(_songPath, 1, 1, 3, 40);
            _player.ZapPlay(1, 1);
            Assert.Equal(PlayState.ZapPlayStarted, _player.PlayState);
            // Nothing has been pumped yet, so ZapPlay must report its start position before it
            // returns.
            Assert.Equal(1, _positions[0]);

            // The window ends at 1 + 1 seconds, before the song's end at 3.
            Pump(() => _stops.Count > 0, 5000);
            Assert.Equal(PlaybackStopState.Finished, Assert.Single(_stops));
            Assert.Equal(2, _positions[_positions.Count - 1]);
        }

        private static void Pump(Func<bool> until, int timeoutMilliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // The condition is checked before each pass, so the loop returns at once if it already
            // holds.
            while (!until() && watch.ElapsedMilliseconds < timeoutMilliseconds) {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// 8 kHz, 8 bit, mono silence of the given length.
        /// </summary>
        private static void WriteSilentWav(string path, int seconds)
        {
            // 8000 one-byte samples per second, so 3 seconds gives 24000 bytes.
            int dataSize = 8000 * seconds;
            using (BinaryWriter writer = new BinaryWriter(File.Create(path))) {
                writer.Write(new[] { 'R', 'I', 'F', 'F' });
                // The RIFF size counts everything after this field: 4 for "WAVE", 24 for the fmt
                // chunk and 8 for the data header, which is 36, plus the samples.
                writer.Write(36 + dataSize);
                writer.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
                // fmt chunk: 16 bytes, PCM format 1, one channel, 8000 Hz, 8000 bytes per second,
                // block align 1, 8 bits per sample.
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(8000);
                writer.Write(8000);
                writer.Write((short)1);
                writer.Write((short)8);
                writer.Write(new[] { 'd', 'a', 't', 'a' });
                writer.Write(dataSize);
                byte[] silence = new byte[dataSize];
                for (int i = 0; i < dataSize; i++) {
                    // 8-bit PCM samples are unsigned, so 128 is the midpoint, which is silence.
                    silence[i] = 128;
                }
                writer.Write(silence);
            }
        }
    }
}
