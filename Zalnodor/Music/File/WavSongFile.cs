/*
 * Reads linear PCM audio out of a RIFF/WAVE file. Each public method first calls ReadHeader, which
 * reopens the file, walks the chunk list and fills the format and data-range fields, then uses
 * those fields to compute a duration or hand out a reader over the data chunk. Because the header
 * is reread on every call, the fields match the file as it is at that moment;
 * getPCMReaderConvertedSampleRate reads it twice, once itself and once through getPCMReader.
 */
using System;
using System.IO;
using System.Text;

namespace Zalnodor.Music.File
{
    /// <summary>
    /// WAV (リニア PCM) の楽曲ファイル。音声は data チャンクをそのまま読む。
    /// </summary>
    public class WavSongFile : SongFile
    {
        /// <summary>
        /// Filled by ReadHeader from the fmt chunk; one sample frame takes _channels * (_bits / 8)
        /// bytes.
        /// </summary>
        private int _sampleRate;
        private int _channels;
        private int _bits;
        /// <summary>
        /// Position of the first data byte and its byte count, capped at what the file really
        /// holds.
        /// </summary>
        private long _dataOffset;
        private long _dataLength;

        public WavSongFile(string filePath)
            : base(filePath)
        {
        }

        /// <summary>
        /// fmt と data チャンクを探す。PCM でなければ MusicFileException。
        /// </summary>
        private void ReadHeader()
        {
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (BinaryReader br = new BinaryReader(fs))
            {
                // Bytes 0 to 11 are the RIFF id, a 32-bit size and the WAVE id; the size is
                // skipped because the chunk walk below is bounded by the file length instead.
                if (fs.Length < 12 || Encoding.ASCII.GetString(br.ReadBytes(4)) != "RIFF")
                {
                    throw new MusicFileException(filePath, "not a RIFF file", null);
                }
                br.ReadInt32();
                if (Encoding.ASCII.GetString(br.ReadBytes(4)) != "WAVE")
                {
                    throw new MusicFileException(filePath, "not a WAVE file", null);
                }
                bool hasFormat = false;
                // Each chunk has an 8-byte header (4-character id, unsigned 32-bit size); the walk
                // stops when fewer than 8 bytes remain.
                while (fs.Position + 8 <= fs.Length)
                {
                    string id = Encoding.ASCII.GetString(br.ReadBytes(4));
                    // Read unsigned into a long so sizes of 2^31 or more stay positive.
                    long size = br.ReadUInt32();
                    // Chunk bodies are padded to an even length, so an odd size skips one extra
                    // byte: size 17 gives next = position + 18.
                    long next = fs.Position + size + (size & 1);
                    if (id == "fmt ")
                    {
                        short format = br.ReadInt16();
                        _channels = br.ReadInt16();
                        _sampleRate = br.ReadInt32();
                        // Byte rate and block align are skipped; only channels, rate and bit depth
                        // are kept.
                        br.ReadInt32();
                        br.ReadInt16();
                        _bits = br.ReadInt16();
                        // 1: PCM, 0xFFFE: WAVE_FORMAT_EXTENSIBLE
                        if (format != 1 && format != unchecked((short)0xFFFE))
                        {
                            throw new MusicFileException(filePath, "not a PCM wave file", null);
                        }
                        hasFormat = true;
                    }
                    else if (id == "data")
                    {
                        // A data chunk before any fmt chunk ends the walk, which then throws the
                        // no-data error.
                        if (!hasFormat)
                        {
                            break;
                        }
                        _dataOffset = fs.Position;
                        // A truncated file gives the bytes actually present instead of the
                        // declared size.
                        _dataLength = Math.Min(size, fs.Length - fs.Position);
                        return;
                    }
                    fs.Position = next;
                }
                throw new MusicFileException(filePath, "no wave data", null);
            }
        }

        public override double getFineDuration()
        {
            ReadHeader();
            // Bytes divided by bytes per second: 44100 Hz, 2 channels and 16 bits make 176400
            // bytes/s, so 1764000 data bytes give 10.0 seconds.
            return (double)_dataLength / (_sampleRate * _channels * (_bits / 8));
        }

        public override BinaryReader getPCMReader()
        {
            ReadHeader();
            // A separate stream is opened and not closed here; the returned reader holds it,
            // limited to the data range found by ReadHeader.
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            return new BinaryReader(new PcmRangeStream(fs, _dataOffset, _dataLength));
        }

        /// <summary>
        /// 変換はしない。ファイルの形式が指定と同じときだけ返す。
        /// </summary>
        public override BinaryReader getPCMReaderConvertedSampleRate(int sampleRate, int channels, int bits)
        {
            ReadHeader();
            // No resampling is done: any difference in rate, channels or bits returns null.
            if (sampleRate != _sampleRate || channels != _channels || bits != _bits)
            {
                return null;
            }
            return getPCMReader();
        }
    }
}
