/*
 * Runs a tray-resident WPF application that opens, creates and tracks MarkupSet files. Main passes
 * the command line to a single instance manager. The constructor registers serializer assemblies,
 * hooks the Startup, Exit and unhandled-exception events and loads the log. App_Startup then loads
 * settings, builds the tray icon and its menu, and picks a document to open. Open and Create check
 * and load files and feed the recent-file list, whose change handler rebuilds the Recent submenu.
 * IsMenuEnabled is turned off around modal dialogs and read each time the tray menu pops up.
 * ExitApp closes windows and can be aborted by them; App_Exit then releases the icon, logs out and
 * closes the settings source.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Solratra;
using MelbeNix;
using Exception = System.Exception;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using MessageBox = System.Windows.MessageBox;

namespace RalviRo
{
    /// <summary>
    /// Holds shared UI state across its members: the single AccountView and LoginDialog instances,
    /// the WaitDialog, the menu-enable flag and the exiting flag, plus static images loaded once
    /// for the whole type.
    /// </summary>
    public class App : System.Windows.Application, ISolratraApp
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // Main only hands the raw command-line args to the manager's Run; nothing else happens
            // here.
            var manager = new SingleInstanceManager();
            manager.Run(args);
        }

        /// <summary>
        /// Opens the MarkupSetWindow for the file in args or reactivates the open windows
        /// </summary>
        /// <param name="args"></param>
        public void Activate(string[] args)
        {
            // Only the first argument is used and extra ones are ignored. With no arguments,
            // Reactivate shows the existing windows or opens the last file or an empty window.
            if (args.Length > 0)
            {
                OpenAndShow(args[0]);
            }
            else
            {
                Reactivate();
            }
        }

        #region Account
        /// <summary>
        /// At most one AccountView exists at a time; the Closed handler resets this to null so the
        /// next call builds a new view.
        /// </summary>
        AccountView m_accountView;


        /// <summary>
        /// Opens the existing AccountView or creates a New one
        /// </summary>
        public void ShowAccountManagerView()
        {
            if (m_accountView == null)
            {
                m_accountView = new AccountView();

                // A closed WPF window cannot be shown again, so dropping the reference here forces
                // a fresh view instead of calling Show on a dead one.
                m_accountView.Closed += delegate(object sender, EventArgs e)
                                            {
                                                m_accountView = null;
                                            };
            }

            // For a view that is already open this brings it to the front; for a newly created
            // one, Show makes it visible.
            m_accountView.Activate();
            m_accountView.Show();
        }
        #endregion


        #region ContainerTypes
        // lookup dictionary for container types
        Dictionary<string, Type> m_containerTypes;
        /// <summary>
        /// All supported container types
        /// </summary>
        public Dictionary<string, Type> ContainerTypes
        {
            get
            {
                // Built lazily on the first get and reused afterwards. Keys come from
                // ElementSerializer.GetTypeName, so Add throws ArgumentException if two of these
                // twelve types (nine single-value and three list containers) ever map to the same
                // name.
                if (m_containerTypes == null)
                {
                    m_containerTypes = new Dictionary<string, Type>();
                    m_containerTypes.Add(ElementSerializer.Instance.GetTypeName(typeof(StringContainer)), typeof(StringContainer));
                    m_containerTypes.Add(ElementSerializer.Instance.GetTypeName(typeof(Int32Container)), typeof(Int32Container));
                    m_containerTypes.Add(ElementSerializer.Instance.GetTypeName(typeof(BooleanContainer)), typeof(BooleanContainer));
                    m_containerTypes.Add(ElementSerializer.Instance.GetTypeName(typeof(DecimalContainer)), typeof(DecimalContainer));
                    m_containerTypes.Add(ElementSerializer.Instance.GetTypeName(typeof(EmailContainer)), typeof(EmailContainer));
                    m_containerTypes.Add(ElementSerializer.Instance.GetTypeName(typeof(UriContainer)), typeof(UriContainer));
                    m_containerTypes.Add(ElementSerializer.Instance.GetTypeName(typeof(GuidContainer)), typeof(GuidContainer));
                    m_containerTypes.Add(ElementSerializer.Instance.GetTypeName(typeof(DateContainer)), typeof(DateContainer));
                    m_containerTypes.Add(ElementSerializer.Instance.GetTypeName(typeof(DateTimeContainer)), typeof(DateTimeContainer));

                    m_containerTypes.Add(ElementSerializer.Instance.GetTypeName(typeof(Int32ListContainer)), typeof(Int32ListContainer));
                    m_containerTypes.Add(ElementSerializer.Instance.GetTypeName(typeof(StringListContainer)), typeof(StringListContainer));
                    m_containerTypes.Add(ElementSerializer.Instance.GetTypeName(typeof(GuidListContainer)), typeof(GuidListContainer));
                }

                return m_containerTypes;
            }
        }
        /// <summary>
        /// Returns the same cached dictionary as ContainerTypes, so a caller that edits it changes
        /// what every later caller sees.
        /// </summary>
        public Dictionary<string, Type> GetContainerTypes()
        {
            return ContainerTypes;
        }
        #endregion

        #region EntityTypes
        /// <summary>
        /// Unlike ContainerTypes, this builds a new dictionary on every call, covering the three
        /// entity types Note, Notebook and Sketch.
        /// </summary>
        public Dictionary<string, Type> GetEntityTypes()
        {
            return new Dictionary<string, Type>()
                                   {
                                       { ElementSerializer.Instance.GetTypeName(typeof(Note)), typeof(Note) },
                                       { ElementSerializer.Instance.GetTypeName(typeof(Notebook)), typeof(Notebook) },
                                       { ElementSerializer.Instance.GetTypeName(typeof(Sketch)), typeof(Sketch) },
                                   };
        }
        /// <summary>
        /// Describes the same three entity types as GetEntityTypes, in the same order, as a new
        /// array on each call.
        /// </summary>
        public EntityTypeInfo[] GetEntityTypeInfos()
        {
            var infos = new EntityTypeInfo[]
                            {
                                new EntityTypeInfo(typeof(Note)),
                                new EntityTypeInfo(typeof(Notebook)),
                                new EntityTypeInfo(typeof(Sketch)),
                            };

            return infos;
        }
        #endregion

        #region Cultures
        /// <summary>
        /// All Supported Cultures
        /// </summary>
        public IEnumerable<System.Globalization.CultureInfo> GetCultures()
        {
            // Only specific cultures such as en-US are returned, not neutral ones such as en.
            // OrderBy is deferred, so the sort by DisplayName runs when the caller enumerates.
            return System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures).OrderBy(c => c.DisplayName);
        }

        #endregion

        #region FileHandling
        /// <summary>
        /// Returns null when the dialog is cancelled. On OK it stores the chosen folder in LastDir
        /// so the next dialog starts there, reading settings through CurrentApp.
        /// </summary>
        public string GetSaveFilePath()
        {
            var dialog = new SaveFileDialog();

            dialog.InitialDirectory = CurrentApp.Settings.LastDir;
            // The filter uses "label|pattern" form, so only .mset files are listed.
            dialog.Filter = "MarkupSet File|*.mset";
            dialog.Title = "Save MarkupSet As...";

            string filePath = null;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                CurrentApp.Settings.LastDir = Path.GetDirectoryName(dialog.FileName);
                filePath = dialog.FileName;
            }

            dialog.Dispose();
            dialog = null;

            return filePath;
        }

        /// <summary>
        /// Shows a window for a new MarkupSet
        /// </summary>
        public void ShowNewMarkupSetWindow()
        {
            // The new MarkupSet has no file path yet; the window receives it unsaved.
            MarkupSet markupSet = new MarkupSet();
            var window = new MarkupSetWindow(markupSet);

            MarkupSetWindow.Show(window);
        }

        /// <summary>
        /// Asks user for a filePath to open
        /// </summary>
        /// <returns></returns>
        public DialogResult ShowOpenDialog(out string filePath)
        {
            return ShowOpenDialog(null, out filePath);
        }

        /// <summary>
        /// The tray menu is disabled while this modal dialog is up, because the Popup handler reads
        /// IsMenuEnabled. The finally block re-enables it even if the dialog throws.
        /// </summary>
        public DialogResult ShowOpenDialog(string initialDir, out string filePath)
        {
            filePath = null;

            try
            {
                IsMenuEnabled = false;

                using (var dialog = new System.Windows.Forms.OpenFileDialog())
                {
                    // An empty or null initialDir falls back to the last used directory.
                    // LoadSettings makes sure that directory exists.
                    dialog.InitialDirectory = (string.IsNullOrEmpty(initialDir)) ? Settings.LastDir : initialDir;
                    dialog.Filter = "MarkupSet File|*.mset";
                    dialog.Title = "Open MarkupSet...";

                    // The result is returned unchanged; for Cancel, filePath keeps the null set
                    // above.
                    DialogResult result = dialog.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        // Example: choosing C:\Docs\a.mset sets LastDir to C:\Docs, so the next
                        // open and save dialogs start in that folder.
                        Settings.LastDir = Path.GetDirectoryName(dialog.FileName);
                        filePath = dialog.FileName;
                    }

                    return result;
                }

            }
            finally
            {
                IsMenuEnabled = true;
            }
        }

        public void ShowOpenEntityDialog()
        {
            ShowOpenEntityDialog(null);
        }

        /// <summary>
        /// Opens only when the dialog ends with OK; a cancel does nothing.
        /// </summary>
        public void ShowOpenEntityDialog(string initialDir)
        {
            string filePath;
            if (ShowOpenDialog(initialDir, out filePath) == DialogResult.OK)
            {
                OpenAndShow(filePath);
            }
        }
        /// <summary>
        /// Opens the MarkupSetWindow for the MarkupSet located at filePath
        /// </summary>
        /// <param name="filePath"></param>
        public void OpenAndShow(string filePath)
        {
            // A null or empty path is ignored silently, with no message.
            if (string.IsNullOrEmpty(filePath))
                return;

            // try to find a window with the same path
            var window = MarkupSetWindow.FindWindowByFilePath(filePath);

            // if no window found => create a new one
            if (window == null)
            {
                // Reached only when FindWindowByFilePath returned no window. Open shows its own
                // error messages and returns null on failure, and then no window is created or
                // shown.
                MarkupSet markupSet = Open(filePath);
                if (markupSet != null)
                {
                    window = new MarkupSetWindow(markupSet);
                }
            }

            // if we have a window, show it
            if (window != null)
            {
                // A window found by path is shown as it is, without reading the file from disk
                // again.
                MarkupSetWindow.Show(window);
            }
        }

        /// <summary>
        /// Opens the MarkupSet located at filePath
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public MarkupSet Open(string filePath)
        {
            // Returns null for an empty path before touching the disk or the recent list.
            if (string.IsNullOrEmpty(filePath))
                return null;

            // The version probe runs only for an existing file. For a missing path, control goes
            // straight to MarkupSet.Open below.
            if (File.Exists(filePath))
            {
                // try to read the version info
                Package package = null;
                // The default of 0 fails the check below, so only a byte actually read as 1 lets
                // the file through. ReadByte returns -1 at end of stream, which casts to 255 and
                // is rejected too.
                byte version = 0;
                // Any failure in opening the package, finding the version part (Package.GetPart
                // throws when the part is absent) or reading the stream lands in the catch.
                try
                {
                    package = Package.Open(filePath, FileMode.Open, FileAccess.Read);
                    PackagePart part = package.GetPart(MarkupSet.VersionUri);
                    using (Stream stream = part.GetStream())
                    {
                        version = (byte)stream.ReadByte();
                    }
                }
                catch
                {
                    // The bare catch turns every exception here into this message and a null
                    // result.
                    MessageBox.Show("File could not be opened! -> '" + filePath + "'", "Failed", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return null;
                }
                finally
                {
                    // The finally block runs before the catch's return completes, so the package
                    // is closed on success and on failure alike.
                    if (package != null)
                    {
                        package.Close();
                        package = null;
                    }
                }

                // check if the version is supported
                if (version != 1)
                {
                    // Only version 1 is accepted. Example: a stored byte of 2, or 255 from an
                    // empty part, shows this message and returns null without calling
                    // MarkupSet.Open.
                    MessageBox.Show("This file-version is not supported! Please update application!'", "File not supported!", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return null;
                }
            }

            // open the file
            var markupSet = MarkupSet.Open(filePath, false);
            // When MarkupSet.Open yields null, the path is also removed from the recent files, and
            // the Recent submenu is rebuilt through the handler attached in LoadSettings.
            if (markupSet == null)
            {
                MessageBox.Show("Open failed!");
                ClearRecentFile(filePath);
            }
            else
            {
                // preload all markup elements in other thread
                markupSet.PreloadAllEntitiesAsync();
                // Entity preloading has already been started before the path moves to the front of
                // the recent list and the set is returned.
                AddRecentFile(filePath);

                return markupSet;
            }

            return null;
        }

        /// <summary>
        /// Creates the parent folder first, which is needed at first start when App_Startup creates
        /// default.mset in a Documents\RalviRo folder that may not exist yet.
        /// </summary>
        public MarkupSet Create(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return null;

            var directory = Path.GetDirectoryName(filePath);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // Success gets the same preload and recent-list handling as Open. Unlike Open, there
            // is no version check and no message when the result is null.
            var markupSet = MarkupSet.Create(filePath);
            if (markupSet != null)
            {
                // preload all markup elements in other thread
                markupSet.PreloadAllEntitiesAsync();
                AddRecentFile(filePath);

                return markupSet;
            }

            return null;
        }
        #endregion

        #region RecentFiles
        /// <summary>
        /// Keeps the list newest first and capped at three. Example: [a,b,c] plus d becomes
        /// [d,a,b,c] and then drops its last entry to give [d,a,b]. Adding b again moves it from
        /// index 2 to 0, giving [b,d,a].
        /// </summary>
        public void AddRecentFile(string filePath)
        {
            if (Settings.RecentFiles.ContainsValue(filePath) == false)
            {
                Settings.RecentFiles.Insert(0, filePath);
                if (Settings.RecentFiles.Count > 3)
                {
                    Settings.RecentFiles.RemoveAt(Settings.RecentFiles.Count - 1);
                }
            }
            else
            {
                // ContainsValue was true, so First is expected to find the matching container, and
                // its index is used to move it to the top.
                StringContainer container = Settings.RecentFiles.GetContainersByValue(filePath).First();
                Settings.RecentFiles.MoveTo(Settings.RecentFiles.IndexOf(container), 0);
            }
        }

        public void ClearRecentFile(string filePath)
        {
            // Removes the entry matching this path; callers use it when a file fails to open.
            Settings.RecentFiles.RemoveByValue(filePath);
        }
        #endregion

        #region WaitDialog
        /// <summary>
        /// Set while the wait dialog is open and reset to null by its Closed handler, so null means
        /// no wait dialog is showing.
        /// </summary>
        public WaitDialog WaitDialog;

        /// <summary>
        /// Can be called from any thread. Off the UI thread it re-invokes itself through
        /// Dispatcher.Invoke, which is synchronous, so the calling thread blocks until the modal
        /// dialog closes.
        /// </summary>
        public void ShowWaitDialog(AutoResetEvent reset)
        {
            if (this.Dispatcher.CheckAccess() == false)
            {
                this.Dispatcher.Invoke(new Action<AutoResetEvent>(ShowWaitDialog), reset);
                return;
            }

            WaitDialog = new WaitDialog("Contacting Server...", reset);
            WaitDialog.Closed += delegate(object sender, EventArgs e)
                                     {
                                         // Clears the field through App.CurrentApp rather than
                                         // this.
                                         App.CurrentApp.WaitDialog = null;
                                     };

            WaitDialog.ShowDialog();
        }
        #endregion

        #region ResourceHelper
        /// <summary>
        /// Loads a relative-URI application resource and decodes all of its bytes as UTF-8. The
        /// finally block disposes the stream even when reading or decoding throws.
        /// </summary>
        public static string GetTextResource(string filename)
        {
            Stream stream = null;

            try
            {
                stream = GetResourceStream(new Uri(filename, UriKind.Relative)).Stream;

                var bytes = new byte[(int)stream.Length];
                stream.Read(bytes, 0, bytes.Length);
                return System.Text.Encoding.UTF8.GetString(bytes);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                    stream = null;
                }
            }
        }

        /// <summary>
        /// Resolves the name under the assembly's Resources folder. The BitmapFrame keeps its
        /// Decoder, which GetIconByType uses to pick other frames.
        /// </summary>
        private static BitmapFrame GetImageResource(string fileName)
        {
            var stream = GetResourceStream(new Uri("/RalviRo;component/Resources/" + fileName, UriKind.Relative)).Stream;

            return BitmapFrame.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
        }

        /// <summary>
        /// Returns the requested frame of a multi-frame file, or null when the file has too few.
        /// Example: frame 3 needs at least four frames.
        /// </summary>
        private static BitmapFrame GetIconResource(string fileName, ushort frame)
        {
            var stream =
                GetResourceStream(
                    new Uri("/RalviRo;component/Resources/" + fileName, UriKind.Relative)).Stream;

            var decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat,
                                               BitmapCacheOption.Default);

            if (decoder.Frames.Count > frame)
                return decoder.Frames[frame];

            return null;
        }

        /// <summary>
        /// Centres a window of the given size in the work area. Example: a work area at 0 with
        /// width 1920 and an 800-wide window gives left = 0 + 960 - 400 = 560; height 1040 with a
        /// 600-high window gives top = 520 - 300 = 220.
        /// </summary>
        public static Rect GetWindowBounds(Size size)
        {
            var left = SystemParameters.WorkArea.Left + SystemParameters.WorkArea.Width / 2 - size.Width / 2;
            var top = SystemParameters.WorkArea.Top + SystemParameters.WorkArea.Height / 2 - size.Height / 2;

            return new Rect(left, top, size.Width, size.Height);
        }
        #endregion

        #region IconCaching
        /// <summary>
        /// These are static initializers, so each image is decoded once for the App type and shared
        /// by all callers. An error while loading any of them surfaces as a type initialization
        /// error for App.
        /// </summary>
        public static BitmapFrame DefaultIcon = GetImageResource("Blank.ico");
        public static BitmapFrame RalviRoIcon = GetImageResource("RalviRo.ico");
        public static BitmapFrame NoteIcon = GetImageResource("Note.ico");
        public static BitmapFrame NotebookIcon = GetImageResource("Notebook.ico");
        public static BitmapFrame SketchIcon = GetImageResource("Sketch.ico");

        public static BitmapFrame SmallPublishedIcon = GetImageResource("Published.png");
        /// <summary>
        /// Frame 3 of each multi-frame icon file is used; a file with fewer frames leaves the field
        /// null.
        /// </summary>
        public static BitmapFrame SmallDirtyIcon = GetIconResource("Dirty.ico", 3);
        public static BitmapFrame SmallCheckedInIcon = GetIconResource("CheckedIn.ico", 3);
        public static BitmapFrame SmallCheckedInDiffRevIcon = GetIconResource("CheckedInDiffRev.ico", 3);
        public static BitmapFrame SmallCheckedInNewer = GetIconResource("CheckedInNewer.ico", 3);
        public static BitmapFrame NewIcon = GetIconResource("New.ico", 3);
        public static BitmapFrame OpenIcon = GetIconResource("Open.ico", 3);
        public static BitmapFrame SaveIcon = GetIconResource("Save.ico", 3);
        public static BitmapFrame AddIcon = GetIconResource("Add.ico", 3);
        public static BitmapFrame AccountIcon = GetIconResource("Account.ico", 3);
        public static BitmapFrame ExitIcon = GetIconResource("Exit.ico", 3);
        public static BitmapFrame CheckInIcon = GetIconResource("CheckedIn.ico", 3);
        public static BitmapFrame MediaIcon = GetIconResource("Media.ico", 3);
        public static BitmapFrame AttachmentIcon = GetIconResource("Attachment.ico", 3);
        public static BitmapFrame LoginIcon = GetIconResource("Login.ico", 3);
        public static BitmapFrame LogoutIcon = GetIconResource("Logout.ico", 3);
        public static BitmapFrame UpdateIcon = GetIconResource("UpdateState.ico", 3);
        public static BitmapFrame PropertiesIcon = GetIconResource("EntityStateProperties.ico", 3);
        public static BitmapFrame NavigateIcon = GetIconResource("Navigate.ico", 3);
        public static BitmapFrame DeleteIcon = GetIconResource("Delete.ico", 3);
        public static BitmapFrame AccountPropertiesIcon = GetIconResource("AccountProperties.ico", 3);

        /// <summary>
        /// System icons are turned from GDI bitmaps into WPF bitmap sources with
        /// CommonWpf.CreateBitmapSource.
        /// </summary>
        public static BitmapSource QuestionIcon = CommonWpf.CreateBitmapSource(SystemIcons.Question.ToBitmap());
        public static BitmapSource WarningIcon = CommonWpf.CreateBitmapSource(SystemIcons.Warning.ToBitmap());
        public static BitmapSource InformationIcon = CommonWpf.CreateBitmapSource(SystemIcons.Information.ToBitmap());


        /// <summary>
        /// All overloads funnel into GetIconByType(string, int): a Type becomes its serializer type
        /// key, and a missing frame defaults to 0.
        /// </summary>
        public ImageSource GetIconByType(Type type)
        {
            return GetIconByType(ElementSerializer.Instance.GetTypeKey(type));
        }

        public ImageSource GetIconByType(Type type, int frame)
        {
            return GetIconByType(ElementSerializer.Instance.GetTypeKey(type), frame);
        }

        public ImageSource GetIconByType(string typeKey)
        {
            return GetIconByType(typeKey, 0);
        }

        public ImageSource GetIconByType(string typeKey, int frame)
        {
            // Unknown type keys fall back to the blank default icon. Only Notebook, Note and
            // Sketch have icons of their own.
            var icon = DefaultIcon;

            if (typeKey == ElementSerializer.Instance.GetTypeKey(typeof(Notebook)))
                icon = NotebookIcon;
            else if (typeKey == ElementSerializer.Instance.GetTypeKey(typeof(Note)))
                icon = NoteIcon;
            else if (typeKey == ElementSerializer.Instance.GetTypeKey(typeof(Sketch)))
                icon = SketchIcon;

            // The frame comes from the icon's decoder rather than the cached BitmapFrame. A frame
            // index at or past the frame count returns null, e.g. frame 2 of a two-frame file.
            if (icon.Decoder != null && icon.Decoder.Frames.Count > frame)
                return icon.Decoder.Frames[frame];
            else
                return null;
        }
        #endregion

        #region Updates and Version
        public void ShowButlerProgress(string title)
        {
            // Does nothing unless Butler reports busy; otherwise it shows a modal progress dialog
            // owned by the main window through ShowDialog.
            if (Butler.Instance.IsBusy)
            {
                var dialog = new ProgressDialog(title, true);
                ShowDialog(dialog);
            }
        }
        #endregion

        #region UI
        /// <summary>
        /// The menu is disabled while the box is open and restored in finally. The title is passed
        /// to MessageBoxDialog.Show before the message, the reverse of this method's parameter
        /// order.
        /// </summary>
        public Nullable<bool> ShowMessageBox(string message, string title, MessageBoxButton buttons, ImageSource icon)
        {
            try
            {
                IsMenuEnabled = false;
                return MessageBoxDialog.Show(title, message, buttons, icon);
            }
            finally
            {
                IsMenuEnabled = true;
            }
        }

        /// <summary>
        /// WPF throws when a window is made its own owner or when the owner has never been shown.
        /// Checking the dialog against MainWindow, and checking IsLoaded, avoids both.
        /// </summary>
        public Nullable<bool> ShowDialog(Window dialog)
        {
            if (dialog != MainWindow && MainWindow != null && MainWindow.IsLoaded)
                dialog.Owner = MainWindow;

            return dialog.ShowDialog();
        }
        #endregion

        #region Settings

        /// <summary>
        /// Get-or-create: a missing group is added to Settings.TypeSettings, so later calls for the
        /// same key return the same instance.
        /// </summary>
        public TypeSettingGroup GetTypeSettings(string typeKey)
        {
            // Contains is checked first so the indexer is never used with an absent key.
            var typeSettings = Settings.TypeSettings.Contains(typeKey) ? Settings.TypeSettings[typeKey] : null;

            if (typeSettings == null)
            {
                typeSettings = new TypeSettingGroup();
                Settings.TypeSettings.Add(typeKey, typeSettings);
            }

            return typeSettings;
        }
        #endregion

        #region Login
        /// <summary>
        /// Non-null only while a login dialog opened by ShowLoginDialog is showing.
        /// </summary>
        LoginDialog m_loginDialog;
        public Nullable<bool> ShowLoginDialog()
        {
            return ShowLoginDialog(true);
        }

        /// <summary>
        /// The dialog is modal, so a second call can arrive while the first is still inside
        /// ShowDialog. That call only activates the open dialog and returns null. The opening call
        /// returns true or false, because GetValueOrDefault turns a null result into false.
        /// </summary>
        public Nullable<bool> ShowLoginDialog(bool canChangeUsername)
        {
            // Only the call that opens the dialog clears it and enables the menu again.
            bool opening = m_loginDialog == null;
            try
            {
                if (opening)
                {
                    IsMenuEnabled = false;
                    m_loginDialog = new LoginDialog(canChangeUsername);
                    return m_loginDialog.ShowDialog().GetValueOrDefault();
                }
                else
                {
                    m_loginDialog.Activate();
                }
            }
            finally
            {
                if (opening)
                {
                    IsMenuEnabled = true;
                    m_loginDialog = null;
                }
            }

            // Reached only on the activate path, which signals that no new dialog was shown.
            return null;
        }
        #endregion

        // startup
        public App()
        {
            // With explicit shutdown, closing the last window does not end the process. The app
            // stays in the tray until Shutdown is called by ExitApp, the error dialog handler or a
            // failed settings load.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            // Both assemblies are registered in the constructor, before Startup runs and before
            // any member looks up type names or keys.
            ElementSerializer.Instance.Register(typeof(App).Assembly);
            ElementSerializer.Instance.Register(typeof(Note).Assembly);

            // hookups
            Startup += App_Startup;
            Exit += App_Exit;
            DispatcherUnhandledException += App_DispatcherUnhandledException;

            // load the log
            LogSource = ElementSource.Setup<SystemLog>(Path.Combine(ApplicationDataDir, "Log.xml"), true);

            // delete overdue log items
            while (Log.Items.Count > 50)
            {
                // Drops entries from the front until at most 50 remain. Example: 53 loaded items
                // lose the first three.
                Log.Items.RemoveAt(0);
            }

        }

        /// <summary>
        /// The tray icon of the application
        /// </summary>
        public NotifyIcon Icon { get; private set; }

        /// <summary>
        /// The context menu of the tray icon
        /// </summary>
        public ContextMenu Menu { get; private set; }

        /// <summary>
        /// Name of the application to use in title bars
        /// </summary>
        public string AppName
        {
            // ApplicationDataDir is built from this name, so changing it moves the folder for
            // settings and the log.
            get { return "RalviRo"; }
        }

        /// <summary>
        /// Kept in a field so AppId returns the same Guid each time, while AppVersion and the Uri
        /// properties build new objects on every get.
        /// </summary>
        private Guid id = new Guid("c1f8ec81-ce5f-437d-8184-7c0bc7397f55");

        /// <summary>
        /// Version
        /// </summary>
        public Version AppVersion
        {
            get { return new Version("1.0.1"); }
        }

        /// <summary>
        /// Id of the application. This unique ID is important for updates.
        /// </summary>
        public Guid AppId
        {
            get { return id; }
        }

        /// <summary>
        /// Will be contacted to check for recent updates
        /// </summary>
        public Uri AppUrl
        {
            get { return new Uri("http://www.vendor.example"); }
        }

        /// <summary>
        /// The URL that can be opened in a browser to get the recent product
        /// </summary>
        public Uri DownloadUrl
        {
            get { return new Uri("http://www.vendor.example/download.ashx?token=ralviro"); }
        }

        private ElementSource<SystemLog> LogSource
        {
            get;
            set;
        }
        /// <summary>
        /// The Log for this execution
        /// </summary>
        public SystemLog Log
        {
            // Reads the content of the source set up in the constructor, so it is usable as soon
            // as App has been constructed.
            get { return LogSource.Content; }
        }

        /// <summary>
        /// The current application being executed
        /// </summary>
        public static App CurrentApp
        {
            // Null when the running Application is not an App.
            get { return Current as App; }
        }

        /// <summary>
        /// Gets the settings for the application
        /// </summary>
        public Settings Settings
        {
            // Valid only after LoadSettings has assigned SettingsSource in App_Startup; before
            // that, SettingsSource is null.
            get { return SettingsSource.Content; }
        }

        private ElementSource<Settings> SettingsSource
        {
            get;
            set;
        }

        /// <summary>
        /// The directory where the application will store info
        /// </summary>
        public string ApplicationDataDir
        {
            // Per-user roaming folder, AppData\Roaming\MelbeNix\RalviRo, which holds
            // Settings.xml and Log.xml.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MelbeNix\\" + CurrentApp.AppName); }
        }

        /// <summary>
        /// The directory where the application will look for documents
        /// </summary>
        public string DocumentsDir
        {
            // The user's Documents folder plus RalviRo. It holds default.mset at first start and
            // is the fallback for LastDir.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "RalviRo"); }
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the exception handled keeps the dispatcher running. The error is logged,
            // then the ErrorDialog decides: a false or null result shuts the application down, and
            // true carries on.
            e.Handled = true;

            Log.Add(LogItemType.SystemError, e.Exception.ToString());

            var dialog = new ErrorDialog(e.Exception);
            if (!dialog.ShowDialog().GetValueOrDefault())
            {
                Shutdown();
            }
        }

        private void App_Startup(object sender, StartupEventArgs e)
        {
            // LoadSettings fails only when ElementSource.Setup returns null; the process then ends
            // with exit code -1 before any tray icon exists.
            if (LoadSettings() == false)
            {
                Shutdown(-1);
                return;
            }

            // The first command-line argument is the path of the running program, stored as a Uri
            // in the settings.
            Settings.LastExecutable = new Uri(Environment.GetCommandLineArgs()[0]);

            // create the menu
            Menu = BuildNotifyIconContextMenu();

            // create the icon
            this.Icon = new NotifyIcon();
            // The tray icon image is read from the same RalviRo.ico resource as RalviRoIcon,
            // through a plain relative URI.
            this.Icon.Icon =
                new System.Drawing.Icon(GetResourceStream(
                                            new Uri("Resources/RalviRo.ico", UriKind.Relative)).Stream);
            this.Icon.ContextMenu = Menu;
            // Left double-clicks on the tray icon go to Reactivate.
            this.Icon.MouseDown += new MouseEventHandler(OnNotifyIconMouseDown);
            this.Icon.Text = "RalviRo";
            this.Icon.Visible = true;

            // These subscriptions turn login and logout changes and new account messages into
            // balloon tips.
            AccountManager.Instance.IsAuthenticatedChanged += new EventHandler(Instance_IsAuthenticatedChanged);
            AccountManager.Instance.Messages.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Messages_CollectionChanged);

            // open the document
            MarkupSet document = null;

            // open or create the default document if IsFirstStart
            if (IsFirstStart)
            {
                // Precedence: first start beats command-line args, which beat the last markup set.
                // Example: a first start with a file argument still opens or creates default.mset
                // and ignores the argument.
                var filePath = Path.Combine(DocumentsDir, "default.mset");
                if (File.Exists(filePath))
                {
                    document = Open(filePath);
                }
                else if ((document = Create(filePath)) != null)
                {
                    // A newly created default document gets one notebook titled Notebook1 and is
                    // saved at once.
                    document.AddEntity(new Notebook { Title = "Notebook1" });
                    document.Save(false);
                }
            }
            else if (e.Args.Length > 0)
            {
                document = Open(e.Args[0]);
            }
            else if (Settings.LastMarkupSet != null && Settings.OpenLastAtStartup)
            {
                document = Open(Settings.LastMarkupSet.LocalPath);
            }

            // now document contains a valid MarkupSet or is null
            MarkupSetWindow window = null;
            // A window is built only for a loaded document. If ShowWindowAtStartup is false, that
            // window is not shown here.
            if(document != null)
            {
                window = new MarkupSetWindow(document);
            }

            // if ShowWindowAtStartup is true, 
            if (Settings.ShowWindowAtStartup)
            {
                // the window still is null
                // create a new empty window
                if (window == null)
                {
                    window = new MarkupSetWindow();
                }

                MarkupSetWindow.Show(window);
            }

            // The flag becomes true only at the end of Startup, so tray items stay disabled at any
            // popup before this point.
            IsMenuEnabled = true;
        }

        void Messages_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // Only Add actions are handled, and only the first new item becomes a balloon
                    // tip, even when several were added in one change.
                    var message = e.NewItems[0] as AccountManager.Message;
                    ShowBalloonTip(message.Title, message.Text);
                    break;
            }
        }

        private void OnNotifyIconMouseDown(object sender, MouseEventArgs e)
        {
            // Two clicks with the left button count as a double-click here; single clicks and
            // other buttons are ignored.
            if (e.Button == MouseButtons.Left && e.Clicks == 2)
            {
                Reactivate();
            }
        }

        void Reactivate()
        {
            // Shows every tracked window. If there are none, it opens the last markup set, or an
            // empty window when no last set is recorded. A failed open then leaves no window on
            // screen.
            foreach (MarkupSetWindow window in MarkupSetWindow.Windows)
            {
                MarkupSetWindow.Show(window);
            }

            if (MarkupSetWindow.Windows.Count == 0)
            {
                // load another file
                if (Settings.LastMarkupSet != null)
                {
                    OpenAndShow(Settings.LastMarkupSet.LocalPath);
                }
                else
                {
                    var window = new MarkupSetWindow();
                    MarkupSetWindow.Show(window);
                }
            }
        }

        /// <summary>
        /// Read only in the tray menu's Popup handler, so a change takes effect the next time the
        /// menu opens.
        /// </summary>
        public bool IsMenuEnabled { get; set; }

        /// <summary>
        /// Null until BuildNotifyIconContextMenu runs, which is why UpdateRecentMenu checks it
        /// before rebuilding.
        /// </summary>
        MenuItem m_recentMenuItem;

        private ContextMenu BuildNotifyIconContextMenu()
        {
            var menu = new ContextMenu();

            var newMenuItem = menu.MenuItems.Add("New", delegate(object sender, EventArgs e) { ShowNewMarkupSetWindow(); });
            var openMenuItem = menu.MenuItems.Add("Open", delegate(object sender, EventArgs e) { ShowOpenEntityDialog(); });
            m_recentMenuItem = menu.MenuItems.Add("Recent");
            menu.MenuItems.Add("-");
            var loginMenuItem = menu.MenuItems.Add("Login", delegate(object sender, EventArgs e) { ShowLoginDialog(); });
            var accountMenuItem = menu.MenuItems.Add("Your account", delegate(object sender, EventArgs e) { ShowAccountManagerView(); });
            var logoutMenuItem = menu.MenuItems.Add("Logout", delegate(object sender, EventArgs e) { AccountManager.Logout(); });
            menu.MenuItems.Add("-");
            var exitMenuItem = menu.MenuItems.Add("Exit", delegate(object sender, EventArgs e) { ExitApp(); });

            // Fills Recent right away, since the RecentFiles change handler only fires on later
            // changes.
            UpdateRecentMenu();

            // Enabled states are worked out on every popup rather than kept in sync. Example:
            // logged in with the menu enabled, Login is disabled while Logout and Your account are
            // enabled, and Recent is disabled when it has no entries.
            menu.Popup += delegate(object sender, EventArgs e)
                              {
                                  newMenuItem.Enabled = IsMenuEnabled;
                                  openMenuItem.Enabled = IsMenuEnabled;
                                  m_recentMenuItem.Enabled = IsMenuEnabled && m_recentMenuItem.MenuItems.Count > 0;
                                  loginMenuItem.Enabled = IsMenuEnabled && !AccountManager.Instance.IsAuthenticated;
                                  logoutMenuItem.Enabled = IsMenuEnabled && AccountManager.Instance.IsAuthenticated;
                                  accountMenuItem.Enabled = IsMenuEnabled && AccountManager.Instance.IsAuthenticated;
                                  exitMenuItem.Enabled = IsMenuEnabled;
                              };

            return menu;
        }

        private void UpdateRecentMenu()
        {
            if (m_recentMenuItem != null)
            {
                // The submenu is cleared and fully rebuilt, so its order always matches
                // RecentFiles, newest first.
                m_recentMenuItem.MenuItems.Clear();

                foreach (var recentFile in Settings.RecentFiles)
                {
                    // create the filePath closure
                    var filePath = recentFile.Value;

                    // Each item's text is the full path, and its click handler opens the path
                    // captured for that item alone.
                    m_recentMenuItem.MenuItems.Add(filePath, delegate { OpenAndShow(filePath); });
                }

            }
        }

        void Instance_IsAuthenticatedChanged(object sender, EventArgs e)
        {
            // The login message includes the username taken from AccountState.
            if (AccountManager.Instance.IsAuthenticated)
            {
                ShowBalloonTip("Logged In", "Your are now logged in as '" + AccountManager.Instance.AccountState.Username + "'");
            }
            else
            {
                ShowBalloonTip("Logged Out", "Your are now logged out!");
            }
        }

        /// <summary>
        /// Shows a BalloonTip
        /// </summary>
        public void ShowBalloonTip(string title, string message)
        {
            // leave if app is exiting
            if (IsExiting)
                return;

            // Icon is created in App_Startup; IsExiting guards the time after App_Exit has
            // disposed and cleared it. The tip is requested for 1000 ms.
            this.Icon.ShowBalloonTip(1000, title, message, ToolTipIcon.Info);
        }

        /// <summary>
        /// True only during the run in which Settings.FirstStarted was still null.
        /// </summary>
        public bool IsFirstStart { get; private set; }

        private bool LoadSettings()
        {
            // Loads Settings.xml from ApplicationDataDir; a null source makes startup fail.
            SettingsSource = ElementSource.Setup<Settings>(Path.Combine(ApplicationDataDir, "Settings.xml"), true);
            if (SettingsSource == null)
                return false;

            // handle FirstStart
            if (Settings.FirstStarted == null)
            {
                // FirstStarted is set once, so every later run sees it as non-null and is not a
                // first start.
                Settings.FirstStarted = DateTime.Now;
                this.IsFirstStart = true;
            }

            // now we update
            Settings.LastStarted = DateTime.Now;

            // remove non-exisitng recent files
            foreach (var recentFile in Settings.RecentFiles.ToArray())
            {
                // The loop runs over a ToArray snapshot, so entries can be removed from
                // RecentFiles inside it.
                if (!File.Exists(recentFile.Value))
                    Settings.RecentFiles.Remove(recentFile);
            }

            // Attached after the cleanup above, so those removals do not trigger a rebuild; later
            // edits from AddRecentFile and ClearRecentFile refresh the Recent submenu.
            Settings.RecentFiles.CollectionChanged += delegate(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
                                                            {
                                                                UpdateRecentMenu();
                                                            };

            // make sure the last used directory exists
            if (string.IsNullOrEmpty(Settings.LastDir) || !Directory.Exists(Settings.LastDir))
                Settings.LastDir = DocumentsDir;

            // loaded
            return true;
        }

        public bool IsExiting { get; private set; }

        public void ExitApp()
        {
            // Both flags are set before any window is closed, which suppresses balloon tips and
            // disables the tray menu during save prompts. Both are restored if closing is aborted.
            IsExiting = true;
            IsMenuEnabled = false;

            // first handle unsaved documents
            foreach (var window in MarkupSetWindow.Windows)
            {
                // Dirty windows are brought up before CloseAllWindows runs, so each unsaved
                // document is on screen while it is being closed.
                if (window.MarkupSet != null && window.MarkupSet.IsDirty)
                {
                    MarkupSetWindow.Show(window);
                }
            }

            // try to close all windows
            // if canceled by user or unable to save Document
            // we will abort exit
            if (MarkupSetWindow.CloseAllWindows() == false)
            {
                IsMenuEnabled = true;
                IsExiting = false;
                return;
            }

            // The field is cleared along with closing the view, so ShowAccountManagerView would
            // not reuse a closed window.
            if (m_accountView != null)
            {
                m_accountView.Close();
                m_accountView = null;
            }

            Shutdown();
        }

        private void App_Exit(object sender, ExitEventArgs e)
        {
            // Set here too, for exits that do not go through ExitApp, so the logout below shows no
            // balloon tip on the disposed icon.
            IsExiting = true;

            // Disposing the NotifyIcon removes the icon from the tray. The property is then
            // nulled, so later code sees no icon.
            if (Icon != null)
            {
                Icon.Dispose();
                Icon = null;
            }

            if (Menu != null)
            {
                Menu.Dispose();
                Menu = null;
            }

            // Logging out may raise IsAuthenticatedChanged, whose balloon tip returns early
            // because IsExiting is already true.
            if (AccountManager.Instance.IsAuthenticated)
            {
                AccountManager.Logout();
            }

            // Closed last, after the logout and every other settings change made during exit.
            SettingsSource.Close();
        }

    }
}
