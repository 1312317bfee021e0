/*
 * Collects one vector of utilities per iteration and renders the vectors as a scatter chart, one
 * colour per parameter, with a grey band up to ConvergencePoint. AddIteration narrows each vector
 * to float, tracks the overall minimum and maximum, and appends the vector to an IterationList.
 * That list is a memory-mapped file sized from TotalIterations when the first vector arrives.
 * CreateGraph lays out title, axes and ticks, then reads every iteration back and maps it to
 * pixels through ConvertXValue and ConvertYValue. Dispose releases the mapped file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using BRASATEC.Application;
using System.Linq;
using System.IO.MemoryMappedFiles;

namespace BRASATEC.Analysis.HB
{
    public class UtilityGraph : IDisposable
    {
        /// <summary>
        /// Start at opposite extremes so the first AddIteration replaces both; until then the range
        /// is negative and ConvertYValue centres everything.
        /// </summary>
        private float _maxY = int.MinValue;
        private float _minY = int.MaxValue;

        private IterationList _iterations;
        private int _numParameters;
        private Rectangle _rectGraphArea;
        /// <summary>
        /// Pixels per iteration, set in CreateGraph and read by ConvertXValue.
        /// </summary>
        private float _xRatio;

        public string Title { get; set; }
        public string HorizontalAxis { get; set; }
        public string VerticalAxis { get; set; }
        public int ConvergencePoint { get; set; }

        /// <summary>
        /// Sets the x-axis span and right-hand label, and also sizes the storage when the first
        /// iteration is added, so it must be set before then.
        /// </summary>
        public int TotalIterations { get; set; }

        /// <summary>
        /// Serves as the lower bound of the dot diameter in CreateGraph.
        /// </summary>
        public float DefaultPointRadius { get; set; }

        // colors are cycled through when graphing
        public static readonly Color[] GraphColors = new Color[] {
			Color.FromArgb(0, 0, 0),
			Color.FromArgb(0, 0, byte.MaxValue),
			Color.FromArgb(0, byte.MaxValue, 0),
			Color.FromArgb(0, byte.MaxValue, byte.MaxValue),
			Color.FromArgb(byte.MaxValue, 0, 0),
			Color.FromArgb(byte.MaxValue, 0, byte.MaxValue),
			Color.FromArgb(byte.MaxValue, 192, 0),
			Color.FromArgb(0, 0, 128),
			Color.FromArgb(0, 128, 0),
			Color.FromArgb(0, 128, 128),
			Color.FromArgb(128, 0, 0),
			Color.FromArgb(128, 0, 128),
			Color.FromArgb(128, 128, 0),
			Color.FromArgb(128, 128, 128),
			Color.FromArgb(0, 191, byte.MaxValue),
			Color.FromArgb(127, byte.MaxValue, 0),
			Color.FromArgb(176, 224, 230),
			Color.FromArgb(240, 128, 128),
			Color.FromArgb(255, 105, 180),
			Color.FromArgb(byte.MaxValue, 140, 0),
			Color.FromArgb(72, 61, 139),
			Color.FromArgb(154, 205, 50),
			Color.FromArgb(176, 196, 222),
			Color.FromArgb(byte.MaxValue, 99, 71),
			Color.FromArgb(byte.MaxValue, byte.MaxValue - 40, 0)
		};

        /// <summary>
        /// Same 25 colours as GraphColors in the same order; parameter p uses brush p mod 25, so
        /// parameters 0 and 25 are both black.
        /// </summary>
        public static readonly Brush[] GraphBrushes = new Brush[] {
			new SolidBrush(Color.FromArgb(0, 0, 0)),
			new SolidBrush(Color.FromArgb(0, 0, byte.MaxValue)),
			new SolidBrush(Color.FromArgb(0, byte.MaxValue, 0)),
			new SolidBrush(Color.FromArgb(0, byte.MaxValue, byte.MaxValue)),
			new SolidBrush(Color.FromArgb(byte.MaxValue, 0, 0)),
			new SolidBrush(Color.FromArgb(byte.MaxValue, 0, byte.MaxValue)),
			new SolidBrush(Color.FromArgb(byte.MaxValue, 192, 0)),
			new SolidBrush(Color.FromArgb(0, 0, 128)),
			new SolidBrush(Color.FromArgb(0, 128, 0)),
			new SolidBrush(Color.FromArgb(0, 128, 128)),
			new SolidBrush(Color.FromArgb(128, 0, 0)),
			new SolidBrush(Color.FromArgb(128, 0, 128)),
			new SolidBrush(Color.FromArgb(128, 128, 0)),
			new SolidBrush(Color.FromArgb(128, 128, 128)),
			new SolidBrush(Color.FromArgb(0, 191, byte.MaxValue)),
			new SolidBrush(Color.FromArgb(127, byte.MaxValue, 0)),
			new SolidBrush(Color.FromArgb(176, 224, 230)),
			new SolidBrush(Color.FromArgb(240, 128, 128)),
			new SolidBrush(Color.FromArgb(255, 105, 180)),
			new SolidBrush(Color.FromArgb(byte.MaxValue, 140, 0)),
			new SolidBrush(Color.FromArgb(72, 61, 139)),
			new SolidBrush(Color.FromArgb(154, 205, 50)),
			new SolidBrush(Color.FromArgb(176, 196, 222)),
			new SolidBrush(Color.FromArgb(byte.MaxValue, 99, 71)),
			new SolidBrush(Color.FromArgb(byte.MaxValue, byte.MaxValue - 40, 0))
		};

        public UtilityGraph()
        {
            this.DefaultPointRadius = 2.25f;
        }

        /// <summary>
        /// The finalizer also runs Dispose, releasing the mapped storage.
        /// </summary>
        ~UtilityGraph()
        {
            this.Dispose();
        }

        /// <summary>
        /// The first call fixes the parameter count and creates storage for TotalIterations
        /// records; a later vector of a different length throws.
        /// </summary>
        public void AddIteration(int iIteration, double[] adUtilities)
        {
            if ((_numParameters == 0) || (_iterations == null))
            {
                _numParameters = adUtilities.Length;
                _iterations = new IterationList(_numParameters, this.TotalIterations);
            }

            if (_numParameters != adUtilities.Length)
            {
                throw new Exception("The number of parameters has changed.");
            }

            Iteration iter = new Iteration() { X = iIteration, Utilities = adUtilities.Select(d => Convert.ToSingle(d)).ToArray() };
            _maxY = Math.Max(_maxY, iter.Utilities.Max());
            _minY = Math.Min(_minY, iter.Utilities.Min());
            _iterations.Add(iter);
        }
           
        public Bitmap CreateGraph()
        {
            // Uses a default size of 400 by 300 pixels.
            return this.CreateGraph(new Size(400, 300));
        }

        public Bitmap CreateGraph(Size size)
        {
            TraceTimer timer = new TraceTimer("UtilityGraph.CreateGraph");

            int width = size.Width;
            int height = size.Height;

            int margin = 3;

            float mainFontSize = 8.5F;

            Rectangle areaBorder = new Rectangle(margin, margin, width - (margin * 2), height - (margin * 2));
            // Example for 400 by 300: areaBorder is (3, 3, 394, 294) and the plot area is (28, 16,
            // 369, 263), leaving 25 pixels on the left for the y caption and 18 below for the
            // x-axis text.
            _rectGraphArea = new Rectangle(areaBorder.Left + 25, areaBorder.Top + 13, areaBorder.Width - 25, areaBorder.Height - 31);
            // With 369 pixels and 10,000 iterations this is 0.0369 pixels per iteration.
            _xRatio = ((float)_rectGraphArea.Width / (float)this.TotalIterations);

            Rectangle rectTitle = new Rectangle(areaBorder.Left, areaBorder.Top, areaBorder.Width, 16);
            Rectangle rectXAxis = new Rectangle(_rectGraphArea.Left, _rectGraphArea.Bottom, _rectGraphArea.Width, 18);

            // Width is the ConvergencePoint share of the plot width; 4,000 of 10,000 iterations
            // shades 148 of 369 pixels.
            Rectangle shadedConvergenceArea = new Rectangle(_rectGraphArea.X, _rectGraphArea.Y, (this.TotalIterations == 0 ? 0 : Convert.ToInt32(((double)this.ConvergencePoint / (double)this.TotalIterations) * _rectGraphArea.Width)), _rectGraphArea.Height);

            Rectangle verticalAxisTitleRect = new Rectangle(areaBorder.X, _rectGraphArea.Y, _rectGraphArea.X - areaBorder.X, _rectGraphArea.Height);

            Bitmap img = new Bitmap(width, height, PixelFormat.Format24bppRgb);  //assume that the image is modifiable and allocate backing memory
            Graphics g = Graphics.FromImage(img);
            g.FillRectangle(Brushes.White, 0, 0, width, height);

            // Painted before any text or dots, so everything else draws over the band.
            g.FillRectangle(new SolidBrush(Color.FromArgb(240, 240, 240)), shadedConvergenceArea);

            StringFormat sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Center;
            g.DrawString(this.Title, new Font("Arial", mainFontSize, FontStyle.Bold), Brushes.Black, rectTitle, sf);

            // The same StringFormat is reused with new alignments, so the caption is centred and
            // the end labels sit at the near and far ends of one strip.
            sf.LineAlignment = StringAlignment.Far;
            sf.Alignment = StringAlignment.Center;
            g.DrawString(this.HorizontalAxis, new Font("Arial", mainFontSize), Brushes.Black, rectXAxis, sf);

            sf.Alignment = StringAlignment.Near;
            g.DrawString("0", new Font("Arial", mainFontSize), Brushes.Black, rectXAxis, sf);
            sf.Alignment = StringAlignment.Far;
            g.DrawString(this.TotalIterations.ToString(), new Font("Arial", mainFontSize), Brushes.Black, rectXAxis, sf);

            // Ten ticks at tenths of the axis width; with 369 pixels the first is at 37 and the
            // tenth at the right edge.
            for (int i = 1; i <= 10; ++i)
            {
                int x = Convert.ToInt32((rectXAxis.Width / 10.0) * i);
                g.DrawLine(Pens.Black, rectXAxis.Left + x, rectXAxis.Top, rectXAxis.Left + x, rectXAxis.Top + 4);
            }

            // Draw the "0" on Y axis
            SizeF sizeZeroString = g.MeasureString("0", new Font("Arial", mainFontSize));
            // Drawn as vertical text, so the measured height sets the horizontal offset and half
            // the width centres the label on the zero line.
            g.DrawString("0", new Font("Arial", mainFontSize), Brushes.Black, _rectGraphArea.Left - sizeZeroString.Height - 3, this.ConvertYValue(0) - sizeZeroString.Width / 2, new StringFormat(StringFormatFlags.DirectionVertical));

            StringFormat titleStringFormat = new StringFormat(StringFormatFlags.DirectionVertical);

            titleStringFormat.LineAlignment = StringAlignment.Far;
            titleStringFormat.Alignment = StringAlignment.Center;

            // Moving the origin and turning 180 degrees makes the vertical caption read bottom to
            // top; for 400 by 300, its rectangle maps back to x 1 to 26, y 16 to 279.
            g.TranslateTransform((float)(verticalAxisTitleRect.Left + verticalAxisTitleRect.Width + 1), (float)((verticalAxisTitleRect.Top * 2) + verticalAxisTitleRect.Height));
            g.RotateTransform(180);

            g.DrawString(this.VerticalAxis, new Font("Arial", mainFontSize), Brushes.Black, verticalAxisTitleRect, titleStringFormat);
            g.ResetTransform();

            // Draw the 0 line
            g.DrawLine(new Pen(Color.FromArgb(170, 170, 170)), _rectGraphArea.Left, this.ConvertYValue(0), _rectGraphArea.Right, this.ConvertYValue(0));

            Pen lines = new Pen(Color.Black, 2.0f) { EndCap = LineCap.Flat };

            // Left Vertical line
            g.DrawLine(lines, _rectGraphArea.Left - 1, _rectGraphArea.Top, _rectGraphArea.Left - 1, _rectGraphArea.Bottom);
            // Bottom Horizontal line
            g.DrawLine(lines, _rectGraphArea.Left - 2, _rectGraphArea.Bottom, _rectGraphArea.Right + 1, _rectGraphArea.Bottom);

            // The plot-width share is capped at 1 and then raised to DefaultPointRadius, so with
            // the default 2.25 every dot is 2.25 pixels across.
            float drawDiameter = Math.Max(Math.Min((float)_rectGraphArea.Width / (float)this.TotalIterations, 1.0f), this.DefaultPointRadius);
            float halfDiameter = drawDiameter / 2.0f;

            // Clips to the plot area one row short of its bottom, so dots at the extremes are cut
            // at the frame.
            g.SetClip(new Rectangle(_rectGraphArea.X, _rectGraphArea.Y, _rectGraphArea.Width, _rectGraphArea.Height - 1));

            // Without any AddIteration, only the frame and labels are drawn.
            if (_iterations != null)
            {
                for (int i = 0; i < _iterations.Count; ++i)
                {
                    int x = this.ConvertXValue(_iterations[i].X);
                    for (int p = 0; p < _numParameters; ++p)
                    {
                        int y = this.ConvertYValue(_iterations[i].Utilities[p]);
                        g.FillEllipse(GraphBrushes[p % GraphBrushes.Length], x - halfDiameter, y - halfDiameter, drawDiameter, drawDiameter);
                    }
                }
            }

            timer.Finish(false);

            return img;
        }

        /// <summary>
        /// Maps an iteration number to a pixel column; 2,500 at 0.0369 pixels each lands 92 pixels
        /// right of the left edge, and with TotalIterations 0 every point sits on the left edge.
        /// </summary>
        private int ConvertXValue(int i)
        {
            if (this.TotalIterations == 0)
            {
                return _rectGraphArea.Left;
            }

            return _rectGraphArea.Left + Convert.ToInt32(i * _xRatio);
        }

        /// <summary>
        /// Scales linearly so _minY falls on the plot bottom and _maxY on its top. With min -2, max
        /// 3 and height 263, each unit is 52.6 pixels, so 0 sits 105 above the bottom at y 174. A
        /// zero or negative range, as before any data, puts every value at mid-height.
        /// </summary>
        private int ConvertYValue(float f)
        {
            if ((_maxY - _minY) < float.Epsilon)
                return _rectGraphArea.Top + _rectGraphArea.Height / 2;

            float range = _maxY - _minY;
            float pixelVal = _rectGraphArea.Height / range;
            int colToSample = Convert.ToInt32((f - _minY) * pixelVal);
            return Convert.ToInt32(_rectGraphArea.Bottom - colToSample);
        }

        /// <summary>
        /// Releases only the iteration storage; GraphBrushes is static and shared by all instances.
        /// </summary>
        public void Dispose()
        {
            if (_iterations != null)
                _iterations.Dispose();
        }

        [Serializable]
        private class Iteration
        {
            public int X { get; set; }
            public float[] Utilities { get; set; }

            public Iteration() { }

            public Iteration(int iNumUtilities)
            {
                this.Utilities = new float[iNumUtilities];
            }
        }

        /// <summary>
        /// Append-only list of iterations kept in a memory-mapped file; only each record's byte
        /// offset is held in memory.
        /// </summary>
        private class IterationList : IDisposable
        {
            private MemoryMappedFile _mmf;

            private readonly int _numUtilities;
            private readonly int _recordLength;

            private List<long> _offsets = new List<long>();

            public IterationList(int iNumUtilities, int iNumIterations)
            {
                _numUtilities = iNumUtilities;
                _recordLength = this._numUtilities * sizeof(float) + sizeof(int);

                // Example: 12 utilities make 52-byte records; 10,000 iterations need 520,000
                // bytes, and the extra 1,048,576 hold about 20,164 more records. The file never
                // grows.
                _mmf = MemoryMappedFile.CreateNew(UniqueIdentifier.Generate(), _recordLength * iNumIterations + (1024 * 1024));
            }

            ~IterationList()
            {
                this.Dispose();
            }

            public int Count { get { return _offsets.Count; } }
            /// <summary>
            /// Rejects indexes outside 0 to Count - 1, then builds a new Iteration from the record,
            /// so changing the result never changes the stored data.
            /// </summary>
            public Iteration this[int idx]
            {
                get
                {
                    if((idx < 0) || (idx > _offsets.Count - 1))
                    {
                        throw new IndexOutOfRangeException();
                    }
                    Iteration iter = new Iteration(_numUtilities);
                    using (MemoryMappedViewAccessor accessor = _mmf.CreateViewAccessor(_offsets[idx], _recordLength, MemoryMappedFileAccess.Read))
                    {
                        iter.X = accessor.ReadInt32(0);
                        accessor.ReadArray(sizeof(int), iter.Utilities, 0, _numUtilities);
                    }
                    return iter;
                }
            }

            /// <summary>
            /// Writes each record right after the last one, giving offsets 0, 52, 104 for 52-byte
            /// records, and records the offset only after the write.
            /// </summary>
            public void Add(Iteration iter)
            {
                long lOffset = 0;
                if (_offsets.Count > 0)
                    lOffset = _offsets.Last() + _recordLength;

                using (MemoryMappedViewAccessor accessor = _mmf.CreateViewAccessor(lOffset, _recordLength, MemoryMappedFileAccess.Write))
                {
                    accessor.Write(0, iter.X);
                    accessor.WriteArray(sizeof(int), iter.Utilities, 0, _numUtilities);
                }

                _offsets.Add(lOffset);
            }

            public void Dispose()
            {
                if (_mmf != null)
                    _mmf.Dispose();
            }
        }
    }
}
