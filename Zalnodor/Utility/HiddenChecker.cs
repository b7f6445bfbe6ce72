using System.IO;

namespace Zalnodor.Utility
{
    /// <summary>
    /// 隠しファイルかどうかを調べます。
    /// </summary>
    public class HiddenChecker
    {
        public bool IsHidden(string path)
        {
            return (System.IO.File.GetAttributes(path) & FileAttributes.Hidden) != 0;
        }
    }
}
