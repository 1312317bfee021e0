/*
 * xUnit tests that pin down the BRASATEC helper library by exact expected values: collection,
 * matrix, string, number, time and enum helpers, serializable and multi-key dictionaries,
 * memory-mapped storage, a cache, combination enumeration, label uniquing, attribute-driven
 * settings, timing, MD5 checksums, path conversion, usage tracking and the unlock key handshake.
 * Each [Fact] builds its own inputs. UsageTrackingWritesLocalFile changes a static switch and the
 * trace listeners, and sets both back at its end. The MD5 test leaves a temporary file behind. The
 * expected values double as worked examples of each helper's rules.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BRASATEC;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using Xunit;

namespace BRASATEC.Tests
{
    /// <summary>
    /// Apple carries a Description that differs from its name and Pear carries none, so
    /// EnumDescriptions can check lookup by description text and lookup by member name.
    /// </summary>
    public enum Fruit { [Description("Red apple")] Apple, Pear }

    public class SettingsHolder
    {
        /// <summary>
        /// The attribute arguments are default, minimum and maximum, in that order, as
        /// SettingsFromAttributes reads them back: Size defaults to 5 within 1 to 10.
        /// </summary>
        [IntegerSetting(5, 1, 10)] public int Size { get; set; }
        [DoubleSetting(0.5, 0.0, 1.0)] public double Rate { get; set; }
        [BooleanSetting(true)] public bool Enabled { get; set; }
    }

    public class BrasatecTests
    {
        [Fact]
        public void CollectionHelpers()
        {
            // DiagonalOf picks each m[i,i], giving 1 and 4 here. After the jagged copy is
            // transposed, row 1 holds the original column 1, which is {2, 4}.
            var m = new[,] { { 1.0, 2.0 }, { 3.0, 4.0 } };
            Assert.Equal(new[] { 1.0, 4.0 }, m.DiagonalOf());
            var j = m.ToJaggedMatrix().Transpose();
            Assert.Equal(new[] { 2.0, 4.0 }, j[1]);
            // ConcatColumns places the second matrix beside the first, so the row count stays 2
            // and the column counts add up to 4.
            Assert.Equal(2, m.ConcatColumns(m).RowCount());
            Assert.Equal(4, m.ConcatColumns(m).ColumnCount());
            Assert.True(new[] { 1, 2 }.Compare(new[] { 1, 2 }));
            // Comparing with null gives false rather than throwing.
            Assert.False(new[] { 1, 2 }.Compare(null));
            // Mask keeps the entries whose flag is true. Unmask spreads the values back into the
            // true positions and fills the false ones with 0, so {1, 3} becomes {1, 0, 3}.
            Assert.Equal(new[] { 1, 3 }, new[] { 1, 2, 3 }.Mask(new[] { true, false, true }));
            Assert.Equal(new[] { 1, 0, 3 }, new[] { 1, 3 }.Unmask(new[] { true, false, true }));
            Assert.Equal(2, new[] { 5, 6, 7 }.IndexOf(x => x == 7));
            Assert.Equal(new[] { 2, 3 }, new[] { 1, 2, 3, 4 }.Subset(1, 2));
        }

        [Fact]
        public void StringChecksAndTokens()
        {
            // With no separators given, Tokenize splits on runs of whitespace, so the
            // space-tab-space between a and b yields no empty token. With separators given, the
            // doubled ;; also yields no empty token.
            Assert.Equal(new[] { "a", "b" }, "a \t b".Tokenize());
            Assert.Equal(new[] { "a", "b", "c" }, "a,b;;c".Tokenize(',', ';').ToArray());
            Assert.Equal("x", "\"x\"".Unquote());
            // SafeTrim passes null through as null instead of throwing.
            Assert.Null(((string)null).SafeTrim());
            Assert.Equal("q", " q ".SafeTrim());
            Assert.True("12".IsInteger());
            // IsPositiveInteger refuses a minus sign. IsNumber follows the given culture, so the
            // German decimal comma in 1,5 counts as a number.
            Assert.False("-3".IsPositiveInteger());
            Assert.True("1,5".IsNumber(new CultureInfo("de-DE")));
            Assert.True("abc1".EndsWithDigit());
            // An empty string has no last character, and the call gives false rather than
            // throwing.
            Assert.False("".EndsWithDigit());
            Assert.Equal("plain", "plain".ToBase64().FromBase64());
        }

        [Fact]
        public void ConversionsFallBackToDefaults()
        {
            // Text that doesn't parse yields the named default (7). Text that does parse yields
            // its own value.
            Assert.Equal(7, "x".ToInt32OrDefault(defaultvalue: 7));
            Assert.Equal(12, "12".ToInt32OrDefault());
            Assert.Equal(2.5, "oops".ToDoubleOrDefault(defaultvalue: 2.5));
            // The culture decides the decimal separator: under de-DE, 1,5 reads as 1.5.
            Assert.Equal(1.5, "1,5".ToDoubleOrDefault(new CultureInfo("de-DE")));
            // An integer parse refuses a decimal point even in the invariant culture, so the
            // default -1 comes back.
            Assert.Equal(-1, "1.5".ToInt32OrDefault(CultureInfo.InvariantCulture, -1));
            Assert.Equal(3.25, "3.25".ToDoubleOrError(CultureInfo.InvariantCulture));
            // On failure a plain Exception is thrown, since Assert.Throws needs that exact type.
            // Its message is the text passed in, and the null culture does not lead to a different
            // exception.
            Assert.Equal("bad", Assert.Throws<Exception>(() => "z".ToDoubleOrError(null, "bad")).Message);
        }

        [Fact]
        public void NumberHelpers()
        {
            // NaN is not valid. Bound clamps a value into the range from min to max, so 12 becomes
            // 10 and -2 becomes 0.
            Assert.False(double.NaN.IsValid());
            Assert.Equal(10.0, 12.0.Bound(0, 10));
            Assert.Equal(0, (-2).Bound(0, 10));
            // GetPrecision counts decimal places: 1.25 has 2. AlmostEquals accepts a difference of
            // 1e-12. RoundToNearest(5) takes 14 to the closest multiple of 5, which is 15.
            Assert.Equal(2, 1.25.GetPrecision());
            Assert.True(0.1.AlmostEquals(0.1 + 1e-12));
            Assert.Equal(15.0, 14.0.RoundToNearest(5));
            // Floor(step) goes down to a multiple of the step: 7 becomes 6, 8 stays 8, and -0.5
            // goes down to -2.5 rather than up to 0.
            Assert.Equal(new[] { 6.0, 8, -2.5 }, new[] { 7.0.Floor(2.0), 8.0.Floor(2.0), (-0.5).Floor(2.5) });
            // Ceiling(step) goes up to a multiple instead: 7 becomes 8, and 8 stays 8.
            Assert.Equal(new[] { 8.0, 8 }, new[] { 7.0.Ceiling(2.0), 8.0.Ceiling(2.0) });
        }

        [Fact]
        public void EnumDescriptions()
        {
            // ToDescription returns the Description text. FromDescription accepts either that text
            // or the bare member name.
            Assert.Equal("Red apple", Fruit.Apple.ToDescription());
            Assert.Equal(Fruit.Pear, "Pear".FromDescription<Fruit>());
            Assert.Equal(Fruit.Apple, "Red apple".FromDescription<Fruit>());
            // Unknown text throws a plain Exception rather than returning a default member.
            // GetValues then lists each member once, two for Fruit.
            Assert.Throws<Exception>(() => "Plum".FromDescription<Fruit>());
            Assert.Equal(2, EnumerationExtensions.GetValues<Fruit>().Count());
        }

        [Fact]
        public void RandomPermutation()
        {
            // The sequence is a permutation of 0 to 19, because sorting it gives the range back. A
            // second Random with the same seed gives the same order, so the shuffle comes from the
            // Random passed in.
            var seq = new Random(3).GenerateRandomSequence(20).ToArray();
            Assert.Equal(Enumerable.Range(0, 20), seq.OrderBy(x => x));
            Assert.Equal(seq, new Random(3).GenerateRandomSequence(20));
        }

        [Fact]
        public void TimeText()
        {
            // ToHourlyTimeString folds days into hours, so 1 day 1 hour shows as 25. Minutes and
            // seconds are padded to two digits.
            Assert.Equal("25:03:04", new TimeSpan(1, 1, 3, 4).ToHourlyTimeString());
            // 42 seconds stays in words, while 125 seconds shows as minutes:seconds, 2:05.
            Assert.Equal("42 seconds", TimeSpan.FromSeconds(42).ToFriendlyTimeString());
            Assert.Equal("2:05", TimeSpan.FromSeconds(125).ToFriendlyTimeString());
        }

        [Fact]
        public void MultikeyDictionariesRoundTripXml()
        {
            // The constructor argument is the key length, so every lookup takes two keys. d[1, 2]
            // and d[2, 1] are separate entries, so key order counts.
            var d = new MultikeyDictionary<int, string>(2);
            d[1, 2] = "a";
            d[2, 1] = "b";
            Assert.Equal("a", d[1, 2]);
            // A missing key pair reads as null. A lookup with the wrong number of keys throws.
            Assert.Null(d[3, 3]);
            Assert.Throws<Exception>(() => d[1]);
            // The XML round trip must keep both the key length and the entries.
            var ser = new XmlSerializer(typeof(MultikeyDictionary<int, string>));
            var sw = new StringWriter();
            ser.Serialize(sw, d);
            var back = (MultikeyDictionary<int, string>)ser.Deserialize(new System.Xml.XmlTextReader(new StringReader(sw.ToString())));
            Assert.Equal(2, back.KeyLength);
            Assert.Equal("b", back[2, 1]);

            // The concurrent variant is built without a key length. It takes keys either as
            // separate indexer arguments or as one array, and both forms reach the same entry.
            var c = new MultikeyConcurrentDictionary<string, int>();
            c["x", "y"] = 4;
            Assert.Equal(4, c[new[] { "x", "y" }]);
        }

        [Fact]
        public void SerializableDictionaryRoundTrip()
        {
            var d = new SerializableDictionary<string, int> { ["one"] = 1, ["two"] = 2 };
            var ser = new XmlSerializer(typeof(SerializableDictionary<string, int>));
            var sw = new StringWriter();
            ser.Serialize(sw, d);
            var back = (SerializableDictionary<string, int>)ser.Deserialize(new StringReader(sw.ToString()));
            Assert.Equal(2, back["two"]);
            // Clone returns a dictionary with the same two entries.
            Assert.Equal(2, back.Clone().Count);
        }

        [Fact]
        public void MemoryMappedStorage()
        {
            // Create(3, 4) makes 3 rows of 4 columns, and unset cells read as 0. So row 1 is {1.5,
            // 0, 0, 0} and column 3 is {0, 0, 7.5}. The using block disposes the mapped storage.
            using (var m = MemoryMappedMatrix<double>.Create(3, 4))
            {
                m[2, 3] = 7.5;
                m[1, 0] = 1.5;
                Assert.Equal(new[] { 1.5, 0, 0, 0 }, m.GetRow(1));
                Assert.Equal(new[] { 0, 0, 7.5 }, m.GetColumn(3));
            }
            using (var l = new MemoryMappedList<string>())
            {
                l.AddRange("alpha", "beta");
                Assert.Equal(2, l.Count);
                Assert.Equal("beta", l[1]);
                // Reading at Count or beyond throws IndexOutOfRangeException.
                Assert.Throws<IndexOutOfRangeException>(() => l[2]);
            }
            // Two calls to Generate must give different values.
            Assert.NotEqual(UniqueIdentifier.Generate(), UniqueIdentifier.Generate());
        }

        [Fact]
        public void CacheHoldsAndRemoves()
        {
            // A removed key reads as null rather than throwing, and Count drops from 2 to 1.
            using (var cache = new Cache<int, string>(16 * 1024 * 1024))
            {
                cache.Add(1, "a");
                cache.Add(2, "b");
                Assert.Equal("b", cache[2]);
                cache.Remove(2);
                Assert.Null(cache[2]);
                Assert.Equal(1, cache.Count);
            }
        }

        [Fact]
        public void CombinationsOfLevels()
        {
            // Create takes the number of levels for each position, 2 and 3, which gives 2 x 3 = 6
            // combinations. Index 3 is {1, 0}, the first one with position 0 at 1. That fits the
            // last position changing fastest, ending at {1, 2} at index 5.
            var e = CombinationEnumerator<int>.Create(new[] { 2, 3 });
            Assert.Equal(6, e.CombinationCount);
            var all = e.GetCombinations().ToArray();
            Assert.Equal(new[] { 0, 0 }, all[0]);
            Assert.Equal(new[] { 1, 2 }, all[5]);
            Assert.Equal(new[] { 1, 0 }, all[3]);
            // A position with zero levels is refused with an Exception.
            Assert.Throws<Exception>(() => CombinationEnumerator<int>.Create(new[] { 2, 0 }));
        }

        [Fact]
        public void UniqueLabels()
        {
            var u = new UniqueLabelManager();
            u.Add("X");
            // Matching ignores case but keeps the caller's casing. Uniqueify also records what it
            // returns: after x (2) is handed out, X gets (3).
            Assert.Equal("x (2)", u.Uniqueify("x"));
            Assert.Equal("X (3)", u.Uniqueify("X"));
            u.Add("Txt01");
            // A label ending in digits has its number raised instead of gaining a suffix, and the
            // leading zero is dropped. IsUnique then finds the recorded Txt2 regardless of case.
            Assert.Equal("Txt2", u.Uniqueify("Txt01"));
            Assert.False(u.IsUnique("txt2"));
        }

        [Fact]
        public void SettingsFromAttributes()
        {
            // GetSettings reads the named property's attribute into default, minimum and maximum.
            // The setting converts to int as its value, and setting it to 11, above the maximum of
            // 10, makes IsValid false.
            Assert.True(IntegerSettingAttribute.GetSettings<SettingsHolder>("Size", out int d, out int min, out int max));
            var s = new IntegerSetting(d, min, max);
            Assert.Equal(5, (int)s);
            s.Value = 11;
            Assert.False(s.IsValid);
            Assert.True(DoubleSettingAttribute.GetSettings<SettingsHolder>("Rate", out double dd, out double dmin, out double dmax));
            Assert.True(new DoubleSetting(dd, dmin, dmax).IsValid);
            Assert.True(BooleanSettingAttribute.GetSettings<SettingsHolder>("Enabled", out bool b));
            // A BooleanSetting converts to bool, here giving true from the attribute's default.
            Assert.True(new BooleanSetting(b));
            // Size carries an IntegerSetting and no BooleanSetting, so asking for a boolean
            // setting on it gives false.
            Assert.False(BooleanSettingAttribute.GetSettings<SettingsHolder>("Size", out b));
        }

        [Fact]
        public void TraceTimerMeasures()
        {
            // The constructor starts timing and Finish returns the elapsed time. The second span
            // is under 15 ms, so Start begins counting again from zero. The 15 ms bound leaves
            // slack below the 20 ms sleep.
            var t = new TraceTimer("work");
            System.Threading.Thread.Sleep(20);
            Assert.True(t.Finish().TotalMilliseconds >= 15);
            t.Start("next task");
            Assert.True(t.Finish().TotalMilliseconds < 15);
        }

        [Fact]
        public void Md5Checksums()
        {
            var f = Path.GetTempFileName();
            File.WriteAllText(f, "abc");
            // The checksum is upper-case hex. WriteAllText stores abc without a byte-order mark,
            // so the file checksum hashes the same bytes as the string.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", MD5Checksum.GetChecksum("abc"));
            Assert.Equal(MD5Checksum.GetChecksum("abc"), MD5Checksum.GetFileChecksum(f));
            // A missing file throws FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => MD5Checksum.GetFileChecksum(f + ".none"));
            using (var a = new MD5Checksum())
            using (var b = new MD5Checksum())
            {
                a.Add("x"); b.Add("y");
                var hash = b.Hash;
                Assert.Equal("66C498965472BCDE43A2F96EC68400E9", hash); // MD5 of "yFinish": a zero byte keeps both digits
                // Each instance keeps its own state, so adding x to one and y to the other gives
                // different hashes.
                Assert.NotEqual(a.Hash, hash);
            }
        }

        [Fact]
        public void RelativeAndAbsolutePaths()
        {
            // ToRelativePath takes file URIs for the base and the target, and returns a Windows
            // path with backslashes. ToAbsolutePath takes a forward-slash relative path, which may
            // contain spaces, and returns the full Windows path.
            Assert.Equal("data\\x.csv", PathHelpers.ToRelativePath("file:///C:/proj/", "file:///C:/proj/data/x.csv"));
            Assert.Equal("C:\\proj\\data\\my x.csv", PathHelpers.ToAbsolutePath("file:///C:/proj/", "data/my x.csv"));
            // AbsoluteUri percent-escapes the space and the é, and the expected result shows them
            // decoded again.
            Assert.Equal("data\\café #1.csv", PathHelpers.ToRelativePath("file:///C:/proj/", new Uri("C:/proj/data/café #1.csv").AbsoluteUri));
            Assert.Equal("C:\\proj\\data\\café.csv", PathHelpers.ToAbsolutePath("file:///C:/proj/", "data/café.csv"));
            // A file URI with a host maps to a UNC path that starts with two backslashes.
            Assert.Equal("\\\\server\\share\\proj\\x.csv", PathHelpers.ToAbsolutePath("file://server/share/proj/", "x.csv"));
        }

        [Fact]
        public void UsageTrackingWritesLocalFile()
        {
            UsageTracking.EnableTrackingData = true;
            UsageTracking.AddData("PRODUCT", "id 1", "a=1");
            // The tracking file holds a comma-separated line: one first field, then the product,
            // the id and the data.
            Assert.Contains(",PRODUCT,id 1,a=1", File.ReadAllText(UsageTracking.TrackingFilePath));
            var reported = new StringWriter();
            var listener = new System.Diagnostics.TextWriterTraceListener(reported);
            System.Diagnostics.Trace.Listeners.Add(listener);
            // 63 lines of about 70 characters each come to more than 4096 bytes. The test expects
            // the earliest line, line=0, to appear in the trace output while the file stays under
            // 4096 bytes.
            for (int i = 0; i < 63; i++)
                UsageTracking.AddData("PRODUCT", "id 1", "line=" + i + new string('x', 60));
            System.Diagnostics.Trace.Listeners.Remove(listener);
            Assert.Contains("line=0x", reported.ToString());
            Assert.True(new FileInfo(UsageTracking.TrackingFilePath).Length < 4096);
            UsageTracking.EnableTrackingData = false;
            // Turning tracking off deletes the file.
            Assert.False(File.Exists(UsageTracking.TrackingFilePath));
        }

        [Fact]
        public void UnlockHandshakeAcceptsItsKeysAndRefusesChangedOnes()
        {
            var primes = new int[,] { { 101, 103, 107, 109 }, { 113, 127, 131, 137 }, { 139, 149, 151, 157 } };
            var client = new UnlockModule();
            var server = new UnlockModule();
            // Client and server get the same 3 by 4 table of primes.
            client.SetPrimes(primes);
            server.SetPrimes(primes);
            int[] a = null, sa = null, b = null;
            // The keys alternate: the client makes key A and the server checks it, the server
            // answers with its own A key and the client checks that, then the client makes key B.
            // Each key array is filled through ref.
            client.GenerateClientUnlockAKey(ref a);
            Assert.True(server.VerifyClientUnlockAKey(a));
            server.GenerateServerUnlockAKey(ref sa);
            Assert.True(client.VerifyServerUnlockAKey(sa));
            client.GenerateClientUnlockBKey(ref b);
            Assert.True(server.VerifyClientUnlockBKey(b));
            var changed = (int[])b.Clone();
            // Raising a single element of key B by one makes it fail verification.
            changed[1]++;
            Assert.False(server.VerifyClientUnlockBKey(changed));
            server.Init();
            // After Init, the A key that passed before is refused, so verification depends on
            // state that Init resets.
            Assert.False(server.VerifyClientUnlockAKey(a));
        }
    }
}
