/*
 * Describes an encoded picture: its raw bytes, MIME type, a content-derived ID and a way to decode
 * it into a bitmap.
 */
using System.Drawing;

namespace Zalnodor.Music.Types
{
    /// <summary>
    /// 画像データ
    /// </summary>
    public interface IPictureContents
    {
        /// <summary>内容から求めたID</summary>
        string UniqueID { get; }
        byte[] Bytes { get; }
        string ContentType { get; }
        string Description { get; }
        int PictureType { get; }
        Bitmap CreateBitmap();
    }
}
