using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MelbeNix;
using Solratra;
using Xunit;

namespace RalviRo.Tests
{
    public class RalviRoTests
    {
        /// <summary>
        /// App registers the RalviRo assembly with ElementSerializer.Register, whose GetTypes
        /// throws under Mono; the element types that do load are put in the same index here.
        /// </summary>
        static RalviRoTests()
        {
            Type[] types;
            try
            {
                types = typeof(Notebook).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Types that failed to load are null here; the filter below skips them.
                types = e.Types;
            }
            var serializer = ElementSerializer.Instance;
            foreach (var type in types.Where(t => t != null && t.IsSubclassOf(typeof(Element)) && !t.IsAbstract && !t.IsGenericType))
            {
                string key = serializer.GetTypeKey(type);
                // Add is guarded so a key that is already indexed is kept, not added a second
                // time.
                if (!serializer.ElementTypeIndex.ContainsKey(key)) serializer.ElementTypeIndex.Add(key, type);
            }
        }

        private static string TempPath(string name)
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), name);
        }

        [Fact]
        public void SettingsKeepCachedPasswordsAndRecentFilesInTheirFile()
        {
            string path = TempPath("Settings.xml");
            var source = ElementSource.Setup<Settings>(path, true);
            var settings = source.Content;
            Assert.Null(settings.FirstStarted);

            settings.FirstStarted = DateTime.Now;
            settings.SetCachedPassword("John_Doe", "first");
            // "John_Doe", "johndoe" and later "JOHN.DOE" all name one cache entry, so this
            // replaces "first".
            settings.SetCachedPassword("johndoe", "second");
            settings.RecentFiles.Insert(0, "b.mset");
            settings.RecentFiles.Insert(0, "a.mset");
            // Both were inserted at the front. Removing by value leaves only "a.mset".
            settings.RecentFiles.RemoveByValue("b.mset");
            source.Close();
            // The cached password must not be written to the file as plain text.
            Assert.DoesNotContain("second", File.ReadAllText(path));

            var reopened = ElementSource.Setup<Settings>(path, true).Content;
            Assert.NotNull(reopened.FirstStarted);
            Assert.Single(reopened.CredentialCache);
            Assert.Equal("second", reopened.GetCachedPassword("JOHN.DOE"));
            Assert.Null(reopened.GetCachedPassword("jane"));
            Assert.Equal(new[] { "a.mset" }, reopened.RecentFiles.Select(f => f.Value));
            // A new Settings has this set to true by default.
            Assert.True(reopened.ShowWindowAtStartup);
        }

        [Fact]
        public void SystemLogDropsEmptyTextAndKeepsItemsInItsFile()
        {
            string path = TempPath("Log.xml");
            var source = ElementSource.Setup<SystemLog>(path, true);
            source.Content.Add(LogItemType.SystemError, "boom");
            // Text that is empty is not logged. The exception below is logged as Error with its
            // message as text.
            source.Content.Add(LogItemType.Information, "");
            source.Content.Add(new InvalidOperationException("bad"));
            source.Close();

            var items = ElementSource.Setup<SystemLog>(path, true).Content.Items;
            Assert.Equal(new[] { LogItemType.SystemError, LogItemType.Error }, items.Select(i => i.ItemType).ToArray());
            Assert.Equal("bad", items[1].Text);
        }

        [Fact]
        public void MarkupSetSavesAndReopensItsEntitiesAndResourcesAndSavesAs()
        {
            string path = TempPath("default.mset");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var set = MarkupSet.Create(path);
            var notebook = new Notebook { Title = "Notebook1" };
            // The proxy has its own id, checked apart from the entity's id after reopening.
            string proxyId = set.AddEntity(notebook).Id;
            byte[] data = { 1, 2, 3, 4 };
            string id = set.SetResource("image/png", data);
            // The same content type and bytes give the same id, not a second resource.
            Assert.Equal(id, set.SetResource("image/png", data));
            notebook.Attachments.Add(new Attachment { ResourceId = id, FileNames = new[] { "a.png" } });
            // No attachment refers to this resource. After save and reopen, only the attached one
            // remains (see Assert.Single).
            set.SetResource("text/plain", new byte[] { 9 });
            Assert.True(set.Save(false));
            set.Close();

            var reopened = MarkupSet.Open(path);
            Assert.NotNull(reopened);
            var proxy = reopened.Entities.Single();
            Assert.Equal(proxyId, proxy.Id);
            Assert.Equal(notebook.Id, proxy.Entity.Id);
            Assert.Equal("Notebook1", proxy.Entity.Title);
            Assert.Equal(data, reopened.GetResource(id));
            Assert.Equal("image/png", reopened.GetContentType(id));
            Assert.Single(reopened.Resources);

            // Save as: the copy is a new open set, reopened from its own file.
            string copyPath = Path.Combine(Path.GetDirectoryName(path), "copy.mset");
            // SaveAs gives a second open set. Both are closed before the copy is opened again.
            var copy = reopened.SaveAs(copyPath);
            reopened.Close();
            copy.Close();
            copy = MarkupSet.Open(copyPath);
            Assert.Equal("Notebook1", copy.GetEntityProxy(proxyId).Entity.Title);
            Assert.Equal(data, copy.GetResource(id));
            copy.Close();

            // A file that holds no package is not opened, and is left free for a new set.
            string brokenPath = Path.Combine(Path.GetDirectoryName(path), "broken.mset");
            File.WriteAllText(brokenPath, "");
            Assert.Null(MarkupSet.Open(brokenPath));
            // With true, a new set is created over the empty file instead of giving null.
            var created = MarkupSet.Open(brokenPath, true);
            Assert.NotNull(created);
            created.Close();
        }

        [Fact]
        public void NotebookSharedPropsReachItsNotesAndARenameIsSaved()
        {
            string path = TempPath("Notebook.xml");
            var source = ElementSource.Setup<Notebook>(path, true);
            var notebook = source.Content;
            var note = new Note();
            notebook.Notes.Add(note);
            // Common props of the notebook show up in each note's Props. Renaming a key there
            // renames it in the notes as well.
            notebook.CommonProps.Add("Mood", new StringContainer("calm"));
            Assert.Equal("calm", note.Props["Mood"].ValueString);
            source.Save();

            notebook.CommonProps["Mood"].Key = "Feeling";
            Assert.Equal(new[] { "Feeling" }, note.Props.Select(p => p.Key).ToArray());
            source.Close();

            var reopened = ElementSource.Setup<Notebook>(path, true).Content;
            Assert.Equal(new[] { "Feeling" }, reopened.CommonProps.Select(p => p.Key).ToArray());
            Assert.Equal("calm", reopened.Notes.Single().Props["Feeling"].ValueString);
        }

        [Fact]
        public void NotebookStatisticsRoundDaysUpAndFollowItsNotes()
        {
            var notebook = (Notebook)ElementSerializer.Instance.Parse(
                "<Notebook xmlns=\"urn:ralviro\"><Notebook.Notes>" +
                "<Note Item.Created=\"2026-01-01T00:00:00+00:00\" Item.Text=\"one two three\" />" +
                "<Note Item.Created=\"2026-01-02T04:48:00+00:00\" Item.Text=\"four\" />" +
                "<Note Item.Created=\"2026-01-01T12:00:00+00:00\" Item.Text=\"five six\" />" +
                "</Notebook.Notes></Notebook>");

            // 1.2 days between the first and the last note count as 2.
            Assert.Equal(2, notebook.TotalDays);
            // 3 notes over 2 days give 1.5. The 6 words give 3 per day. "one two three" is 13
            // characters.
            Assert.Equal(1.5, notebook.NotesPerDay);
            Assert.Equal(3, notebook.WordsPerDay);
            Assert.Equal(13, notebook.LongestNote);

            notebook.Notes.RemoveRange(notebook.Notes.Skip(1).ToArray());
            // A single note counts as one day, so CharsPerDay is 13 / 1.
            Assert.Equal(1, notebook.TotalDays);
            Assert.Equal(13, notebook.CharsPerDay);

            notebook.Notes.Clear();
            // With no notes every figure is 0 instead of a division by zero.
            Assert.Equal(0, notebook.TotalDays);
            Assert.Equal(0, notebook.NotesPerDay);
            Assert.Equal(0, notebook.LongestNote);
        }

        [Fact]
        public void ServerStateValidatesUsernamesPasswordsAndTokens()
        {
            var server = new ServerState();
            Assert.True(server.IsValidUsername("john.doe"));
            Assert.False(server.IsValidUsername("UserName"));
            Assert.False(server.IsValidUsername("john..doe"));
            Assert.False(server.IsValidUsername(null));
            Assert.True(server.IsValidPassword("longenough"));
            Assert.False(server.IsValidPassword("Password"));
            Assert.False(server.IsValidPassword("short"));
            Assert.True(server.IsValidToken("my-note_1"));
            Assert.False(server.IsValidToken("my/note"));
            // Strip drops characters that are not letters or digits and lowers the case:
            // "John_Doe-42" gives "johndoe42".
            Assert.Equal("johndoe42", AccountState.Strip("John_Doe-42"));
        }

        [Fact]
        public void AccountStateFindsAnEntityByItsTokenAndBuildsItsUrl()
        {
            var server = new ServerState { BaseUrl = new Uri("http://localhost/") };
            var account = new AccountState { Username = "john.doe" };
            server.Accounts.Add(account);
            var state = new EntityState { Id = "ab12", Token = "My-Note" };
            account.Entities.Add(state);

            // Entities are found by token regardless of case, not by id. The URL keeps the token's
            // own case.
            Assert.Same(state, account.GetEntityByPath("my-note"));
            Assert.Null(account.GetEntityByPath("ab12"));
            Assert.Equal("http://localhost/accounts/john.doe/My-Note/", state.Url.ToString());
        }

        [Fact]
        public void AccountStateQuotasFollowItsStatusUnderTheServer()
        {
            var server = new ServerState { GlobalSpaceLimit = 100 };
            var account = new AccountState { Status = AccountStatus.Vip };
            // Quotas follow the server's GlobalSpaceLimit, so an account outside a server has
            // none.
            Assert.Equal(0, (long)account.SpaceLimit);

            server.Accounts.Add(account);
            Assert.Equal(1000, (long)account.SpaceLimit);
            account.Status = AccountStatus.Restricted;
            Assert.Equal(50, (long)account.LeftSpace);
            account.Roles = AccountRoles.Administrator;
            Assert.True(account.IsAdmin);
        }
    }
}
