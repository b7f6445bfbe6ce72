// Stands in for QuickTime's native start-up library (QTMLClient.dll), which is not installed on
// this machine. Both calls answer as a missing library does, which the caller
// (MainFrameForm.IsQuickTimeAvailable) takes as "QuickTime is not available".
using System;

namespace Zalnodor.PlatformInvoke
{
    public static class QTMLClient
    {
        private const string DllName = "QTMLClient.dll";

        public static int InitializeQTML(int flag)
        {
            throw new DllNotFoundException(DllName);
        }

        public static void TerminateQTML()
        {
            throw new DllNotFoundException(DllName);
        }
    }
}
