/*
 * Declares the entry points of the native jksne.dll analyzer, plus the status and category values
 * it exchanges as integers. As SongAnalyze uses them, prepareAnalysis comes first. feedSoundData
 * is then called repeatedly with PCM bytes until it reports an end state. finalizeAnalysis must
 * succeed before getResult1 and getResult2 are read. No handle is passed between calls, so
 * analysis state is held on the native side.
 */
using System;
using System.Runtime.InteropServices;

namespace Zalnodor.Music.COM
{
    public class SoundNavigator
    {
        #region Nested Types

        /// <summary>
        /// SongAnalyze stores getResult1 straight into this type. NotProcessed is 0 and the named
        /// categories count up from 1, which is why a positive result counts as a classification.
        /// </summary>
        public enum CategoryID
        {
            Unclassifiable = -1,
            NotProcessed = 0,
            Silent,
            Simple,
            Velvety,
            Calm,
            Amber,
            Orthodox,
            Upbeat,
            Drift,
            Urban,
            Sync,
            Sledge,
            Powerful,
            Crazy
        }

        internal enum PrepareStatus : uint
        {
            Error = UInt32.MaxValue,
            Ready = 0,
            ErrorSampling,
            ErrorChannel,
            ErrorDuration,
            ErrorGenreName,
        }

        /// <summary>
        /// Error equals uint.MaxValue, the same value SongAnalyze uses to mean nothing was fed.
        /// </summary>
        internal enum FeedStatus : uint
        {
            Error = UInt32.MaxValue,
            Ready = 0,
            NoMoreData,
            Analyzed,
        }
        #endregion

        #region Import Dll API

        private const string JKSNE = "jksne.dll";

        [DllImport(JKSNE, CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool prepareAnalysis(int songDuration, int originalSampleRate, int bufferSampleRate,
                                             Int16 bufferChannels, string genre, out UInt32 pStatus);

        [DllImport(JKSNE, CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool feedSoundData(byte[] pBuffer, int bufSize, out UInt32 pStatus);

        /// <summary>
        /// SongAnalyze uses this IntPtr overload, passing a copy of each buffer in unmanaged memory
        /// instead of a marshalled managed array.
        /// </summary>
        [DllImport(JKSNE, CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool feedSoundData(IntPtr pBuffer, int bufSize, out UInt32 pStatus);

        [DllImport(JKSNE, CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool finalizeAnalysis();

        [DllImport(JKSNE, CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern Int32 getResult1();

        [DllImport(JKSNE, CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern Int32 getResult2();

        [DllImport(JKSNE, CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern void freeAnalyzer();

        #endregion

        /// <summary>
        /// Integer division truncates toward zero, so 1999 gives 1 and -1500 gives -1.
        /// </summary>
        public static int ToSeconds(int miliSeconds)
        {
            int seconds = miliSeconds / 1000;
            return seconds;
        }
    }
}
