/*
 * Classifies one song file with the native analyzer in SoundNavigator and measures its loudness in
 * the same pass. AnalyzeOnePath first checks the duration, file, format and channel count, then
 * prepares the native analysis. It then reads PCM in buffers sized for one second of 16-bit audio
 * at 44100 Hz. Each buffer is copied into a reused unmanaged block for feedSoundData and also
 * handed to a NormalizeCalcurator. Feeding stops when the native side reports an end state or the
 * reader runs short; finalizeAnalysis and the result calls then fill the category and position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zalnodor.Music.Database;
using Zalnodor.Music.File;
using Zalnodor.Music.Types;
using System.Runtime.InteropServices;

namespace Zalnodor.Music.COM
{
    public class SongAnalyze
    {
        #region Table of Constents

        public enum MS_ERRORCODE : int
        {
            MIRS_E_SUCCESS = 0,
            MIRS_E_EXCEPTION = -1,
            MIRS_E_CANCEL = -2,
            MIRS_E_ADD_BUF = -6,
            MIRS_E_ANALYSIS = -11,
            MIRS_E_MEMORY = -12,
            MIRS_E_POINTER = -13,
            MIRS_E_SHORT_TIME = -22,
            MIRS_E_INIT = -23,
            MIRS_E_NOT_SUPPORT = -24,
            MIRS_E_ADD_END = -26
        }

        public enum MIRS_ID : uint
        {
            FS22K = 1,
            FS32K = 2,
            FS44K = 3,
            FS48K = 4,
            NONE = 0x00000000
        }

        /// <summary>
        /// Output of AnalyzeOnePath: CategoryID holds a SoundNavigator.CategoryID value, ZapPos is
        /// getResult2 divided by 1000 or -1, and the Nrm fields are loudness in hundredths of a
        /// percent of full scale.
        /// </summary>
        public struct AnalyzedData
        {
            public int CategoryID;
            public int ZapPos;
            public int Nrm_Peak;
            public int Nrm_Avg;
        }
        #endregion

        #region Nested Types
        /// <summary>
        /// Receives progress from 0 to 100 with 100 as max; returning false aborts the analysis and
        /// makes AnalyzeOnePath return false.
        /// </summary>
        public delegate bool ProgressNotifyEventHandler(int now, int max);

        #endregion

        public SongAnalyze()
        {
        }

        /// <summary>
        /// Maps the four listed rates to their ID; any other rate, such as 96000, yields NONE.
        /// </summary>
        private MIRS_ID GetSamplingFreqID(UInt32 samplingFreq)
        {
            MIRS_ID ret = MIRS_ID.NONE;

            if (samplingFreq.Equals((UInt32)44100))
            {
                ret = MIRS_ID.FS44K;
            }
            else if (samplingFreq.Equals((UInt32)22050))
            {
                ret = MIRS_ID.FS22K;
            }
            else if (samplingFreq.Equals((UInt32)32000))
            {
                ret = MIRS_ID.FS32K;
            }
            else if (samplingFreq.Equals((UInt32)48000))
            {
                ret = MIRS_ID.FS48K;
            }
            return ret;
        }

        /// <summary>
        /// 楽曲 １件解析
        /// </summary>
        public Boolean AnalyzeOnePath(
            Boolean backgroundAnalyze,
            string filePath,
            uint fileSize,
            uint duration,
            uint sampling,
            uint channel,
            string genreName,
            ref AnalyzedData analyzedData,
            ProgressNotifyEventHandler callBackHandler)
        {
            var startTimer = Environment.TickCount;
            #region work
            bool ret = false;
            // These defaults remain on every early return, so a caller whose input fails
            // validation sees NotProcessed, ZapPos -1 and zero loudness.
            analyzedData.CategoryID = (int)SoundNavigator.CategoryID.NotProcessed;
            analyzedData.ZapPos = -1;
            analyzedData.Nrm_Peak = 0;
            analyzedData.Nrm_Avg = 0;

            #region validate input parameter

            // A duration below 20000 is rejected before the file system is checked.
            if (duration >= 20000)
            {
                if (!System.IO.File.Exists(filePath))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            #endregion

            IList<ISongFile> sf = SongFinder.find(filePath);
            if (sf.Count <= 0)
            {
                return false;
            }

            ISongInfo si = sf[0].readSongInfo();
            if (si == null)
            {
                return false;
            }

            //標準
            if (si.FILE_EXT == "wav")
            {
                // WAV input is accepted only at 44100 Hz with 16-bit samples; other file types
                // skip this check.
                if (sampling != 44100 || si.SAMPLE_BIT != 16)
                {

                    return false;
                }
            }

            if (channel != 1 && channel != 2)
            {
                return false;
            }

            int sampleRate = 44100;
            //復号が終わった頃に再度測定
            duration = (uint)((sf[0].getFineDuration() * 1000));
            uint fineDuration = duration;

#endregion
            BinaryReader reader = null;
            IntPtr ptrBuf = IntPtr.Zero;
            byte[] buf = null;

            // A null genre is passed to the native call as an empty string.
            if (genreName == null)
            {
                genreName = "";
            }
            uint ret_prepare;
            // Both the call's return value and its status must report success (status 0 is
            // PrepareStatus.Ready) before anything is read.
            bool isPrepared = SoundNavigator.prepareAnalysis((int)duration, (int)sampling, sampleRate, (Int16)channel, genreName, out ret_prepare);
            if (isPrepared == false)
            {
                return false;
            }

            if (ret_prepare != 0)
            {
                return false;
            }

            try
            {
                int bufSize = sampleRate * (int)(channel);
                NormalizeCalcurator normalize = new NormalizeCalcurator(bufSize / 512, bufSize / 1024);

                // Falls back to the plain PCM reader when the converting reader returns null.
                reader = sf[0].getPCMReaderConvertedSampleRate((int)sampling, (int)channel, si.SAMPLE_BIT);

                if (reader == null)
                {
                    reader = sf[0].getPCMReader();
                }

                // Two bytes per sample, so stereo needs 44100 * 2 * 2 = 176400 bytes: one second
                // of audio, matching the 1000 step of now.
                int bufLen = sampleRate * (int)channel * 2;
                // Allocated once and reused for every feed; the native call receives this block
                // rather than the managed array.
                ptrBuf = Marshal.AllocHGlobal(bufLen);
                buf = new byte[bufLen];

                if (callBackHandler == null)
                {
                    callBackHandler = delegate(int now, int max)
                    {
                        return true;
                    };
                }

                // uint.MaxValue means no feed has happened. FeedStatus.Error has the same value,
                // so an error also leaves it here and finalization below is skipped.
                uint dll_feedStatus = uint.MaxValue;

                Boolean len_err_flag = false;
                const int len = 1000;
                // now advances 1000 per read and drives only progress and the loop bound; a short
                // read also ends the loop.
                for (var now = (long)0; now < (long)fineDuration; now = now + len)
                {
                    int readBufSize = reader.Read(buf, 0, buf.Length);

                    //read size is odd, data is illegal.
                    if ((readBufSize % 2) != 0)
                    {
                        // Dropping the trailing byte keeps the fed count to whole 16-bit samples.
                        readBufSize--;
                    }

                    if (readBufSize > 0)
                    {
                        // After an end status the native side receives nothing more, but the
                        // loudness measure still takes each buffer.
                        if (len_err_flag == false)
                        {
                            Marshal.Copy(buf, 0, ptrBuf, readBufSize);

                            SoundNavigator.feedSoundData(ptrBuf, readBufSize, out dll_feedStatus);

                            switch ((SoundNavigator.FeedStatus)dll_feedStatus)
                            {
                                case SoundNavigator.FeedStatus.Error:
                                case SoundNavigator.FeedStatus.NoMoreData:
                                case SoundNavigator.FeedStatus.Analyzed:
                                    // Setting now to fineDuration reports 100 percent for this
                                    // pass, and the loop's next increment then exits.
                                    len_err_flag = true;
                                    //事前解析終了
                                    now = fineDuration;
                                    break;
                            }
                        }

                        normalize.Add(buf);


                        // For example, 30000 of 120000 gives 25; the clamp keeps the value within
                        // 0 to 100.
                        int diffNow = (int)(now * (long)(100) / (long)fineDuration);
                        int progressNow = Math.Max(0, Math.Min(diffNow, 100));
                        // The early return still runs finally, which closes the reader and frees
                        // the unmanaged buffer.
                        if (!callBackHandler(progressNow, 100))
                        {
                            return false;
                        }
                    }

                    // A read shorter than the buffer means the source is exhausted.
                    if (readBufSize < buf.Length)
                    {
                        break;
                    }
                }

                if (dll_feedStatus != uint.MaxValue)
                {
                    // Results are taken only when finalization succeeds and the first result is
                    // positive, that is, an actual category; only this path sets ret to true.
                    if (SoundNavigator.finalizeAnalysis())
                    {
                        int dllResult = SoundNavigator.getResult1();

                        if (dllResult > 0)
                        {
                            analyzedData.CategoryID = SoundNavigator.getResult1();
                            analyzedData.ZapPos = SoundNavigator.ToSeconds(SoundNavigator.getResult2());

                            ret = true;
                        }
                    }
                }

                // Scales magnitude to hundredths of a percent of 32768, so a value of 16384
                // becomes 5000; these fields are set even when classification failed.
                analyzedData.Nrm_Peak = (int)Math.Round((double)normalize.GetPeak() * 100 * 100 / 32768);
                analyzedData.Nrm_Avg = (int)Math.Round((double)normalize.GetAverage() * 100 * 100 / 32768);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                buf = null;
                if (ptrBuf != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrBuf);
                    ptrBuf = IntPtr.Zero;
                }
            }
            return ret;
        }
    }
}
