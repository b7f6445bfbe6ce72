using System;
using System.Collections.Generic;
using System.IO;
using Zalnodor.Music.Types;

namespace Zalnodor.Music.File
{
    using File = System.IO.File;

    /// <summary>
    /// プレイリストの曲をつなぎ、曲の変わり目を重ねてフェードさせた一つのファイルを作る。
    /// 出力は 44.1kHz 16bit ステレオの WAV (この環境に WMA エンコーダはないので、プロファイル ID は記録のみ)。
    /// 音声を読めない曲(wma, m4a)は飛ばす。
    /// </summary>
    public class CrossFadeFileBuilder
    {
        public delegate void ProgressChangedEventHandler(object sender, EventArgs e);
        public delegate void DoWorkCompletedEventHandler(object sender, EventArgs e);

        public event ProgressChangedEventHandler ProgressChanged;
        public event DoWorkCompletedEventHandler DoWorkCompleted;

        /// <summary>
        /// クロスフェードファイルを置くフォルダ
        /// </summary>
        public static string CrossFadeFolderPath;

        private const int OutRate = 44100;
        private const int OutChannels = 2;

        private IList<string> _files = new List<string>();
        private string _outFile;
        private int _overlapTime;
        private Guid _profileId;
        private int _writtenTracks;

        /// <summary>
        /// ファイルの更新日時(UTC)を DB に残す形にする
        /// </summary>
        public static string TimeFormat(DateTime utc)
        {
            return utc.ToString("yyyy'-'MM'-'dd' 'HH':'mm':'ss");
        }

        public static string GetNewCrossFadeFileName()
        {
            return Path.Combine(CrossFadeFolderPath, Guid.NewGuid().ToString("N") + ".wav");
        }

        /// <param name="files">つなぐ曲のパス(順番どおり)</param>
        /// <param name="outFile">作るファイルのパス</param>
        /// <param name="overlapTime">重ねる時間(秒)</param>
        /// <param name="profileId">エンコードプロファイル</param>
        public void InitializeForSynchronization(IList<string> files, string outFile, int overlapTime, Guid profileId)
        {
            _files = files;
            _outFile = outFile;
            _overlapTime = overlapTime;
            _profileId = profileId;
        }

        /// <summary>
        /// 曲一つごとに ProgressChanged が一回
        /// </summary>
        public int GetProcessPhaseCount()
        {
            return _files.Count;
        }

        /// <summary>
        /// ファイルを作る。中止されたか書けなかったら false。
        /// </summary>
        public bool DoWorkForSynchronization(MediaConverterPeekUserCancel peek)
        {
            _writtenTracks = 0;
            string dir = Path.GetDirectoryName(_outFile);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            int overlapFrames = Math.Max(0, _overlapTime) * OutRate;
            short[] tail = new short[0];
            using (FileStream fs = new FileStream(_outFile, FileMode.Create, FileAccess.Write))
            using (BinaryWriter bw = new BinaryWriter(fs))
            {
                WriteWaveHeader(bw, 0);
                foreach (string file in _files)
                {
                    if (peek != null && peek())
                    {
                        return false;
                    }
                    short[] pcm = ReadTrack(file);
                    if (pcm != null && pcm.Length > 0)
                    {
                        // 前の曲の終わりと、この曲の始まりを重ねる
                        int fade = Math.Min(Math.Min(tail.Length, pcm.Length / 2), overlapFrames * OutChannels);
                        fade -= fade % OutChannels;
                        WriteSamples(bw, tail, 0, tail.Length - fade);
                        for (int i = 0; i < fade; i++)
                        {
                            double t = (double)(i / OutChannels) / (fade / OutChannels);
                            int mixed = (int)(tail[tail.Length - fade + i] * (1 - t) + pcm[i] * t);
                            bw.Write((short)Math.Max(short.MinValue, Math.Min(short.MaxValue, mixed)));
                        }
                        // この曲の終わりは次の曲と重ねるために残す
                        int keep = Math.Min(pcm.Length - fade, overlapFrames * OutChannels);
                        WriteSamples(bw, pcm, fade, pcm.Length - fade - keep);
                        tail = new short[keep];
                        Array.Copy(pcm, pcm.Length - keep, tail, 0, keep);
                        _writtenTracks++;
                    }
                    if (ProgressChanged != null)
                    {
                        ProgressChanged(this, EventArgs.Empty);
                    }
                }
                WriteSamples(bw, tail, 0, tail.Length);
                long dataLength = fs.Length - 44;
                fs.Position = 0;
                WriteWaveHeader(bw, dataLength);
            }
            if (DoWorkCompleted != null)
            {
                DoWorkCompleted(this, EventArgs.Empty);
            }
            return true;
        }

        /// <summary>
        /// 曲を 44.1kHz ステレオの 16bit PCM で読む。読めなければ null。
        /// </summary>
        private static short[] ReadTrack(string file)
        {
            ISongFile song = SongFinder.GetSongFile(file);
            if (song == null)
            {
                return null;
            }
            ISongInfo info;
            try
            {
                info = song.readSongInfo();
            }
            catch (MusicFileException)
            {
                return null;
            }
            if (info.SAMPLE_BIT != 16 || info.SAMPLE_RATE <= 0 || info.SAMPLE_CH < 1 || info.SAMPLE_CH > 2)
            {
                return null;
            }
            BinaryReader reader = song.getPCMReader();
            if (reader == null)
            {
                return null;
            }
            byte[] bytes;
            using (reader)
            using (MemoryStream ms = new MemoryStream())
            {
                reader.BaseStream.CopyTo(ms);
                bytes = ms.ToArray();
            }
            int srcCh = info.SAMPLE_CH;
            int srcFrames = bytes.Length / 2 / srcCh;
            long dstFrames = (long)srcFrames * OutRate / info.SAMPLE_RATE;
            short[] dst = new short[dstFrames * OutChannels];
            for (long f = 0; f < dstFrames; f++)
            {
                // 一番近いフレームを取る
                long src = f * info.SAMPLE_RATE / OutRate;
                for (int c = 0; c < OutChannels; c++)
                {
                    int sc = Math.Min(c, srcCh - 1);
                    dst[f * OutChannels + c] = BitConverter.ToInt16(bytes, (int)((src * srcCh + sc) * 2));
                }
            }
            return dst;
        }

        private static void WriteSamples(BinaryWriter bw, short[] samples, int start, int count)
        {
            for (int i = start; i < start + count; i++)
            {
                bw.Write(samples[i]);
            }
        }

        private static void WriteWaveHeader(BinaryWriter bw, long dataLength)
        {
            bw.Write(new char[] { 'R', 'I', 'F', 'F' });
            bw.Write((uint)(36 + dataLength));
            bw.Write(new char[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
            bw.Write(16);
            bw.Write((short)1);
            bw.Write((short)OutChannels);
            bw.Write(OutRate);
            bw.Write(OutRate * OutChannels * 2);
            bw.Write((short)(OutChannels * 2));
            bw.Write((short)16);
            bw.Write(new char[] { 'd', 'a', 't', 'a' });
            bw.Write((uint)dataLength);
        }

        public CrossFadeFileInfo GetCrossFadeFileInfo()
        {
            FileInfo fi = new FileInfo(_outFile);
            CrossFadeFileInfo info = new CrossFadeFileInfo();
            info.FileName = _outFile;
            info.LastUpdate = fi.Exists ? TimeFormat(fi.LastWriteTimeUtc) : string.Empty;
            info.FileSize = fi.Exists ? fi.Length : 0;
            info.OverlapTime = _overlapTime;
            info.ProfileID = _profileId;
            return info;
        }

        /// <summary>
        /// 作ったファイルに曲が入っているか
        /// </summary>
        public bool ComfirmCrossfadeFileAfterCreated()
        {
            return _writtenTracks > 0 && File.Exists(_outFile);
        }

        public void DeleteCrossfadeFile()
        {
            if (_outFile != null && File.Exists(_outFile))
            {
                File.Delete(_outFile);
            }
        }
    }
}
