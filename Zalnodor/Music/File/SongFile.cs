using System;
using System.IO;
using Zalnodor.Music.Types;

namespace Zalnodor.Music.File
{
    using File = System.IO.File;

    /// <summary>
    /// タグ・演奏時間・ビットレート・サンプリング周波数・ジャケット画像を TagLib# で読み書きする楽曲ファイル。
    /// この形式(wma, m4a)の音声は復号できないので、PCM は null を返す。
    /// </summary>
    public class SongFile : ISongFile
    {
        // ASF Content Encryption Object (DRM で保護された WMA のヘッダにある) と Data Object
        private static readonly Guid AsfContentEncryption = new Guid("2211B3FB-BD23-11D2-B4B7-00A0C955FC6E");
        private static readonly Guid AsfData = new Guid("75B22636-668E-11CF-A6D9-00AA0062CE6C");

        private readonly string _filePath;

        public SongFile(string filePath)
        {
            _filePath = filePath;
        }

        public string filePath
        {
            get { return _filePath; }
        }

        protected TagLib.File OpenTagFile()
        {
            try
            {
                return TagLib.File.Create(_filePath);
            }
            catch (TagLib.CorruptFileException e)
            {
                throw new MusicFileException(_filePath, e.Message, e);
            }
            catch (TagLib.UnsupportedFormatException e)
            {
                throw new MusicFileException(_filePath, e.Message, e);
            }
        }

        public ISongInfo readSongInfo()
        {
            SongInfo info = new SongInfo();
            using (TagLib.File tagFile = OpenTagFile())
            {
                TagLib.Tag tag = tagFile.Tag;
                string title = tag.Title;
                info.SONG_NAME = string.IsNullOrEmpty(title) ? Path.GetFileNameWithoutExtension(_filePath) : title;
                info.ARTIST_NAME = tag.FirstPerformer ?? string.Empty;
                info.ALBUM_NAME = tag.Album ?? string.Empty;
                info.ALBUM_ARTIST_NAME = tag.FirstAlbumArtist ?? string.Empty;
                info.COMPOSER_NAME = tag.FirstComposer ?? string.Empty;
                info.CONDUCTOR_NAME = tag.Conductor ?? string.Empty;
                info.PUBLISHER = tag.Publisher ?? string.Empty;
                info.DESCRIPTION = tag.Comment ?? string.Empty;
                info.GENRE_NAME = tag.FirstGenre ?? string.Empty;
                info.YEAR = tag.Year == 0 ? string.Empty : tag.Year.ToString();
                info.ALBUM_TRACK = (int)tag.Track;

                TagLib.Properties prop = tagFile.Properties;
                info.DURATION = (int)Math.Round(prop.Duration.TotalSeconds);
                info.BIT_RATE = prop.AudioBitrate;
                info.SAMPLE_RATE = prop.AudioSampleRate;
                info.SAMPLE_CH = prop.AudioChannels;
                info.SAMPLE_BIT = prop.BitsPerSample;
                foreach (TagLib.ICodec codec in prop.Codecs)
                {
                    TagLib.Mpeg.AudioHeader? header = codec as TagLib.Mpeg.AudioHeader?;
                    if (header.HasValue)
                    {
                        info.IS_VBR = header.Value.XingHeader.Present || header.Value.VBRIHeader.Present;
                    }
                }

                TagLib.Asf.File asf = tagFile as TagLib.Asf.File;
                if (asf != null)
                {
                    // ヘッダ(Data Object より前)だけを探す
                    info.IS_PROTECTED = asf.Find(new TagLib.ByteVector(AsfContentEncryption.ToByteArray()), 0,
                        new TagLib.ByteVector(AsfData.ToByteArray())) >= 0;
                }

                if (tag.Pictures.Length > 0)
                {
                    TagLib.IPicture pic = tag.Pictures[0];
                    PictureContents pict = new PictureContents();
                    pict.Bytes = pic.Data.Data;
                    pict.ContentType = pic.MimeType ?? string.Empty;
                    pict.Description = pic.Description ?? string.Empty;
                    pict.PictureType = (int)pic.Type;
                    info.PICT_ID = pict;
                }
            }

            string ext = Path.GetExtension(_filePath).TrimStart('.').ToLower();
            info.FILE_EXT = ext;
            info.ENC_TYPE = GetEncType(ext);
            if (info.SAMPLE_BIT == 0 && ext == "mp3")
            {
                // MP3 は 16bit PCM に復号する
                info.SAMPLE_BIT = 16;
            }

            FileInfo fi = new FileInfo(_filePath);
            info.FILE_NAME = fi.Name;
            info.FILE_SIZE = fi.Length;
            info.FILE_DATE = fi.LastWriteTimeUtc;
            info.FILE_DIR = ManagedPathContext.Create().GetManagedPath(fi.DirectoryName + Path.DirectorySeparatorChar);
            info.SONG_ID = new ManagedFilePath(info.FILE_DIR.ManagedPath + info.FILE_NAME).UniqueID;
            return info;
        }

        private static string GetEncType(string ext)
        {
            switch (ext)
            {
                case "mp3": return "MP3";
                case "wma": return "WMA";
                case "wav": return "WAV";
                case "m4a": return "AAC";
            }
            return ext.ToUpper();
        }

        public void writeSongInfo(ISongInfo info)
        {
            TagLib.File tagFile;
            try
            {
                tagFile = TagLib.File.Create(_filePath);
            }
            catch (TagLib.UnsupportedFormatException e)
            {
                throw new NotSupportedException(e.Message, e);
            }
            using (tagFile)
            {
                TagLib.Tag tag = tagFile.Tag;
                tag.Title = info.SONG_NAME;
                tag.Performers = ToArray(info.ARTIST_NAME);
                tag.Album = info.ALBUM_NAME;
                tag.AlbumArtists = ToArray(info.ALBUM_ARTIST_NAME);
                tag.Composers = ToArray(info.COMPOSER_NAME);
                tag.Genres = ToArray(info.GENRE_NAME);
                tag.Publisher = info.PUBLISHER;
                tag.Track = (uint)Math.Max(0, info.ALBUM_TRACK);
                uint year;
                tag.Year = uint.TryParse(info.YEAR, out year) ? year : 0;
                if (info.PICT_ID != null)
                {
                    TagLib.Picture pic = new TagLib.Picture(new TagLib.ByteVector(info.PICT_ID.Bytes));
                    pic.MimeType = info.PICT_ID.ContentType;
                    pic.Type = TagLib.PictureType.FrontCover;
                    tag.Pictures = new TagLib.IPicture[] { pic };
                }
                tagFile.Save();
            }
        }

        private static string[] ToArray(string value)
        {
            return string.IsNullOrEmpty(value) ? new string[0] : new string[] { value };
        }

        public virtual double getFineDuration()
        {
            using (TagLib.File tagFile = OpenTagFile())
            {
                return tagFile.Properties.Duration.TotalSeconds;
            }
        }

        public virtual BinaryReader getPCMReader()
        {
            return null;
        }

        public virtual BinaryReader getPCMReaderConvertedSampleRate(int sampleRate, int channels, int bits)
        {
            return null;
        }
    }
}
