using System;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Threading;
using Solratra;
using Xunit;

namespace RalviRo.Tests
{
    public class SolratraTests
    {
        public class Person
        {
            public string Name { get; set; }
            public int Age { get; set; }
        }

        private sealed class Counter : Notifier
        {
            private int m_value;
            public int Value
            {
                get { return m_value; }
                // Events are raised only when the value changes, so setting 1 twice gives one
                // Dirty and one PropertyChanged.
                set { SetPropertyValue(ref m_value, value); }
            }
        }

        [Fact]
        public void ZipCompressesAndReadsBack()
        {
            byte[] data = Encoding.UTF8.GetBytes(new string('a', 5000) + "tail");
            byte[] packed = Zip.Compress(data);

            // 5000 repeated characters must pack smaller than they are.
            Assert.True(packed.Length < data.Length);
            Assert.Equal(data, Zip.Decompress(packed));
            Assert.Null(Zip.Compress(null));
        }

        [Fact]
        public void SerializerWritesAndReadsAnObject()
        {
            string xml = Serializer.Instance.Serialize(new Person { Name = "Ann", Age = 31 });
            var back = Serializer.Instance.Deserialize<Person>(xml);

            Assert.Equal("Ann", back.Name);
            Assert.Equal(31, back.Age);
            Assert.Null(Serializer.Instance.Serialize(null));
        }

        [Fact]
        public void DataWeightPicksTheLargestUnit()
        {
            Assert.Equal("1023 Bytes", new DataWeight(1023).ToString());
            // Formatted through string.Format so the decimal separator follows the current
            // culture, as the class's output does.
            Assert.Equal(string.Format("{0:f2} KBytes", 1.5), new DataWeight(1536).ToString());
            Assert.Equal(string.Format("{0:f2} GBytes", 2.0), (2 * DataWeight.Gigabyte).ToString());
        }

        [Fact]
        public void NotifierHoldsDirtUntilTheOutermostUpdateEnds()
        {
            var counter = new Counter();
            int dirty = 0;
            var changed = new System.Collections.Generic.List<string>();
            counter.Dirty += (s, e) => dirty++;
            counter.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            counter.Value = 1;
            counter.Value = 1;
            Assert.Equal(1, dirty);
            Assert.Equal(new[] { "Value" }, changed);

            // Nested updates raise Dirty once, when the outermost EndUpdate is reached.
            counter.BeginUpdate();
            counter.BeginUpdate();
            counter.Value = 2;
            counter.Value = 3;
            counter.EndUpdate();
            Assert.Equal(1, dirty);
            counter.EndUpdate();
            Assert.Equal(2, dirty);

            counter.BeginUpdate();
            counter.Value = 4;
            // EndUpdate(true) ends the update without raising Dirty.
            counter.EndUpdate(true);
            Assert.Equal(2, dirty);
            Assert.False(counter.IsUpdating);
        }

        [Fact]
        public void ConvertersReadBackWhatTheyWrite()
        {
            var bytes = new ByteArrayConverter(ByteArrayConverter.Format.Hex);
            // Two lowercase hex digits per byte. An odd count such as "abc" throws, and the Try
            // form gives null for "zz".
            Assert.Equal("00ff10", bytes.ConvertToString(new byte[] { 0, 255, 16 }));
            Assert.Equal(new byte[] { 0, 255, 16 }, bytes.ConvertFromString("00ff10"));

            var scrambled = new ScrambledStringConverter();
            string text = scrambled.ConvertToString("secret");
            Assert.NotEqual("secret", text);
            Assert.Equal("secret", scrambled.ConvertFromString(text));

            var mail = new MailAddressConverter(true);
            Assert.Equal("ann@example.com", mail.ConvertFromString(mail.ConvertToString(new MailAddress("ann@example.com"))).Address);

            var secure = new SecureStringConverter();
            // Converts back and forth twice. The two characters of "pw" must survive every step.
            var back = secure.ConvertFromString(secure.ConvertToString(secure.ConvertFromString(scrambled.ConvertToString("pw"))));
            Assert.Equal(2, back.Length);

            var nullable = new NullableConverter<DayOfWeek>(new EnumConverter<DayOfWeek>());
            Assert.Equal(DayOfWeek.Friday, nullable.ConvertFromString("Friday"));
            // Empty text and null both map to null rather than throwing.
            Assert.Null(nullable.ConvertFromString(""));
            Assert.Null(nullable.ConvertToString(null));
        }

        [Fact]
        public void ConvertersTryFormsGiveDefaultsOnBadText()
        {
            var enums = new EnumConverter<DayOfWeek>();
            Assert.Throws<ArgumentException>(() => enums.ConvertFromString("Someday"));
            // The Try form gives default(DayOfWeek), which is Sunday, instead of throwing.
            Assert.Equal(default(DayOfWeek), enums.TryConvertFromString("Someday"));

            var bytes = new ByteArrayConverter(ByteArrayConverter.Format.Hex);
            Assert.Throws<FormatException>(() => bytes.ConvertFromString("abc"));
            Assert.Null(bytes.TryConvertFromString("zz"));
        }

        [Fact]
        public void CommonHelpersFollowTheirRules()
        {
            Assert.Equal("Item", "x:Item".After(':'));
            Assert.Equal("Note", "urn:a/b/Note".After('/', true));
            // When the character is missing, After returns the whole string. With true, After
            // splits at the last match.
            Assert.Equal("Plain", "Plain".After(':'));
            Assert.Equal("List", "List`1".Before('`'));
            // 3 random bytes give 6 hex digits.
            Assert.Matches("^[a-f0-9]{6}$", Common.GenerateRandomHex(3));
            Assert.Equal(Common.GenerateHash("pw", "ann"), Common.GenerateHash("pw", "ann"));
            // The hash depends on the second argument as well as the first.
            Assert.NotEqual(Common.GenerateHash("pw", "ann"), Common.GenerateHash("pw", "bob"));
            // Trims spaces and the given character and turns the inner space into '-': " /My note/
            // " gives "My-note".
            Assert.Equal("My-note", Common.MakeToken(" /My note/ ", '/'));
            Assert.Equal("ab", Common.TrimLength("abc", 2));
            MailAddress address;
            Assert.False(Common.TryParseMailAddress("not a mail", out address));
            Assert.True(Common.TryParseMailAddress("ann@example.com", out address));
            Assert.True(Common.IsFlagSet(AttributeTargets.Class | AttributeTargets.Enum, AttributeTargets.Enum));
            Assert.False(Common.IsFlagSet(AttributeTargets.Class, AttributeTargets.Enum));
        }

        [Fact]
        public void ChunkifierGivesTheRestInTheLastChunk()
        {
            // Two full chunks plus 10 bytes give 3 chunks. The last holds the 10 left over and
            // reports 1.0.
            byte[] data = Enumerable.Range(0, Chunkifier.DefaultChunkSize * 2 + 10).Select(i => (byte)i).ToArray();
            var chunkifier = new Chunkifier(data);
            int size;
            double percentage;

            Assert.Equal(3, chunkifier.Chunks);
            byte[] last = chunkifier.GetChunk(2, out size, out percentage);
            Assert.Equal(10, size);
            Assert.Equal(1.0, percentage);
            Assert.Equal(data.Skip(chunkifier.ChunkSize * 2), last);
        }

        [Fact]
        public void ButlerRunsQueuedTasksAndCompletes()
        {
            var done = new ManualResetEvent(false);
            object seen = null;
            bool? cancelled = null;
            EventHandler<ButlerCompletedArgs> completed = (s, e) => { cancelled = e.Cancelled; done.Set(); };
            // Butler is shared by all tests. The handler is removed in finally so it never fires
            // for another test.
            Butler.Instance.Completed += completed;
            try
            {
                Butler.Instance.Enqueue(new ButlerTask(arg => seen = arg, "work", null, null));
                // Bounds the wait at 5 s so a task that never completes fails the test instead of
                // hanging it.
                Assert.True(done.WaitOne(5000));
                Assert.Equal("work", seen);
                Assert.False(cancelled);
                Assert.False(Butler.Instance.IsBusy);
            }
            finally
            {
                Butler.Instance.Completed -= completed;
            }
        }
    }
}
