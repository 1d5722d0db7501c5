/*
 * Uploads a set of items to the account through a progress window. When the window loads, a
 * separate thread takes each item's byte block, compresses every non-empty one and records the
 * sizes. SerializeDone then checks the raw total against the account's left space and starts a
 * BackgroundWorker. For each block, the worker calls BeginUpload, sends the block in chunks, and
 * finishes with EndUploadResource or EndUploadEntity. Progress and messages are marshalled back to
 * the UI thread, and Closing or Cancel requests cancellation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Solratra;
using RalviRo.AccountServiceReference;

namespace RalviRo
{
	/// <summary>
	/// Base for anything the dialog uploads: GetDataBlock returns the uncompressed bytes, and
	/// Serialize skips a null or empty block.
	/// </summary>
	public abstract class UploadItem
	{
		public abstract byte[] GetDataBlock ();
	}

	public class ResourceUploadItem : UploadItem
	{
		IResourceProvider m_p;

		public ResourceUploadItem (string id, IResourceProvider p)
		{
			Id = id;
			m_p = p;
		}

		public string Id  { get ; private set; }
		public string ContentType { get { return m_p.GetContentType (Id) ; } }
		/// <summary>
		/// Reads from the provider on each call, so the bytes Serialize fetches are the ones
		/// uploaded.
		/// </summary>
		public override byte[] GetDataBlock ()
		{
			return m_p.GetResource (Id);
		}
	}

	public class EntityUploadItem : UploadItem
	{
		public EntityUploadItem (Entity entity, string stateId)
		{
			this.Entity = entity;
			StateId = stateId;
		}

		public Entity Entity  { get ;  private set; }
		public string StateId  { get ;  private set; }

		public override byte[] GetDataBlock ()
		{
			return MelbeNix.ElementSerializer.Instance.ToByteArray (Entity);
		}
	}

	public partial class UploadDialog : Window
	{
		IEnumerable<UploadItem> m_items;
		/// <summary>
		/// Filled by the serialize thread before the worker starts; the worker uploads in this
		/// dictionary's enumeration order, and an item listed twice makes Add throw.
		/// </summary>
		Dictionary<UploadItem, byte[]> m_compressedData = new Dictionary<UploadItem, byte[]> ();
		/// <summary>
		/// m_total counts raw bytes and is compared with LeftSpace; m_totalToUpload counts
		/// compressed bytes and is the progress denominator; m_uploaded counts compressed bytes
		/// sent so far.
		/// </summary>
		long m_total = 0;
		long m_totalToUpload = 0;
		long m_uploaded = 0;
		BackgroundWorker m_worker = new BackgroundWorker ();

		public UploadDialog (IEnumerable<UploadItem> items)
		{
			InitializeComponent ();
			m_items = items;
			// With a single item the total bar would repeat the item bar, so it is hidden.
			if (m_items.Count () == 1) {
				progressBarTotal.Visibility = System.Windows.Visibility.Collapsed;
				progressBarItem.Height = 22;
			}
			Loaded += UploadDialog_Loaded;
			Closing += this.UploadDialog_Closing;
			m_worker.DoWork += m_worker_DoWork;
			m_worker.RunWorkerCompleted += m_worker_RunWorkerCompleted;
			m_worker.WorkerSupportsCancellation = true;
		}

		void UploadDialog_Loaded (object sender, RoutedEventArgs e)
		{
			// Reading and compressing runs off the UI thread so the window stays responsive while
			// sizes are calculated.
			ThreadStart ts = new ThreadStart (Serialize);
			Thread t = new Thread (ts);
			t.Start ();
		}

		void Serialize ()
		{
			m_total = 0;
			foreach (UploadItem u in m_items) {
				byte[] data = u.GetDataBlock ();
				if (data != null && data.Length > 0) {
					m_total += data.Length;
					data = Zip.Compress (data);
					m_totalToUpload += data.Length;
					m_compressedData.Add (u, data);
				}
			}
			// Invoke blocks this thread until SerializeDone has run on the UI thread.
			Dispatcher.Invoke (new Action (SerializeDone));
		}

		void SerializeDone ()
		{
			// A dialog closed while the sizes were calculated uploads nothing.
			if (!IsVisible)
				return;
			calculating.Visibility = System.Windows.Visibility.Hidden;
			// The check uses uncompressed size: 10 MB that compresses to 4 MB still asks for
			// confirmation if less than 10 MB is left.
			if (m_total > AccountManager.Instance.AccountState.LeftSpace) {
				if (MessageBox.Show ("There is not enough space on your account! Continue anyway?",
					"Not enough space left", MessageBoxButton.YesNo, MessageBoxImage.Exclamation)
					== MessageBoxResult.No) {
					Close ();
					return;
				}
			}
			progress.Visibility = System.Windows.Visibility.Visible;

			BeginUpload ();
		}

		void UploadDialog_Closing (object sender, CancelEventArgs e)
		{
			// Cancel any upload
			if (m_worker.IsBusy) {
				buttonCancel.IsEnabled = false;
				m_worker.CancelAsync ();
				// Closing is held back until the worker stops; RunWorkerCompleted then sets
				// DialogResult, which closes the window, and this handler runs again with the
				// worker idle.
				e.Cancel = true;
			}
		}

		void m_worker_DoWork (object sender, DoWorkEventArgs e)
		{
			int size = 0;
			double percentage = 0;
			BackgroundWorker b;
			UploadItem u;
			byte[] data;
			byte[] checksum;

			foreach (KeyValuePair<UploadItem, byte[]> p in m_compressedData) {
				// Check for cancel
				b = sender as BackgroundWorker;
				if (b.CancellationPending) {
					// Cancel event raised by upload dialog
					e.Cancel = true;
					break;
				}

				u = p.Key;
				data = p.Value;
				// The checksum covers the compressed bytes, the same bytes that are sent.
				checksum = Common.ComputeChecksum (data);

				// Chunkify data and upload in chunks
				Chunkifier ch = new Chunkifier (data);

				// Begin upload (create online temp buffer)
				if (AccountManager.Instance.BeginUpload (data.Length)) {

					for (int i = 0; i < ch.Chunks; i++) {
						// Check for cancel
						b = sender as BackgroundWorker;
						if (b.CancellationPending) {
							// Cancel event raised by upload dialog
							e.Cancel = true;
							break;
						}

						byte[] chunk = ch.GetChunk (i, out size, out percentage);
						// Upload each chunk (fill online temp buffer)
						if (AccountManager.Instance.UploadChunk (chunk, i * ch.ChunkSize)) {
							// Update with total percentage
							UpdateUI (size, percentage);
						} else {
							// A failed chunk stops only this item's loop; the End call below still
							// runs.
							ShowDialog ("Failed uploading chunk!");
							break;
						}
					}
				} else
					ShowDialog ("Failed initiating upload!");

				// End upload (decompress/deserialize temp buffer and move file/entity/permission to new location)
				UploadResult result = UploadResult.Undefined;
				// The End call runs even after a failed BeginUpload or a cancel, passing e.Cancel
				// as the cancelled flag.
				if (u is ResourceUploadItem) {
					ResourceUploadItem r = u as ResourceUploadItem;
					result = AccountManager.Instance.EndUploadResource (r.Id, r.ContentType, checksum, e.Cancel);
				} else if (u is EntityUploadItem) {
					EntityUploadItem r = u as EntityUploadItem;
					result = AccountManager.Instance.EndUploadEntity (r.StateId, checksum, e.Cancel);
				}

				// Any Failed result cancels the whole run; OutOfSpace is reported ahead of
				// ChecksumError when both flags are set.
				if (result.IsFlagSet (AccountServiceReference.UploadResult.Failed)) {
					e.Cancel = true;

					if (result.IsFlagSet (AccountServiceReference.UploadResult.OutOfSpace))
						ShowDialog ("Out of space!");
					else if (result.IsFlagSet (AccountServiceReference.UploadResult.ChecksumError))
						ShowDialog ("Checksum error!");
					else
						ShowDialog ("Failed!");

					// Stop upload
					break;
				}
			}
		}

		public int GetFileId (string filePath)
		{
			if (filePath == null)
				return 0;
			// Hash of the lower-cased path, so paths differing only in case give the same id; null
			// gives 0.
			return filePath.ToLowerInvariant ().GetHashCode ();
		}

		void m_worker_RunWorkerCompleted (object sender, RunWorkerCompletedEventArgs e)
		{
			// Cancelled is true after a user cancel or a Failed end result, so DialogResult
			// becomes false.
			DialogResult = !e.Cancelled;
		}

		void BeginUpload ()
		{
			m_worker.RunWorkerAsync ();
		}

		void ShowDialog (string message)
		{
			if (!Dispatcher.CheckAccess ()) {
				Dispatcher.Invoke (new Action<string> (ShowDialog), message);
				return;
			}
			MessageBox.Show (this, message);
		}

		void UpdateUI (int size, double percentage)
		{
			if (!Dispatcher.CheckAccess ()) {
				Dispatcher.Invoke (new Action<int, double> (UpdateUI), size, percentage);
				return;
			}
			m_uploaded += size;

			// Example: 3 MB sent of 12 MB compressed sets the bar to 25.
			progressBarTotal.Value = (double)m_uploaded / (double)m_totalToUpload * 100.0;
			progressBarItem.Value = percentage * 100.0;
			textBlockInfo.Text = string.Format ("Uploaded: {0} ({1:p1})", (DataWeight)m_uploaded, (double)m_uploaded / (double)m_totalToUpload);

			// If total progress is 100%, disable cancel button
			if (progressBarTotal.Value == 100.0)
				buttonCancel.IsEnabled = false;
		}

		void buttonCancel_Click (object sender, System.Windows.RoutedEventArgs e)
		{
			buttonCancel.IsEnabled = false;
			if (m_worker.IsBusy)
				m_worker.CancelAsync ();
			else
				DialogResult = false;
		}
	}
}
