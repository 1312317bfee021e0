using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Represents a histogram which can support multiple series
    /// </summary>
    public class Histogram
    {
        #region Nested Types
        /// <summary>
        /// Specifies the method to use when no bins are provided
        /// </summary>
        public enum BinCreationMethod
        {
            /// <summary>
            ///  The computation method will automatically determine the bins to use
            /// </summary>
            [Description("Automatic")]
            Automatic,

            [Description("Fixed Width")]
            FixedWidth,

            [Description("Fixed Count")]
            FixedCount
        }

        /// <summary>
        /// Represents a bin on a histogram
        /// </summary>
        public class Bin
        {
            #region Member Variables

            #endregion

            #region Properties

            /// <summary>
            /// Minimum value the bin can hold
            /// </summary>
            public double Min { get; set; }

            /// <summary>
            /// Maximum value the bin can hold
            /// </summary>
            public double Max { get; set; }

            #endregion

            #region Constructor

            #endregion

            #region Member Functions
            #endregion
        }
        #endregion
        #region Member Variables
        private Bin[] _bins;
        #endregion

        #region Properties

        /// <summary>
        /// List of bin labels (displayed on the x-axis)
        /// </summary>
        public string[] Labels { get; private set; }

        /// <summary>
        /// The series labels
        /// </summary>
        public IEnumerable<string> SeriesLabels { get { return Values.Keys; } }

        /// <summary>
        /// The number of series in the histogram
        /// </summary>
        public int SeriesCount { get { return Values.Count; } }

        /// <summary>
        /// The data for this histogram
        /// </summary>
        public Dictionary<string, double[]> Values { get; private set; } = new Dictionary<string, double[]>();
        #endregion
        #region Constructor
        private Histogram()
        {

        }
        /// <summary>
        /// Creates a new Histogram with the given settings
        /// </summary>
        public static Histogram Create(IEnumerable<Bin> bins, IEnumerable<string> labels, params string[] serieslabels)
        {
            Histogram hist = new Histogram();

            hist._bins = bins.ToArray();
            hist.Labels = labels.ToArray();
            
            foreach (string series in serieslabels)
            {
                hist.Values[series] = new double[labels.Count()];
            }

            return hist;
        }

        /// <summary>
        /// Bin handles values
        /// </summary>
        public void AddValuesToSeries(string series, IEnumerable<double> values)
        {
            if (!Values.ContainsKey(series))
            {
                throw new Exception("Invalid series");
            }

            int binCount = _bins.Length;
            foreach (var value in values)
            {
                // Find the bin it should go in
                for (int i = 0; i < binCount; i++)
                {
                    if (value <= _bins[i].Max)
                    {
                        Values[series][i]++;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Binn handles values and weights
        /// </summary>
        public void AddValuesToSeries(string series, IEnumerable<double> values, IEnumerable<double> weights)
        {
            if (!Values.ContainsKey(series))
            {
                throw new Exception("Invalid series");
            }

            int binCount = _bins.Length;
            double[] vals = values.ToArray();
            double[] adWeights = weights.ToArray();
            for (int j = 0; j < vals.Length; j++)
            {
                // Find the bin it should go in
                for (int i = 0; i < binCount; i++)
                {
                    if (vals[j] <= _bins[i].Max)
                    {
                        Values[series][i] += adWeights[j];
                        break;
                    }
                }
            }
        }
        #endregion
        #region Member Functions

        public static Bin[] ComputeBins(int count, double min, double max)
        {
            var n = count;

            if (n > 5)
            {
                // Majority of number of bins functions return float values which need converting to ints.
                n = Convert.ToInt32(Math.Ceiling(Math.Min(100, Math.Sqrt(n))));
            }

            // Added to ensure that if data has very low variance (i.e. all the same value), the algorithm can still generate bins
            if (n == 0)
            {
                n = 1;
            }
            
            double dWidth = (max - min) / n;

            Bin[] pasRet = new Bin[n];
            pasRet[0] = new Bin()
            {
                Min = min,
                Max = min + dWidth
            };

            for (int i = 1; i < n; i++)
            {
                pasRet[i] = new Bin()
                {
                    Min = pasRet[i - 1].Max,
                    Max = pasRet[i - 1].Max + dWidth,
                };
            }

            //Ensure the bounds are rounded correctly.
            pasRet[n - 1].Max = max;

            return pasRet;
        }

        public static Bin[] ComputeFixedWidthBins(double min, double max, double width)
        {
            int n = Convert.ToInt32(Math.Ceiling(
                        (max - min) / width));

            // Added to ensure that if data has very low variance (i.e. all the same value), the algorithm can still generate bins
            if (n == 0)
            {
                n = 1;
            }
            
            Bin[] pasRet = new Bin[n];
            pasRet[0] = new Bin()
            {
                Min = min.Floor(width),
                Max = min.Floor(width) + width
            };

            for (int i = 1; i < n; i++)
            {
                pasRet[i] = new Bin()
                {
                    Min = pasRet[i - 1].Max,
                    Max = pasRet[i - 1].Max + width,
                };
            }

            pasRet[n - 1].Max = max.Ceiling(width);

            return pasRet;
        }

        public static Bin[] ComputeFixedCountBins(double min, double max, int bincount)
        {
            double width = (max - min) / bincount;

            Bin[] pasRet = new Bin[bincount];
            pasRet[0] = new Bin()
            {
                Min = min,
                Max = min + width
            };

            for (int i = 1; i < bincount; i++)
            {
                pasRet[i] = new Bin()
                {
                    Min = pasRet[i - 1].Max,
                    Max = pasRet[i - 1].Max + width,
                };
            }

            pasRet[bincount - 1].Max = max;

            return pasRet;
        }

        #endregion
    }
}
