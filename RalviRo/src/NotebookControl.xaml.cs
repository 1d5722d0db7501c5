/*
 * Edits the notebook held as DataContext, which has a list of notes, a panel of common props
 * shared by every note, and a note editor bound to the list's single selection. When the
 * DataContext changes, the statistics subscription and the list source move to the new notebook. A
 * find panel filters the list by text in a note's title, text or props. Two splitters and their
 * toggle buttons size the props panel and the note editor inside dockPanel. ResizePanels splits
 * the space evenly, and a drag resizes one panel while keeping room for the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MelbeNix;

namespace RalviRo
{
    /// <summary>
    /// Interaction logic for NotebookControl.xaml
    /// </summary>
    public partial class NotebookControl : EntityControl
    {
        /// <summary>
        /// Ctrl+D command, created once in the static constructor and bound on the notes list to
        /// clear its selection.
        /// </summary>
        public static System.Windows.Input.RoutedUICommand DeselectCommand;

        static NotebookControl()
        {
            var ig = new System.Windows.Input.InputGestureCollection();
            ig.Add(new System.Windows.Input.KeyGesture(System.Windows.Input.Key.D, System.Windows.Input.ModifierKeys.Control));
            DeselectCommand = new System.Windows.Input.RoutedUICommand("Deselects all notes", "Deselect", typeof(NotebookControl), ig);
        }
        public NotebookControl()
        {
            // Set before InitializeComponent so that bindings built from the markup format dates
            // and numbers with the user's culture rather than WPF's default en-US.
            Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.Name);
            InitializeComponent();
            // Both commands are bound on the list, so Find and Deselect apply while focus is
            // inside the list.
            listViewNotes.CommandBindings.Add(new System.Windows.Input.CommandBinding(System.Windows.Input.ApplicationCommands.Find, Find_Executed, Find_CanExecute));
            listViewNotes.CommandBindings.Add(new System.Windows.Input.CommandBinding(DeselectCommand, DeselectCommand_Executed, DeselectCommand_CanExecute));
            DataContextChanged += new DependencyPropertyChangedEventHandler(NotebookWindow_DataContextChanged);
        }

        /// <summary>
        /// Focuses the name box with its text selected, so typing replaces the name straight away.
        /// </summary>
        public override void FirstOpen()
        {
            textBoxName.Focus();
            textBoxName.SelectAll();
        }

        void Find_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Find is offered only when the notebook has notes.
            e.CanExecute = Notebook.Notes.Count > 0;
        }
        void Find_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            ShowFind();
        }
        void DeselectCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !(listViewNotes.SelectedItem == null);
        }
        void DeselectCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            listViewNotes.SelectedIndex = -1;
        }
        
        /// <summary>
        /// Moves the statistics handler from the old notebook to the new one, so an old notebook no
        /// longer raises the update prompt. It then points the list and the editor at the new
        /// notebook, or clears both when the context is not a Notebook.
        /// </summary>
        void NotebookWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is Notebook)
            {
                (e.OldValue as Notebook).StatisticsHasChanged -= new EventHandler(NotebookControl_StatisticsHasChanged);
            }
            if (Notebook != null)
            {
                Notebook.StatisticsHasChanged += new EventHandler(NotebookControl_StatisticsHasChanged);
                listViewNotes.List = Notebook.Notes;
                // The editor's DataContext follows the list's SelectedItem, so choosing a note
                // shows it without any code here.
                noteControl.SetBinding(DockPanel.DataContextProperty, new System.Windows.Data.Binding("SelectedItem") { Source = listViewNotes });
            }
            else
            {
                listViewNotes.List = null;
                System.Windows.Data.BindingOperations.ClearBinding(noteControl, DockPanel.DataContextProperty);
            }
        }
        /// <summary>
        /// Only shows the update prompt; statistics are recomputed when the user asks, in
        /// OnUpdateStatistics.
        /// </summary>
        void NotebookControl_StatisticsHasChanged(object sender, EventArgs e)
        {
            gridUpdateStatistics.Visibility = Visibility.Visible;
        }
        void OnUpdateStatistics(object sender, RoutedEventArgs e)
        {
            gridUpdateStatistics.Visibility = Visibility.Hidden;
            Notebook.RefreshStatistics();
        }

        /// <summary>
        /// Null whenever the DataContext is anything other than a Notebook.
        /// </summary>
        public Notebook Notebook
        {
            get { return DataContext as Notebook; }
            private set { DataContext = value; }
        }

        private void buttonNewNote_Click(object sender, RoutedEventArgs e)
        {
            AddNewNote();
        }

        /// <summary>
        /// Clears any find filter first so the new note is visible. It names the note after the
        /// current count, e.g. "New Note 4" when three notes exist, then selects it, scrolls to it
        /// and selects its title for renaming.
        /// </summary>
        void AddNewNote()
        {
            HideFind();
            var note = new Note();
            // The title is set between BeginInit and EndInit, before the note joins the notebook.
            note.BeginInit();
            note.Title = "New Note " + (Notebook.Notes.Count + 1);
            note.EndInit();
            Notebook.Notes.Add(note);
            listViewNotes.SelectedItem = note;
            listViewNotes.ScrollIntoView(note);
            noteControl.SelectTitle();
        }

        public Note CurrentNote
        {
            get { return noteControl.Note; }
            set
            {
                noteControl.Note = value;
            }
        }

        private void listViewNotes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdatePanel3Visibility();
        }
        /// <summary>
        /// The editor is shown only when exactly one note is selected and the second splitter
        /// button is checked, and the panels are then resized to the new layout. The null check
        /// covers calls made before listViewNotes is assigned.
        /// </summary>
        void UpdatePanel3Visibility()
        {
            if (listViewNotes != null && listViewNotes.SelectedItemsCount == 1 &&
                splitterButton2.IsChecked.GetValueOrDefault())
            {
                noteControl.Visibility = Visibility.Visible;
            }
            else
            {
                noteControl.Visibility = Visibility.Collapsed;
            }
            ResizePanels();
        }
        private void listViewNotes_Activate(Entity entity)
        {
            // Activating a note turns on the editor toggle, which is how a collapsed editor is
            // reopened.
            splitterButton2.IsChecked = true;
        }
        private void textBoxFindValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            listViewNotes.SetFilter(Filter);
        }
        /// <summary>
        /// Case-insensitive substring match against the trimmed search text, and an empty search
        /// matches every note. Props are matched as "key=value", so searching "status=done" finds a
        /// note whose prop Status holds Done.
        /// </summary>
        private bool Filter(object o)
        {
            var n = o as Note;
            var str = textBoxFindValue.Text.Trim().ToLower();
            if (str == String.Empty) return true;
            if (n.Title.ToLower().Contains(str)) return true;
            // Text may be null and is checked, while the title is read without a check.
            if (n.Text != null && n.Text.ToLower().Contains(str)) return true;
            foreach (var p in n.Props)
            {
                string s = String.Format("{0}={1}", p.Key, p.ValueString).ToLower();
                if (s.Contains(str)) return true;
            }
            return false;
        }
        private void OnCloseFind(object sender, RoutedEventArgs e)
        {
            HideFind();
        }

        void ShowFind()
        {
            panelFind.Visibility = Visibility.Visible;
            textBoxFindValue.Focus();
        }
        /// <summary>
        /// Clearing the find text resets the filter. Focus then returns to the list, and the
        /// selected note is scrolled back into view.
        /// </summary>
        void HideFind()
        {
            panelFind.Visibility = Visibility.Hidden;
            textBoxFindValue.Text = "";
            listViewNotes.Focus();
            listViewNotes.ScrollIntoView(listViewNotes.SelectedItem);
        }

        /// <summary>
        /// Removing a common prop affects every note, so the user is asked first unless the
        /// notebook has no notes. No is the default button, and only Yes removes the prop.
        /// </summary>
        private void OnRemoveNoteProp(object sender, RoutedEventArgs e)
        {
            var prop = (sender as FrameworkElement).DataContext as ContainerBase;
            if (Notebook.Notes.Count == 0 || MessageBox.Show("Remove this prop (" + prop.Key + ") from every note in this notebook?", "Removing common prop", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                Notebook.CommonProps.Remove(prop);
            }
        }
        private void OnRenameNoteProp(object sender, RoutedEventArgs e)
        {
            var prop = (sender as FrameworkElement).DataContext as ContainerBase;

            // The dialog accepts only keys that are not already among the common props.
            var dialog = new EditStringDialog(prop.Key, (k) => !Notebook.CommonProps.Contains(k));
            dialog.Owner = Window.GetWindow(this);
            if (dialog.ShowDialog() == true)
            {
                prop.Key = dialog.Value;
            }
        }
        /// <summary>
        /// Adds a common prop under the trimmed key, with the trimmed default value when one is
        /// given, then clears both boxes. textBoxKey_TextChanged enables the add button only for a
        /// non-empty key that is not yet used.
        /// </summary>
        private void OnAddNoteProp(object sender, RoutedEventArgs e)
        {
            var prop = new StringContainer();
            if (!String.IsNullOrEmpty(textBoxDefaultValue.Text.Trim()))
            {
                prop.ValueString = textBoxDefaultValue.Text.Trim();
            }
            Notebook.CommonProps.Add(textBoxKey.Text.Trim(), prop);
            textBoxDefaultValue.Text = null;
            textBoxKey.Text = null;
        }
        private void textBoxKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            buttonAddNoteProp.IsEnabled = !String.IsNullOrEmpty(textBoxKey.Text.Trim()) && !Notebook.CommonProps.Contains(textBoxKey.Text.Trim());
        }
        private void OnMoveNotePropUp(object sender, RoutedEventArgs e)
        {
            var prop = (sender as Button).DataContext as ContainerBase;
            Notebook.CommonProps.MoveUp(prop);
        }
        private void OnMoveNotePropDown(object sender, RoutedEventArgs e)
        {
            var prop = (sender as Button).DataContext as ContainerBase;
            Notebook.CommonProps.MoveDown(prop);
        }

        /// <summary>
        /// Pointer position and panel height at the start of a splitter drag. Both splitters share
        /// these fields, since only one of them holds the mouse capture at a time.
        /// </summary>
        Point m_mouseDownPoint;
        double m_mouseDownHeight;
        /// <summary>
        /// A left double-click toggles the props panel. A single left press starts a drag by
        /// recording the start point and capturing the mouse, so moves keep arriving after the
        /// pointer leaves the splitter.
        /// </summary>
        private void splitter1_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                if (e.ClickCount == 2)
                {
                    splitterButton1.IsChecked = !splitterButton1.IsChecked;
                }
                else
                {
                    m_mouseDownPoint = e.GetPosition(dockPanel);
                    m_mouseDownHeight = panelTabs.ActualHeight;
                    Cursor = System.Windows.Input.Cursors.SizeNS;
                    splitter1.CaptureMouse();
                }
            }
        }

        private void splitter1_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Only a drag that started on this splitter, which captured the mouse, resizes.
            if (splitter1.IsMouseCaptured && e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                var p = e.GetPosition(dockPanel);
                var v = p - m_mouseDownPoint;
                // Dragging down grows the props panel by the distance moved.
                var h = m_mouseDownHeight + v.Y;

                // 30 pixels are reserved, and at least 50 are kept for the list below the two
                // panels. For example, a dock of 500 with an editor of 200 and a proposed height
                // of 260 leaves rem 10, so h drops by 40 to 220.
                var rem = dockPanel.ActualHeight - 30 - h - noteControl.ActualHeight;
                if (rem < 50)
                {
                    h -= (50 - rem);
                }

                if (panelTabs.Visibility == Visibility.Visible)
                {
                    // The height never goes below zero, and a hidden panel is not resized.
                    panelTabs.Height = h > 0 ? h : 0;
                }
            }
        }

        private void splitter1_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Releasing the capture ends the drag, since MouseMove checks IsMouseCaptured.
            splitter1.ReleaseMouseCapture();
            Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void splitter2_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                if (e.ClickCount == 2)
                {
                    splitterButton2.IsChecked = !splitterButton2.IsChecked;
                }
                else
                {
                    m_mouseDownPoint = e.GetPosition(dockPanel);
                    m_mouseDownHeight = noteControl.ActualHeight;
                    Cursor = System.Windows.Input.Cursors.SizeNS;
                    splitter2.CaptureMouse();
                }
            }
        }

        private void splitter2_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Only a drag that started on this splitter, which captured the mouse, resizes.
            if (splitter2.IsMouseCaptured && e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                var p = e.GetPosition(dockPanel);
                var v = p - m_mouseDownPoint;
                // The editor sits below its splitter, so dragging up (negative Y) makes it taller.
                var h = m_mouseDownHeight - v.Y;

                // Uses the same 30-pixel reserve and 50-pixel minimum as splitter1, measured here
                // against the props panel height.
                var rem = dockPanel.ActualHeight - 30 - h - panelTabs.ActualHeight;
                if (rem < 50)
                {
                    h -= (50 - rem);
                }
                if (noteControl.Visibility == Visibility.Visible)
                {
                    noteControl.Height = h > 0 ? h : 0;
                }
            }
        }

        private void splitter2_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            splitter2.ReleaseMouseCapture();
            Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void dockPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ResizePanels();
        }

        /// <summary>
        /// Skips the zero height seen before layout. With 30 pixels reserved, two visible panels
        /// each get a third and a single one gets half; for a dockPanel of 630 that is 200 each, or
        /// 300 alone.
        /// </summary>
        void ResizePanels()
        {
            if (dockPanel.ActualHeight > 0)
            {
                var sh = (dockPanel.ActualHeight - 30) / 2;
                var th = (dockPanel.ActualHeight - 30) / 3;
                if (panelTabs.IsVisible)
                {
                    panelTabs.Height = noteControl.IsVisible ? th : sh;
                }
                if (noteControl.IsVisible)
                {
                    noteControl.Height = panelTabs.IsVisible ? th : sh;
                }
            }
        }

        private void splitterButton1_IsCheckedChanged(object sender, RoutedEventArgs e)
        {
            // Collapsed rather than Hidden, so the panel gives up its space before ResizePanels
            // shares it out.
            panelTabs.Visibility = splitterButton1.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            ResizePanels();
        }

        private void splitterButton2_IsCheckedChanged(object sender, RoutedEventArgs e)
        {
            UpdatePanel3Visibility();
        }

        private void panelFind_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                HideFind();
            }
        }

        /// <summary>
        /// Insert in the list adds a note, and marking the event handled stops it from going
        /// further.
        /// </summary>
        private void listViewNotes_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Insert)
            {
                AddNewNote();
                e.Handled = true;
            }
        }
    }
}
