/*
 * Exercises the core data library, mostly by writing files into fresh temporary folders, reading
 * them back and comparing values, plus in-memory checks of models, coders, settings classes and
 * random generators. Versioned and Settings are minimal types the tests need: an XML-serializable
 * object, and an IApplicationSettings with invariant culture whose load and save report success.
 * Inv pins number formatting to the invariant culture, so results do not depend on the machine's
 * locale. Model builds the three-attribute model used by the parameter-count and error-query test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.HB;
using BRASATEC.Data.IO;
using Xunit;

namespace BRASATEC.Data.Tests
{
    /// <summary>
    /// A public class with a public settable property, so the XML serializers can write and rebuild
    /// it.
    /// </summary>
    public class Versioned { public int Number { get; set; } }

    /// <summary>
    /// Minimal settings handed to CSVDemographicInfo: only CurrentCulture holds a value, and every
    /// other member returns a fixed result.
    /// </summary>
    public class Settings : IApplicationSettings
    {
        public CultureInfo CurrentCulture { get; set; } = CultureInfo.InvariantCulture;
        public bool Load() => true;
        public bool Save() => true;
        public object GetSetting(string strSettingName) => null;
        public WebUpdateCheckOptions UpdateCheckOption { get; set; }
    }

    public class DataTests
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// Creates one GUID-named folder per call and writes the file only when content is given,
        /// so each test gets paths of its own.
        /// </summary>
        static string Temp(string name, string content = null)
        {
            var dir = Path.Combine(Path.GetTempPath(), "data-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var f = Path.Combine(dir, name);
            if (content != null) File.WriteAllText(f, content);
            return f;
        }

        [Fact]
        public void OpensCsvDemographicsWithAndWithoutHeader()
        {
            // The first column is the respondent ID and the header row names the variables;
            // Gender, which only holds 1 and 2, must come out categorical, and Income continuous.
            var f = Temp("demo.csv", "Respondent,Gender,Income\n1,1,35.5\n2,2,40\n3,1,51.25\n");
            var p = CSVDemographicProvider.Open(f, Inv, null, null);
            Assert.Equal(new[] { "Gender", "Income" }, p.DemographicVariables.Select(v => v.Label));
            Assert.Equal(VariableDataType.Categorical, p["Gender"].VariableType);
            Assert.Equal(new[] { "1", "2" }, p["Gender"].Categories.Select(c => c.Value));
            Assert.Equal(VariableDataType.Continuous, p["Income"].VariableType);
            // Values come back as the file's raw text, "51.25", without reformatting.
            Assert.Equal("51.25", p.GetRespondent("3")["Income"]);

            // Without a header row the first line is data, and the variables are named Variable1,
            // Variable2 by position after the ID column.
            var g = Temp("plain.csv", "7,1,2\n8,2,2\n");
            var q = CSVDemographicProvider.Open(g, Inv, null, null);
            Assert.Equal(new[] { "7", "8" }, q.RespondentIDs);
            Assert.Equal("2", q.GetRespondent("8")["Variable1"]);

            // QueryErrors reports a missing demographics file as an error; once the path points at
            // the real file, the header row is recognised and no errors remain.
            var info = new CSVDemographicInfo { ApplicationSettings = new Settings(), DemographicsFile = f + ".missing" };
            Assert.Contains(info.QueryErrors(), e => e.Type == ErrorQueryType.Error);
            info.DemographicsFile = f;
            Assert.True(info.HasHeaderRow);
            Assert.Empty(info.QueryErrors());
            Assert.Equal(3, info.Open(null, Inv).RespondentIDs.Count());
            // Only DemographicsFile is set, and the XML round trip must carry it through
            // unchanged.
            Assert.Equal("x.csv", XmlSerializer<CSVDemographicInfo>.ReadFromString(XmlSerializer<CSVDemographicInfo>.WriteToString(new CSVDemographicInfo { DemographicsFile = "x.csv" })).DemographicsFile);
            // A missing file yields an empty label list; it does not throw.
            Assert.Empty(CSVDemographicFile.GetVariableLabels(f + ".missing", Inv));
        }

        [Fact]
        public void CreatesAndSavesCsvDemographics()
        {
            var f = Temp("new.csv");
            var vars = new[] { DemographicVariable.Create(VariableDataType.Categorical, "Region"), DemographicVariable.Create(VariableDataType.Continuous, "Age") };
            // CreateNew starts an empty provider for the given variables, and SetRespondent keys
            // each value by variable label.
            var p = CSVDemographicProvider.CreateNew(f, Inv, vars);
            p.SetRespondent("10", new Dictionary<string, string> { ["Region"] = "3", ["Age"] = "41" });
            p.SetRespondent("11", new Dictionary<string, string> { ["Region"] = "1", ["Age"] = "29" });
            p.Save();
            // The header is the fixed Respondent column followed by the variable labels in the
            // order they were given.
            Assert.Equal("Respondent,Region,Age", File.ReadLines(f).First());
            // CreateFromObject copies the respondents of another provider into a new file; the
            // source here is reopened from disk with true as its third argument.
            var copy = CSVDemographicProvider.CreateFromObject(Temp("copy.csv"), Inv, CSVDemographicProvider.Open(f, Inv, true, null));
            Assert.Equal("29", copy.GetRespondent("11")["Age"]);
        }

        [Fact]
        public void SdfDemographicsRoundTrip()
        {
            var f = Temp("demo.sdf");
            // Categories carry a label separate from their value, and both must survive the file:
            // value "2" reads back with label "B".
            var vars = new[] { DemographicVariable.Create(VariableDataType.Categorical, "Segment", new[] { new DemographicVariable.Category { Label = "A", Value = "1" }, new DemographicVariable.Category { Label = "B", Value = "2" } }),
                               DemographicVariable.Create(VariableDataType.Text, "Comment") };
            var p = SDFDemographicProvider.CreateNew(f, vars);
            p.SetRespondent("r1", new Dictionary<string, string> { ["Segment"] = "2", ["Comment"] = "fine" });
            p.SetRespondent("r2", new Dictionary<string, string> { ["Segment"] = "1", ["Comment"] = "ok" });
            p.Save();
            var back = SDFDemographicProvider.Open(f);
            Assert.Equal(new[] { "r1", "r2" }, back.RespondentIDs);
            Assert.Equal("fine", back.GetRespondent("r1")["Comment"]);
            Assert.Equal("B", back["Segment"].Categories[1].Label);
            // Renaming a variable to its own name must leave its data reachable under that name.
            back.RenameVariable("Comment", "Comment");
            Assert.Equal("fine", back.GetRespondent("r1")["Comment"]);
            var reader = SDFDemographicFileReader.Open(f);
            // The low-level reader returns a respondent's values as strings in variable order,
            // without the ID.
            Assert.Equal(new[] { "1", "ok" }, reader.GetRespondent("r2"));
            // a file that ends without [Data] keeps its last section
            var noData = SDFDemographicFileReader.Open(Temp("nodata.sdf", "[Demographics File]\nVersion=1\nVariableCount=1\n[Variable]\nIndex=1\nLabel=Age\nType=Continuous\n"));
            Assert.Equal("Age", noData.Variables.Single().Label);
            Assert.Empty(noData.RespondentIDs);
        }

        [Fact]
        public void StructuredDataFileRoundTrip()
        {
            var f = Temp("data.sdf");
            using (var w = StructuredDataFileWriter.Create(f))
            {
                // The note holds a newline and a backslash sequence that could be mistaken for an
                // escape; the reader must return it exactly as written.
                w.AddSectionHeader("Info", new Dictionary<string, string> { ["Name"] = "test", ["Count"] = "2", ["Note"] = "two\nlines in C:\\new" });
                // A field with an embedded newline, and below one that starts with a newline, must
                // each come back as a single field without splitting the record.
                w.AddRecord(new[] { "p\nq", "0" });
                w.AddRecord(new[] { "a", "1" });
                w.AddRecord(new[] { "b", "2" });
                w.AddRecord(new[] { "\nstarts on a new line", "3" });
            }
            using (var r = StructuredDataFileReader.Open(f))
            {
                Assert.Equal("Info", r.Headers[0].Label);
                Assert.Equal("test", r.Headers[0]["Name"]);
                Assert.Equal("two\nlines in C:\\new", r.Headers[0]["Note"]);
                Assert.Equal(new[] { "p\nq", "0" }, r.ReadNextRecord());
                Assert.Equal(new[] { "a", "1" }, r.ReadNextRecord());
                Assert.Equal(new[] { "b", "2" }, r.ReadNextRecord());
                Assert.Equal(new[] { "\nstarts on a new line", "3" }, r.ReadNextRecord());
                // ReadNextRecord returns null once every record has been read.
                Assert.Null(r.ReadNextRecord());
            }
        }

        [Fact]
        public void GenericCsvFiles()
        {
            var f = Temp("g.csv");
            using (var w = CSVFileWriter.Create(f, Inv))
            {
                w.AddLine("name", "value");
                // A comma inside a field and embedded quotes must survive the round trip; numbers
                // are written with the invariant decimal point.
                w.AddLine("with,comma", 1.5);
                w.AddLine("say \"hi\"", 2);
            }
            using (var r = CSVFileReader.Open(f, Inv))
            {
                Assert.Equal(new[] { "name", "value" }, r.ColumnLabels);
                // The first ReadLine returns the header row itself, so it is skipped before the
                // data rows are checked.
                r.ReadLine();
                Assert.Equal(new[] { "with,comma", "1.5" }, r.ReadLine());
                Assert.Equal(new[] { "say \"hi\"", "2" }, r.ReadLine());
            }
            // A missing file gives null from both Open and GetFirstRow, while an existing empty
            // file makes Open throw.
            Assert.Null(CSVFileReader.Open(f + ".none", Inv));
            Assert.Null(CSVFileReader.GetFirstRow(f + ".none", Inv));
            Assert.Throws<Exception>(() => CSVFileReader.Open(Temp("empty.csv", ""), Inv));
            Assert.Equal("\"a,b\"", CSVFile.FormatField("a,b", Inv));
        }

        [Fact]
        public void ConvertsCsvCulture()
        {
            var de = new CultureInfo("de-DE");
            // The German file uses semicolons between fields and commas as decimal marks;
            // converting to invariant changes both, so "1,5;2,25" becomes "1.5,2.25".
            var src = Temp("de.csv", "1,5;2,25\n3;4,75\n");
            var dst = Temp("en.csv");
            CSVCultureConverter.Convert(src, de, dst, Inv);
            Assert.Equal(new[] { "1.5,2.25", "3,4.75" }, File.ReadAllLines(dst));
            // A quoted text field that contains the target separator keeps its quotes unchanged,
            // and only the number gets the German decimal comma.
            var text = Temp("text.csv", "\"x;y\",1.5\n");
            CSVCultureConverter.Convert(text, Inv, dst, de);
            Assert.Equal("\"x;y\";1,5", File.ReadAllLines(dst).Single());
        }

        [Fact]
        public void ReadsLevelLabels()
        {
            // The header line is followed by one-based attribute and level numbers, a label that
            // may be quoted with doubled inner quotes, and a value.
            var f = Temp("labels.csv", "Attribute,Level,Label,Value\n1,1,Red,10\n1,2,\"Dark \"\"Blue\"\"\",20\n2,1,Small,1\n");
            var r = LevelLabelsFileReader.Open(f, Inv);
            string label = null; double value = 0;
            // Query takes zero-based indices, so (0, 1) is attribute 1, level 2; it fills label
            // and value through ref parameters and returns false for attribute index 2, which the
            // file lacks.
            Assert.True(r.Query(0, 1, ref label, ref value));
            Assert.Equal("Dark \"Blue\"", label);
            Assert.Equal(20, value);
            Assert.False(r.Query(2, 0, ref label, ref value));
            // A row with only two columns is rejected.
            Assert.Throws<Exception>(() => LevelLabelsFileReader.Open(Temp("bad.csv", "1,1\n"), Inv));
        }

        [Fact]
        public void TarGzArchives()
        {
            // Temp's folder becomes the archive source, holding a.txt and sub/b.txt.
            var src = Path.GetDirectoryName(Temp("a.txt", "alpha"));
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "beta");
            var archive = Temp("x.tar.gz");
            // Passing true includes subfolders; the archive built with false below holds only
            // a.txt.
            TarGzFile.CreateArchive(archive, src, true);
            // Separators are normalised to slashes because entry names may use backslashes.
            var list = TarGzFile.GetFileList(archive).Select(n => n.Replace('\\', '/')).ToList();
            Assert.Contains("a.txt", list);
            Assert.Contains("sub/b.txt", list);
            var dest = Path.GetDirectoryName(Temp("marker"));
            TarGzFile.ExtractToFolder(archive, dest);
            Assert.Equal("beta", File.ReadAllText(Path.Combine(dest, "sub", "b.txt")));
            // ExtractSingleFileContents returns one entry's contents as a string, looked up by its
            // name in the archive.
            Assert.Equal("alpha", TarGzFile.ExtractSingleFileContents(archive, "a.txt"));
            var flat = Temp("flat.tar.gz");
            TarGzFile.CreateArchive(flat, src, false);
            Assert.Equal(new[] { "a.txt" }, TarGzFile.GetFileList(flat));

            // a POSIX archive ("ustar\0") whose long name is split into prefix and name
            var header = new byte[512];
            void Put(int offset, string value) => System.Text.Encoding.ASCII.GetBytes(value).CopyTo(header, offset);
            // Name, octal size, type flag, the ustar magic with version, and the directory prefix
            // go at their standard header offsets; size 5 matches the five bytes of "hello".
            Put(0, "file.txt"); Put(124, "00000000005\0"); Put(156, "0"); Put(257, "ustar\0" + "00"); Put(345, "long/folder");
            // Tar computes the checksum with its own field counted as eight spaces, so the field
            // is blanked first and then filled with six octal digits, a NUL and a space.
            Put(148, "        ");
            Put(148, Convert.ToString(header.Sum(b => b), 8).PadLeft(6, '0') + "\0 ");
            var posix = Temp("posix.tar.gz");
            using (var gz = new System.IO.Compression.GZipStream(File.Create(posix), System.IO.Compression.CompressionMode.Compress))
            {
                gz.Write(header, 0, 512);
                gz.Write(System.Text.Encoding.ASCII.GetBytes("hello".PadRight(512, '\0')), 0, 512);
                // Two zero-filled blocks mark the end of the archive.
                gz.Write(new byte[1024], 0, 1024);
            }
            // The reader joins the prefix and the name with a slash.
            Assert.Equal(new[] { "long/folder/file.txt" }, TarGzFile.GetFileList(posix));
        }

        internal static AttributeModel Model()
        {
            // Without explicit labels the attributes are named "Attribute 1" to "Attribute 3",
            // which the summary and index lookups below rely on.
            var m = AttributeModel.Create(new[] { 3, 4, 2 }, codings: new[] { AttributeCodingMethod.PartWorth, AttributeCodingMethod.Linear, AttributeCodingMethod.Excluded });
            m.AddInteraction(0, 1);
            return m;
        }

        [Fact]
        public void AttributeModelCountsAndErrors()
        {
            var m = Model();
            // AttributeInteraction is unordered: (1, 0) equals (0, 1) and hashes alike, and
            // comparing with null is false rather than an exception.
            Assert.Contains(new AttributeInteraction(1, 0), new HashSet<AttributeInteraction> { new AttributeInteraction(0, 1) });
            Assert.True(new AttributeInteraction(0, 1) != null);
            Assert.False(new AttributeInteraction(0, 1).Equals(null));
            // 2 + 1 + 0 + 2 × 1 + 1 = 6: two effects columns for the three-level part-worth
            // attribute, one for the linear attribute, none for the excluded one, two for their
            // interaction, and one more parameter added by the flags.
            Assert.Equal(2 + 1 + 0 + 2 * 1 + 1, m.GetCodedParameterCount(VariableCodingMethod.Effects, false, true));
            // With DummyFull each level gets a column: 3 for the part-worth attribute, 1 for the
            // linear one and 3 for their interaction, 7 in all with these flags.
            Assert.Equal(3 + 1 + 3, m.GetCodedParameterCount(VariableCodingMethod.DummyFull, true, false));
            // Attribute 0's only interaction is with the single-column linear attribute, so it
            // contributes one term per level, 3.
            Assert.Equal(3, m.GetInteractionTermCount(0));
            // Default labels count from 1, so "Attribute 3" maps to index 2.
            Assert.Equal(new[] { 2 }, m.GetAttributeIndices("Attribute 3"));
            Assert.Equal("Attribute 1 [Part-worth, 3 levels]", m.GetAttributeSummary(0));
            Assert.Empty(((ISupportErrorQueries)m).QueryErrors());
            m.AddInteraction(0, 2);
            // An interaction with the excluded attribute produces a warning and a blank level
            // label an error; QueryErrors returns both.
            m.SetAttributeLevelLabel(0, 1, "");
            var errors = ((ISupportErrorQueries)m).QueryErrors().ToList();
            Assert.Contains(errors, e => e.Type == ErrorQueryType.Warning && e.Message.Contains("excluded"));
            Assert.Contains(errors, e => e.Type == ErrorQueryType.Error && e.Message.Contains("blank level label"));
            // A table with no attributes is itself an error.
            Assert.Contains(new AttributeTable().QueryErrors(), e => e.Message.Contains("no defined attributes"));
        }

        [Fact]
        public void ConjointDesigns()
        {
            // Create takes the concept count and then the attribute count, and the indexer is
            // [concept, attribute], so task[1, 0] is the second concept's first attribute.
            var task = ConjointTask.Create(3, 2);
            task[1, 0] = 2;
            task[2, 1] = 1;
            Assert.Equal(3, task.NumConcepts);
            Assert.Equal(2, task.NumAttributes);
            var version = new ConjointDesignVersion { Version = 1 };
            version.Add(task);
            version.Add(ConjointTask.Create(2, 2));
            // Designs are indexed by version number, and Versions lists the versions that were
            // added.
            var design = new ConjointDesign { [1] = version };
            Assert.Equal(2, design.Versions.Single().NumTasks);
            Assert.Equal(2.0, design[1].Tasks.First().Concepts.ElementAt(1)[0]);
        }

        [Fact]
        public void TupleTableXmlRoundTrip()
        {
            // The constructor argument becomes Sources; cells are set by two integer keys, and
            // both the keys and the sources survive XML, even for an empty table.
            var t = new TupleTable<int, int, string>(new[] { 1, 3 });
            t[1, 2] = "$10";
            t[2, 1] = "$12";
            var back = XmlSerializer<TupleTable<int, int, string>>.ReadFromString(XmlSerializer<TupleTable<int, int, string>>.WriteToString(t));
            Assert.Equal(new[] { 1, 3 }, back.Sources);
            Assert.Equal("$12", back[2, 1]);
            var f = Temp("empty.xml");
            XmlSerializer<TupleTable<int, int, string>>.WriteToFile(f, new TupleTable<int, int, string>(new[] { 2 }));
            Assert.Equal(new[] { 2 }, XmlSerializer<TupleTable<int, int, string>>.ReadFromFile(f).Sources);
        }

        [Fact]
        public void VariableCodingAndLevelValues()
        {
            // Effects(levels, level) with a zero-based level: the last of three levels codes as
            // (-1, -1), level 1 as (0, 1); DummyFull gives a one-hot row.
            Assert.Equal(new[] { -1, -1 }, VariableCoder.Effects(3, 2));
            Assert.Equal(new[] { 0, 1 }, VariableCoder.Effects(3, 1));
            Assert.Equal(new[] { 0, 0, 1 }, VariableCoder.DummyFull(3, 2));
            // DummyTail drops one column, so three levels code to length 2; for None the declared
            // length must match what Code produces.
            Assert.Equal(2, VariableCoder.GetCodedVariableLength(VariableCodingMethod.DummyTail, 3));
            Assert.Equal(VariableCoder.Code(VariableCodingMethod.None, 3, 2).Count(), VariableCoder.GetCodedVariableLength(VariableCodingMethod.None, 3));
            var values = new[] { 10.0, 20.0, 40.0 };
            // Codes are one-based and interpolated between neighbouring values: 15 lies halfway
            // between level 1 (10) and level 2 (20), giving 1.5, and code 2.5 maps back to 30,
            // halfway between 20 and 40; 50 lies past the last level and counts as extrapolated.
            Assert.Equal(1.5, LevelValues.ToLevelCode(15, values));
            Assert.Equal(30.0, LevelValues.ToLevelValue(2.5, values));
            Assert.True(LevelValues.IsExtrapolatedValue(50, values));
        }

        [Fact]
        public void HbSettingsAndErrorQueries()
        {
            var alpha = new AlphaMatrixInfo();
            alpha.CovariateInfo = new[] { new CovariateVariableInfo(true, "Region", CovariateType.Categorical, 3), new CovariateVariableInfo(true, "Age", CovariateType.Continuous, 0) };
            // A leading constant, two columns for three categories and one for the continuous
            // covariate make 1 + 2 + 1 = 4.
            Assert.Equal(1 + 2 + 1, alpha.NumCodedCovariates);
            // Category 2 of 3 codes as (0, 1) after the leading 1, and age passes through as 35;
            // category 4 is out of range and throws.
            Assert.Equal(new[] { 1.0, 0, 1, 35 }, alpha.CodeCovariates(new[] { 2.0, 35 }));
            Assert.Throws<Exception>(() => alpha.CodeCovariates(new[] { 4.0, 35 }));
            alpha.Type = AlphaMatrixType.Covariates;
            // Once the type is Covariates, a categorical covariate with zero categories is
            // reported by QueryErrors.
            alpha.SetCovariate(0, true, "Region", CovariateType.Categorical, 0);
            Assert.Contains(alpha.QueryErrors(null), e => e.Message.Contains("zero categories"));

            var prior = new PriorCovarianceMatrixInfo();
            // A symmetric 2×2 matrix is accepted; VariableCount is its size, and the indexer reads
            // single elements.
            Assert.True(prior.SetPriorCovarianceMatrix(new[,] { { 2.0, 0.5 }, { 0.5, 1.0 } }));
            Assert.Equal(2, prior.VariableCount);
            Assert.Equal(0.5, prior[1, 0]);
        }

        [Fact]
        public void RespondentFiltersAndWeights()
        {
            // Variable numbers index the respondent's values from 1: variable 1 must equal 2 and
            // variable 2 must exceed 30.
            var filters = new RespondentFilterInfo { Enabled = true };
            filters.AddRespondentFilter(1, RespondentFilterComparator.Equal, 2);
            filters.AddRespondentFilter(2, RespondentFilterComparator.GreaterThan, 30);
            Assert.True(filters.IsQualified(new[] { 2.0, 31 }));
            Assert.False(filters.IsQualified(new[] { 1.0, 31 }));
            // A NaN comparison value yields a warning, and a filter without a variable is reported
            // by QueryErrors but ignored by IsQualified.
            filters.AddRespondentFilter(1, RespondentFilterComparator.Equal, double.NaN);
            Assert.Contains(filters.QueryErrors(null), e => e.Type == ErrorQueryType.Warning);
            filters.AddRespondentFilter(new RespondentFilter()); // no variable: variables are numbered from 1
            Assert.True(filters.IsQualified(new[] { 2.0, 31 }));
            Assert.Contains(filters.QueryErrors(null), e => e.Message.Contains("does not specify a variable"));

            // WeightingVariable is one-based as well: variable 2 of {9, 1.5} is 1.5, and a
            // variable past the end throws ArgumentException.
            var weights = new RespondentWeightInfo { WeightingVariable = 2 };
            Assert.Equal(1.5, weights.GetRespondentWeight(new[] { 9, 1.5 }));
            Assert.Throws<ArgumentException>(() => new RespondentWeightInfo { WeightingVariable = 3 }.GetRespondentWeight(new[] { 1.0 }));
        }

        [Fact]
        public void RandomGenerators()
        {
            // Each generator must replay the same sequence after being reseeded with the same
            // value, keep every result within its range, and return a permutation of 0 to n-1 from
            // GenerateRandomSequence.
            foreach (IRandomNumberGenerator g in new IRandomNumberGenerator[] { new CRandomGenerator(5), new DotNetRandomGenerator(5), new MTRandomGenerator(), new XorShiftRandomGenerator() })
            {
                g.Seed(11);
                var first = Enumerable.Range(0, 20).Select(_ => g.NextDouble()).ToArray();
                g.Seed(11);
                Assert.Equal(first, Enumerable.Range(0, 20).Select(_ => g.NextDouble()));
                Assert.All(first, d => Assert.InRange(d, 0.0, 1.0));
                Assert.InRange(g.NextInt32(7), 0, 6);
                Assert.All(Enumerable.Range(0, 50).Select(_ => g.NextUInt32(10)), u => Assert.InRange(u, 0u, 9u));
                Assert.Equal(Enumerable.Range(0, 9), g.GenerateRandomSequence(9).OrderBy(x => x));
                g.Seed(-11); // a negative seed, such as a tick count
                Assert.InRange(g.NextDouble(), 0.0, 1.0);
            }
            var c = new CRandomGenerator(5);
            Assert.InRange(c.NextInt32(32768), 0, 32767);
            Assert.True(Enumerable.Range(0, 2000).Max(_ => c.NextInt32(40000)) > 20000); // 0 to 32767, not 0 to 40000 % 32768
        }

        [Fact]
        public void XmlSerializationOfVersionedObjects()
        {
            var f = Temp("v.xml");
            XmlSerializer<Versioned>.WriteToFile(f, new Versioned { Number = 42 });
            Assert.Equal(42, XmlSerializer<Versioned>.ReadFromFile(f).Number);
            // ReadVersionedObjectFromFile is not told the type, yet the object it returns can be
            // cast back to Versioned; an unknown root element makes the string reader throw.
            Assert.Equal(42, ((Versioned)XmlSerialization.ReadVersionedObjectFromFile(f)).Number);
            Assert.Throws<Exception>(() => XmlSerialization.ReadVersionedObjectFromString("<Unknown />"));
        }

        [Fact]
        public void TokenAndTextReadingAndMemoryFile()
        {
            var f = Temp("t.txt");
            // Encoding.UTF8 writes a byte order mark, so the readers must skip it before the first
            // token.
            File.WriteAllText(f, "12 -3 4.5\nsecond line\n", System.Text.Encoding.UTF8);
            using (var r = TokenFileReader.Open(f))
            {
                // Each Get call consumes the next whitespace-separated token, so after 12, -3 and
                // 4.5 the next token is the word "second", and GetInteger throws.
                Assert.Equal(12, r.GetPositiveInteger("a"));
                Assert.Equal(-3, r.GetInteger("b"));
                Assert.Equal(4.5, r.GetNumber(Inv, "c"));
                Assert.Throws<Exception>(() => r.GetInteger("d"));
            }
            using (var t = new TextFileReader(f))
            {
                // A separate TextFileReader reads the same file from the start, taking 12 as an
                // Int32 and -3 as a string.
                Assert.Equal(12, t.ReadInt32());
                Assert.Equal("-3", t.ReadString());
                t.Close(); // and Dispose after it
            }
            File.WriteAllBytes(f, new byte[] { 0x63, 0x61, 0x66, 0xff, 0x20, 0x22, 0x71, 0x22 }); // Latin-1 "caf\u00ff", then a quoted last word
            // With the 28591 encoding, ReadString stops at the space and returns the
            // four-character word, and ReadQuotedString returns the last word without its quotes.
            using (var t = new TextFileReader(f, System.Text.Encoding.GetEncoding(28591)))
            {
                Assert.Equal("caf\u00ff", t.ReadString());
                Assert.Equal("q", t.ReadQuotedString());
            }
            var m = new MemoryFile(4);
            // An int takes 4 bytes and a double 8, so Length is 12 and the double starts at offset
            // 4.
            m.Write(7);
            m.Write(2.5);
            Assert.Equal(12u, m.Length);
            Assert.Equal(2.5, BitConverter.ToDouble(m.BufferContents, 4));
        }
    }
}
