using System;
using System.IO;

namespace Zalnodor.Music.File
{
    /// <summary>
    /// MP3 の楽曲ファイル。音声は NLayer で 16bit PCM に復号する。
    /// </summary>
    public class Mp3SongFile : SongFile
    {
        public Mp3SongFile(string filePath)
            : base(filePath)
        {
        }

        private NLayer.MpegFile OpenMpegFile()
        {
            try
            {
                return new NLayer.MpegFile(filePath);
            }
            catch (InvalidDataException e)
            {
                throw new MusicFileException(filePath, e.Message, e);
            }
        }

        public override double getFineDuration()
        {
            using (NLayer.MpegFile mpeg = OpenMpegFile())
            {
                return mpeg.Duration.TotalSeconds;
            }
        }

        public override BinaryReader getPCMReader()
        {
            return new BinaryReader(new Mp3PcmStream(OpenMpegFile()));
        }

        /// <summary>
        /// 変換はしない。復号した形式が指定と同じときだけ返す。
        /// </summary>
        public override BinaryReader getPCMReaderConvertedSampleRate(int sampleRate, int channels, int bits)
        {
            NLayer.MpegFile mpeg = OpenMpegFile();
            if (sampleRate != mpeg.SampleRate || channels != mpeg.Channels || bits != 16)
            {
                mpeg.Dispose();
                return null;
            }
            return new BinaryReader(new Mp3PcmStream(mpeg));
        }
    }
}
