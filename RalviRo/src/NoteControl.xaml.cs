/*
 * Edits the Note bound as this control's DataContext, covering its title, properties, a
 * one-at-a-time media viewer and zipped attachments. The viewer's state is m_currentMediaIndex,
 * which is kept in step with Note.Media through a CollectionChanged subscription that is moved on
 * each DataContext change, and UpdateMediaView draws whatever the index points at. Images that are
 * browsed, pasted, dropped or made as a Shockwave preview all pass through ImportImageResource,
 * which shows ImportImageDialog and stores the result through the note's IResourceProvider. The
 * returned resource id is then wrapped in a media object and added to Note.Media, whose Add event
 * moves the viewer to the new item. Attachments are packed into one zip resource and are unpacked
 * to a temp folder when they are opened.
 */
using System;
using SysIO = System.IO;
using System.Globalization;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using MelbeNix;
using Solratra;
using SysWinForms = System.Windows.Forms;
using System.Linq;
using System.Net;
using System.Diagnostics;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Zip;

namespace RalviRo
{
    public partial class NoteControl : UserControl
    {
        #region Commands
        /// <summary>
        /// Routed command for pasting; the constructor binds it on menuOptions, so it is handled
        /// only where that binding is reached.
        /// </summary>
        public static RoutedUICommand PasteCommand = new RoutedUICommand("Paste", "Paste", typeof(NoteControl));
        #endregion


        /// <summary>
        /// Position in Note.Media shown by the viewer; -1 means nothing is shown, either because
        /// there is no note or because its media list is empty.
        /// </summary>
        private int m_currentMediaIndex = -1;

        public NoteControl()
        {
            this.InitializeComponent();

            // CanExecute lets the paste command run only while the Windows Forms clipboard reports
            // an image.
            menuOptions.CommandBindings.Add(new CommandBinding(PasteCommand, new ExecutedRoutedEventHandler(PasteCommand_Executed), new CanExecuteRoutedEventHandler(PasteCommand_CanExecute)));

            this.DataContextChanged += new DependencyPropertyChangedEventHandler(NoteControl_DataContextChanged);
            // Uses the current culture for WPF formatting, such as bindings that show numbers or
            // dates.
            this.Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.Name);

            // Starts the add-property fields empty.
            ResetAddColumnPanel();

            textBoxTitle.Loaded += new RoutedEventHandler(textBoxTitle_Loaded);
        }

        /// <summary>
        /// Set by SelectTitle and never cleared, so every later Loaded event of the title box
        /// focuses and selects it again.
        /// </summary>
        private bool m_selectTitleOnLoad;
        private void textBoxTitle_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_selectTitleOnLoad)
            {
                textBoxTitle.Focus();
                textBoxTitle.SelectAll();
            }
        }

        /// <summary>
        /// The clipboard check runs on each command re-query, so the paste item's enabled state
        /// follows the clipboard contents.
        /// </summary>
        void PasteCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SysWinForms.Clipboard.ContainsImage();
        }

        void PasteCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            PasteFromClipboard();
        }

        void NoteControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any exception from scrolling the text box is swallowed so that the media
            // subscription below still gets moved to the new note.
            try
            {
                textBoxText.ScrollToHome();
            }
            catch { }

            //media viewer, listen to collection changes:
            if (e.OldValue != null)
            {
                (e.OldValue as Note).Media.CollectionChanged -= new NotifyCollectionChangedEventHandler(Media_CollectionChanged);
            }
            // Subscribes to the new note's media so that adds and removals keep the index valid;
            // the old note was unsubscribed above, so only one note drives the viewer.
            if (this.Note != null)
            {
                this.Note.Media.CollectionChanged += new NotifyCollectionChangedEventHandler(Media_CollectionChanged);
                // A new note always opens on its first media item, or on nothing when it has none.
                m_currentMediaIndex = this.Note.Media.Count > 0 ? 0 : -1;
            }
            else
            {
                m_currentMediaIndex = -1;
            }
            UpdateMediaView();
        }

        void Media_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // An add always jumps to the last item, even when the insertion was elsewhere.
            // Otherwise the index is clamped only when it falls off the end: with three items and
            // index 2, removing one gives Count 2, so the index becomes 1; emptying the list gives
            // Count 0 and -1.
            if (e.Action == NotifyCollectionChangedAction.Add || (m_currentMediaIndex >= this.Note.Media.Count))
            {
                m_currentMediaIndex = this.Note.Media.Count - 1;
            }
            UpdateMediaView();
        }

        private void UpdateMediaView()
        {
            // Callers keep the index below Media.Count, so any non-negative index can be used
            // directly. Position text is 1-based, for example index 0 of 3 shows "1/3".
            if (m_currentMediaIndex >= 0)
            {
                contentControlMedia.Content = this.Note.Media[m_currentMediaIndex];
                textBlockMediaPosition.Text = string.Format("{0}/{1}", m_currentMediaIndex + 1, this.Note.Media.Count);
            }
            else
            {
                contentControlMedia.Content = null;
                textBlockMediaPosition.Text = "";
            }
        }

        /// <summary>
        /// Wraps DataContext; it is null whenever the DataContext is not a Note.
        /// </summary>
        public Note Note
        {
            get { return DataContext as Note; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Focuses now and also sets the flag so that the selection is repeated once the box is
        /// loaded, in case this is called before the control is in the visual tree.
        /// </summary>
        public void SelectTitle()
        {
            textBoxTitle.Focus();
            textBoxTitle.SelectAll();

            m_selectTitleOnLoad = true;
        }

        public TextBox Title
        {
            get
            {
                return textBoxTitle;
            }
        }

        void OnRemoveMedia(object sender, RoutedEventArgs e)
        {
            // Removing fires Media_CollectionChanged, which clamps the index and refreshes the
            // view.
            if (m_currentMediaIndex >= 0 && m_currentMediaIndex < this.Note.Media.Count)
            {
                this.Note.Media.RemoveAt(m_currentMediaIndex);
            }
        }

        void OnBrowseImage(object sender, RoutedEventArgs e)
        {
            var rp = this.Note.Context as IResourceProvider;
            // Importing needs the note's context to be able to store resources; without one the
            // command does nothing.
            if (rp == null) return;

            using (var fileDialog = new SysWinForms.OpenFileDialog())
            {
                // The folder of the chosen file is saved back to LastDir so that the next file
                // dialog opens there.
                fileDialog.InitialDirectory = App.CurrentApp.Settings.LastDir;
                // ImageMedia.ImageFileTypes holds wildcard patterns joined with ';' into a single
                // dialog filter.
                fileDialog.Filter = "Image|" + String.Join(";", ImageMedia.ImageFileTypes);
                fileDialog.Title = "Select file to import...";

                if (fileDialog.ShowDialog() == SysWinForms.DialogResult.OK)
                {
                    App.CurrentApp.Settings.LastDir = SysIO.Path.GetDirectoryName(fileDialog.FileName);
                    // The id is null or empty when the import dialog is cancelled, and then
                    // nothing is added.
                    var mediaRes = ImportImageResource(fileDialog.FileName);
                    if (!String.IsNullOrEmpty(mediaRes))
                    {
                        var imageMedia = Media.Create(rp, mediaRes);
                        if (imageMedia != null)
                        {
                            this.Note.Media.Add(imageMedia);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored resource id for image files and null for anything else. The extension
        /// becomes a lowercase wildcard, for example "Photo.JPG" gives "*.jpg", and that is
        /// compared with ImageMedia.ImageFileTypes.
        /// </summary>
        public string ImportResource(string filePath)
        {
            string fileExtFilter = "*" + SysIO.Path.GetExtension(filePath).ToLowerInvariant();

            if(ImageMedia.ImageFileTypes.Contains(fileExtFilter))
            {
                return ImportImageResource(filePath);                
            }

            return null;
        }

        public string ImportImageResource(string filePath)
        {
            // The dialog starts from the saved image defaults; the resize threshold setting is
            // cast to int for it.
            var dlg = new ImportImageDialog(filePath,
                App.CurrentApp.Settings.DefaultImageResolution,
                App.CurrentApp.Settings.DefaultImageQuality,
                (int)App.CurrentApp.Settings.ImageResizeThreshold,
                App.CurrentApp.Settings.DefaultImageCopyright);
            // Only a true result counts as OK; false or null (cancel or close) returns null.
            if(CommonWpf.ShowDialog(Window.GetWindow(this), dlg) == true)
            {
                App.CurrentApp.Settings.DefaultImageResolution = dlg.Resolution;
                App.CurrentApp.Settings.DefaultImageQuality = dlg.Quality;

                var rp = this.Note.Context as IResourceProvider; ;

                // Stores the processed image bytes under the dialog's content type and returns the
                // provider's id for them.
                return rp.SetResource(dlg.ContentType, dlg.Data);
            }

            return null;
        }

        /// <summary>
        /// The add button stays disabled for blank or whitespace-only keys and for keys the note
        /// already has, so OnAddNoteProp never adds a duplicate key. For example "  size " is
        /// checked as "size".
        /// </summary>
        private void textBoxKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            //validation
            buttonAddNoteProp.IsEnabled = !String.IsNullOrEmpty(textBoxKey.Text.Trim()) && !this.Note.Props.Contains(textBoxKey.Text.Trim());
        }

        void OnAddNoteProp(object sender, RoutedEventArgs e)
        {
            // The default value is trimmed the same way as the key and stored as a string
            // container.
            var v = new StringContainer(textBoxDefaultValue.Text.Trim());
            this.Note.Props.Add(textBoxKey.Text.Trim(), v);

            // The panel is hidden before the fields are cleared, so the emptied fields are not
            // left showing.
            panelAddProp.Visibility = Visibility.Collapsed;

            ResetAddColumnPanel();
        }

        private void OnRemoveProp(object sender, RoutedEventArgs e)
        {
            // The menu item's DataContext is the property container it was opened for.
            var obj = (sender as MenuItem).DataContext as ContainerBase;

            // A property shared through the notebook's CommonProps is removed from the whole
            // notebook, as the prompt warns; other properties are removed only from this note. In
            // both prompts No is the default, and No or Cancel leaves everything as it was.
            if ((this.Note.Notebook != null) && this.Note.Notebook.CommonProps.Contains(obj.Key))
            {
                if (MessageBox.Show("Remove this prop (" + obj.Key + ") from every note in this notebook? It can't be individually removed!", "Removing common prop", MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    this.Note.Notebook.CommonProps.Remove(obj.Key);
                }
            }
            else if (MessageBox.Show("Remove this prop (" + obj.Key + ")?", "Removing prop", MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                this.Note.Props.Remove(obj.Key);
            }
        }

        void OnShowAddColumnPanel(object sender, RoutedEventArgs e)
        {
            panelAddProp.Visibility = Visibility.Visible;
            textBoxKey.Focus();
        }

        /// <summary>
        /// The add-property panel hides itself as soon as keyboard focus leaves it and everything
        /// inside it.
        /// </summary>
        void panelAddProp_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!panelAddProp.IsKeyboardFocusWithin)
            {
                panelAddProp.Visibility = Visibility.Collapsed;
            }
        }

        void ResetAddColumnPanel()
        {
            textBoxDefaultValue.Text = null;
            textBoxKey.Text = null;
        }

        void OnActivateProp(object sender, RoutedEventArgs e)
        {
            var container = (sender as Button).DataContext as ContainerBase;
            // Only containers that implement IActivatable react to the button.
            if (container is IActivatable)
            {
                Activatable.Activate(container as IActivatable);
            }
        }

        void OnNewDrawingClicked(object sender, RoutedEventArgs e)
        {
            // The new drawing is added before the editor opens, so the Add event has already made
            // it the current item and the editor works on the stored instance.
            var media = new DrawingMedia(System.Windows.Media.Colors.White);
            this.Note.Media.Add(media);

            new MediaEditorDialog(media) { Owner = Window.GetWindow(this) }.ShowDialog();
        }

        void OnEditMedia(object sender, RoutedEventArgs e)
        {
            EditMedia();
        }

        private void EditMedia()
        {
            // The bounds check makes the edit a no-op when the viewer is empty.
            if (m_currentMediaIndex >= 0 && m_currentMediaIndex < this.Note.Media.Count)
            {
                var media = this.Note.Media[m_currentMediaIndex];
                new MediaEditorDialog(media) { Owner = Window.GetWindow(this) }.ShowDialog();
            }
        }

        void PasteFromClipboard()
        {
            var rp = this.Note.Context as IResourceProvider;
            if (rp == null) return;

            // The clipboard image is converted to a BitmapSource; when no bitmap comes back,
            // nothing happens.
            BitmapSource bmp = CommonWpf.CreateBitmapSource(SysWinForms.Clipboard.GetImage());
            if (bmp != null)
            {
                // ImportImageResource takes a path, so the pasted bitmap is first written to a
                // temp file as PNG.
                string filePath = SysIO.Path.GetTempFileName();
                using (var fStream = SysIO.File.Create(filePath))
                {
                    PngBitmapEncoder encoder = new PngBitmapEncoder() { Frames = { BitmapFrame.Create(bmp) } };
                    encoder.Save(fStream);
                }

                var mediaRes = ImportImageResource(filePath);
                if (!String.IsNullOrEmpty(mediaRes))
                {
                    // Pasted images go through ImageMedia.CreateImageMedia, while browsed and
                    // dropped ones use Media.Create.
                    var imageMedia = ImageMedia.CreateImageMedia(rp, mediaRes);
                    if (imageMedia != null)
                    {
                        this.Note.Media.Add(imageMedia);
                    }
                }

                // The temp file is removed whether or not the import was accepted.
                Common.TryDeleteFile(filePath);
            }
        }

        void OnShowMediaProperties(object sender, RoutedEventArgs e)
        {
            if (m_currentMediaIndex >= 0 && m_currentMediaIndex < this.Note.Media.Count)
            {
                var media = this.Note.Media[m_currentMediaIndex];
                new MediaPropertiesDialog(media) { Owner = Window.GetWindow(this) }.ShowDialog();
            }
        }

        void OnYouTube(object sender, RoutedEventArgs e)
        {
            var rp = this.Note.Context as IResourceProvider;
            if (rp == null) return;

            // Accepts either a watch URL, taking the 11 characters after "v=", or a bare
            // 11-character id; the same pattern also validates the prompt input.
            const string pattern = @"^http://www.youtube.com/watch\?v=(.{11})|^(.{11})$";
            var dlg = new PromptDialog("YouTube", "Enter url or id of the YouTube video:", "", false, (v) => Regex.IsMatch(v, pattern));
            dlg.Owner = Window.GetWindow(this);
            if(dlg.ShowDialog() == true)
            {
                // Wait cursor covers the blocking download; the finally block always restores it.
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    // Only one of the two groups takes part in a match, so joining $1 and $2
                    // yields the id; for a bare "abcdefghijk" group 1 is empty and the result is
                    // group 2.
                    var id = Regex.Match(dlg.Value, pattern).Result("$1$2");

                    {
                        var request = WebRequest.Create(YouTubeMedia.GetYouTubePreviewUrl(id));
                        // Timeout is in milliseconds, so this allows 10 seconds.
                        request.Timeout = 10 * 1000;
                        var response = request.GetResponse();
                        using (var stream = response.GetResponseStream())
                        {
                            var bytes = Common.ReadAllBytes(stream);
                            // The preview is decoded only to find its MIME type; the original
                            // bytes are what gets stored.
                            var frame = BitmapFrame.Create(new SysIO.MemoryStream(bytes));

                            var mimeType = ImageFormat.GetMimeType(frame);
                            var imageRes = rp.SetResource(mimeType, bytes);
                            var media = ImageMedia.CreateImageMedia<YouTubeMedia>(rp, imageRes);
                            // The media keeps both the stored preview image and the video id.
                            media.VideoId = id;
                            this.Note.Media.Add(media);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, whether network, decoding or storing, is reported here and
                    // nothing is added.
                    MessageBox.Show(Window.GetWindow(this), "Could not import this YouTube video!\n" + ex.Message, "Failed!", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }

        void OnNavigateMedia(object sender, RoutedEventArgs e)
        {
            if (m_currentMediaIndex >= 0 && m_currentMediaIndex < this.Note.Media.Count)
            {
                var media = this.Note.Media[m_currentMediaIndex] as IActivatable;
                if ((media != null) && media.CanActivate)
                {
                    // Starts a process with whatever the media returns as its activation info, but
                    // only for activatable media that says it can activate.
                    Process.Start(media.GetActivatableInfo());
                }
            }
        }

        void OnAddAttachment(object sender, RoutedEventArgs e)
        {
            using (var fileDialog = new SysWinForms.OpenFileDialog())
            {
                fileDialog.InitialDirectory = App.CurrentApp.Settings.LastDir;
                fileDialog.Title = "Select files to make attachment...";
                fileDialog.Multiselect = true;
                
                if (fileDialog.ShowDialog() == SysWinForms.DialogResult.OK)
                {
                    // With multiselect, FileName is the first chosen file; its folder becomes
                    // LastDir.
                    App.CurrentApp.Settings.LastDir = SysIO.Path.GetDirectoryName(fileDialog.FileName);

                    using (var resStream = new SysIO.MemoryStream())
                    {
                        // Every chosen file becomes one entry in a single zip held in memory,
                        // stored as one resource.
                        using (var zipStream = new ZipOutputStream(resStream))
                        {
                            foreach (var file in fileDialog.FileNames)
                            {
                                using (var fileStream = SysIO.File.Open(file, SysIO.FileMode.Open, SysIO.FileAccess.Read, SysIO.FileShare.Read))
                                {
                                    // The leading "/" is part of the stored entry name (the
                                    // zip library may drop it); OnActivateAttachment trims it.
                                    var entry = new ZipEntry("/" + SysIO.Path.GetFileName(file));
                                    zipStream.PutNextEntry(entry);
                                    // Each file is read whole into memory before it is written
                                    // into the zip entry.
                                    Common.Write(zipStream, Common.ReadAllBytes(fileStream));
                                }
                            }
                        }
                        resStream.Flush();

                        // The zip stream's using block has ended by this point, so the archive is
                        // complete before ToArray copies its bytes out.
                        var rp = this.Note.Context as IResourceProvider;

                        var attachment = new Attachment();
                        attachment.ResourceId = rp.SetResource("application/zip", resStream.ToArray());
                        // Only bare file names are kept for display; the title is the first of
                        // them.
                        attachment.FileNames = fileDialog.FileNames.Select(fn => SysIO.Path.GetFileName(fn)).ToArray();
                        attachment.Title = attachment.FileNames[0];

                        this.Note.Attachments.Add(attachment);
                    }
                }
            }
        }

        void Delete_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete is offered only while an attachment is selected in the list.
            e.CanExecute = listViewAttachments.SelectedItem is Attachment;
        }

        void Delete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.Note.Attachments.Remove(listViewAttachments.SelectedItem as Attachment);
        }

        void OnActivateAttachment(object sender, MouseButtonEventArgs e)
        {
            var attachment = listViewAttachments.SelectedItem as Attachment;
            if (attachment != null)
            {
                // Each attachment unpacks into a temp folder named after its resource id, so
                // opening it again reuses and overwrites the same folder.
                var workDir = SysIO.Path.Combine(SysIO.Path.GetTempPath(), attachment.ResourceId);
                if (!SysIO.Directory.Exists(workDir))
                {
                    SysIO.Directory.CreateDirectory(workDir);
                }

                // The full path gets exactly one trailing separator so the prefix test below
                // matches only paths inside the folder; for example a folder "...\abc" does not
                // match "...\abcd\x".
                var workRoot = SysIO.Path.GetFullPath(workDir).TrimEnd(SysIO.Path.DirectorySeparatorChar, SysIO.Path.AltDirectorySeparatorChar) + SysIO.Path.DirectorySeparatorChar;

                using (var resStream = new SysIO.MemoryStream(attachment.ResourceProvider.GetResource(attachment.ResourceId)))
                {
                    using (var zipStream = new ZipInputStream(resStream))
                    {
                        ZipEntry resEntry;
                        while ((resEntry = zipStream.GetNextEntry()) != null)
                        {
                            // Entry names are stored with a leading "/" (see OnAddAttachment), which
                            // the zip library may already have dropped, so any leading "/" is
                            // trimmed before combining; otherwise Path.Combine would treat the name
                            // as rooted and ignore workDir.
                            var resFile = SysIO.Path.GetFullPath(SysIO.Path.Combine(workDir, resEntry.Name.TrimStart('/')));
                            // Entries whose resolved path lands outside the work folder, for
                            // example through ".." segments, are skipped and not written.
                            if (!resFile.StartsWith(workRoot, StringComparison.OrdinalIgnoreCase))
                            {
                                continue;
                            }
                            // FileMode.Create replaces any file left over from an earlier opening.
                            using (var fileStream = SysIO.File.Open(resFile, SysIO.FileMode.Create, SysIO.FileAccess.Write, SysIO.FileShare.Read))
                            {
                                // Reads the current entry's data from the zip stream to its end
                                // before moving on to the next entry.
                                var fileBytes = Common.ReadAllBytes(zipStream);
                                fileStream.Write(fileBytes, 0, fileBytes.Length);
                            }
                        }
                    }
                }

                // Opens the work folder itself with the shell, not the individual files.
                Process.Start(workDir);
            }
        }

        void OnMoveMediaPrevious(object sender, RoutedEventArgs e)
        {
            // Does nothing while the viewer is empty.
            if (m_currentMediaIndex < 0) return;

            // With Shift held the current item is moved one place earlier and the index follows
            // it; without Shift only the view steps back, wrapping from 0 to the last item.
            if(Keyboard.Modifiers.IsFlagSet(ModifierKeys.Shift))
            {
                var media = this.Note.Media[m_currentMediaIndex];
                this.Note.Media.MoveUp(media);
                m_currentMediaIndex = this.Note.Media.IndexOf(media);
            }
            else
            {
                m_currentMediaIndex--;
                if (m_currentMediaIndex < 0)
                {
                    m_currentMediaIndex = this.Note.Media.Count - 1;
                }
            }

            UpdateMediaView();
        }

        void OnMoveMediaNext(object sender, RoutedEventArgs e)
        {
            if (m_currentMediaIndex < 0) return;

            // With Shift held the current item moves one place later and stays selected; without
            // Shift the view steps forward and wraps, for example index 2 of 3 gives (2+1)%3 = 0.
            if (Keyboard.Modifiers.IsFlagSet(ModifierKeys.Shift))
            {
                var media = this.Note.Media[m_currentMediaIndex];
                this.Note.Media.MoveDown(media);
                m_currentMediaIndex = this.Note.Media.IndexOf(media);
            }
            else
            {
                m_currentMediaIndex = (m_currentMediaIndex + 1) % this.Note.Media.Count;
            }

            UpdateMediaView();
        }

        void gridButtons_MouseEnter(object sender, MouseEventArgs e)
        {
            // Fades the button strip to full opacity over 0.1 s while the mouse is over it;
            // leaving fades it back to 0.5.
            var animation = new System.Windows.Media.Animation.DoubleAnimation(1, new Duration(TimeSpan.FromSeconds(0.1)));
            gridButtons.BeginAnimation(ContentControl.OpacityProperty, animation);
        }

        void gridButtons_MouseLeave(object sender, MouseEventArgs e)
        {
            var animation = new System.Windows.Media.Animation.DoubleAnimation(0.5, new Duration(TimeSpan.FromSeconds(0.1)));
            gridButtons.BeginAnimation(ContentControl.OpacityProperty, animation);
        }

        void OnBrowseShockwave(object sender, RoutedEventArgs e)
        {
            var rp = this.Note.Context as IResourceProvider;
            if (rp == null) return;

            using (var fileDialog = new SysWinForms.OpenFileDialog())
            {
                fileDialog.InitialDirectory = App.CurrentApp.Settings.LastDir;
                // Only .dcr files are offered; their bytes are stored unchanged as one resource.
                fileDialog.Filter = "Shockwave|*.dcr";
                fileDialog.Title = "Select file to import...";

                if (fileDialog.ShowDialog() == SysWinForms.DialogResult.OK)
                {
                    App.CurrentApp.Settings.LastDir = SysIO.Path.GetDirectoryName(fileDialog.FileName);

                    byte[] bytes;
                    using (var fs = SysIO.File.Open(fileDialog.FileName, SysIO.FileMode.Open, SysIO.FileAccess.Read, SysIO.FileShare.Read))
                    {
                        bytes = Common.ReadAllBytes(fs);
                    }

                    var shockRes = rp.SetResource("application/x-director", bytes);
                    if (!String.IsNullOrEmpty(shockRes))
                    {
                        // Shockwave content has no picture of its own, so a blank white 320×240
                        // PNG is made and run through the normal image import to serve as its
                        // preview.
                        const int BITMAP_WIDTH = 320;
                        const int BITMAP_HEIGHT = 240;
                        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(BITMAP_WIDTH, BITMAP_HEIGHT);
                        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                        {
                            g.Clear(System.Drawing.Color.White);
                        }

                        var fileName = SysIO.Path.GetTempFileName();
                        bitmap.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
                        bitmap.Dispose();

                        // The preview file is needed only while it is imported.
                        var mediaRes = ImportImageResource(fileName);
                        // When the import is cancelled the Shockwave resource has already been
                        // stored, but no media is added.
                        SysIO.File.Delete(fileName);
                        if (!String.IsNullOrEmpty(mediaRes))
                        {
                            var shockMedia = ImageMedia.CreateImageMedia<ShockwaveMedia>(rp, mediaRes);
                            if (shockMedia != null)
                            {
                                // The media shows the preview image and refers to the stored
                                // Shockwave data through this id.
                                shockMedia.ShockwaveRes = shockRes;
                                this.Note.Media.Add(shockMedia);
                            }
                        }
                    }
                }
            }
        }

        void uiMedia_DragEnter(object sender, DragEventArgs e)
        {
            // Marking DragEnter handled keeps it from bubbling further; the effect itself is
            // decided in DragOver.
            e.Handled = true;
        }

        void uiMedia_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;

            // The copy cursor is shown only when copying is allowed and the first dropped file has
            // an image extension; later files are not checked here.
            if (e.Data.GetDataPresent(DataFormats.FileDrop) && e.AllowedEffects.IsFlagSet(DragDropEffects.Copy))
            {
                var filePaths = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (filePaths.Length > 0)
                {
                    string fileExtFilter = "*" + SysIO.Path.GetExtension(filePaths[0]).ToLowerInvariant();
                    if (ImageMedia.ImageFileTypes.Contains(fileExtFilter))
                    {
                        e.Effects = DragDropEffects.Copy;
                    }
                }
            }

            e.Handled = true;
        }

        void uiMedia_Drop(object sender, DragEventArgs e)
        {
            var rp = this.Note.Context as IResourceProvider;
            if (rp == null) return;

            // Each file is checked on its own, so a mixed drop imports only the images, and the
            // import dialog opens once per image.
            var filePaths = (string[])e.Data.GetData(DataFormats.FileDrop);
            foreach (var filePath in filePaths)
            {
                string fileExtFilter = "*" + SysIO.Path.GetExtension(filePath).ToLowerInvariant();
                if (ImageMedia.ImageFileTypes.Contains(fileExtFilter))
                {
                    var mediaRes = ImportImageResource(filePath);
                    if (!String.IsNullOrEmpty(mediaRes))
                    {
                        var imageMedia = Media.Create(rp, mediaRes);
                        if (imageMedia != null)
                        {
                            this.Note.Media.Add(imageMedia);
                        }
                    }
                }
            }

            e.Handled = true;
        }
    }
}
