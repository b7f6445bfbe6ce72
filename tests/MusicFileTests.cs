/*
 * Tests the music file layer against files that are built on the fly. WAV and MP3 files are
 * written byte by byte into a temporary folder for each test and tagged with TagLib. They are then
 * read back through SongFinder for tags, audio info, duration and PCM samples. Other tests cover
 * folder search with a file mask, rejection of files that are not music, and a cross-faded join of
 * two WAV files. SetFileMask changes SongFinder for the whole process, so the class sits in one
 * xUnit collection and Dispose restores FileMask.Any after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Zalnodor.Music.File;
using Zalnodor.Music.Types;

namespace Zalnodor.Tests
{
    // SongFinder's file mask is process-global: these tests must not run beside each other.
    [Collection("SongFinder")]
    public class MusicFileTests : IDisposable
    {
        /// <summary>
        /// The GUID gives every instance its own folder. xUnit builds an instance per test, so the
        /// constructor and Dispose run around each test.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "zal_music_" + Guid.NewGuid().ToString("N"));

        public MusicFileTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            SongFinder.SetFileMask(FileMask.Any);
            Directory.Delete(_dir, true);
        }

        // 16-bit stereo 44.1 kHz silence
        private string MakeWav(string name, int seconds)
        {
            string path = Path.Combine(_dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Sample bytes are rate × 2 channels × 2 bytes × seconds, so one second gives 176400.
            int data = 44100 * 2 * 2 * seconds;
            using (BinaryWriter bw = new BinaryWriter(System.IO.File.Create(path)))
            {
                // Writes a 44-byte header in which the RIFF size is 36 + data. Writing a char[]
                // puts one byte per ASCII character, so for one second the RIFF size is 176436 and
                // the file is 176444 bytes.
                bw.Write("RIFF".ToCharArray()); bw.Write(36 + data); bw.Write("WAVEfmt ".ToCharArray());
                // A 16-byte fmt chunk: format 1 (PCM), 2 channels, 44100 Hz, and a byte rate of
                // 176400.
                bw.Write(16); bw.Write((short)1); bw.Write((short)2); bw.Write(44100); bw.Write(44100 * 4);
                // Block align 4 is 2 channels × 2 bytes, followed by the bit depth and the data
                // chunk size.
                bw.Write((short)4); bw.Write((short)16); bw.Write("data".ToCharArray()); bw.Write(data);
                // Zeroed sample bytes make silence.
                bw.Write(new byte[data]);
            }
            return path;
        }

        // 40 silent MPEG-1 Layer III frames, 128 kbps, 44.1 kHz, joint stereo (about 1 s)
        private string MakeMp3(string name)
        {
            string path = Path.Combine(_dir, name);
            using (FileStream fs = System.IO.File.Create(path))
            {
                for (int i = 0; i < 40; i++)
                {
                    // 417 bytes matches 144 × 128000 / 44100 = 417.96, cut down to a whole frame.
                    // The bytes after the four header bytes stay zero.
                    byte[] frame = new byte[417];
                    frame[0] = 0xFF; frame[1] = 0xFB; frame[2] = 0x90; frame[3] = 0x44;
                    fs.Write(frame, 0, frame.Length);
                }
            }
            return path;
        }

        private static void Tag(string path, string title, string artist, string album, string genre, uint track)
        {
            // Save writes the tags into the file, and disposing the TagLib file closes it before
            // SongFinder reads it.
            using (TagLib.File f = TagLib.File.Create(path))
            {
                f.Tag.Title = title;
                f.Tag.Performers = new[] { artist };
                f.Tag.Album = album;
                f.Tag.Genres = new[] { genre };
                f.Tag.Track = track;
                f.Save();
            }
        }

        private static byte[] ReadAll(BinaryReader reader)
        {
            // ReadAll takes ownership of the reader. Disposing a BinaryReader also closes its
            // stream, and the copy runs from the stream's current position to its end.
            using (reader)
            using (MemoryStream ms = new MemoryStream())
            {
                reader.BaseStream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        [Fact]
        public void WavTagsAudioInfoAndSamplesAreRead()
        {
            string path = MakeWav("song.wav", 1);
            Tag(path, "WavTitle", "WavArtist", "WavAlbum", "Jazz", 5);

            ISongFile song = SongFinder.GetSongFile(path);
            ISongInfo info = song.readSongInfo();

            // 1411 is 44100 × 2 × 16 / 1000 = 1411.2 cut to an integer, and DURATION is whole
            // seconds.
            Assert.Equal(new object[] { "WavTitle", "WavArtist", "WavAlbum", "Jazz", 5, 1, 1411, 44100, 2, 16, "wav", "WAV" },
                new object[] { info.SONG_NAME, info.ARTIST_NAME, info.ALBUM_NAME, info.GENRE_NAME, info.ALBUM_TRACK, info.DURATION,
                    info.BIT_RATE, info.SAMPLE_RATE, info.SAMPLE_CH, info.SAMPLE_BIT, info.FILE_EXT, info.ENC_TYPE });
            Assert.Equal(1.0, song.getFineDuration(), 3);
            // the tags TagLib wrote after the data chunk are not part of the samples
            Assert.Equal(44100 * 4, ReadAll(song.getPCMReader()).Length);
            // The matching format gives a reader, while 22050 Hz gives null.
            Assert.NotNull(song.getPCMReaderConvertedSampleRate(44100, 2, 16));
            Assert.Null(song.getPCMReaderConvertedSampleRate(22050, 2, 16));
        }

        [Fact]
        public void Mp3TagsAudioInfoAndDecodedSamplesAreRead()
        {
            string path = MakeMp3("song.mp3");
            Tag(path, "Mp3Title", "Mp3Artist", "Mp3Album", "Rock", 3);

            ISongFile song = SongFinder.GetSongFile(path);
            ISongInfo info = song.readSongInfo();

            Assert.Equal(new object[] { "Mp3Title", "Mp3Artist", "Mp3Album", "Rock", 3, 1, 128, 44100, 2, 16, "mp3", "MP3" },
                new object[] { info.SONG_NAME, info.ARTIST_NAME, info.ALBUM_NAME, info.GENRE_NAME, info.ALBUM_TRACK, info.DURATION,
                    info.BIT_RATE, info.SAMPLE_RATE, info.SAMPLE_CH, info.SAMPLE_BIT, info.FILE_EXT, info.ENC_TYPE });
            // 40 × 1152 / 44100 ≈ 1.045 s, checked to two places, while DURATION above is 1.
            Assert.Equal(40 * 1152 / 44100.0, song.getFineDuration(), 2);
            // 40 frames x 1152 samples x 2 channels x 2 bytes
            Assert.Equal(40 * 1152 * 2 * 2, ReadAll(song.getPCMReader()).Length);
        }

        [Fact]
        public void MusicFilesUnderFolderAreFoundWithFileMask()
        {
            string mp3 = MakeMp3("a.mp3");
            string wav = MakeWav(Path.Combine("sub", "b.wav"), 1);
            System.IO.File.WriteAllText(Path.Combine(_dir, "c.txt"), "text");
            string[] root = new[] { _dir };

            // a.mp3 in the root comes before sub/b.wav, and c.txt is left out.
            Assert.Equal(new[] { mp3, wav }, SongFinder.enumFiles(root).ToArray());
            Assert.Equal(2, SongFinder.GetFind2Count(root));
            Assert.Equal(2, SongFinder.find(_dir).Count);

            // The mask is process-wide and Dispose resets it.
            SongFinder.SetFileMask(FileMask.MP3);
            Assert.Equal(new[] { mp3 }, SongFinder.enumFiles(root).ToArray());
            // The mask also limits GetSongFile, which gives null for the excluded WAV.
            Assert.Null(SongFinder.GetSongFile(wav));
        }

        [Fact]
        public void FileThatIsNotMusicIsRejected()
        {
            string text = Path.Combine(_dir, "notes.txt");
            System.IO.File.WriteAllText(text, "not music");
            string fake = Path.Combine(_dir, "fake.mp3");
            System.IO.File.WriteAllText(fake, "not music either");

            // an unknown extension gives no song file
            Assert.Null(SongFinder.GetSongFile(text));
            // a music extension with other content fails when its tags are read
            Assert.Throws<MusicFileException>(() => SongFinder.GetSongFile(fake).readSongInfo());
        }

        [Fact]
        public void CrossFadeFileJoinsSongsWithOverlap()
        {
            // The output folder is placed inside _dir so that Dispose deletes the cross-fade file.
            CrossFadeFileBuilder.CrossFadeFolderPath = Path.Combine(_dir, "fade");
            string outFile = CrossFadeFileBuilder.GetNewCrossFadeFileName();
            CrossFadeFileBuilder builder = new CrossFadeFileBuilder();
            // Two 2-second WAV files are joined with an overlap argument of 1 and the standard
            // profile for 128.
            builder.InitializeForSynchronization(new List<string> { MakeWav("1.wav", 2), MakeWav("2.wav", 2) }, outFile, 1,
                WmaEncoderBase.GetStandardProfileIdByBitrate(128));
            int progress = 0;
            // Counts every ProgressChanged event.
            builder.ProgressChanged += delegate { progress++; };

            // The delegate passed to DoWorkForSynchronization always returns false.
            Assert.True(builder.DoWorkForSynchronization(delegate { return false; }));
            Assert.True(builder.ComfirmCrossfadeFileAfterCreated());
            // The expected FileSize is 44 + 3 × 176400 = 529244 bytes: a header plus three seconds
            // of 16-bit stereo at 44.1 kHz.
            CrossFadeFileInfo info = builder.GetCrossFadeFileInfo();
            // 2 s + 2 s with 1 s overlapped
            Assert.Equal(44 + 3 * 44100 * 4, info.FileSize);
            // Exactly two progress events are expected for the two source songs.
            Assert.Equal(2, progress);
            // The profile id stored in the file info must map back to 128.
            Assert.Equal(128, WmaEncoderBase.GetBitrateByStandardProfileID(info.ProfileID));
        }
    }
}
