/*
 * Downloads a series of items on a BackgroundWorker, chunk by chunk into memory. Each item is
 * checked against the server checksum, decompressed and added to Downloaded. Loading starts the
 * worker. Closing or pressing Cancel while it is busy only requests cancellation, and completion
 * sets DialogResult, which closes the window. Progress updates and messages from the worker are
 * marshalled to the UI thread with a synchronous Dispatcher.Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Solratra;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace RalviRo
{
	/// <summary>
	/// Dialog for downloading content to account.
	/// </summary>
	public partial class DownloadDialog : Window
	{
		/// <summary>
		/// The items are enumerated several times (Sum, Count, foreach), so the sequence must yield
		/// the same items each time.
		/// </summary>
		private IEnumerable<DownloadItem> m_items;
		/// <summary>
		/// This is the denominator for the total progress; DoWork corrects it for each entity item
		/// once the real size is known.
		/// </summary>
		private Int64 m_totalToDownload;
		/// <summary>
		/// This is the running byte count, changed only on the UI thread in UpdateProgressBars.
		/// </summary>
		private Int64 m_downloaded;

		/// <summary>
		/// The downloaded and decompressed data.
		/// </summary>
		public Collection<DataBlock> Downloaded = new Collection<DataBlock>();

		private BackgroundWorker m_worker = new BackgroundWorker();

		public DownloadDialog(IEnumerable<DownloadItem> items)
		{
			InitializeComponent();

			m_items = items;
			// For example, items weighing 100, 200 and 300 give a total of 600.
			m_totalToDownload = items.Sum(res => res.CompressedWeight);

			// Hide total progress bar if only downloading one file  
			if (m_items.Count() == 1)  
			{  
				// With a single item, the total bar is hidden and the item bar is made taller in
				// its place.
				this.progressBarTotal.Visibility = Visibility.Collapsed;  
				this.progressBarItem.Height = 22;  
			}  

			this.Loaded += new RoutedEventHandler(DownloadResourcesDialog_Loaded);
			this.Closing += new System.ComponentModel.CancelEventHandler(DownloadResourcesDialog_Closing);
			m_worker.DoWork += new DoWorkEventHandler(m_worker_DoWork);
			m_worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_worker_RunWorkerCompleted);
			m_worker.WorkerSupportsCancellation = true;
		}

		void DownloadResourcesDialog_Loaded(object sender, RoutedEventArgs e)
		{
			BeginDownload();
		}

		/// <summary>
		/// Closing while the worker is busy cancels the close and requests cancellation. Completion
		/// then sets DialogResult, which closes the window because the worker is no longer busy.
		/// </summary>
		void DownloadResourcesDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancel download if still busy
			if (m_worker.IsBusy)
			{
				this.buttonCancel.IsEnabled = false;
				this.m_worker.CancelAsync();
				e.Cancel = true;
			}
		}

		void m_worker_DoWork(object sender, DoWorkEventArgs e)
		{
			foreach (DownloadItem item in m_items)
			{
				// Cancellation is checked before each item and again before each chunk.
				if ((sender as BackgroundWorker).CancellationPending)
				{
					e.Cancel = true;
					break;
				}

				int size = 0;
				bool ok = false;
				AccountManager.DownloadInfo resInfo = null;
				String contentType = null;
				
				// A resource counts as started when its info is not null, and an entity counts as
				// started when it returns a size greater than zero.
				if (item is ResourceDownloadItem)
				{
					ResourceDownloadItem resItem = item as ResourceDownloadItem;
					resInfo = AccountManager.Instance.BeginDownloadResource(resItem.Id);
					ok = (resInfo != null);
					if (ok)
					{
						size = resInfo.Size;
						contentType = resInfo.ContentType;
					}
				}
				else if (item is EntityDownloadItem)
				{
					EntityDownloadItem entityItem = item as EntityDownloadItem;	
					size = AccountManager.Instance.BeginDownloadEntity(entityItem.StateId);
					ok = (size > 0);
					contentType = MimeType.XmlText.Value;

					// Update total bytes to download, since entity
					// is compressed separately from resources
					this.m_totalToDownload -= entityItem.CompressedWeight;
					this.m_totalToDownload += size;
				}
			
				// Both item kinds set size, so a download of zero bytes is not started.
				if (ok && size > 0)
				{
					// Download chunks into memory
					byte[] data = new byte[size];
					// The Chunkifier over the buffer sets the chunk count and chunk size. Chunk c
					// is requested at offset c*ChunkSize, and GetChunk gives its length and the
					// item fraction reached.
					Chunkifier chunkifier = new Chunkifier(data);
					for (int c = 0; c < chunkifier.Chunks; c++)
					{
						if ((sender as BackgroundWorker).CancellationPending)
						{
							e.Cancel = true;
							break;
						}

						int chunkSize = 0;
						double percentage = 0;

						byte[] tempChunk = chunkifier.GetChunk(c, out chunkSize, out percentage);
					
						byte[] chunk = AccountManager.Instance.DownloadChunk(c*chunkifier.ChunkSize, chunkSize);

						if (chunk != null)
						{
							// The chunk is copied into the buffer at the same offset it was
							// requested from.
							chunk.CopyTo(data, c*chunkifier.ChunkSize);
							UpdateProgressBars(chunkSize, percentage);
						}
						else
						{
							ShowDialog("Failed downloading chunk!");
							// A failed chunk ends this item's loop; EndDownload below still runs.
							break;
						}
					}

					// End download, and check checksum
					byte[] checkSum = AccountManager.Instance.EndDownload(e.Cancel);
					// The server checksum is compared with one computed over the still-compressed
					// bytes. A null or mismatched checksum is reported unless the download was
					// cancelled.
					if (checkSum != null && checkSum.SequenceEqual(Common.ComputeChecksum(data)))
					{
						// Decompress
						data = Zip.Decompress(data);
						if (data != null)
						{
							// Keep decompressed data
							this.Downloaded.Add(new DataBlock
							{
								ContentType = contentType,							
								Data = data
							});
						}
					}
					else if (!e.Cancel)
					{
						ShowDialog("Failed downloading! (checksum error)");
					}
				}
				else
				{
					ShowDialog("Failed initiating download!");
				}
			}
		}

		void m_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// DialogResult is true unless the worker was cancelled.
			this.DialogResult = !e.Cancelled;
		}
		
		/// <summary>
		/// Start download in background thread.
		/// </summary>
		void BeginDownload()
		{
			m_worker.RunWorkerAsync();
		}

		/// <summary>
		/// Shows message box from worker thread.
		/// </summary>
		/// <param name="message"></param>
		void ShowDialog(string message)
		{
			// Invoke is synchronous, so the worker waits until the message box is dismissed.
			if (!this.Dispatcher.CheckAccess())
			{
				this.Dispatcher.Invoke(new Action<String>(ShowDialog), message);
				return;
			}
			MessageBox.Show(this, message);
		}

		/// <summary>
		/// Updates the download progress bars.
		/// </summary>
		/// <param name="size"></param>
		/// <param name="percentage"></param>
		void UpdateProgressBars(int size, double percentage)
		{
			if (!this.Dispatcher.CheckAccess())
			{
				this.Dispatcher.Invoke(new Action<int, double>(UpdateProgressBars), size, percentage);
				return;
			}

			m_downloaded += size;
			// For example, 300 of 600 bytes sets the total bar to 50.
			this.progressBarTotal.Value = (double)m_downloaded / (double)m_totalToDownload * 100;
			this.progressBarItem.Value = percentage * 100;
			this.textBlockInfo.Text = String.Format("Downloaded: {0} ({1:p1})", (DataWeight)m_downloaded, (double)m_downloaded / (double)m_totalToDownload);

			// Cancel is disabled once the total reaches exactly 100.
			if (this.progressBarTotal.Value == 100)
			{
				this.buttonCancel.IsEnabled = false;
			}
		}

		void buttonCancel_Click(object sender, RoutedEventArgs e)
		{
			this.buttonCancel.IsEnabled = false;
			// When the worker is no longer busy, the dialog closes with a result of false.
			if (m_worker.IsBusy)
			{
				m_worker.CancelAsync();
			}
			else
			{
				// Cancel already completed, closing dialog
				this.DialogResult = false;
			}
		}
	}
}
