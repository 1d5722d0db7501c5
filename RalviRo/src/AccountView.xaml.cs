/*
 * Shows the signed-in account's entities in a list, with a bar of used against free space. It also
 * offers routed commands to log in or out, refresh, purge, open properties, navigate, delete and
 * show account details. UpdateUI rebuilds the view from AccountManager.Instance.AccountState, both
 * when the window loads and whenever the manager raises StateChanged. The list's mouse handlers
 * drag the selected EntityState. Dropping an EntityProxy checks it in, and holding Shift while
 * dragging an EntityState reorders the list. Window bounds are restored from settings in the
 * constructor and saved when the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ServiceModel;
using MelbeNix;

namespace RalviRo
{
	/// <summary>
	/// Displays online account for account.
	/// </summary>
	public partial class AccountView : Window
	{
		public static RoutedUICommand LoginCommand = new RoutedUICommand();
		public static RoutedUICommand LogoutCommand = new RoutedUICommand();
		public static RoutedUICommand UpdateCommand = new RoutedUICommand();
		public static RoutedUICommand PurgeCommand = new RoutedUICommand();
		public static RoutedUICommand PropertiesCommand = new RoutedUICommand();
		public static RoutedUICommand NavigateCommand = new RoutedUICommand();
		public static RoutedUICommand AccountCommand = new RoutedUICommand();

		/// <summary>
		/// DeleteCommand is the only command here built with a text and a gesture, so pressing
		/// Delete in this window runs Delete_Executed once Delete_CanExecute allows it.
		/// </summary>
		public static RoutedUICommand DeleteCommand = new RoutedUICommand("Remove", "Remove", typeof(AccountView), new InputGestureCollection() { new KeyGesture(Key.Delete) });

		/// <summary>
		/// This is the list-relative point where a single left press happened; while it is null,
		/// MouseMove cannot start a drag. PreviewMouseDown sets it, and mouse-up or the end of a
		/// drag clears it.
		/// </summary>
		private Point? m_mouseDownPoint;
		/// <summary>
		/// This is true only while DoDragDrop is running, so that MouseMove does not start a second
		/// drag during it.
		/// </summary>
		private bool m_dragging;
		/// <summary>
		/// This holds the token of the item pressed before a drag, or null for empty space.
		/// PreviewDragOver uses it to find the dragged state and to skip hovering over that same
		/// item.
		/// </summary>
		private string m_draggingToken;

		public AccountView()
		{
			// The window language is set from the current culture so that bindings format values
			// in the user's culture instead of the WPF default.
			this.Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.Name);
			InitializeComponent();

			// The saved bounds are restored here, and AccountView_Closing writes them back when
			// the window closes.
			this.Left = App.CurrentApp.Settings.AccountWindowRect.Left;
			this.Top = App.CurrentApp.Settings.AccountWindowRect.Top;
			this.Width = App.CurrentApp.Settings.AccountWindowRect.Width;
			this.Height = App.CurrentApp.Settings.AccountWindowRect.Height;

			this.Loaded += new RoutedEventHandler(OnlineView_Loaded);
			this.Closing += new System.ComponentModel.CancelEventHandler(AccountView_Closing);
			this.Closed += new EventHandler(AccountView_Closed);
			// The handler is removed again in AccountView_Closed. A new delegate over the same
			// method and target compares equal to this one, so that removal matches.
			AccountManager.Instance.StateChanged += new EventHandler(Instance_StateChanged);

			// Each binding pairs an Executed handler with a CanExecute handler, and WPF requeries
			// CanExecute to enable or disable the controls bound to each command.
			this.CommandBindings.Add(new CommandBinding(LoginCommand, Login_Executed, Login_CanExecute));
			this.CommandBindings.Add(new CommandBinding(LogoutCommand, Logout_Executed, Logout_CanExecute));
			
			this.CommandBindings.Add(new CommandBinding(PropertiesCommand, Properties_Executed, Properties_CanExecute));
			this.CommandBindings.Add(new CommandBinding(NavigateCommand, Navigate_Executed, Navigate_CanExecute));
			this.CommandBindings.Add(new CommandBinding(DeleteCommand, Delete_Executed, Delete_CanExecute));

			this.CommandBindings.Add(new CommandBinding(AccountCommand, Account_Executed, Account_CanExecute));
			this.CommandBindings.Add(new CommandBinding(UpdateCommand, Update_Executed, Update_CanExecute));
			this.CommandBindings.Add(new CommandBinding(PurgeCommand, Purge_Executed, Purge_CanExecute));
		}
		
		void AccountView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Bounds are stored only in the Normal state; a maximized or minimized window keeps
			// the previously saved rectangle.
			if (this.WindowState == WindowState.Normal)
			{
				App.CurrentApp.Settings.AccountWindowRect = new Rect(this.Left, this.Top, this.Width, this.Height);
			}
		}

		void AccountView_Closed(object sender, EventArgs e)
		{
			AccountManager.Instance.StateChanged -= new EventHandler(Instance_StateChanged);
		}

		/// <summary>
		/// StateChanged may be raised from any thread, and UpdateUI marshals itself to the UI
		/// thread when needed.
		/// </summary>
		void Instance_StateChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		void OnlineView_Loaded(object sender, RoutedEventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// This is null when nothing is selected or when the selected item is not an EntityState.
		/// </summary>
		private EntityState SelectedEntityState { get { return this.listViewEntities.SelectedItem as EntityState; } }

		/// <summary>
		/// Settings are loaded by the state's id and then shown in a modal dialog owned by this
		/// window, after which focus returns to the list. If the settings are null, only a message
		/// box is shown.
		/// </summary>
		private void OpenStateDialog(EntityState state)
		{
			EntitySettings settings = AccountManager.LoadSettings(state.Id);
			if (settings != null)
			{
				new EntityStateDialog(state, settings) { Owner = this }.ShowDialog();
				this.listViewEntities.Focus();
			}
			else
			{
				MessageBox.Show("Settings could not be loaded!");
			}
		}

		/// <summary>
		/// F5 triggers the same state refresh as UpdateCommand.
		/// </summary>
		private void Window_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.F5)
			{
				AccountManager.UpdateState();
			}
		}
		
		/// <summary>
		/// Updates the UI.
		/// </summary>
		void UpdateUI()
		{
			// On a non-UI thread, Dispatcher.Invoke reruns this method synchronously on the UI
			// thread, and this call then returns without touching any controls.
			if (!this.Dispatcher.CheckAccess())
			{
				// Invoke on UI thread
				this.Dispatcher.Invoke(new Action(UpdateUI));
				return;
			}

			// Find current token
			string token = this.SelectedEntityState != null ? this.SelectedEntityState.Token : null;

			// The token is read before ItemsSource is replaced, so the same entity can be
			// reselected after the refresh.
			if (AccountManager.Instance.AccountState != null)
			{
				double percentage = AccountManager.Instance.AccountState.UsedPercentage;
				// Star widths split the bar in proportion. For example, a UsedPercentage of 0.25
				// gives free 0.75* and used 0.25*, so the used column takes a quarter of the
				// width.
				this.columnFree.Width = new GridLength(1 - percentage, GridUnitType.Star);
				this.columnUsed.Width = new GridLength(percentage, GridUnitType.Star);
				// Both text blocks show the same remaining-space string.
				this.textBlockSpaceLeft2.Text = this.textBlockSpaceLeft.Text = AccountManager.Instance.AccountState.LeftSpaceToString;
				this.listViewEntities.ItemsSource = AccountManager.Instance.AccountState.Entities;
				// The entity that was selected before the refresh is looked up again by its saved
				// token.
				this.listViewEntities.SelectedItem = AccountManager.Instance.AccountState.GetEntityByPath(token);
			}
			else
			{
				// With no account state, the used column fills the whole bar, both texts are
				// cleared and the list is emptied.
				this.columnFree.Width = new GridLength(0, GridUnitType.Star);
				this.columnUsed.Width = new GridLength(1, GridUnitType.Star);
				this.textBlockSpaceLeft2.Text = this.textBlockSpaceLeft.Text = null;
				this.listViewEntities.ItemsSource = null;
			}
		}
		
		/// <summary>
		/// This preview handler selects the item under the cursor itself, opens the properties
		/// dialog on a left double-click and records where a drag may start.
		/// </summary>
		private void listViewEntities_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			this.listViewEntities.Focus();
			// The drag start is reset on every press, so only a single left press, set below, arms
			// a drag.
			m_mouseDownPoint = null;

			ListViewItem item = Solratra.CommonWpf.GetContainerUnderCursor(this.listViewEntities);

			if (item != null)
			{
				// The item is selected here so that SelectedEntityState is already set when
				// MouseMove checks it.
				item.IsSelected = true;
				item.Focus();

				// Double clicking item opens properties
				if (e.ClickCount == 2)
				{
					EntityState state = item.DataContext as EntityState;
					if (e.ChangedButton == MouseButton.Left && state != null)
					{
						this.OpenStateDialog(state);
						// Marking the event handled keeps the list from processing the
						// double-click itself.
						e.Handled = true;
					}
				}
			}
			else
			{
				// A press on empty space clears the selection.
				this.listViewEntities.SelectedItem = null;
			}

			if (e.ChangedButton == MouseButton.Left && e.ClickCount == 1)
			{
				m_mouseDownPoint = e.GetPosition(this.listViewEntities);
				m_draggingToken = item != null ? (item.DataContext as EntityState).Token : null;
			}
		}

		/// <summary>
		/// This handles a drop onto the list; only Copy drops, which the drag handlers set for
		/// EntityProxy data, are processed.
		/// </summary>
		private void listViewEntities_Drop(object sender, DragEventArgs e)
		{
			if (Solratra.Common.IsFlagSet(e.Effects, DragDropEffects.Copy))
			{
				EntityProxy proxy = e.Data.GetData(typeof(EntityProxy)) as EntityProxy;
				// Nothing is checked in while logged out, when there is no account state.
				if (proxy != null && AccountManager.Instance.AccountState != null)
				{
					EntityState state = AccountManager.Instance.AccountState.GetEntityState(proxy.Id);
					// Check-in runs when there is no state for the proxy's id, or when the
					// existing state points to another entity id or revision. An identical id and
					// revision is skipped without any prompt.
					if (state == null || state.EntityId != proxy.Entity.Id || state.EntityRev != proxy.Entity.Revision)
					{
						if (state != null)
						{
							// One entity with same entity ID exists, ask
							bool reverseSides = state.Modified > proxy.Modified;  
							// reverseSides is true when the existing state was modified later than
							// the proxy, and then the prompt adds "(newer)" to warn that newer
							// data would be replaced.
							bool? result = App.CurrentApp.ShowMessageBox("Overwrite existing " + (reverseSides ? "(newer) " : "") + "entity?", "Overwriting",
								MessageBoxButton.YesNoCancel, App.QuestionIcon);
							// Both No (false) and Cancel (null) abandon the drop.
							if (result == false || result == null)
							{
								e.Handled = true;
								return;
							}
						}

						EntityHelper.CheckInEntity(proxy.Id, proxy.Entity);

						// The state is read again after check-in so that the list selects the
						// entry it produced.
						state = AccountManager.Instance.AccountState.GetEntityState(proxy.Id);
						this.listViewEntities.SelectedItem = state;
						this.listViewEntities.Focus();
					}
				}
			}
			// The drop is marked handled on every path, including when nothing was checked in.
			e.Handled = true;
		}
		
		
		/// <summary>
		/// This runs repeatedly while data is dragged over the list: proxies get Copy, states get
		/// Move, and anything else gets None.
		/// </summary>
		private void listViewEntities_PreviewDragOver(object sender, DragEventArgs e)
		{
			
			if (e.Data.GetDataPresent(typeof(EntityProxy)))
			{
				e.Effects = DragDropEffects.Copy;
			} 
			else if (e.Data.GetDataPresent(typeof(EntityState)))
			{
				e.Effects = DragDropEffects.Move;
				// Reorder entities while shift is held
				if (Solratra.Common.IsFlagSet(Keyboard.Modifiers, ModifierKeys.Shift))
				{
					ListViewItem item = Solratra.CommonWpf.GetContainerUnderCursor(this.listViewEntities);
					// A reorder happens only when the hovered item is not the dragged one, which
					// is compared by the token stored at mouse-down.
					if (item != null && (item.DataContext as EntityState).Token != m_draggingToken)
					{
						EntityState state = AccountManager.Instance.AccountState.GetEntityByPath(m_draggingToken);
						var oldIndex = AccountManager.Instance.AccountState.Entities.IndexOf(state);
						var newIndex = AccountManager.Instance.AccountState.Entities.IndexOf(item.DataContext as EntityState);
						// Both indices are looked up in the current Entities list on every
						// DragOver, so they take account of moves made earlier in the same drag.
						AccountManager.Move(oldIndex, newIndex);
					}
				}
			}
			else
			{
				e.Effects = DragDropEffects.None;
			}

			e.Handled = true;
		}
		
		/// <summary>
		/// When the drag enters the list, a proxy is accepted only while account state exists. The
		/// existing state with the proxy's id gets selected, and if there is none, the selection is
		/// cleared.
		/// </summary>
		private void listViewEntities_PreviewDragEnter(object sender, DragEventArgs e)
		{
			// While logged out there is no account state, and an entity is refused.
			if (e.Data.GetDataPresent(typeof(EntityProxy)) && AccountManager.Instance.AccountState != null)
			{
				e.Effects = DragDropEffects.Copy;

				// Select the existing state of the dragged entity
				EntityProxy proxy = e.Data.GetData(typeof(EntityProxy)) as EntityProxy;
				EntityState state = AccountManager.Instance.AccountState.GetEntityState(proxy.Id);
				this.listViewEntities.SelectedItem = state;
			}
			else if (e.Data.GetDataPresent(typeof(EntityState)))
			{
				e.Effects = DragDropEffects.Move;
			}
			else
			{
				e.Effects = DragDropEffects.None;
			}

			e.Handled = true;
		}

		/// <summary>
		/// A drag starts only when it is armed, not already running and an entity is selected, and
		/// the pointer has moved more than 10 units. For example, going from (0,0) to (6,8) gives a
		/// length of exactly 10 and does not start a drag, while going to (9,9) gives about 12.7
		/// and does.
		/// </summary>
		private void listViewEntities_MouseMove(object sender, MouseEventArgs e)
		{
			EntityState state = this.SelectedEntityState;
			if (!m_dragging && m_mouseDownPoint.HasValue && state != null)
			{
				Vector diff = m_mouseDownPoint.Value - e.GetPosition(this.listViewEntities);
				if (diff.Length > 10)
				{
					// DoDragDrop blocks until the drop finishes, so the flags and the mouse
					// capture are reset only after the whole drag is over.
					if (this.listViewEntities.CaptureMouse())
					{
						m_dragging = true;
						// The EntityState itself is the drag data, which the drag handlers
						// recognise as a Move.
						DragDrop.DoDragDrop(this.listViewEntities, state, DragDropEffects.Copy | DragDropEffects.Move);
						m_mouseDownPoint = null;
						m_dragging = false;
						this.listViewEntities.ReleaseMouseCapture();
					}
				}
			}


		} 

		private void listViewEntities_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			// Releasing the button disarms any pending drag.
			m_mouseDownPoint = null;

		}

		#region Commands

		/// <summary>
		/// Login is enabled only while not authenticated. Logout, Update, Purge and Account require
		/// authentication.
		/// </summary>
		private void Login_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !AccountManager.Instance.IsAuthenticated;
		}

		private void Login_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			App.CurrentApp.ShowLoginDialog();
		}

		private void Logout_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = AccountManager.Instance.IsAuthenticated;
		}

		private void Logout_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			AccountManager.Logout();
		}
		
		private void Update_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = AccountManager.Instance.IsAuthenticated;
		}

		private void Update_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			AccountManager.UpdateState();
		}

		private void Purge_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = AccountManager.Instance.IsAuthenticated;
		}

		private void Purge_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			AccountManager.PurgeResources();
		}

		private void Properties_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Properties and Delete additionally need a selected entity, and Navigate also needs
			// that entity to be published.
			e.CanExecute = AccountManager.Instance.IsAuthenticated && this.SelectedEntityState != null;
		}

		private void Properties_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			this.OpenStateDialog(SelectedEntityState);
		}

		private void Navigate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = AccountManager.Instance.IsAuthenticated && this.SelectedEntityState != null && this.SelectedEntityState.IsPublished;
		}

		private void Navigate_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			AccountManager.NavigateTo(SelectedEntityState);
		}

		private void Delete_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = AccountManager.Instance.IsAuthenticated && this.SelectedEntityState != null;
		}

		private void Delete_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// Only an explicit Yes (true) deletes; No and Cancel leave the entity in place.
			bool? result = MessageBoxDialog.Show("Deleting entity", "Delete this entity? (including comments)", MessageBoxButton.YesNoCancel, App.QuestionIcon);
			if (result == true)
			{
				AccountManager.RemoveEntity(SelectedEntityState.Id);
			}		
		}

		private void Account_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = AccountManager.Instance.IsAuthenticated;
		}

		private void Account_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// The account dialog opens only if the state refresh returns true.
			if (AccountManager.UpdateState())
			{
				new AccountPropertiesDialog() { Owner = this }.ShowDialog();
			}
		}

		#endregion
	}
}
