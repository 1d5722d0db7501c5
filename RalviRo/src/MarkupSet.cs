/*
 * Keeps a set of entities and binary resources inside a System.IO.Packaging package on a file or
 * memory stream. Entity parts live under /Content/, resource parts under /Resources/, plus a
 * metadata XML part and a one-byte version part. The constructor builds proxy collections from the
 * parts, and Save later deletes parts without a proxy and writes each proxy back before flushing.
 * Changes to either collection or to the metadata set IsDirty, which also updates FormTitle. A
 * background preload thread resets the shared wait handle while it runs, and Save, SaveAs, Close
 * and the unreferenced-resource checks wait on it with a timeout.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Threading;

using Solratra;
using MelbeNix;

namespace RalviRo
{
    public sealed class MarkupSet : Notifier, IAbsolutePathProvider, IResourceProvider
    {
        /// <summary>
        /// Written as the only byte of the /Version part on each save.
        /// </summary>
        public const byte Version = 1;
        public const string FileDescription = "MarkupSet File";
        public const string FileExtension = ".mset";

        /// <summary>
        /// The file path changed
        /// </summary>
        public event EventHandler FilePathChanged;
        /// <summary>
        /// Saved to file
        /// </summary>
        public event EventHandler Saved;

        public string FileDir
        {
            // Null when no path is set, as for a set made on a memory stream.
            get { return string.IsNullOrEmpty(FilePath) ? null : Path.GetDirectoryName(FilePath); }
        }

        public string FilePath
        {
            get { return m_filePath; }
            set
            {
                // Follow-up notices are raised only when SetPropertyValue reports a change;
                // FilePathChanged in turn refreshes FormTitle through OnFilePathChanged.
                if (SetPropertyValue(ref m_filePath, value, "FilePath"))
                {
                    if (FilePathChanged != null)
                        FilePathChanged(this, EventArgs.Empty);
                    OnPropertyChanged("FileName");
                    OnPropertyChanged("IsFile");
                }
            }
        }
        public string FileName
        {
            get { return Path.GetFileName(FilePath); }
        }

        /// <summary>
        /// Get an absolute path by filename
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public string GetAbsolutePath(string fileName)
        {
            // Resolves fileName beside the set's file, so a FilePath of C:\a\b.mset with fileName
            // img.png gives C:\a\img.png.
            return Path.Combine(Path.GetDirectoryName(FilePath), fileName);
        }

        public Stream Stream
        {
            get { return m_stream; }
            private set { SetPropertyValue(ref m_stream, value, "Stream"); }
        }

        public DataWeight Weight
        {
            get
            {
                // Measures the whole underlying stream, not any single part.
                return (DataWeight)Stream.Length;
            }
        }

        public bool IsFile
        {
            // False for a set with no path, and also when the path is set but the file no longer
            // exists on disk.
            get { return !string.IsNullOrEmpty(FilePath) && File.Exists(FilePath); }
        }

        public bool IsDirty
        {
            get { return m_isDirty; }
            set
            {
                // FormTitle shows a trailing asterisk while dirty, so it is re-announced with each
                // change.
                if (SetPropertyValue(ref m_isDirty, value, "IsDirty"))
                    OnPropertyChanged("FormTitle");
            }
        }

        /// <summary>
        /// An in-memory set; FileMode.Create starts an empty package.
        /// </summary>
        public MarkupSet()
            : this(new MemoryStream(), FileMode.Create)
        { }

        /// <summary>
        /// The file is opened read-write and shared for reading only. FilePath is set after the
        /// chained constructor has hooked FilePathChanged, so FormTitle is refreshed as well.
        /// </summary>
        public MarkupSet(string filePath, FileMode mode)
            : this(File.Open(filePath, mode, FileAccess.ReadWrite, FileShare.Read), mode)
        {
            FilePath = filePath;
        }

        /// <summary>
        /// Manual-reset and initially signaled: it is reset only while a preload thread runs, so
        /// waiters block only during a preload.
        /// </summary>
        private EventWaitHandle m_wait = new EventWaitHandle(true, EventResetMode.ManualReset);
        private ObservableCollection<EntityProxy> m_entities = new ObservableCollection<EntityProxy>();
        private ObservableCollection<ResourceProxy> m_resources = new ObservableCollection<ResourceProxy>();

        /// <summary>
        /// Creates the MarkupSet
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="mode"></param>
        public MarkupSet(Stream stream, FileMode mode)
        {
            Stream = stream;
            // The package keeps the stream open for the life of the set; Close disposes both. A
            // stream that holds no package is closed at once, as no set will own it.
            try
            {
                m_package = Package.Open(Stream, mode, FileAccess.ReadWrite);
            }
            catch
            {
                stream.Close();
                throw;
            }

            // The metadata part is created as text/xml when the package lacks it; any later change
            // to its content marks the whole set dirty.
            MetadataSource = ElementSource.Setup<MarkupSetMetadata>(GetOrCreate(MetadataUri, "text/xml").GetStream());
            MetadataSource.ContentDirty += delegate { IsDirty = true; };

            List<EntityProxy> entities = new List<EntityProxy>();
            foreach (PackagePart part in m_package.GetParts())
            {
                string path = part.Uri.OriginalString;
                // Only XML parts under /Content/ become entity proxies; any other content type
                // there is ignored, and PurgeEntities leaves it in place.
                if (path.StartsWith("/Content/") && part.ContentType == "text/xml")
                {
                    var proxy = new EntityProxy(this, part);
                    entities.Add(proxy);
                }
                else if (path.StartsWith("/Resources/"))
                {
                    // The part stream is opened only to read its length and is disposed at once.
                    long length = 0;
                    using (Stream partStream = part.GetStream())
                        length = partStream.Length;

                    // Resources that are empty, 10 MB or larger, or of an unknown content type
                    // are skipped, so PurgeResources removes their parts on the next save.
                    if (ResourceProxy.IsValidContentType(part.ContentType)
                        && length > 0 
                        && length < 10 * DataWeight.MEGABYTE_SIZE)
                        m_resources.Add(new ResourceProxy(this, part));
                }
            }

            // Ids listed in ProxyOrder come first, in that order, and ids with no matching part
            // are skipped. Remaining entities follow in package order, so ProxyOrder {b, a} with
            // parts a, b and c gives b, a, c.
            if (Metadata.ProxyOrder != null)
            {
                foreach (string id in Metadata.ProxyOrder)
                {
                    EntityProxy proxy = entities.FirstOrDefault(p => p.Id == id);
                    if (proxy != null)
                        m_entities.Add(proxy);
                }
            }
            foreach (EntityProxy proxy in entities)
            {
                if (!m_entities.Contains(proxy))
                    m_entities.Add(proxy);
            }

            FilePathChanged += OnFilePathChanged;

            // Dirty handlers are attached only after loading, so filling the collections does not
            // mark a freshly opened set dirty.
            m_entities.CollectionChanged += delegate { IsDirty = true; };
            m_resources.CollectionChanged += delegate { IsDirty = true; };

            IsOpen = true;
        }

        /// <summary>
        /// Closes the stream if it is still referenced when the set is collected.
        /// </summary>
        ~MarkupSet()
        {
            if (m_stream != null)
            {
                m_stream.Close();
                m_stream.Dispose();
                m_stream = null;
            }
        }

        public bool IsPreloading
        {
            get;
            private set;
        }
        /// <summary>
        /// Returns at once when every proxy already holds its entity; otherwise each call starts a
        /// new thread, and the guard in PreloadThread stops all but one.
        /// </summary>
        public void PreloadAllEntitiesAsync()
        {
            if (HasAllEntitiesBeenLoaded)
                return;

            ThreadStart start = PreloadThread;
            Thread thread = new Thread(start);
            thread.Start();
        }

        private void PreloadThread()
        {
            // The lock lets only one of two threads started at once go on.
            lock (m_wait)
            {
                if (IsPreloading)
                    return;
                // Resetting the handle makes Save, SaveAs, Close and the resource checks wait
                // until this pass ends or aborts.
                m_wait.Reset();
                IsPreloading = true;
            }

            // A snapshot is iterated so the collection may change meanwhile, and entities removed
            // since then are skipped. The abort flag is checked before each entity and cleared
            // when honoured; it is passed by reference so Preload can also read it while working.
            foreach (EntityProxy entity in m_entities.ToArray())
            {
                if (m_entities.Contains(entity))
                {
                    if (m_abortPreload)
                    {
                        m_abortPreload = false;
                        break;
                    }

                    entity.Preload(ref m_abortPreload);
                }
            }

            // The flag is cleared before the handle is signaled, so a woken waiter sees preloading
            // as finished.
            IsPreloading = false;
            m_wait.Set();
        }

        /// <summary>
        /// Create a MarkupSet at a file path
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static MarkupSet Create(string filePath)
        {
            try
            {
                // FileMode.Create replaces any existing file; any failure returns null instead of
                // throwing.
                return new MarkupSet(filePath, FileMode.Create);
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Open a MarkupSet from file
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static MarkupSet Open(string filePath)
        {
            // Returns null on any failure, for example a missing file or a file that is not a
            // valid package.
            try { return new MarkupSet(filePath, FileMode.Open); }
            catch { return null; }
        }

        /// <summary>
        /// Creates a MarkupSet out of a file, and potentially create new file
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="create"></param>
        /// <returns></returns>
        public static MarkupSet Open(string filePath, bool create)
        {
            // Create is tried only after Open fails, so with create set, an existing file that
            // cannot be opened as a package is replaced by a new empty one.
            var s = Open(filePath);
            if (s == null)
                if (create)
                    s = Create(filePath);
            return s;
        }

        /// <summary>
        /// Save the markupset to file
        /// </summary>
        /// <param name="backup"></param>
        /// <returns></returns>
        public bool Save(bool backup)
        {
            // A nested or concurrent call returns false; the flag is cleared in the finally block
            // even if a step throws.
            if (m_isSaving)
                return false;

            try
            {
                m_isSaving = true;
                bool abortedPreload = false;

                // A running preload is asked to abort and is restarted after the save. The save
                // continues even if the 5-second wait times out.
                if (IsPreloading)
                {
                    m_abortPreload = true;
                    abortedPreload = true;
                }
                m_wait.WaitOne(TimeSpan.FromSeconds(5));

                // At most one backup is made per open set, and only when backup is requested and
                // the file exists. It is copied to FilePath plus .backup and hidden; on failure
                // the flag stays false, so the next save tries again.
                if (!m_hasMadeBackup)
                {
                    if (File.Exists(FilePath))
                    {
                        if (backup)
                            try
                            {
                                string backupPath = FilePath + ".backup";
                                if (File.Exists(backupPath))
                                    File.Delete(backupPath);
                                File.Copy(FilePath, backupPath);
                                File.SetAttributes(backupPath, FileAttributes.Hidden);
                                m_hasMadeBackup = true;
                            }
                            catch (Exception)
                            { }
                    }
                }

                //Must clean up AND make sure that metadata is updated.
                //If entities are not preloaded, we can't guarantee a valid resource index

                if (HasAllEntitiesBeenLoaded)
                    RemoveUnreferencedResources();
                // Deletes package parts that no longer have a proxy, such as entities removed from
                // Entities or resources dropped above.
                PurgeEntities();
                PurgeResources();

                // Records the current entity order so the constructor restores it when the file is
                // reopened.
                Metadata.ProxyOrder = Entities.Select(e => e.Id).ToArray();

                MetadataSource.SaveIfDirty();
                Metadata.IsDirty = false;

                foreach (var res in m_resources)
                    res.Save();

                foreach (var p in m_entities)
                {
                    p.Save();
                }

                // The version part is truncated and rewritten as a single byte on each save.
                using (Stream st = GetOrCreate(VersionUri, "text/plain") .GetStream())
                { //Write version
                    st.SetLength(0);
                    st.WriteByte(MarkupSet.Version);
                }
                // Flush writes the package changes to the underlying stream.
                m_package.Flush();

                IsDirty = false;

                if (Saved != null)
                    Saved(this, EventArgs.Empty);

                if (abortedPreload)
                    PreloadAllEntitiesAsync();

                return true;
            }
            finally { m_isSaving = false; }
        }

        /// <summary>
        /// Removes /Content/ XML parts that no proxy holds. Parts are copied to an array first
        /// because DeletePart alters the package's part collection while it is being enumerated.
        /// </summary>
        private void PurgeEntities()
        {
            foreach (PackagePart part in m_package.GetParts().ToArray()) //For some evil reason we need ToArray
            {
                string path = part.Uri.OriginalString;
                if (path.StartsWith("/Content/") && part.ContentType == "text/xml")
                    if (m_entities.Where(p => p.Part == part).Count() == 0)
                        m_package.DeletePart(part.Uri);
            }
        }

        /// <summary>
        /// Waits up to 10 seconds for a preload. Returns null while any entity is still unloaded,
        /// since its references are unknown; otherwise returns true if some resource id is
        /// referenced by no entity.
        /// </summary>
        public bool? HasUnreferencedResources
        {
            get
            {
                m_wait.WaitOne(TimeSpan.FromSeconds(10));
                if (!HasAllEntitiesBeenLoaded)
                    return null;

                string[] refs = GetReferencedResourceIds().ToArray();
                foreach (var res in m_resources.ToArray())
                    if (!refs.Contains(res.Id))
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Does nothing unless every entity is loaded. Removing from the snapshot's source raises
        /// CollectionChanged, which marks the set dirty.
        /// </summary>
        public void RemoveUnreferencedResources()
        {
            m_wait.WaitOne(TimeSpan.FromSeconds(10));
            if (!HasAllEntitiesBeenLoaded)
                return;

            string[] refs = GetReferencedResourceIds().ToArray();
            foreach (var res in m_resources.ToArray())
                if (!refs.Contains(res.Id))
                    m_resources.Remove(res);
        }

        /// <summary>
        /// Deletes every /Resources/ part without a matching proxy, including parts the constructor
        /// skipped for size or content type.
        /// </summary>
        private void PurgeResources()
        {
            foreach (PackagePart part in m_package.GetParts().ToArray()) //For some evil reason we need ToArray
            {
                string path = part.Uri.OriginalString;
                if (path.StartsWith("/Resources/"))
                    if (m_resources.Where(p => p.Part == part).Count() == 0)
                        m_package.DeletePart(part.Uri);
            }
        }

        /// <summary>
        /// True for an empty set, since no entity can be missing.
        /// </summary>
        public bool HasAllEntitiesBeenLoaded
        {
            get
            {
                foreach (var p in Entities)
                    if (!p.HasEntity)
                        return false;
                return true;
            }
        }

        /// <summary>
        /// Yields lazily and may repeat an id referenced by several entities; it reads each proxy's
        /// Entity, so callers first check HasAllEntitiesBeenLoaded.
        /// </summary>
        private IEnumerable<string> GetReferencedResourceIds()
        {
            foreach (var proxy in m_entities)
                foreach (string resId in proxy.Entity.GetReferencedResourceIds())
                    yield return resId;
        }

        /// <summary>
        /// Save the Markupset to another file.
        /// Blocks and waits for underlying streaming process to complete.
        /// Has a maximum timeout delay of 30 seconds.
        /// Returns a new (opened) MarkupSet
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public MarkupSet SaveAs(string filePath)
        {
            // Returns null if a preload still holds the handle after 30 seconds, or if the new
            // file cannot be created.
            if (!m_wait.WaitOne(TimeSpan.FromSeconds(30)))
                return null;

            MarkupSet newSet = Create(filePath);
            if (newSet != null)
            {
                // The copy runs on its own thread and is joined, so the caller blocks until the
                // new set has been saved.
                AutoResetEvent e = new AutoResetEvent(false);
                ParameterizedThreadStart start = SaveAsThread;
                Thread thread = new Thread(start);
                thread.Start(new object[] { newSet, e });
                thread.Join();
            }
            return newSet;
        }

        private void SaveAsThread(object p)
        {
            object[] args = (object[])p;
            MarkupSet s = args[0] as MarkupSet;

            // The new set gets a clone of the metadata, including ProxyOrder. Resources are
            // re-added through SetResource, so their checksum-based ids stay the same.
            s.MetadataSource.Content = Metadata.Clone() as MarkupSetMetadata;

            foreach (var proxy in m_resources)
                s.SetResource(proxy.ContentType, proxy.Data);

            EntityProxy nproxy;
            foreach (var proxy in m_entities)
            {
                // Proxies whose Entity is null are not copied; copied entities keep their ids.
                if (proxy.Entity != null)
                {
                    nproxy = new EntityProxy(s, proxy.Id, proxy.Entity.Clone() as Entity);
                    s.m_entities.Add(nproxy);
                }
            }

            // Saved without a backup; the new set stays open for the caller to use.
            s.Save(false);
            ((AutoResetEvent)args[1]).Set();
        }

        public bool IsOpen
        {
            get;
            private set;
        }

        public event EventHandler Closed;

        public void Close()
        {
            // Asks a running preload to stop and waits up to 10 seconds before tearing down. The
            // metadata source, package and stream are then closed in that order, so the package
            // finishes with the stream before the stream closes.
            if (IsPreloading)
                m_abortPreload = true;
            m_wait.WaitOne(TimeSpan.FromSeconds(10));

            IsOpen = false;

            MetadataSource.Close();

            m_package.Close();
            Stream.Close();

            if (Closed != null)
                Closed(this, EventArgs.Empty);
        }

        ElementSource<MarkupSetMetadata> MetadataSource { get; set; }
        
        public MarkupSetMetadata Metadata
        {
            get { return MetadataSource.Content; }
        }

        public EntityProxy GetEntityProxy(string id)
        {
            return m_entities.FirstOrDefault(p => p.Id == id);
        }

        public ObservableCollection<EntityProxy> Entities
        {
            get { return m_entities; }
        }

        public EntityProxy AddEntity(Entity entity)
        {
            return AddEntity(null, entity);
        }
        /// <summary>
        /// Returns null for a null entity or when the set already holds 100 entities. A missing or
        /// taken id is replaced by random hex from Common.GenerateRandomHex until an unused one is
        /// found.
        /// </summary>
        public EntityProxy AddEntity(string stateId, Entity entity)
        {
            if (entity == null)
                return null;

            while (string.IsNullOrEmpty(stateId) || GetEntityProxy(stateId) != null
                || m_entities.Count > 99)
            {
                if (m_entities.Count > 99)
                    return null;
                stateId = Common.GenerateRandomHex((ushort)2);
            }

            var res = new EntityProxy(this, stateId, entity);
            m_entities.Add(res);
            return res;
        }

        public IEnumerable<ResourceProxy> Resources
        {
            get { return m_resources; }
        }

        public ResourceProxy GetResourceProxy(string id)
        {
            // Ids match case-insensitively, so every id lookup below treats letter case alike.
            return m_resources.FirstOrDefault(res => string.Equals(res.Id, id, StringComparison.InvariantCultureIgnoreCase));
        }

        public string SetResource(string contentType, byte[] data)
        {
            // Null, empty data or an invalid content type yields null. The id is the hex checksum
            // plus the type's extension, so identical bytes of the same type are stored once, and
            // the existing id is returned.
            if (data == null || data.Length == 0 || !ResourceProxy.IsValidContentType(contentType))
                return null;

            byte[] checksum = Common.ComputeChecksum(data);
            string id = Common.ToHex(checksum) + Resource.GetExtensionByContentType(contentType);

            if (GetResourceProxy(id) == null)
            {
                ResourceProxy proxy = new ResourceProxy(this, id, contentType, data, checksum);
                m_resources.Add(proxy);
                OnResourceAdded(id);
            }
            return id;
        }

        public Stream GetPartStream(Uri uri)
        {
            // Returns a read-only stream, or null when the part is absent.
            if (m_package.PartExists(uri))
                return m_package.GetPart(uri).GetStream(FileMode.Open, FileAccess.Read);
            return null;
        }

        public bool ContainsResource(string id)
        {
            return GetResourceProxy(id) != null;
        }

        public string GetContentType(string id)
        {
            var proxy = GetResourceProxy(id);
            return proxy == null ? null : proxy.ContentType;
        }
        public long GetLength(string id)
        {
            var proxy = GetResourceProxy(id);
            // An unknown id reports length 0 rather than failing.
            return proxy == null ? 0 : proxy.Data.Length;
        }
        public byte[] GetChecksum(string id)
        {
            var proxy = GetResourceProxy(id);
            return proxy == null ? null : proxy.Checksum;
        }

        public byte[] GetResource(string id)
        {
            var proxy = GetResourceProxy(id);
            return proxy == null ? null : proxy.Data;
        }

        private void OnResourceAdded(string id)
        {
        }

        /// <summary>
        /// Get an existing part or create it if it doesn't exist
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="contentType"></param>
        /// <returns></returns>
        private PackagePart GetOrCreate(Uri uri, string contentType)
        {
            PackagePart part;
            // The content type applies only on creation; an existing part keeps its own type.
            if (m_package.PartExists(uri))
                part = m_package.GetPart(uri);
            else
                part = m_package.CreatePart(uri, contentType);
            return part;
        }

        public string FormTitle
        {
            get
            {
                // Gives, for example, RalviRo (New file*) for an unsaved, dirty set and RalviRo
                // (b.mset*) for a dirty named one; the star is dropped when clean.
                if (string.IsNullOrEmpty(FileName))
                    return string.Format("{0} (New file{1})", "RalviRo", IsDirty ? "*" : "");
                else
                    return string.Format("{0} ({2}{1})", "RalviRo", IsDirty ? "*" : "", FileName);
            }
        }

        private void OnFilePathChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("FormTitle");
        }

        private void OnContentDirty(object sender, EventArgs e)
        {
            IsDirty = true;
            OnPropertyChanged("FormTitle");
        }

        private void Resource_Dirty(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        public Package Package
        {
            get { return m_package; }
        }

        public static Uri GetEntityPartUri(string id)
        {
            // An id of 3f gives /Content/3f.xml, which matches the prefix and extension the
            // constructor scans for.
            return new Uri("/Content/" + id + ".xml", UriKind.Relative);
        }

        #region State
        public static readonly Uri VersionUri = new Uri("/Version", UriKind.Relative);
        public static readonly Uri MetadataUri = new Uri("/Metadata.xml", UriKind.Relative);

        Package m_package;
        Stream m_stream;
        string m_filePath;
        bool m_isDirty;
        /// <summary>
        /// Shared between the preload thread and the threads that call Save or Close.
        /// </summary>
        bool m_abortPreload;
        bool m_hasMadeBackup;
        bool m_isSaving;
        #endregion
    }
}
