using System;
using System.Globalization;

namespace Zalnodor.Music.File
{
    /// <summary>
    /// 曲情報の表示用文字列。単位は起動時に Initialize で受け取る。
    /// </summary>
    public static class MusicFileInfoUtility
    {
        private static string _unitKHz = "kHz";
        private static string _unitKbps = "kbps";

        public static void Initialize(string unitKHz, string unitKbps)
        {
            _unitKHz = unitKHz;
            _unitKbps = unitKbps;
        }

        /// <summary>
        /// 秒 → "m:ss"、1時間以上は "h:mm:ss"
        /// </summary>
        public static string ToDurationDisplayString(int duration)
        {
            TimeSpan ts = TimeSpan.FromSeconds(duration);
            if (ts.TotalHours >= 1)
            {
                return string.Format("{0}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
            }
            return string.Format("{0}:{1:00}", ts.Minutes, ts.Seconds);
        }

        /// <summary>
        /// kbps の値 → "128 kbps"
        /// </summary>
        public static string ToBitrateDisplayString(int bitrate)
        {
            return string.Format("{0} {1}", bitrate, _unitKbps);
        }

        /// <summary>
        /// Hz の値 → "44.1 kHz"
        /// </summary>
        public static string ToSamplingRateDisplayString(int rate)
        {
            return string.Format("{0} {1}", (rate / 1000.0).ToString("0.###"), _unitKHz);
        }

        /// <summary>
        /// DB の日時文字列(UTC "yyyy-MM-dd HH:mm:ss") → ローカル時刻の表示。読めなければそのまま。
        /// </summary>
        public static string ToDateTimeDiplayString(string dbDateTime)
        {
            DateTime dt;
            if (DateTime.TryParseExact(dbDateTime, "yyyy'-'MM'-'dd' 'HH':'mm':'ss",
                DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AssumeUniversal, out dt))
            {
                return dt.ToLocalTime().ToString("g");
            }
            return dbDateTime;
        }
    }
}
