/*
 * Measures elapsed seconds using the Windows high-resolution performance counter through Kernel32
 * calls. The constructor reads the counter frequency and can start timing at once. Start records
 * the current tick count. Query and Stop both return the ticks since that count divided by the
 * frequency, and neither resets the start. Both return -1 when no frequency was obtained.
 */
using System;
using System.Runtime.InteropServices;

namespace AlbeNex.LR.MathLib
{
    class PerfTimer
    {
        [DllImport("Kernel32.dll")]
        static extern UInt32 GetTickCount();

        [DllImport("Kernel32.dll")]
        extern static int QueryPerformanceFrequency(
            ref long ptr);

        [DllImport("Kernel32.dll")]
        extern static int QueryPerformanceCounter(
            ref long ptr);

        bool _bWorks;
        long _nFreq;
        long _nStart;

        public PerfTimer(bool bStart)
        {
            _bWorks = (QueryPerformanceFrequency(ref _nFreq) != 0);

            if (bStart)
                Start();
        }

        public void Start()
        {
            if (_bWorks)
                QueryPerformanceCounter(ref _nStart);
        }

        public double Query()
        {
            if (!_bWorks)
                return -1;

            long pt = 0;
            QueryPerformanceCounter(ref pt);
            // For example, 5,000,000 elapsed ticks at a frequency of 10,000,000 per second gives
            // 0.5 seconds.
            return (double)(pt - _nStart) / (double)_nFreq;
        }

        public double Stop()
        {
            if (!_bWorks)
                return -1;

            long pt = 0;
            QueryPerformanceCounter(ref pt);
            return (double)(pt - _nStart) / (double)_nFreq;
        }
    }
}
