using System;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading;
using System.Xml.Linq;
using MelbeNix;
using Xunit;

[assembly: DefaultNamespace("urn:ralviro-tests")]

namespace RalviRo.Tests
{
    /// <summary>
    /// An item with the kinds of children the program's entities hold.
    /// </summary>
    public class Memo : Item
    {
        /// <summary>
        /// ElementTreeWritesToXmlAndReadsBack expects this address not to appear as plain text in
        /// the saved bytes.
        /// </summary>
        public readonly EmailContainer Email = new EmailContainer(true);
        public readonly Int32ListContainer Numbers = new Int32ListContainer();
        public readonly NodeCollection<StringContainer> Lines = new NodeCollection<StringContainer>();
        public readonly NodeDictionary<StringContainer> Tags = new NodeDictionary<StringContainer>();

        public Memo()
        {
            // Each name becomes a child element named after the type, as in "Memo.Lines" and
            // "Memo.Tags", which the XML test looks up.
            Register("Email", Email, typeof(Memo));
            Register("Numbers", Numbers, typeof(Memo));
            Register("Lines", Lines, typeof(Memo));
            Register("Tags", Tags, typeof(Memo));
        }
    }

    public class Label : Reference
    {
    }

    public class MelbeNixTests
    {
        /// <summary>
        /// Registers Memo and Label once for all tests, before any of them parses a Memo back.
        /// </summary>
        static MelbeNixTests()
        {
            ElementSerializer.Instance.Register(typeof(Memo).Assembly);
        }

        private static Memo MakeMemo()
        {
            var memo = new Memo { Title = "Shopping", Text = "milk and bread" };
            memo.Email.Value = new MailAddress("ann@example.com");
            // Kept out of order so a sorted read-back would fail the 3, 1, 2 check.
            memo.Numbers.Value = new System.Collections.ObjectModel.ObservableCollection<int> { 3, 1, 2 };
            memo.Lines.Add(new StringContainer("first"));
            memo.Lines.Add(new StringContainer("second"));
            memo.Tags.Add("color", new StringContainer("red"));
            return memo;
        }

        private static void AssertSameMemo(Memo expected, Memo actual)
        {
            Assert.Equal(expected.Id, actual.Id);
            Assert.Equal(expected.Revision, actual.Revision);
            Assert.Equal("Shopping", actual.Title);
            Assert.Equal("milk and bread", actual.Text);
            Assert.Equal("ann@example.com", actual.Email.Value.Address);
            Assert.Equal(new[] { 3, 1, 2 }, actual.Numbers.Value);
            Assert.Equal(new[] { "first", "second" }, actual.Lines.Select(l => l.Value));
            Assert.Equal("red", actual.Tags["color"].Value);
            Assert.Equal(expected.Created, actual.Created);
        }

        [Fact]
        public void ElementTreeWritesToXmlAndReadsBack()
        {
            var memo = MakeMemo();
            byte[] data = ElementSerializer.Instance.ToByteArray(memo);

            Assert.DoesNotContain("ann@example.com", System.Text.Encoding.UTF8.GetString(data));
            var back = ElementSerializer.Instance.FromByteArray(data) as Memo;
            AssertSameMemo(memo, back);
            // An element just read from bytes must not count as changed.
            Assert.False(back.IsDirty);

            AssertSameMemo(memo, (Memo)memo.Clone());
            // An element of no registered type gives null instead of throwing.
            Assert.Null(ElementSerializer.Instance.Parse("<Unknown xmlns='urn:nothing'/>"));
            AssertSameMemo(memo, (Memo)ElementSerializer.Instance.Parse(ElementSerializer.Instance.ToString(memo)));
            // ItemInfo reads the title straight from the saved bytes by the item's id.
            Assert.Equal("Shopping", ItemInfo.TryGetInfo(new MemoryStream(data), memo.Id).Title);

            // Compact XML: elements that are skipped are followed at once by ones that are read.
            XElement xml = memo.ToXElement();
            XNamespace ns = xml.Name.Namespace, x = Element.Namespace;
            xml.AddFirst(new XElement(ns + "Unknown"));
            xml.Element(ns + "Memo.Lines").AddFirst(new XElement(ns + "Unknown"));
            xml.Element(ns + "Memo.Tags").AddFirst(new XElement(x + "String", "no key"));
            // With formatting disabled, no whitespace separates a skipped element from the next
            // one. Each skip must not also pass over the entry after it.
            AssertSameMemo(memo, (Memo)ElementSerializer.Instance.Parse(xml.ToString(SaveOptions.DisableFormatting)));
        }

        [Fact]
        public void ElementSavesToAFileAndLoads()
        {
            // The folder does not exist yet, so Save must create it.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "memo.xml");
            var memo = MakeMemo();

            Assert.True(ElementSerializer.Save(memo, path));
            AssertSameMemo(memo, (Memo)ElementSerializer.Load(path));

            Exception error;
            // This overload reports the failure through error instead of throwing.
            Assert.Null(ElementSerializer.Load(path + ".missing", out error));
            Assert.IsType<FileNotFoundException>(error);
        }

        [Fact]
        public void ElementSourceKeepsAnElementInAFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Settings.xml");

            var source = ElementSource.Setup<Memo>(path, true);
            Assert.NotNull(source.Content);
            string id = source.Content.Id;
            Assert.NotEmpty(source.Cache);

            source.AutoSaveInterval = 100;
            source.Content.Title = "Auto";
            // Waits at most 50 × 100 ms = 5 s for the auto-save to clear the dirty flag.
            for (int i = 0; i < 50 && source.IsContentDirty; i++) Thread.Sleep(100);
            Assert.False(source.IsContentDirty);
            Assert.Contains("Auto", System.Text.Encoding.UTF8.GetString(source.Cache));

            // A change made after the last auto-save must still be written by Close.
            source.Content.Text = "kept on close";
            source.Close();

            var reopened = ElementSource.Setup<Memo>(path, false);
            Assert.Equal(id, reopened.Content.Id);
            Assert.Equal("Auto", reopened.Content.Title);
            Assert.Equal("kept on close", reopened.Content.Text);
            reopened.Close();
        }

        [Fact]
        public void ElementSourceReplacesUnreadableContent()
        {
            var stream = new MemoryStream();
            stream.Write(System.Text.Encoding.UTF8.GetBytes("not xml"), 0, 7);
            var source = ElementSource.Setup<Memo>(stream);

            Assert.IsType<Memo>(source.Content);
            // The unreadable bytes are replaced in the stream by a readable Memo.
            Assert.IsType<Memo>(ElementSerializer.Instance.FromByteArray(stream.ToArray()));
        }

        [Fact]
        public void ContainersCoerceTheirValues()
        {
            var regex = new RegexContainer("[0-9]+");
            // Only the first match is kept. Text with no match gives null.
            regex.Value = "ab123cd";
            Assert.Equal("123", regex.Value);
            regex.Value = "none";
            Assert.Null(regex.Value);

            // Trimmed, cut to 3 and upper-cased: "  abcdef " gives "ABC".
            var text = new StringContainer(StringContainer.Casing.Upper, 3, "  abcdef ");
            Assert.Equal("ABC", text.Value);

            var email = new EmailContainer();
            email.ValueString = "not a mail";
            Assert.Null(email.Value);

            var list = new Int32ListContainer();
            // Entries that are not numbers are dropped, so "1, x, 2" gives [1, 2] and is written
            // back as "1, 2". Empty text gives null, not an empty list.
            list.ValueString = "1, x, 2";
            Assert.Equal(new[] { 1, 2 }, list.Value);
            Assert.Equal("1, 2", list.ValueString);
            list.ValueString = "";
            Assert.Null(list.Value);

            var label = new Label();
            label.Value = "name";
            // A Reference wraps its value in braces. An empty value gives a null string.
            Assert.Equal("{name}", label.Value);
            label.Value = "";
            Assert.Null(label.ToString());

            Assert.False(new UriContainer(new Uri("notes/a.txt", UriKind.Relative)).CanActivate);
            Assert.Equal(DateTimeKind.Utc, new DateTimeContainer(DateTime.UtcNow).Value.Value.Kind);
        }

        [Fact]
        public void NodeCollectionKeepsItsNodesOnARefusedReplacement()
        {
            var memo = MakeMemo();
            var other = MakeMemo();
            var first = memo.Lines[0];

            // The node already belongs to another list, so the replacement is refused. The old
            // node keeps its place and parent.
            memo.Lines[0] = other.Lines[0];
            Assert.Same(first, memo.Lines[0]);
            Assert.Same(memo.Lines, first.Parent);
            memo.Lines.Clear();
            Assert.Empty(memo.Lines);
            // Clear detaches the nodes it removes.
            Assert.Null(first.Parent);
        }

        [Fact]
        public void NodeDictionaryKeepsKeysUnique()
        {
            var memo = new Memo();
            var red = new StringContainer("red");
            memo.Tags.Add("color", red);
            memo.Tags.Add("size", new StringContainer("L"));

            Assert.Equal("color", red.Key);
            // A key already in use is refused and the old key stays.
            red.Key = "size";
            Assert.Equal("color", red.Key);
            red.Key = "shade";
            Assert.True(memo.Tags.Contains("shade"));
            Assert.False(memo.Tags.Contains("color"));

            // An entry without a key is not added, so the count stays 2.
            memo.Tags.Add(new StringContainer("no key"));
            Assert.Equal(2, memo.Tags.Count);
            memo.Tags.Remove("shade");
            Assert.Null(red.Parent);
        }

        [Fact]
        public void ItemGetsANewRevisionWhenAChildChanges()
        {
            var memo = new Memo();
            Assert.Matches(Item.ID_PATTERN, memo.Id);
            Assert.False(memo.IsDirty);
            string revision = memo.Revision;

            memo.Lines.Add(new StringContainer("x"));
            // Adding a child marks the item dirty, gives a new revision and sets Modified.
            Assert.True(memo.IsDirty);
            Assert.NotEqual(revision, memo.Revision);
            Assert.NotNull(memo.Modified);

            memo.IsDirty = false;
            // Clearing the item's flag also clears its children's.
            Assert.False(memo.Lines.IsDirty);
            revision = memo.Revision;
            // Changes between BeginInit and EndInit give no new revision, and neither does
            // EndInit.
            memo.BeginInit();
            memo.Lines[0].Value = "y";
            memo.Title = "batched";
            Assert.Equal(revision, memo.Revision);
            memo.EndInit();
            Assert.Equal(revision, memo.Revision);
        }
    }
}
