using System.Collections.Generic;

namespace AlbeNex.LR.UI10.VibrationAnalysis.ViewModel
{
    /// <summary>
    /// Mean of the last MovingWindowSize spectra, bin by bin. A spectrum of another length than
    /// FFTSize/2+1 bins (or a new FFTSize) starts the history over.
    /// </summary>
    internal class FFTMovingWindowAverage
    {
        private readonly Queue<double[]> _history = new Queue<double[]>();
        private double[] _sum;
        private int _movingWindowSize = 1;
        private int _fftSize;

        public int MovingWindowSize
        {
            get { return _movingWindowSize; }
            set
            {
                _movingWindowSize = value < 1 ? 1 : value;
                while (_history.Count > _movingWindowSize)
                {
                    Drop();
                }
            }
        }

        public int FFTSize
        {
            get { return _fftSize; }
            set
            {
                if (_fftSize != value)
                {
                    _fftSize = value;
                    Reset();
                }
            }
        }

        public double[] MovingMean { get; private set; } = new double[0];

        public void Reset()
        {
            _history.Clear();
            _sum = null;
            MovingMean = new double[0];
        }

        public void OnNewFFT(double[] fft)
        {
            if (_sum == null || _sum.Length != fft.Length)
            {
                Reset();
                _sum = new double[fft.Length];
            }
            double[] copy = (double[])fft.Clone();
            _history.Enqueue(copy);
            for (int i = 0; i < copy.Length; i++)
            {
                _sum[i] += copy[i];
            }
            while (_history.Count > _movingWindowSize)
            {
                Drop();
            }
            double[] mean = new double[_sum.Length];
            for (int i = 0; i < mean.Length; i++)
            {
                mean[i] = _sum[i] / _history.Count;
            }
            MovingMean = mean;
        }

        private void Drop()
        {
            double[] old = _history.Dequeue();
            if (_sum != null)
            {
                for (int i = 0; i < old.Length; i++)
                {
                    _sum[i] -= old[i];
                }
            }
        }
    }
}
