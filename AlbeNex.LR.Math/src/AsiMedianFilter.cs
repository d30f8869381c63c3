/*
 * Provides a sliding-window median filter and median and quartile helpers over double arrays.
 * Filter moves a window of WindowSize values along the input and writes one median per position.
 * Input that is too short produces a single median of the whole array. SingleValue sorts in place
 * and returns the upper-middle element along with its original position. Median averages the two
 * middle values when the count is even. Quartile puts the central percent of the sorted values
 * into an AsiStat.
 */
namespace AlbeNex.LR.MathLib
{
    using System;
    using System.Globalization;

    [Serializable]
    internal class AsiMedianFilter
    {
        /// <summary>
        /// Defaults to 7 and is not validated when set.
        /// </summary>
        private int _windowSize =7;

        public AsiMedianFilter()
        {
        }

        public int WindowSize
        {
            get { return _windowSize; }
            set { _windowSize = value; }
        }

        public void Filter(double[] inputValues, ref double[] outputValues)
        {
            if (inputValues.Length > _windowSize)
            {
                // One output per full window: 10 inputs with window 7 give 4 outputs.
                var total = inputValues.Length - _windowSize + 1;
                outputValues = new double[total];

                for (var i = 0; i < total; i++)
                {
                    // Each window is copied because SingleValue sorts its argument in place, and
                    // sorting the input itself would corrupt later windows.
                    var median = new double[_windowSize];
                    for (var j = 0; j < _windowSize; j++)
                    {
                        median[j] = inputValues[i + j];
                    }
                    outputValues[i] = SingleValue(median);
                }
            }
            else
            {
                outputValues = new double[1];
                // Copied so the caller's input array is not reordered.
                var a = new double[inputValues.Length]; 
                for (var j = 0; j < inputValues.Length; j++)
                {
                    a[j] = inputValues[j];
                }
                outputValues[0] = SingleValue(a);
            }
        }

        public double SingleValue(double[] values)
        {
            var index = 0;
            return SingleValue(values, ref index);
        }

        public double SingleValue(double[] values, ref int index)
        {
            return SingleValue(values, values.Length, ref index);
        }

        public double SingleValue(double[] values, int nCnt, ref int index)
        {
            var count = nCnt;
            if (count > 1)
            {
                var index1 = new int[count];
                for (var i = 0; i < count; ++i)
                {
                    index1[i] = i;
                }
                // Sorts the first nCnt values and moves their original positions along with them
                // in index1.
                Array.Sort(values, index1, 0, nCnt);
                // For even counts the upper middle is taken, not an average: count 4 returns the
                // third smallest value.
                index = index1[count / 2];
                return values[count / 2];
            }

            if (count == 1)
            {
                index = 0;
                return values[0];
            }

            // Zero or negative counts return 0 with index 0.
            index = 0;
            return 0;
        }

        public double Median(double[] values)
        {
            if (values == null)
                return 0;
            var count = values.Length;
            if (count > 1)
            {
                // Sorts the caller's array in place.
                Array.Sort(values);
                if (count % 2 == 1)
                {
                    return values[count / 2];
                }
                // Even count, for example 4: the result is (values[2] + values[1]) / 2.
                return (values[count / 2] + values[(count - 1) / 2]) / 2;
            }

            if (count == 1)
            {
                return values[0];
            }

            return 0;
        }

        public AsiStat Quartile(double[] values, double percent)
        {
            return Quartile(values, values.Length, percent);
        }

        public AsiStat Quartile(double[] values, int nCnt, double percent)
        {
            var asiStat = new AsiStat();
            var count = nCnt;
            if (count > 1)
            {
                // Reorders the first nCnt entries of the caller's array.
                Array.Sort(values, 0, nCnt, new System.Collections.Comparer(CultureInfo.InvariantCulture));
                // num1 is how many values are kept (truncated) and num2 centres them: count 10 at
                // 50 percent keeps indices 2 to 6.
                var num1 = (int)(count * percent / 100.0);
                var num2 = (count - num1) / 2;
                for (var i = num2; i < num2 + num1; ++i)
                {
                    asiStat.AddValue(values[i]);
                }
            }
            else if (count == 1)
            {
                // A single value is stored directly through Set; with no values, Set is given
                // zeros.
                asiStat.Set(values[0], 0.0, 1);
            }
            else
            {
                asiStat.Set(0.0, 0.0, 0);
            }

            return asiStat;
        }
    }
}
