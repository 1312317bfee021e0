/*
 * Tests the conjoint analysis library: CSV utility providers read randomly or sequentially, with
 * or without draws, and the binary files written from them. It also covers utility rescaling,
 * importances, purchase-likelihood calibration, parameter indexing and Expand/Compress for each
 * coding method. The remaining tests cover matrix helpers, normal samplers, histograms, box plots,
 * report grids, the online simulator layout file and a disk-backed respondent list. ModelUtilities
 * lets a CSV provider be written to a binary file together with an attribute model, and Point is
 * the record stored in the respondent list. Each test writes its inputs through Temp and parses
 * them with the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using Xunit;

namespace BRASATEC.Analysis.Tests
{
    /// <summary>Utilities read from a CSV file, handed on with the attribute model that the caller knows.</summary>
    public class ModelUtilities : IAggregateUtilities, IIndividualUtilities
    {
        private readonly IAggregateUtilities _aggregate;
        private readonly IIndividualUtilities _individual;
        private readonly IAttributeModel _model;
        /// <summary>
        /// The model comes from the caller, so GetAttributeModel returns it whatever the wrapped
        /// provider holds. Any provider not passed stays null.
        /// </summary>
        public ModelUtilities(IAttributeModel model, IAggregateUtilities aggregate = null, IIndividualUtilities individual = null) { _model = model; _aggregate = aggregate; _individual = individual; }
        public string Name => "test";
        public UtilityProviderType ProviderType => UtilityProviderType.Interface;
        /// <summary>
        /// Aggregate is reported whenever an aggregate provider was given, even if an individual
        /// one was given too.
        /// </summary>
        public UtilityType UtilityType => _aggregate != null ? UtilityType.Aggregate : UtilityType.Individual;
        public bool SupportsFitStatistic => true;
        /// <summary>
        /// Falls back to the individual provider when no aggregate one was given.
        /// </summary>
        public int UtilityCount => _aggregate?.UtilityCount ?? _individual.UtilityCount;
        public bool SupportsAttributeLabels => true;
        public bool SupportsLevelLabels => true;
        public bool SupportsLevelValues => true;
        public bool ContainsModelInfo => true;
        public IAttributeModel GetAttributeModel() => _model;
        public bool ContainsNoneParameter => true;
        /// <summary>
        /// Aggregate members forward to _aggregate and respondent members to _individual, so each
        /// group works only when its provider was supplied.
        /// </summary>
        public double[] Utilities => _aggregate.Utilities;
        public int RespondentCount => _individual.RespondentCount;
        public IEnumerable<string> RespondentIDs => _individual.RespondentIDs;
        public bool IsRespondentAvailable(string strID) => _individual.IsRespondentAvailable(strID);
        public UtilityRecord GetRespondent(string strID) => _individual.GetRespondent(strID);
        public UtilityRecord GetRespondent(int idx) => _individual.GetRespondent(idx);
    }

    public class Point : IMemoryMappedFileSerialization
    {
        public int Id;
        public double Value;
        /// <summary>
        /// An int takes 4 bytes and a double 8, so a record is 12 bytes with the id and 8 without.
        /// </summary>
        public int GetSerializedSize(bool includeid) => includeid ? 12 : 8;
        public void Serialize(MemoryMappedViewAccessor va, bool includeid) => throw new NotSupportedException();
        /// <summary>
        /// Writes the id before the value, the same order in which Deserialize reads them.
        /// </summary>
        public void Serialize(BinaryWriter writer, bool includeid) { if (includeid) writer.Write(Id); writer.Write(Value); }
        /// <summary>
        /// Reads from offset 0 of the accessor, id first when present, and returns the bytes
        /// consumed: 12 or 8, matching GetSerializedSize.
        /// </summary>
        public long Deserialize(MemoryMappedViewAccessor va, bool includeid)
        {
            int at = 0;
            if (includeid) { Id = va.ReadInt32(0); at = 4; }
            Value = va.ReadDouble(at);
            return at + 8;
        }
    }

    public class AnalysisTests
    {
        /// <summary>
        /// Passed to every CSV provider so that decimal points parse the same whatever the
        /// machine's culture.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// Each call makes its own GUID-named directory, so files with the same name, such as
        /// agg.csv used in two tests, never clash.
        /// </summary>
        static string Temp(string name, string content)
        {
            var dir = Path.Combine(Path.GetTempPath(), "analysis-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var f = Path.Combine(dir, name);
            File.WriteAllText(f, content);
            return f;
        }

        /// <summary>
        /// Three attributes with 3, 4 and 2 levels, coded part-worth, linear and excluded, plus an
        /// interaction of the first two. It is internal so that HBTests can reuse it.
        /// </summary>
        internal static AttributeModel Model()
        {
            var m = AttributeModel.Create(new[] { 3, 4, 2 }, codings: new[] { AttributeCodingMethod.PartWorth, AttributeCodingMethod.Linear, AttributeCodingMethod.Excluded });
            m.AddInteraction(0, 1);
            return m;
        }

        /// <summary>
        /// Three respondents. Respondent 3 leaves U1 empty, which the providers read as NaN.
        /// </summary>
        const string Individual = "ID,Fit,U1,U2\n1,0.8,1.5,-1.5\n2,0.6,0.25,-0.25\n3,0.4,,2\n";
        /// <summary>
        /// Two respondents with two draws each. The Draw column counts from 1 while GetDraw takes a
        /// zero-based index, so GetDraw("2", 1) is the row 7, 8.
        /// </summary>
        const string Draws = "ID,Draw,Fit,U1,U2\n1,1,0.8,1,2\n1,2,0.7,3,4\n2,1,0.5,5,6\n2,2,0.4,7,8\n";

        [Fact]
        public void LoadsAggregateUtilitiesFromCsv()
        {
            var p = CSVAggregateUtilityProvider.Open(Temp("agg.csv", "A,B,C\n1.5,-0.5,2\n"), Inv, null);
            Assert.Equal(new[] { 1.5, -0.5, 2 }, p.Utilities);
            Assert.Equal(3, p.UtilityCount);
            var ex = Assert.Throws<Exception>(() => CSVAggregateUtilityProvider.Open(Temp("bad.csv", "A,B\n1,x\n"), Inv, null));
            Assert.Contains("cannot be converted to numbers", ex.Message);
        }

        [Fact]
        public void LoadsIndividualUtilitiesByIdAndInFileOrder()
        {
            var f = Temp("ind.csv", Individual);
            using (var random = RandomCSVUtilityProvider.Open(f, Inv, null))
            {
                Assert.Equal(new[] { "1", "2", "3" }, random.RespondentIDs);
                var r2 = random.GetRespondent("2");
                Assert.Equal(0.6, r2.UtilityFit);
                Assert.Equal(new[] { 0.25, -0.25 }, r2.Utilities);
                // Index 2 is the third respondent, whose empty U1 becomes NaN.
                Assert.True(double.IsNaN(random.GetRespondent(2).Utilities[0]));
                Assert.False(random.IsRespondentAvailable("9"));
                Assert.Throws<KeyNotFoundException>(() => random.GetRespondent("9"));
            }
            // ID 7 appears twice, so opening is expected to fail.
            var dup = Assert.Throws<Exception>(() => RandomCSVUtilityProvider.Open(Temp("dup.csv", "ID,Fit,U1\n7,1,1\n8,1,2\n7,1,3\n"), Inv, null));
            Assert.Contains("duplicate respondent number", dup.Message);
            // The sequential provider only moves forward. After reading respondent 1 and then
            // index 1 (respondent 2), asking for respondent 1 again is expected to throw.
            using (var seq = SequentialCSVUtilityProvider.Open(f, Inv, null))
            {
                Assert.Equal(new[] { 1.5, -1.5 }, seq.GetRespondent("1").Utilities);
                Assert.Equal(0.6, seq.GetRespondent(1).UtilityFit);
                Assert.Throws<Exception>(() => seq.GetRespondent("1"));
            }
        }

        [Fact]
        public void LoadsUtilityDrawsFromCsv()
        {
            var f = Temp("draws.csv", Draws);
            using (var random = RandomCSVDrawUtilityProvider.Open(f, Inv, null))
            {
                // Four rows give two respondents with two draws each.
                Assert.Equal(2, random.RespondentCount);
                Assert.Equal(2, random.DrawCount);
                Assert.Equal(new[] { 7.0, 8 }, random.GetDraw("2", 1).Utilities);
                // Respondent index 0 is ID 1, and draw index 1 is its second row, with fit 0.7.
                Assert.Equal(0.7, random.GetDraw(0, 1).UtilityFit);
            }
            using (var seq = SequentialCSVDrawUtilityProvider.Open(f, Inv, null))
            {
                Assert.Equal(new[] { 1.0, 2 }, seq.GetDraw("1", 0).Utilities);
                Assert.Equal(new[] { 3.0, 4 }, seq.GetDraw("1", 1).Utilities);
                // After respondent 1's draws, jumping to draw 1 of respondent 2 without reading
                // its draw 0 is expected to throw.
                Assert.Throws<Exception>(() => seq.GetDraw("2", 1));
            }
        }

        [Fact]
        public void WritesAndReadsBinaryUtilityFiles()
        {
            var model = Model();
            var agg = CSVAggregateUtilityProvider.Open(Temp("agg.csv", "A,B,C\n1.5,-0.5,2\n"), Inv, null);
            // Temp with empty content just provides a fresh path for Create to write to.
            var aggFile = Temp("agg.bin", "");
            // The wrapper supplies Model() alongside the CSV utilities, and the binary file keeps
            // it, as the AttributeCount check shows.
            BinaryAggregateUtilityProvider.Create(aggFile, new ModelUtilities(model, aggregate: agg));
            var aggBack = BinaryAggregateUtilityProvider.Open(aggFile);
            Assert.Equal(new[] { 1.5, -0.5, 2 }, aggBack.Utilities);
            Assert.Equal(3, aggBack.GetAttributeModel().AttributeCount);

            using (var ind = RandomCSVUtilityProvider.Open(Temp("ind.csv", Individual), Inv, null))
            {
                var indFile = Temp("ind.bin", "");
                BinaryIndividualUtilityProvider.Create(indFile, new ModelUtilities(model, individual: ind));
                using (var back = BinaryIndividualUtilityProvider.Open(indFile))
                {
                    Assert.Equal(new[] { "1", "2", "3" }, back.RespondentIDs);
                    Assert.Equal(new[] { 0.25, -0.25 }, back.GetRespondent("2").Utilities);
                    // Fit is compared to six decimal places only, so the stored value need not
                    // equal 0.8 exactly.
                    Assert.Equal(0.8, back.GetRespondent(0).UtilityFit, 6);
                    Assert.True(back.ContainsNoneParameter);
                    // The single interaction of Model() survives the round trip.
                    Assert.Equal(1, back.GetAttributeModel().InteractionCount);
                }
            }
        }

        [Fact]
        public void RescalesUtilitiesAndImportances()
        {
            var model = Model();
            var utils = new[] { 2.0, 1, 0, 0.5, 0, 0, 0 };
            // Zero-centering the first attribute's levels 2, 1, 0 subtracts their mean of 1,
            // giving 1, 0, -1, which sum to 0.
            var centered = UtilityConvert.Rescale(UtilityConversionType.ZeroCentered, model, false, utils);
            Assert.Equal(0.0, centered.Take(3).Sum(), 10);
            // Three values are too few for Model(), so Rescale is expected to throw.
            Assert.Throws<Exception>(() => UtilityConvert.Rescale(UtilityConversionType.ZeroCentered, model, false, new double[3]));
            // The ranges 2 (from 1 to -1) and 1.5 sum to 3.5, giving importances 2/3.5 and
            // 1.5/3.5. The excluded attribute gets 0.
            var imp = UtilityConvert.GetImportances(model, new[] { 1.0, 0, -1, 0.5 });
            Assert.Equal(new[] { 2 / 3.5, 1.5 / 3.5, 0 }, imp.Select(x => Math.Round(x, 10)), new ToleranceComparer());
            var uc = UtilityConvert.Create(model, false);
            uc.AddRecord(utils, 1);
            uc.AddRecord(utils, 1);
            uc.AddRecord(utils, 2);
            // Weights 1, 1 and 2 fit (sum of weights)² / (sum of squared weights) = 16 / 6.
            Assert.Equal(16.0 / 6, uc.EffectiveSampleSize, 10);
            uc.GetAverageImportances(out var avg, out var sd);
            // One importance per attribute, the excluded one included.
            Assert.Equal(3, avg.Length);
            uc.AddRecord(new[] { 0, 0, 6, 0.5, 0, 0, 0 }, 1); // a record added after the importances were read counts in them
            uc.GetAverageImportances(out var avg2, out sd);
            // The new record's levels 0, 0, 6 span 6, against 2 in the earlier records, so the
            // first attribute's average importance rises.
            Assert.True(avg2[0] > avg[0]);

            // Points: a linear attribute ahead of a part-worth one; ZeroFloor: a categorical-dummy one
            var priceBrand = AttributeModel.Create(new[] { 3, 3 }, codings: new[] { AttributeCodingMethod.Linear, AttributeCodingMethod.PartWorth });
            // Every value comes out multiplied by 200/3: 0.5 becomes 100/3, 2 becomes 400/3 and 1
            // becomes 200/3. The part-worth levels are not centered.
            var points = UtilityConvert.Rescale(UtilityConversionType.Points, priceBrand, false, new[] { 0.5, 2, 1, 0 });
            Assert.Equal(new[] { 100 / 3.0, 400 / 3.0, 200 / 3.0, 0 }, points, new ToleranceComparer());
            var regionBrand = AttributeModel.Create(new[] { 2, 3 }, codings: new[] { AttributeCodingMethod.CategoricalDummy, AttributeCodingMethod.PartWorth });
            // The categorical-dummy values 5 and 7 pass through, while the part-worth levels 3, 2,
            // 1 drop by their minimum of 1 to 2, 1, 0.
            Assert.Equal(new[] { 5.0, 7, 2, 1, 0 }, UtilityConvert.Rescale(UtilityConversionType.ZeroFloored, regionBrand, false, new[] { 5.0, 7, 3, 2, 1 }));
        }

        /// <summary>
        /// Treats values within 1e-9 as equal. The constant hash puts every value in one bucket,
        /// since values that Equals calls equal must hash alike, which no rounding-based hash
        /// guarantees near a rounding edge.
        /// </summary>
        class ToleranceComparer : IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-9;
            public int GetHashCode(double d) => 0;
        }

        [Fact]
        public void CalibratesPurchaseLikelihood()
        {
            var u = new[] { -1.0, 0, 1 };
            // Probabilities come from a logistic curve with intercept 0.5 and slope 2, so
            // calibration should recover a = 0.5 and b = 2 with r of 1.
            var p = u.Select(x => 1 / (1 + Math.Exp(-(0.5 + 2 * x)))).ToArray();
            double a = 0, b = 0, r = 0;
            Assert.True(UtilityCalibrate.Calibrate(u, p, ref a, ref b, ref r));
            Assert.Equal(0.5, a, 6);
            Assert.Equal(2.0, b, 6);
            Assert.Equal(1.0, r, 6);
            // Empty input returns false rather than throwing, while arrays of different lengths (3
            // and 2) throw.
            Assert.False(UtilityCalibrate.Calibrate(new double[0], new double[0], ref a, ref b, ref r));
            Assert.Throws<Exception>(() => UtilityCalibrate.Calibrate(u, new double[2], ref a, ref b, ref r));
        }

        [Fact]
        public void CodingAndParameterIndexes()
        {
            var model = Model();
            // Effects coding gives the 3-level part-worth attribute indexes 0 and 1, with -1 for
            // its last level. The linear attribute gets the single index 2 and the excluded
            // attribute -1. Interactions come after these three.
            var effects = EffectsParameterIndexHelper.Create(model);
            Assert.Equal(new[] { 0, 1, -1 }, Enumerable.Range(0, 3).Select(l => effects.GetIndex(0, l)));
            Assert.Equal(2, effects.GetIndex(1, 0));
            Assert.Equal(-1, effects.GetIndex(2, 0));
            Assert.True(effects.GetIndex(0, 0, 1, 0) >= 3);
            // Full dummy coding gives every part-worth level its own index, so the linear
            // attribute starts at 3.
            var dummy = FullDummyParameterIndexHelper.Create(model);
            Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { dummy.GetIndex(0, 0), dummy.GetIndex(0, 1), dummy.GetIndex(0, 2), dummy.GetIndex(1, 0) });

            // three part-worth attributes (2, 3, 2 levels), every pair interacting
            var abc = AttributeModel.Create(new[] { 2, 3, 2 });
            abc.AddInteraction(0, 1); abc.AddInteraction(0, 2); abc.AddInteraction(1, 2);
            // Main effects take 1 + 2 + 1 = 4 indexes (0–3). A×B takes 1×2 (4–5), A×C takes 1×1
            // (6) and B×C takes 2×1 (7–8), so B level 1 with C level 0 is 8.
            var abcEffects = EffectsParameterIndexHelper.Create(abc);
            Assert.Equal(new[] { 6, 7, 8 }, new[] { abcEffects.GetIndex(0, 0, 2, 0), abcEffects.GetIndex(1, 0, 2, 0), abcEffects.GetIndex(1, 1, 2, 0) });
            // Main effects take 2 + 3 + 2 = 7 indexes (0–6). A×B starts at 7 as 7 + 3·a + b, so
            // (1, 2) is 12. A×C fills 13–16 and B×C starts at 17, so (1, 0) is 17 + 2·1 + 0 = 19.
            var abcDummy = FullDummyParameterIndexHelper.Create(abc);
            Assert.Equal(new[] { 9, 10, 12, 19 }, new[] { abcDummy.GetIndex(0, 0, 1, 2), abcDummy.GetIndex(0, 1, 1, 0), abcDummy.GetIndex(0, 1, 1, 2), abcDummy.GetIndex(1, 1, 2, 0) });

            // a linear attribute has one full-dummy parameter in the offsets of later interactions
            var linearFirst = AttributeModel.Create(new[] { 3, 3, 2 }, codings: new[] { AttributeCodingMethod.Linear, AttributeCodingMethod.PartWorth, AttributeCodingMethod.PartWorth });
            linearFirst.AddInteraction(0, 1); linearFirst.AddInteraction(1, 2);
            // Main effects take 1 + 3 + 2 = 6 indexes (0–5). The linear×part-worth interaction
            // takes 1×3 (6–8) and the next one starts at 9, so the second attribute's level 2 with
            // the third's level 1 is 9 + 2·2 + 1 = 14.
            var linearDummy = FullDummyParameterIndexHelper.Create(linearFirst);
            Assert.Equal(new[] { 6, 8, 9, 14 }, new[] { linearDummy.GetIndex(0, 0, 1, 0), linearDummy.GetIndex(0, 0, 1, 2), linearDummy.GetIndex(1, 0, 2, 0), linearDummy.GetIndex(1, 2, 2, 1) });

            var linears = AttributeModel.Create(new[] { 2, 2 }, codings: new[] { AttributeCodingMethod.Linear, AttributeCodingMethod.Linear });
            linears.AddInteraction(0, 1);
            // Only part-worth dimensions gain a value in the cases below. With two linear
            // attributes, the four values come back unchanged.
            Assert.Equal(new[] { 1.0, 2, 3, 4 }, new[] { 1.0, 2, 3, 4 }.Expand(linears, true));
            // The effects-coded levels 1, 2 gain a last level of -(1 + 2) = -3, followed by the
            // linear 0.5. Compress drops that level again.
            var expanded = new[] { 1.0, 2, 0.5, 0.1, 0.2 }.Expand(model, false);
            Assert.Equal(new[] { 1.0, 2, -3, 0.5 }, expanded.Take(4));
            Assert.Equal(new[] { 1.0, 2, 0.5 }, expanded.Compress(model, false).Take(3));
            // a linear-coded attribute has one value, in Expand as in Compress, also in an interaction
            var codedBrand = AttributeModel.Create(new[] { 3, 3, 2 }, codings: new[] { AttributeCodingMethod.LinearCoded, AttributeCodingMethod.PartWorth, AttributeCodingMethod.LinearCoded });
            codedBrand.AddInteraction(0, 1); codedBrand.AddInteraction(1, 2);
            var compact = new[] { 0.5, 1, 2, 4, 0.25, 0.5, 0.125, 0.375 };
            // Each part-worth dimension gains its negated sum: 1, 2 gets -3, the interaction pair
            // 0.25, 0.5 gets -0.75 and 0.125, 0.375 gets -0.5. The linear-coded values 0.5 and 4
            // stay single.
            var codedExpanded = compact.Expand(codedBrand, false);
            Assert.Equal(new[] { 0.5, 1, 2, -3, 4, 0.25, 0.5, -0.75, 0.125, 0.375, -0.5 }, codedExpanded);
            Assert.Equal(compact, codedExpanded.Compress(codedBrand, false));
            // a fixed price series has a parameter for each level but the last
            var series = EffectsParameterIndexHelper.Create(AttributeModel.Create(new[] { 3, 2 }, codings: new[] { AttributeCodingMethod.FixedPriceSeries, AttributeCodingMethod.PartWorth }));
            // The last price level has no index of its own (-1), so the part-worth attribute
            // starts at 2.
            Assert.Equal(new[] { 0, 1, -1, 2 }, new[] { series.GetIndex(0, 0), series.GetIndex(0, 1), series.GetIndex(0, 2), series.GetIndex(1, 0) });
            // Coding 3 against 1, 2, 4 yields two values, while 5 lies beyond 4 and is expected to
            // throw. ToArray forces enumeration inside the lambda, so an exception raised lazily
            // is still caught.
            Assert.Equal(2, PiecewiseCoding.Code(new[] { 1.0, 2, 4 }, 3).Count());
            Assert.Throws<Exception>(() => PiecewiseCoding.Code(new[] { 1.0, 2, 4 }, 5).ToArray());
        }

        [Fact]
        public void MatrixMaths()
        {
            var a = new[,] { { 4.0, 2 }, { 2, 3 } };
            // The determinant is 4·3 − 2·2 = 8. Cholesky gives the lower factor 2, 0 over 1, √(3 −
            // 1).
            Assert.Equal(8.0, a.Determinant(), 10);
            var identity = a.Multiply(a.Inverse());
            Assert.Equal(1.0, identity[0, 0], 10);
            Assert.Equal(0.0, identity[0, 1], 10);
            var l = a.Cholesky();
            Assert.Equal(new[] { 2.0, 0, 1, Math.Sqrt(2) }, new[] { l[0, 0], l[0, 1], l[1, 0], l[1, 1] }, new ToleranceComparer());
            // (4·1 + 2·2, 2·1 + 3·2) = (8, 8), and the dot product is 1·3 + 2·4 = 11.
            Assert.Equal(new[] { 8.0, 8 }, a.Multiply(new[] { 1.0, 2 }));
            Assert.Equal(11.0, new[] { 1.0, 2 }.Dot(new[] { 3.0, 4 }));
        }

        [Fact]
        public void NormalSamplersUseVariance()
        {
            foreach (INormalDistributionSampler s in new INormalDistributionSampler[] { new BoxMullerNormalSampler(new MTRandomGenerator()), new ZigguratGaussianSampler(new MTRandomGenerator()) })
            {
                // The second argument acts as the variance: 4 means a standard deviation of 2.
                // With 40000 draws the mean's standard error is 2/200 = 0.01, well inside the
                // one-decimal check, and the ±0.2 variance window spans several standard errors.
                var draws = Enumerable.Range(0, 40000).Select(_ => s.DrawNormal(3, 4)).ToArray();
                var mean = draws.Average();
                Assert.Equal(3, mean, 1);
                Assert.InRange(draws.Select(d => (d - mean) * (d - mean)).Average(), 3.8, 4.2);
            }
        }

        [Fact]
        public void HistogramsAndBoxPlots()
        {
            // Four bins of width 1 over 0 to 4: 0.5 falls in the first, 1.5 and 1.7 in the second
            // and 3.9 in the fourth, giving counts 1, 2, 0, 1.
            var bins = Histogram.ComputeFixedCountBins(0, 4, 4);
            var h = Histogram.Create(bins, new[] { "a", "b", "c", "d" }, "s");
            h.AddValuesToSeries("s", new[] { 0.5, 1.5, 1.7, 3.9 });
            Assert.Equal(new[] { 1.0, 2, 0, 1 }, h.Values["s"]);
            // The covered range widens from 0.1–1.2 to 0.0–1.5, so its edges are multiples of the
            // width 0.5.
            var fixedWidth = Histogram.ComputeFixedWidthBins(0.1, 1.2, 0.5);
            Assert.Equal(new[] { 0.0, 1.5 }, new[] { fixedWidth[0].Min, fixedWidth.Last().Max });
            // Series t was never created, so adding values to it is expected to throw.
            Assert.Throws<Exception>(() => h.AddValuesToSeries("t", new[] { 1.0 }));
            // For 1 to 9 the median is 5 and the quartiles are 2.5 and 7.5, the midpoints of 2, 3
            // and of 7, 8.
            var box = BoxPlotInfo.Create(Enumerable.Range(1, 9).Select(i => (double)i));
            Assert.Equal(new[] { 1.0, 2.5, 5, 7.5, 9 }, new[] { box.Minimum, box.FirstQuartile, box.Median, box.ThirdQuartile, box.Maximum });
            // Input need not be sorted: 1, 2, 10 give quartiles 1.5 and 6, the midpoints of
            // neighbouring values around the median 2.
            var three = BoxPlotInfo.Create(new[] { 10.0, 1, 2 });
            Assert.Equal(new[] { 1.5, 2, 6 }, new[] { three.FirstQuartile, three.Median, three.ThirdQuartile });
        }

        [Fact]
        public void ReportGrid()
        {
            var g = new ReportGridData();
            // After LineFeed the writing position is row 1, column 0, where b lands. The tab added
            // next is the second and is named Tab2.
            g.BeginWriting(true, "Main");
            g.Write("a");
            g.Write(1.5);
            g.LineFeed();
            g.Write("b");
            g.AddTab();
            Assert.Equal(new[] { "Main", "Tab2" }, g.Tabs);
            var b = g["Main"].Single(c => Equals(c.Data, "b"));
            Assert.Equal(1, b.Row);
            Assert.Equal(0, b.Column);
            // An unknown tab name returns null rather than throwing.
            Assert.Null(g["Other"]);
        }

        [Fact]
        public void OnlineSimulatorLayout()
        {
            var f = Temp("layout.xml", "");
            // Each attribute's coding is written in lower case, and the Region name appears as
            // well.
            OnlineSimulatorLayoutFile.Create(f, "me", "proj", "ID", "Fit", new[] { "Region" }, Model(), true);
            var xml = File.ReadAllText(f);
            Assert.Contains("coding=\"partworth\"", xml);
            Assert.Contains("coding=\"linear\"", xml);
            Assert.Contains("coding=\"excluded\"", xml);
            Assert.Contains("Region", xml);
            var piecewise = Temp("piecewise.xml", "");
            OnlineSimulatorLayoutFile.Create(piecewise, "me", "proj", "ID", "Fit", null, AttributeModel.Create(new[] { 3 }, codings: new[] { AttributeCodingMethod.Piecewise }), false);
            Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(piecewise), "<value>").Count); // its levels, with their values
        }

        [Fact]
        public void DiskBackedRespondentList()
        {
            // Each writer is disposed before the list is read back.
            using (var list = new RespondentList<Point>())
            {
                using (var w = list.GetWriter())
                    w.AddRange(new Point { Id = 1, Value = 1.5 }, new Point { Id = 2, Value = -2 });
                Assert.Equal(2, list.Count);
                Assert.Equal(-2, list[1].Value);
                Assert.Equal(1, list[0].Id);
                // Only indexes 0 and 1 exist, so 2 throws IndexOutOfRangeException.
                Assert.Throws<IndexOutOfRangeException>(() => list[2]);
                // a second writer starts the list afresh
                using (var w = list.GetWriter())
                    w.AddRange(new Point { Id = 7, Value = 3 });
                Assert.Equal(1, list.Count);
                Assert.Equal(7, list[0].Id);
            }
        }
    }
}
