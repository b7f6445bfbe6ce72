/*
 * Computes an audio fingerprint for one song. Exec waits on a caller-owned EventWaitHandle and
 * works out the PCM byte rate. Fingerprint.Generate then pulls one-second chunks from the decoded
 * stream through a callback that may first skip ahead. The resulting Fingerprint is kept for
 * GetResult and stays null until Exec finishes.
 */
using System.IO;
using System.Threading;
using AMG.Lasso;
using Zalnodor.Music.Types;

namespace Zalnodor.Lasso {
    /// <summary>
    /// フィンガープリント解析を行うクエリー単位クラス
    /// </summary>
    internal class FPAnalyzeTask {

        private Fingerprint result;

        /// <summary>
        /// イベントオブジェクト。このイベントがsignalの場合のみ処理開始。
        /// </summary>
        private EventWaitHandle evRunning;


        /// <summary>
        /// SongInfoオブジェクト
        /// </summary>
        public readonly ISongInfo info;


        /// <summary>
        /// Fingerprint解析オブジェクトを渡すファイルへの参照
        /// </summary>
        public readonly ISongFile file;

        public readonly string songID;

        public object requestControlObject;


        /// <summary>
        /// FPAnalyzeTaskのコンストラクタ
        /// </summary>
        public FPAnalyzeTask(EventWaitHandle evRunning, ISongInfo info, ISongFile file) {
            this.evRunning = evRunning;
            this.songID = info.SONG_ID;
            this.info = info;
            this.file = file;
        }


        /// <summary>
        /// クエリーごとの解析処理
        /// </summary>
        public void Exec(int reqID, object o) {
            this.evRunning.WaitOne();

            int sampleRate;
            int sampleByte;
            if(this.info.FILE_EXT == "m4a") {
                sampleRate = 44100;             //LowFidelity音声は、AAC16bit2chサンプリングレート22050で圧縮されているが、デコード時はWindowsMediaFoundationによりdcodeされるため
                sampleByte = 2;
            }
            else {
                sampleRate = this.info.SAMPLE_RATE;
                sampleByte = this.info.SAMPLE_BIT / 8;
            }
            // Bytes per second of PCM: for 44100 Hz, 2 bytes and 2 channels, 44100 * 2 * 2 =
            // 176400.
            int bytesPerSec = sampleRate * sampleByte * this.info.SAMPLE_CH;
            double duration = this.file.getFineDuration();
            Fingerprint fpObj = null;

            byte[] rbuffer = new byte[bytesPerSec];
            // Duration in milliseconds, truncated: 215.37 s gives 215370.
            int limit = (int)(duration * 1000.0);
            Fingerprint.GetSamplesDelegate del = null;

            using (var stream = this.file.getPCMReader().BaseStream) {

                // skipBase is the sample width in bytes, taken from the same branch as
                // bytesPerSec.
                int skipBase =  sampleByte;
                int rate = sampleRate;
                int ch = this.info.SAMPLE_CH;
                if (del == null)
                    del = delegate(int skipTime) {
                        if (0 < skipTime) {
                            // skipTime is in milliseconds; the long cast keeps skipTime *
                            // bytesPerSec from overflowing int. For example, 500 ms at 176400
                            // bytes per second seeks 88200 bytes forward.
                            long newPos = (long)skipTime * bytesPerSec / 1000;
                            stream.Seek(newPos, SeekOrigin.Current);
                        }
                        // Each call refills and returns the same one-second buffer rather than a
                        // new array.
                        stream.Read(rbuffer, 0, rbuffer.Length);
                        return rbuffer;
                    };

                // The delegate captures the stream, which the using block disposes right after
                // Generate returns.
                fpObj = Fingerprint.Generate(limit, skipBase, rate, ch, del);
            }

            // 解析結果を保存
            this.result = fpObj;
        }


        /// <summary>
        /// Fingerprint解析結果を返す
        /// </summary>
        public Fingerprint GetResult() {
            return this.result;
        }
    }
}
