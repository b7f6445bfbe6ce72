/*
 * Holds an encoded picture as bytes plus a MIME type string. FromFile keeps a file's bytes as they
 * are and decodes them once only to learn the format, while FromImage re-encodes an in-memory
 * image into the chosen format. UniqueID hashes the bytes, so pictures with identical bytes share
 * an ID, and CreateBitmap decodes the bytes into a new bitmap on each call.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;

namespace Zalnodor.Music.Types
{
    /// <summary>
    /// 画像データ(エンコード済みのバイト列)
    /// </summary>
    [Serializable]
    public class PictureContents : IPictureContents
    {
        /// <summary>
        /// Starts as an empty array rather than null, so UniqueID on a new instance hashes an empty
        /// array instead of failing.
        /// </summary>
        private byte[] _bytes = new byte[0];
        private string _contentType = string.Empty;
        private string _description = string.Empty;
        private int _pictureType;

        /// <summary>
        /// 画像データのMD5(16進)
        /// </summary>
        public string UniqueID
        {
            get
            {
                using (MD5 md5 = MD5.Create())
                {
                    return BitConverter.ToString(md5.ComputeHash(_bytes)).Replace("-", "");
                }
            }
        }

        public byte[] Bytes
        {
            get { return _bytes; }
            set { _bytes = value; }
        }

        public string ContentType
        {
            get { return _contentType; }
            set { _contentType = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public int PictureType
        {
            get { return _pictureType; }
            set { _pictureType = value; }
        }

        public Bitmap CreateBitmap()
        {
            using (MemoryStream ms = new MemoryStream(_bytes))
            {
                // The decoded image depends on its source stream staying open, so it is copied
                // into a Bitmap before the stream is disposed; the caller owns the returned
                // bitmap.
                return new Bitmap(Image.FromStream(ms));
            }
        }

        /// <summary>
        /// 画像から作成します(形式は元の形式、不明ならPNG)。nullにはnullを返します。
        /// </summary>
        public static IPictureContents FromImage(Image image)
        {
            if (image == null)
                return null;
            ImageFormat format = image.RawFormat;
            // Raw formats other than JPEG, PNG, GIF or BMP, such as bitmaps built in memory, are
            // encoded as PNG.
            if (getContentType(format) == null)
            {
                format = ImageFormat.Png;
            }
            return FromImage(image, format);
        }

        public static IPictureContents FromImage(Image image, ImageFormat format)
        {
            if (image == null)
                return null;
            PictureContents pict = new PictureContents();
            using (MemoryStream ms = new MemoryStream())
            {
                // a copy, because an image read from a stream can't always be saved again
                using (Bitmap bmp = new Bitmap(image))
                {
                    bmp.Save(ms, format);
                }
                // ToArray copies out exactly the bytes written, not the whole internal buffer.
                pict._bytes = ms.ToArray();
            }
            pict._contentType = getContentType(format) ?? "image/png";
            return pict;
        }

        public static IPictureContents FromFile(string path)
        {
            PictureContents pict = new PictureContents();
            // The bytes are kept exactly as read; the decode below only sets the content type, and
            // a file that is not an image makes it throw.
            pict._bytes = System.IO.File.ReadAllBytes(path);
            using (MemoryStream ms = new MemoryStream(pict._bytes))
            using (Image image = Image.FromStream(ms))
            {
                pict._contentType = getContentType(image.RawFormat) ?? "image/png";
            }
            return pict;
        }

        private static string getContentType(ImageFormat format)
        {
            // ImageFormat.Equals compares the format GUIDs, so a RawFormat instance matches these
            // static ones; any other format gives null.
            if (format.Equals(ImageFormat.Jpeg)) return "image/jpeg";
            if (format.Equals(ImageFormat.Png)) return "image/png";
            if (format.Equals(ImageFormat.Gif)) return "image/gif";
            if (format.Equals(ImageFormat.Bmp)) return "image/bmp";
            return null;
        }
    }
}
