/*
 * Round-trips and parses the legacy plain-text data formats. Each test writes small files into
 * fresh temporary folders, checks the parsed values, and then feeds in a malformed variant to
 * check the error raised. Readers report bad input with a plain Exception, and the tests match its
 * message by substring. Model builds a labelled model with three attributes, coded as part-worth,
 * linear and excluded, with an interaction between the first two; the utility and level-values
 * tests write it out.
 */
using System;
using System.IO;
using System.Linq;
using BRASATEC.Analysis;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.Legacy;
using Xunit;

namespace BRASATEC.Data.Legacy.Tests
{
    public class LegacyTests
    {
        /// <summary>
        /// Each call makes a new GUID-named folder under the system temp path, so names do not
        /// clash between tests; content is written only when given, and otherwise just the path is
        /// returned.
        /// </summary>
        static string Temp(string name, string content = null)
        {
            var dir = Path.Combine(Path.GetTempPath(), "legacy-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var f = Path.Combine(dir, name);
            if (content != null) File.WriteAllText(f, content);
            return f;
        }

        static AttributeModel Model()
        {
            // The attributes have 3, 4 and 2 levels; the excluded third attribute contributes no
            // parameters.
            var m = AttributeModel.Create(new[] { 3, 4, 2 }, codings: new[] { AttributeCodingMethod.PartWorth, AttributeCodingMethod.Linear, AttributeCodingMethod.Excluded });
            m.AddInteraction(0, 1);
            for (int a = 0; a < 3; a++)
            {
                m.SetAttributeLabel(a, "Attribute" + (a + 1));
                for (int l = 0; l < m.GetAttributeLevelCount(a); l++)
                    m.SetAttributeLevelLabel(a, l, a == 0 ? new[] { "Red", "Green", "Blue" }[l] : "Level" + (l + 1));
            }
            return m;
        }

        [Fact]
        public void WritesUtilityFileAndReadsItBack()
        {
            var model = Model();
            model.AddInteraction(0, 2); // with the excluded attribute: no parameters, no labels
            var f = Temp("u.hbu");
            using (var w = LegacyUtilityFileWriter.Create(f))
            {
                w.WriteHeader(model, true);
                // Eight utilities per respondent: three part-worths for Attribute1, one linear
                // term for Attribute2, three Attribute1 x Attribute2 terms, and the NONE parameter
                // that the header written with true adds.
                w.WriteRespondent(101, 0.853, true, new[] { 1.0, 0, -1, 0.25, 0.1, 0.2, -0.3, 0.5 });
                w.WriteRespondent(102, -1, true, new[] { -2.0, 1, 1, -0.5, 0, 0, 0, 1.5 });
            }
            var p = LegacyUtilityFileDataProvider.Open(f);
            // Opening the file exclusively succeeds only if the provider has already closed it
            // after reading.
            using (File.Open(f, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { } // the provider's reader let the file go
            var back = (AttributeModel)p.GetAttributeModel();
            Assert.Equal(3, back.AttributeCount);
            Assert.Equal(Enumerable.Range(0, 3).Select(model.GetAttributeCodingMethod), Enumerable.Range(0, 3).Select(back.GetAttributeCodingMethod));
            Assert.Equal(model.GetAttributeLevelLabels(0), back.GetAttributeLevelLabels(0));
            Assert.Equal("Attribute2", back.GetAttributeLabel(1));
            Assert.True(back.DoesInteractionExist(0, 1));
            // The label block ends with the last Attribute1 x Attribute2 term (third colour
            // against Attribute2) and then NONE; the interaction with the excluded attribute adds
            // no line.
            Assert.Equal(new[] { "Blue x Attribute2", "NONE" }, File.ReadLines(f).Skip(11).Take(2));
            Assert.True(p.ContainsNoneParameter);
            IIndividualUtilities utilities = p;
            Assert.Equal(new[] { "101", "102" }, utilities.RespondentIDs);
            Assert.Equal(0.853, utilities.GetRespondent("101").UtilityFit);
            // GetRespondent also accepts a zero-based index: index 1 is respondent 102, whose fit
            // of -1 reads back exactly as written.
            Assert.Equal(-1, utilities.GetRespondent(1).UtilityFit);
            Assert.Equal(1.5, utilities.GetRespondent("102").Utilities.Last());
            Assert.False(utilities.IsRespondentAvailable("7"));

            // A header whose declared counts disagree with the lines that follow is rejected by
            // ReadHeader with a "does not match" message.
            var reader = LegacyUtilityFileReader.Open(Temp("bad.hbu", "2 0 9 1 1\n3 2\n 1 0\n 0 -1\n"));
            // ReadHeader returns everything through ref parameters, so each one must be declared
            // beforehand.
            int n = 0; int[] levels = null; AttributeCodingMethod[] codings = null; int[][] inter = null; string[] labels = null; bool none = false;
            Assert.Contains("does not match", Assert.Throws<Exception>(() => reader.ReadHeader(ref n, ref levels, ref codings, ref inter, ref labels, ref none)).Message);

            // price and constant attributes are written as linear, non-informative ones as part-worth
            var priced = AttributeModel.Create(new[] { 3, 2, 2 }, codings: new[] { AttributeCodingMethod.Price, AttributeCodingMethod.NonInformative, AttributeCodingMethod.Constant });
            var g = Temp("p.hbu");
            using (var w = LegacyUtilityFileWriter.Create(g))
                w.WriteHeader(priced, false);
            Assert.Equal(new[] { " -1 0 0", " 0 1 0", " 0 0 -1" }, File.ReadLines(g).Skip(2).Take(3));
        }

        [Fact]
        public void ReadsUtilityDraws()
        {
            // Two respondents with two draws each: the second field is the fit scaled by 1000, so
            // 700 reads as 0.7, the sixth is the draw number, which must run 1, 2 within a
            // respondent, and the last two are the utilities.
            var f = Temp("d.dra", "1 800 1 2 0 1 0.5 1.5\n1 700 1 2 0 2 0.25 -0.5\n2 900 1 2 0 1 3 4\n2 600 1 2 0 2 5 6\n");
            using (var p = LegacyUtilityDrawFileDataProvider.Open(f, null))
            {
                IUtilityDraws draws = p;
                Assert.Equal(2, draws.RespondentCount);
                Assert.Equal(2, draws.DrawCount);
                Assert.Equal(new[] { 0.5, 1.5 }, draws.GetDraw("1", 0).Utilities);
                // The integer overload takes the respondent index first and the draw index second,
                // so (0, 1) is respondent 1's second draw, with fit 0.7.
                Assert.Equal(0.7, draws.GetDraw(0, 1).UtilityFit);
                Assert.Throws<Exception>(() => draws.GetDraw("2", 1));
            }
            var bad = Temp("bad.dra", "1 800 1 2 0 1 0.5 1.5\n1 700 1 2 0 3 0.25 -0.5\n");
            // A draw numbered 3 directly after draw 1 breaks the sequence, so Open throws.
            Assert.Contains("expected sequence", Assert.Throws<Exception>(() => LegacyUtilityDrawFileDataProvider.Open(bad, null)).Message);
        }

        [Fact]
        public void ReadsAttributeFile()
        {
            // Level labels for each attribute are separated by blank lines, and an extra blank
            // line ends an attribute; /@ starts the attribute info section, which holds ranks and
            // level values, and /$ starts the task list.
            var f = Temp("a.att", "Red\n\nGreen\n\nBlue\n\n\n/+Small\n\nLarge\n\n\n/@\n2\n3 Colour\n1 2 3\n2 Size\n10 20\n/$\n2\nT1 CHOICE_TASK\nT2 CHOICE_TASK_FIXED\n2 2 1 2\n1 2\n3 1\n");
            var r = LegacyAttributeFileReader.Open(f);
            var info = r.AttributeInfo;
            Assert.Equal(2, info.AttributeCount);
            Assert.Equal(new[] { "Red", "Green", "Blue" }, info.GetAttributeLevelLabels(0));
            Assert.Equal("Size", info.GetAttributeLabel(1));
            Assert.Equal(AttributeRankOrder.BestToWorst, info.GetAttributeRankOrder(1));
            // Attribute and level are zero-based here, so (1, 1) is the second value of Size, 20.
            Assert.Equal(20, info.GetAttributeLevelValue(1, 1, false));
            Assert.True(r.ContainsAttributeInfoSection);
            Assert.Equal(2.0, r.FixedTasks["T2"][1, 0]);
            // T1 is read as a random task and T2, marked fixed, as a fixed one, in file order.
            Assert.Equal(new[] { LegacyAttributeFileReader.TaskListItemType.Random, LegacyAttributeFileReader.TaskListItemType.Fixed }, r.TaskListInfo.Select(t => t.TaskType).ToArray());
            // a section marker right after the last level label
            var tight = LegacyAttributeFileReader.Open(Temp("t.att", "Red\n\nGreen\n\n\nSmall\n\nLarge\n/@\n2\n2 Colour\n1 2\n2 Size\n10 20\n"));
            Assert.Equal(new[] { "Small", "Large" }, tight.AttributeInfo.GetAttributeLevelLabels(1));
            Assert.Equal(20, tight.AttributeInfo.GetAttributeLevelValue(1, 1, false));
            // Level labels exist for only one attribute while the info section declares two, so
            // Open throws "does not match".
            var bad = Temp("b.att", "Red\n\nGreen\n\n\n/@\n2\n");
            Assert.Contains("does not match", Assert.Throws<Exception>(() => LegacyAttributeFileReader.Open(bad)).Message);
        }

        [Fact]
        public void LevelValuesFileRoundTrip()
        {
            var f = Temp("v.val");
            // Model sets no level values, so the four levels of the linear Attribute2 come back as
            // 1, 2, 3, 4.
            LegacyLevelValuesFileWriter.Create(f, Model());
            var r = LegacyLevelValuesFileReader.Read(f);
            Assert.Equal(new[] { "Attribute1", "Attribute2", "Attribute3" }, r.AttributeLabels);
            Assert.Equal(new[] { 1.0, 2, 3, 4 }, r.LevelValues[1]);
            // A non-numeric level value is rejected with "cannot be converted".
            Assert.Contains("cannot be converted", Assert.Throws<Exception>(() => LegacyLevelValuesFileReader.Read(Temp("b.val", "Price\n1 x 3\n"))).Message);
        }

        [Fact]
        public void ReadsCalibrationFile()
        {
            // Each block starts with respondent ID, row count and attribute count, followed by one
            // line per row with the response and its levels: respondent 5 has rows 80 with levels
            // 1 2 3 and 20 with levels 3 2 1, and respondent 6 has a single row.
            var c = LegacyCalibFile.Open(Temp("c.cal", "5 2 3\n80 1 2 3\n20 3 2 1\n6 1 2\n55.5 2 2\n"));
            Assert.Equal(2, c.Count);
            Assert.Equal(new[] { 80.0, 20 }, c[5].Responses);
            Assert.Equal(new[] { 3, 2, 1 }, c[5].CalibrationInfo[1].Levels);
            // Indexing by a respondent ID not in the file returns null; it does not throw.
            Assert.Null(c[7]);
            // A non-numeric respondent ID fails with "not an integer".
            Assert.Contains("not an integer", Assert.Throws<Exception>(() => LegacyCalibFile.Open(Temp("b.cal", "x 1 1\n"))).Message);
        }

        [Fact]
        public void ReadsEffectsFile()
        {
            // The codes 1, -2 and #3 on the first line read as part-worth, linear and polynomial;
            // interaction lines use one-based attribute numbers, so "1 2" becomes
            // AttributeInteraction(0, 1).
            var e = LegacyEffectsFileReader.Read(Temp("e.eff", "1 -2 #3 0\n1 2\n"));
            Assert.Equal(new[] { AttributeCodingMethod.PartWorth, AttributeCodingMethod.Linear, AttributeCodingMethod.Polynomial }, e.Codings);
            Assert.True(e.EstimateNone);
            Assert.Equal(new AttributeInteraction(0, 1), e.Interactions.Single());
            // An interaction line naming only one attribute is rejected.
            Assert.Contains("invalid interaction", Assert.Throws<Exception>(() => LegacyEffectsFileReader.Read(Temp("b.eff", "1 2\n1\n"))).Message);
        }

        [Fact]
        public void ReadsMatrixFile()
        {
            // The trailing blank line does not add a row; rows come back as jagged arrays.
            var m = LegacyMatrixFileReader.Read(Temp("m.mtrx", "1 0.5\n0.5 2\n\n"));
            Assert.Equal(new[] { new[] { 1.0, 0.5 }, new[] { 0.5, 2.0 } }, m.Matrix);
            // With no content Temp creates no file, and the extra extension rules out any file at
            // that path, so the reader throws FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => LegacyMatrixFileReader.Read(Temp("none.mtrx") + ".x"));
        }

        [Fact]
        public void ReadsFilterWeightAndTaskFiles()
        {
            // Each filter line gives a variable number, a comparator symbol and a comparison
            // value, in that order.
            var filters = LegacyRespondentFilterFileReader.Read(Temp("f.fil", "1 > 3\n2 = 1\n3 < 10\n")).Filters;
            Assert.Equal(new[] { RespondentFilterComparator.GreaterThan, RespondentFilterComparator.Equal, RespondentFilterComparator.LessThan }, filters.Select(x => x.Comparator).ToArray());
            Assert.Equal(10, filters[2].CompareValue);
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // With German as the thread culture, "1.5" must still parse as one and a half, so the
            // reader cannot depend on the current culture; the finally block restores the original
            // culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try { Assert.Equal(1.5, LegacyRespondentFilterFileReader.Read(Temp("d.fil", "2 > 1.5\n")).Filters[0].CompareValue); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
            Assert.Throws<Exception>(() => LegacyRespondentFilterFileReader.Read(Temp("b.fil", "1 >\n")));
            // A weighting file holds one variable number; surrounding whitespace is accepted and a
            // negative number is rejected.
            Assert.Equal(4, LegacyRespondentWeightingFileReader.Read(Temp("w.wgt", " 4\n")));
            Assert.Throws<Exception>(() => LegacyRespondentWeightingFileReader.Read(Temp("b.wgt", "-2")));
            // Task numbers may be spread over several lines, and they are collected in file order.
            Assert.Equal(new[] { 1, 3, 4 }, LegacyTaskFilterFileReader.Read(Temp("t.tsk", "1 3\n4\n")).IncludedTasks);
            Assert.Throws<Exception>(() => LegacyTaskFilterFileReader.Read(Temp("b.tsk", "1 x")));
        }
    }
}
