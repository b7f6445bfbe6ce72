/*
 * Measures the loudness of 16-bit PCM bytes that arrive in chunks. Each byte pair is read as a
 * signed sample in the machine's byte order, and its absolute value is added into two fixed-size
 * windows. Each time a window fills, its mean is compared against a running maximum. Peak and
 * average are therefore both the largest window mean seen so far, over two different window sizes.
 * The counters and sums carry across Add calls, so a partly filled window continues into the next
 * chunk.
 */
using System;

namespace Zalnodor.Music.COM
{
    public class NormalizeCalcurator
    {
        #region constructor
        /// <summary>
        /// Both sizes are used as divisors in Add, so each must be at least 1; for stereo,
        /// SongAnalyze passes 88200/512 = 172 and 88200/1024 = 86.
        /// </summary>
        public NormalizeCalcurator(int unitPeak, int unitAverage)
        {
            _unitPeak = unitPeak;
            _unitAverage = unitAverage;

            _unitPeakCount = 0;
            _unitAverageCount = 0;
            _sumPeak = 0;
            _sumAverage = 0;
            _peak = 0;
            _average = 0;
        }
        #endregion

        #region method
        public void Add(params byte[] vals)
        {
            for (int index = 0; index < vals.Length; index = index + 2)
            {
                Int16 pcm = BitConverter.ToInt16(vals, index);
                // Widened to int first: Math.Abs on Int16.MinValue (-32768) throws OverflowException.
                int pcmABS = Math.Abs((int)pcm);

                _sumPeak = _sumPeak + pcmABS;
                _sumAverage = _sumAverage + pcmABS;

                _unitPeakCount++;
                // With a window of 172, the 172nd sample closes it: the summed magnitudes divided
                // by 172 become a candidate for the maximum, then the count and sum restart.
                if (_unitPeakCount >= _unitPeak)
                {
                    int val = (int)(_sumPeak / _unitPeak);
                    if (_peak < val)
                    {
                        _peak = val;
                    }
                    _unitPeakCount = 0;
                    _sumPeak = 0;
                }

                _unitAverageCount++;
                if (_unitAverageCount >= _unitAverage)
                {
                    int val = (int)(_sumAverage / _unitAverage);
                    if (_average < val)
                    {
                        _average = val;
                    }
                    _unitAverageCount = 0;
                    _sumAverage = 0;
                }
            }
        }

        /// <summary>
        /// Returns the largest completed window mean, not a single-sample maximum; it stays 0 until
        /// the first window fills.
        /// </summary>
        public double GetPeak()
        {
            return _peak;
        }

        public double GetAverage()
        {
            return _average;
        }
        #endregion

        private int _unitPeak = 1;
        private int _unitAverage = 1;
        private int _unitPeakCount = 0;
        private int _unitAverageCount = 0;
        private long _sumPeak = 0;
        private long _sumAverage = 0;
        private int _peak = 0;
        private int _average = 0;
    }
}
