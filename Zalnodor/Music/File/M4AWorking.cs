using System;

namespace Zalnodor.Music.File
{
    /// <summary>
    /// m4a 解析の作業領域。m4a の音声はここでは復号しないので、持つものはない。
    /// </summary>
    public class M4AWorking : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
