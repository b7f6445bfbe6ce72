using System.IO;

namespace Zalnodor.Utility
{
    /// <summary>
    /// ストリームの補助
    /// </summary>
    public static class StreamUtility
    {
        /// <summary>
        /// input を最後まで読み、output に書き込む
        /// </summary>
        public static void Copy(Stream input, Stream output)
        {
            byte[] buffer = new byte[4096];
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
        }
    }
}
