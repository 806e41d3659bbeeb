/*
 * Runs a mailbox conversion behind a progress dialog. A BackgroundWorker goes through each
 * StorageDocument's PST folders and copies their messages to one of four places: a new PST that
 * can be split by size, per-folder files written by the Aspose save calls (EML, EMLX, MSG, vCard,
 * ICS, HTML, MHTML or mbox), an IMAP server, or Exchange through EWS. StartConversion runs on the
 * GTK thread and pumps the main loop while the worker runs. Meanwhile the worker writes
 * statusText, sourceText, folderText and progressPercent, and the loop copies those fields into
 * the labels. The two buttons set cancelRequested and skipFolderRequested, which the worker polls
 * between folders and messages. For each folder the target chain is built first and an
 * ExportFolderTo method then streams the messages into it.
 */
using Aspose.Email;
using Aspose.Email.Calendar;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using Gtk;
using Localization;
using Microsoft.Exchange.WebServices.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;

using System.Linq;
namespace App.Mail
{
	public partial class ConvertProgressDialog : Dialog
	{
		/// <summary>
		/// The platform's directory separator, cached by the constructor and used to join every
		/// output path, working-file path and IMAP path built here.
		/// </summary>
		private string separator;
		/// <summary>
		/// The IMAP folder that receives the current PST folder's messages. The IMAP branch of
		/// ConvertStorage sets it for each folder, and ExportFolderToImap uploads nothing while it
		/// is null.
		/// </summary>
		public ImapFolderInfo CurrentImapFolder;
		private ImapFolderInfoCollection imapFolders;
		private BackgroundWorker worker;
		private bool isWorking = false;
		/// <summary>
		/// The bar position shared with the GTK thread. ReportProgress writes it on the worker, and
		/// the StartConversion loop copies it into the progress bar.
		/// </summary>
		private int progressPercent = 0;
		/// <summary>
		/// Full path of the PST being written. NextPstPath sets it, OpenTargetStorage opens it, and
		/// ExportFolderToPst reads its size on disk to decide when to split.
		/// </summary>
		public string CurrentPstPath;
		/// <summary>
		/// Number appended to the next split part's file name. NextPstPath uses it and then
		/// increments it, so the first part gets whatever value the caller set (0 by default).
		/// </summary>
		public int SplitIndex;
		/// <summary>
		/// The open output PST. CloseTargetStorage disposes it and NextPstPath plus
		/// OpenTargetStorage replace it at every split, so any folder handles taken from the old
		/// file must be fetched again.
		/// </summary>
		public PersonalStorage TargetStorage;
		/// <summary>
		/// Folder inside TargetStorage that receives messages. GetOrCreateFolder sets it, and if
		/// that walk throws it keeps its previous value.
		/// </summary>
		private FolderInfo targetFolder;
		private FolderInfo calendarFolder;
		private FolderInfo contactsFolder;
		private FolderInfo journalFolder;
		private FolderInfo notesFolder;
		private FolderInfo extraFolder;
		/// <summary>
		/// Exchange folder that receives the current PST folder's items; the Exchange branch of
		/// ConvertStorage sets it for each folder through GetExchangeFolder.
		/// </summary>
		private Folder exchangeFolder;
		private bool spareFlag1 = false;
		private bool spareFlag2 = false;
		/// <summary>
		/// Set from the GTK thread by the action button and read by the worker between folders and
		/// messages; no lock is used, each side only reads or writes the single bool.
		/// </summary>
		private bool cancelRequested = false;
		/// <summary>
		/// Set by the skip button; each ConvertStorage branch clears it before exporting a folder,
		/// so a skip only ends the folder currently being copied.
		/// </summary>
		private bool skipFolderRequested = false;
		/// <summary>
		/// Folders chosen for the current document, in the order they are converted; CollectFolders
		/// rebuilds the list for each document.
		/// </summary>
		private List<FolderInfo> foldersToConvert;
		private Frame frame;
		private Alignment alignment;
		private VBox mainBox;
		private HBox destinationBox;
		private Label destinationCaptionLabel;
		private VSeparator destinationSeparator;
		private Label destinationLabel;
		private HSeparator destinationRule;
		private HBox formatBox;
		private Label formatCaptionLabel;
		private VSeparator formatSeparator;
		private Label editionLabel;
		private Label formatLabel;
		private VSeparator editionSeparator;
		private Label editionCaptionLabel;
		private HSeparator formatRule;
		private HBox folderBox;
		private Label folderCaptionLabel;
		private VSeparator folderSeparator;
		private Label folderLabel;
		private HSeparator folderRule;
		private HBox sourceBox;
		private Label sourceCaptionLabel;
		private VSeparator sourceSeparator;
		private Label sourceLabel;
		private HSeparator sourceRule;
		private HBox statusBox;
		private Label statusCaptionLabel;
		private VSeparator statusSeparator;
		private Label statusLabel;
		private HSeparator statusRule;
		private ProgressBar progressBar;
		private Label footerLabel;
		private Button actionButton;
		private Button skipButton;
		public PersonalStorage SourceStorage { get; set; }
		public TreeView FolderTree { get; set; }
		public string OutputFormat { get; set; }
		public string WorkingDirectory { get; set; }
		public string Edition { get; set; }
		public string DestinationPath { get; set; }
		public bool SplitOutput { get; set; }
		public int SplitSizeMB { get; set; }
		public List<StorageDocument> Documents { get; set; }
		public ExchangeService Exchange { get; set; }
		public ImapClient Imap { get; set; }
		/// <summary>
		/// These three texts are written by the worker and shown by the StartConversion loop; that
		/// loop updates the labels only while statusText is non-empty.
		/// </summary>
		private string statusText = StringTable.GetString3();
		private string sourceText = StringTable.GetString3();
		private string folderText = StringTable.GetString3();
		private string sourcePath = StringTable.GetString3();
		/// <summary>
		/// Display name given to the output store and the base of the PST file names and of the
		/// IMAP root folder; ConvertStorage recomputes it for every document.
		/// </summary>
		private string storeName = StringTable.GetString480();
		/// <summary>
		/// Builds the widgets, keeps the dialog centred over and transient for the given parent,
		/// and starts with an empty folder list; conversion starts only when StartConversion is
		/// called.
		/// </summary>
		public ConvertProgressDialog(Gtk.Window parent) : base()
		{
			this.Build();
			base.SetPosition(WindowPosition.CenterAlways);
			base.ModifyBg(StateType.Normal, new Gdk.Color(253, 253, 253));
			base.TransientFor = parent;
			this.separator = System.IO.Path.DirectorySeparatorChar.ToString();
			base.Title = StringTable.GetString481();
			this.foldersToConvert = new List<FolderInfo>();
		}
		/// <summary>
		/// Appends every folder below parent to foldersToConvert depth first, so each folder is
		/// listed before its own children. A failure inside one child stops only that child's
		/// descent and its siblings still follow. A failure listing parent itself is reported
		/// through statusText.
		/// </summary>
		private void CollectSubFolders(PersonalStorage storage, FolderInfo parent)
		{
			try
			{
				foreach (FolderInfo folderInfo in parent.GetSubFolders())
				{
					try
					{
						this.foldersToConvert.Add(folderInfo);
						this.CollectSubFolders(storage, folderInfo);
					}
					catch (Exception)
					{
					}
				}
			}
			catch (Exception ex)
			{
				this.ShowMessage(ex.Message, 0);
			}
		}
		/// <summary>
		/// While a run is active the button carries the cancel caption set by StartConversion, so a
		/// click only raises cancelRequested and the worker stops at its next check; with any other
		/// caption the click closes the dialog.
		/// </summary>
		private void OnActionClicked(object obj, EventArgs args)
		{
			if (this.actionButton.Label.Trim() == StringTable.GetString482())
			{
				this.cancelRequested = true;
			}
			else
			{
				this.OnClose();
			}
		}
		/// <summary>
		/// Must be called on the GTK thread after the public properties are set. It starts the
		/// worker and then stays in this method, pumping GTK events until the worker finishes, so
		/// the dialog keeps repainting and the buttons keep working. With no documents only the
		/// button caption changes.
		/// </summary>
		public void StartConversion()
		{
			this.actionButton.Label = StringTable.GetString482();
			if (this.Documents != null && this.Documents.Count > 0)
			{
				try
				{
					this.destinationLabel.Text = this.DestinationPath;
					this.formatLabel.Text = this.OutputFormat.ToUpper();
					this.editionLabel.Text = this.Edition;
					this.worker = new BackgroundWorker();
					this.worker.DoWork += this.OnDoWork;
					this.worker.RunWorkerCompleted += this.OnWorkerCompleted;
					this.worker.WorkerReportsProgress = true;
					this.worker.WorkerSupportsCancellation = true;
					if (!this.worker.IsBusy)
					{
						this.worker.RunWorkerAsync();
					}
				}
				catch
				{
				}
				try
				{
					// If creating the worker threw, worker is null here, and the resulting
					// exception is caught below, which also skips opening the destination.
					while (this.worker.IsBusy)
					{
						if (!string.IsNullOrEmpty(this.statusText))
						{
							if (this.statusText.Length > 100)
							{
								// A status longer than 100 characters keeps only its first 100
								// characters before it is shown.
								this.statusText = this.statusText.Substring(0, 100);
							}
							this.statusLabel.Text = this.statusText;
							this.sourceLabel.Text = this.sourceText;
							this.folderLabel.Text = this.folderText;
							this.progressBar.Adjustment.Value = this.progressPercent;
						}
						// Runs one pass of the GTK main loop so that button clicks and the
						// delegate queued by OnWorkerCompleted are handled while this method holds
						// the thread.
						GLib.MainContext.Iteration();
					}
					// After the run ends, whether finished, cancelled or failed, the destination
					// path is handed to the operating system shell to open.
					Process.Start(this.DestinationPath);
				}
				catch
				{
				}
				this.actionButton.Label = StringTable.GetString483();
				this.progressBar.Adjustment.Value = 0.0;
			}
		}
		private void OnWorkerCompleted(object obj, RunWorkerCompletedEventArgs args)
		{
			// With no synchronization context this runs on a pool thread, so the labels are set on
			// the GTK thread; the queued call also wakes the StartConversion loop.
			Gtk.Application.Invoke(delegate
			{
				try
				{
					this.isWorking = false;
					if (args.Cancelled)
					{
						this.statusLabel.Text = StringTable.GetString484();
					}
					else if (args.Error != null)
					{
						this.statusLabel.Text = StringTable.GetString485();
					}
					else
					{
						this.statusLabel.Text = StringTable.GetString486();
					}
					this.sourceLabel.Text = StringTable.GetString3();
					this.folderLabel.Text = StringTable.GetString3();
					this.actionButton.Label = StringTable.GetString483();
				}
				catch (Exception ex)
				{
					this.ReportProgress(0, 0, ex.Message);
				}
			});
		}
		/// <summary>
		/// Turns done and total into a whole percentage and stores the message for the UI loop. For
		/// example, done 3 of total 12 gives Math.Round(300.0 / 12) = 25. The message is stored
		/// even when the percentage is left unchanged.
		/// </summary>
		private void ReportProgress(int done, int total, string message)
		{
			try
			{
				// For totals of 5 or less the bar keeps its previous value; calls of the form (0,
				// 100, text) reset it to 0 at the start of each folder.
				if (total > 5)
				{
					this.progressPercent = (int)Math.Round((double)(100 * done) / total, 0);
				}
			}
			catch
			{
			}
			this.statusText = message;
		}
		/// <summary>
		/// Reads column 0 of the folder tree row and compares it with a fixed marker string. A row
		/// counts as selected when the marker matches, and also when there is no model or the read
		/// throws, so those cases convert the folder.
		/// </summary>
		private bool IsChecked(TreeIter iter)
		{
			bool result = true;
			try
			{
				if (this.FolderTree.Model != null)
				{
					if (this.FolderTree.Model.GetValue(iter, 0).ToString() == StringTable.GetString26())
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
			}
			catch
			{
				result = true;
			}
			return result;
		}
		/// <summary>
		/// Fills foldersToConvert for one document. With no entries the whole store is taken,
		/// starting with the root; with entries only the rows IsChecked accepts are taken, in list
		/// order.
		/// </summary>
		private void CollectFolders(PersonalStorage pstFile, List<FolderEntry> entries)
		{
			this.foldersToConvert = new List<FolderInfo>();
			try
			{
				if (entries == null)
				{
					// The root folder is converted only when it holds items itself; its subfolders
					// are collected either way.
					if (pstFile.RootFolder.ContentCount > 0)
					{
						try
						{
							this.foldersToConvert.Add(pstFile.RootFolder);
						}
						catch
						{
						}
					}
					this.CollectSubFolders(pstFile, pstFile.RootFolder);
				}
				else
				{
					foreach (FolderEntry entry in entries)
					{
						if (this.IsChecked(entry.Iter))
						{
							this.foldersToConvert.Add(entry.Info);
						}
					}
				}
			}
			catch (Exception ex)
			{
				this.ReportProgress(0, 0, ex.Message);
			}
		}
		/// <summary>
		/// Mode 0 is the only mode the worker uses. Any other mode opens a modal warning dialog,
		/// which must run on the GTK thread.
		/// </summary>
		private void ShowMessage(string message, int mode = 0)
		{
			if (mode == 0)
			{
				// Mode 0 comes from the worker, so the message goes to statusText, which the
				// StartConversion loop copies into the label.
				this.statusText = message;
				return;
			}
			MessageDialog messageDialog = new MessageDialog(this, Gtk.DialogFlags.DestroyWithParent, Gtk.MessageType.Warning, Gtk.ButtonsType.Close, message);
			messageDialog.Run();
			messageDialog.Destroy();
		}
		/// <summary>
		/// Deletes the files in directory and, if recursive, its subdirectories, then the directory
		/// itself. Failures on single entries are ignored. It returns false only when the directory
		/// is missing or the existence check throws, so true does not mean everything was removed.
		/// </summary>
		private static bool DeleteDirectory(string directory, bool recursive)
		{
			try
			{
				if (!Directory.Exists(directory))
				{
					return false;
				}
				try
				{
					foreach (string path in Directory.GetFiles(directory))
					{
						try
						{
							File.Delete(path);
						}
						catch
						{
						}
					}
				}
				catch
				{
				}
				if (recursive)
				{
					try
					{
						foreach (string subDirectory in Directory.GetDirectories(directory))
						{
							try
							{
								ConvertProgressDialog.DeleteDirectory(subDirectory, recursive);
							}
							catch
							{
							}
						}
					}
					catch
					{
					}
				}
				try
				{
					// Directory.Delete without the recursive flag throws if anything is left, and
					// that throw is swallowed, so a locked file leaves the directory in place.
					Directory.Delete(directory);
				}
				catch
				{
				}
			}
			catch
			{
				return false;
			}
			return true;
		}
		private string WrapText(string input, int lineLength = 100)
		{
			string result = StringTable.GetString3();
			int room = lineLength;
			string[] words = input.Trim().Split(new char[]
			{
				' '
			});
			for (int i = 0; i < words.Length; i++)
			{
				string word = words[i];
				if (!(word == StringTable.GetString3()))
				{
					int length = word.Length;
					if (length >= lineLength)
					{
						if (room > 0)
						{
							result = result + word.Substring(0, room) + StringTable.GetString230();
							word = word.Substring(room);
						}
						else
						{
							result += StringTable.GetString230();
						}
						word += StringTable.GetString60();
						room = lineLength;
						for (int j = 0; j < word.Length; j++)
						{
							char c = word.ElementAt(j);
							if (room == 0)
							{
								result += StringTable.GetString230();
								room = lineLength;
							}
							result += c.ToString();
							room--;
						}
					}
					else if (length + 1 <= room)
					{
						result = result + word + StringTable.GetString60();
						room -= length + 1;
					}
					else
					{
						room = lineLength;
						result = result + StringTable.GetString230() + word + StringTable.GetString60();
						room -= length + 1;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Builds the next output PST path under DestinationPath from storeName with two substrings
		/// removed, stores it in CurrentPstPath and returns it.
		/// </summary>
		private string NextPstPath()
		{
			string name;
			if (this.SplitOutput)
			{
				name = this.storeName;
				name = name.Replace(StringTable.GetString68(), StringTable.GetString3());
				name = name.Replace(StringTable.GetString487(), StringTable.GetString3());
				// In split mode the current SplitIndex is placed between two fixed strings before
				// the extension and then advanced, so consecutive calls give distinct names for
				// the parts.
				name = name + StringTable.GetString24() + this.SplitIndex.ToString() + StringTable.GetString25();
				this.SplitIndex++;
			}
			else
			{
				name = this.storeName;
				name = name.Replace(StringTable.GetString68(), StringTable.GetString3());
				name = name.Replace(StringTable.GetString487(), StringTable.GetString3());
			}
			string path = string.Concat(new string[]
			{
				this.DestinationPath,
				this.separator,
				name,
				StringTable.GetString67()
			});
			// If the file already exists, the current time as text, with four characters removed,
			// is appended to the name so that no existing file is reused. Two calls in the same
			// second can still produce the same name.
			if (File.Exists(path))
			{
				string timestamp = DateTime.Now.ToString();
				timestamp = timestamp.Replace(StringTable.GetString412(), StringTable.GetString3());
				timestamp = timestamp.Replace(StringTable.GetString488(), StringTable.GetString3());
				timestamp = timestamp.Replace(StringTable.GetString19(), StringTable.GetString3());
				timestamp = timestamp.Replace(StringTable.GetString489(), StringTable.GetString3());
				path = string.Concat(new string[]
				{
					this.DestinationPath,
					this.separator,
					name,
					timestamp,
					StringTable.GetString67()
				});
			}
			this.CurrentPstPath = path;
			return path;
		}
		/// <summary>
		/// Opens path as TargetStorage, creating a Unicode PST when no file exists and otherwise
		/// opening the existing file for writing.
		/// </summary>
		private void OpenTargetStorage(string path)
		{
			if (!File.Exists(path))
			{
				this.TargetStorage = PersonalStorage.Create(path, FileFormatVersion.Unicode);
			}
			else
			{
				this.TargetStorage = PersonalStorage.FromFile(path, true);
			}
			// The store is renamed and predefined folders are created only when storeName is set.
			// A failure creating one predefined folder stops the ones after it, and
			// calendarFolder, contactsFolder, journalFolder and notesFolder keep whatever was
			// assigned before the failure.
			if (!string.IsNullOrEmpty(this.storeName))
			{
				this.TargetStorage.Store.ChangeDisplayName(this.storeName);
				try
				{
					this.calendarFolder = this.TargetStorage.CreatePredefinedFolder(StringTable.GetString490(), StandardIpmFolder.Appointments);
					this.contactsFolder = this.TargetStorage.CreatePredefinedFolder(StringTable.GetString491(), StandardIpmFolder.Contacts);
					this.journalFolder = this.TargetStorage.CreatePredefinedFolder(StringTable.GetString492(), StandardIpmFolder.Journal);
					this.notesFolder = this.TargetStorage.CreatePredefinedFolder(StringTable.GetString493(), StandardIpmFolder.Notes);
					this.TargetStorage.CreatePredefinedFolder(StringTable.GetString494(), StandardIpmFolder.Tasks);
					this.TargetStorage.CreatePredefinedFolder(StringTable.GetString495(), StandardIpmFolder.Unspecified);
					this.TargetStorage.CreatePredefinedFolder(StringTable.GetString496(), StandardIpmFolder.Drafts);
					this.TargetStorage.CreatePredefinedFolder(StringTable.GetString497(), StandardIpmFolder.Inbox);
					this.TargetStorage.CreatePredefinedFolder(StringTable.GetString498(), StandardIpmFolder.Outbox);
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// Disposes TargetStorage, which writes out and releases the file; errors are ignored so
		/// that a split or the end of a document can go on.
		/// </summary>
		private void CloseTargetStorage()
		{
			try
			{
				this.TargetStorage.Dispose();
			}
			catch
			{
			}
		}
		/// <summary>
		/// Makes sure the backslash-separated path exists under TargetStorage's root, creating
		/// missing folders with a container class. First four substrings are stripped from the
		/// path. The result is the root's full path, not the path of the folder created, and
		/// callers use GetOrCreateFolder to reach that folder.
		/// </summary>
		private string CreateFolderPath(string folderPath, string containerClass)
		{
			folderPath = folderPath.Replace(StringTable.GetString499(), StringTable.GetString3());
			folderPath = folderPath.Replace(StringTable.GetString500(), StringTable.GetString3());
			folderPath = folderPath.Replace(StringTable.GetString501(), StringTable.GetString3());
			folderPath = folderPath.Replace(StringTable.GetString502(), StringTable.GetString3());
			string[] segments = folderPath.Split(new char[]
			{
				'\\'
			});
			// Each pair of accepted spellings is mapped to one canonical class. Any other value,
			// including the empty string, passes through unchanged.
			if (containerClass == StringTable.GetString503() || containerClass == StringTable.GetString504())
			{
				containerClass = StringTable.GetString505();
			}
			else if (containerClass == StringTable.GetString506() || containerClass == StringTable.GetString507())
			{
				containerClass = StringTable.GetString508();
			}
			else if (containerClass == StringTable.GetString492() || containerClass == StringTable.GetString509())
			{
				containerClass = StringTable.GetString510();
			}
			else if (containerClass == StringTable.GetString493() || containerClass == StringTable.GetString511())
			{
				containerClass = StringTable.GetString512();
			}
			else if (containerClass == StringTable.GetString513() || containerClass == StringTable.GetString514())
			{
				containerClass = StringTable.GetString515();
			}
			FolderInfo folderInfo = this.TargetStorage.RootFolder;
			foreach (string segment in segments)
			{
				if (!string.IsNullOrEmpty(segment) && this.TargetStorage != null)
				{
					try
					{
						bool found = false;
						// When several children share the segment's name, the last one enumerated
						// is followed.
						foreach (FolderInfo subFolder in folderInfo.EnumerateFolders())
						{
							if (subFolder.DisplayName == segment)
							{
								found = true;
								folderInfo = subFolder;
							}
						}
						if (!found)
						{
							// With no class given, the first missing segment's name decides the
							// class. Once decided, the class stays for every deeper missing
							// segment as well.
							if (containerClass == StringTable.GetString3())
							{
								if (segment == StringTable.GetString495())
								{
									containerClass = StringTable.GetString516();
								}
								else if (segment == StringTable.GetString491())
								{
									containerClass = StringTable.GetString515();
								}
								else if (segment == StringTable.GetString490())
								{
									containerClass = StringTable.GetString505();
								}
								else if (segment == StringTable.GetString494())
								{
									containerClass = StringTable.GetString508();
								}
								else if (segment == StringTable.GetString493())
								{
									containerClass = StringTable.GetString512();
								}
								else if (segment == StringTable.GetString517())
								{
									containerClass = StringTable.GetString510();
								}
								else
								{
									containerClass = StringTable.GetString516();
								}
							}
							// Creating a folder also moves the walk into it, so later segments are
							// created beneath the new folder. An exception leaves the walk at the
							// parent and the remaining segments attach there.
							folderInfo = folderInfo.AddSubFolder(segment, containerClass);
						}
					}
					catch
					{
					}
				}
			}
			return this.TargetStorage.RootFolder.RetrieveFullPath();
		}
		/// <summary>
		/// Walks the same cleaned path as CreateFolderPath and stores the folder reached in
		/// targetFolder. Folders it still has to add get no class. A path made only of empty
		/// segments leaves targetFolder at the root.
		/// </summary>
		private FolderInfo GetOrCreateFolder(string folderPath)
		{
			try
			{
				folderPath = folderPath.Replace(StringTable.GetString499(), StringTable.GetString3());
				folderPath = folderPath.Replace(StringTable.GetString500(), StringTable.GetString3());
				folderPath = folderPath.Replace(StringTable.GetString501(), StringTable.GetString3());
				folderPath = folderPath.Replace(StringTable.GetString502(), StringTable.GetString3());
				string[] segments = folderPath.Split(new char[]
				{
					'\\'
				});
				// Empty segments are skipped as in CreateFolderPath, so the walk follows the chain it built.
				FolderInfo folderInfo = this.TargetStorage.RootFolder;
				foreach (string segment in segments)
				{
					if (!string.IsNullOrEmpty(segment) && this.TargetStorage != null)
					{
						try
						{
							bool found = false;
							foreach (FolderInfo subFolder in folderInfo.EnumerateFolders())
							{
								if (subFolder.DisplayName == segment)
								{
									found = true;
									folderInfo = subFolder;
								}
							}
							if (!found)
							{
								folderInfo = folderInfo.AddSubFolder(segment);
							}
						}
						catch
						{
						}
					}
				}
				this.targetFolder = folderInfo;
			}
			catch
			{
			}
			// If the walk threw before reaching the end, the previous targetFolder is returned,
			// which can be a folder of an earlier path or of an earlier PST file.
			return this.targetFolder;
		}
		/// <summary>
		/// Walks or creates the path below the mailbox's message folder root on Exchange and
		/// returns the last folder reached. It returns null only when binding the root fails. The
		/// path is split on both slash kinds, and any class outside the five known pairs becomes a
		/// single default class.
		/// </summary>
		private Folder CreateExchangeFolderPath(string folderPath, string folderClass)
		{
			try
			{
				string[] segments = folderPath.Split(new char[]
				{
					'\\',
					'/'
				});
				if (folderClass == StringTable.GetString503() || folderClass == StringTable.GetString504())
				{
					folderClass = StringTable.GetString505();
				}
				else if (folderClass == StringTable.GetString506() || folderClass == StringTable.GetString507())
				{
					folderClass = StringTable.GetString508();
				}
				else if (folderClass == StringTable.GetString492() || folderClass == StringTable.GetString509())
				{
					folderClass = StringTable.GetString510();
				}
				else if (folderClass == StringTable.GetString493() || folderClass == StringTable.GetString511())
				{
					folderClass = StringTable.GetString512();
				}
				else if (folderClass == StringTable.GetString513() || folderClass == StringTable.GetString514())
				{
					folderClass = StringTable.GetString515();
				}
				else
				{
					folderClass = StringTable.GetString516();
				}
				// Binding the root needs a live ExchangeService. With Exchange null this throws,
				// and the outer catch turns that into a null result.
				Folder folder = Microsoft.Exchange.WebServices.Data.Folder.Bind(this.Exchange, WellKnownFolderName.MsgFolderRoot);
				foreach (string segment in segments)
				{
					if (!string.IsNullOrEmpty(segment) && this.Exchange != null)
					{
						try
						{
							// Each level asks the server for every child folder of the current
							// one, in a single page of int.MaxValue entries, and then matches the
							// children by display name.
							FindFoldersResults findFoldersResults = this.Exchange.FindFolders(folder.Id, new Microsoft.Exchange.WebServices.Data.FolderView(int.MaxValue));
							bool found = false;
							foreach (Microsoft.Exchange.WebServices.Data.Folder childFolder in findFoldersResults)
							{
								if (childFolder.DisplayName == segment)
								{
									found = true;
									folder = childFolder;
								}
							}
							if (!found)
							{
								if (folderClass == StringTable.GetString3())
								{
									if (segment == StringTable.GetString495())
									{
										folderClass = StringTable.GetString516();
									}
									else if (segment == StringTable.GetString491())
									{
										folderClass = StringTable.GetString515();
									}
									else if (segment == StringTable.GetString490())
									{
										folderClass = StringTable.GetString505();
									}
									else if (segment == StringTable.GetString494())
									{
										folderClass = StringTable.GetString508();
									}
									else if (segment == StringTable.GetString493())
									{
										folderClass = StringTable.GetString512();
									}
									else if (segment == StringTable.GetString517())
									{
										folderClass = StringTable.GetString510();
									}
									else
									{
										folderClass = StringTable.GetString516();
									}
								}
								// The new folder is saved under the current folder, and the walk
								// continues from it, so deeper segments are created inside it. A
								// failing save leaves the walk at the parent.
								Microsoft.Exchange.WebServices.Data.Folder newFolder = new Microsoft.Exchange.WebServices.Data.Folder(this.Exchange);
								newFolder.DisplayName = segment;
								newFolder.FolderClass = folderClass;
								newFolder.Save(folder.Id);
								folder = newFolder;
							}
						}
						catch
						{
						}
					}
				}
				return folder;
			}
			catch
			{
			}
			return null;
		}
		/// <summary>
		/// Strips the same four substrings as the PST path walks before building the Exchange
		/// folder chain. The result is null for an empty path or when no Exchange service is set.
		/// </summary>
		private Folder GetExchangeFolder(string folderPath, string folderClass)
		{
			Folder folder = null;
			folderPath = folderPath.Replace(StringTable.GetString499(), StringTable.GetString3());
			folderPath = folderPath.Replace(StringTable.GetString500(), StringTable.GetString3());
			folderPath = folderPath.Replace(StringTable.GetString501(), StringTable.GetString3());
			folderPath = folderPath.Replace(StringTable.GetString502(), StringTable.GetString3());
			Folder result;
			if (!string.IsNullOrEmpty(folderPath) && this.Exchange != null)
			{
				try
				{
					folder = this.CreateExchangeFolderPath(folderPath, folderClass);
					result = folder;
				}
				catch
				{
					// If building the chain throws, the mailbox Inbox is used instead.
					folder = Microsoft.Exchange.WebServices.Data.Folder.Bind(this.Exchange, WellKnownFolderName.Inbox);
					result = folder;
				}
			}
			else
			{
				result = folder;
			}
			return result;
		}
		/// <summary>
		/// Splits the name at each character the platform forbids in file names and joins the
		/// pieces with a fixed string, so each forbidden character is replaced by that string.
		/// </summary>
		private string SanitizeFileName(string name)
		{
			return string.Join(StringTable.GetString363(), name.Split(System.IO.Path.GetInvalidFileNameChars()));
		}
		/// <summary>
		/// Writes each message of fi into targetDirectory in the chosen format. The mbox format
		/// writes one file per folder; every other format writes one file per message, named by its
		/// position. Messages that fail are reported through statusText and the loop moves on.
		/// Empty folders produce nothing.
		/// </summary>
		private void ExportFolderToFiles(FolderInfo fi, string targetDirectory, string format)
		{
			try
			{
				this.ReportProgress(0, 100, StringTable.GetString518() + fi.RetrieveFullPath());
				IEnumerable<MapiMessage> enumerable = fi.EnumerateMapiMessages();
				int contentCount = fi.ContentCount;
				if (contentCount > 0)
				{
					int num = 0;
					MboxrdStorageWriter mboxrdStorageWriter = null;
					// One mbox file per folder is named after the sanitized display name. If
					// creating the writer fails it stays null, and each later mbox write throws
					// inside the per-message catch.
					if (format == StringTable.GetString81())
					{
						try
						{
							string folderName = fi.DisplayName;
							folderName = this.SanitizeFileName(folderName);
							mboxrdStorageWriter = new MboxrdStorageWriter(targetDirectory + this.separator + folderName, true);
						}
						catch
						{
						}
					}
					foreach (MapiMessage mapiMessage in enumerable)
					{
						// The loop stops on cancel or skip. Unless Edition equals one fixed value,
						// it also stops once 30 messages (positions 0 to 29) have been written.
						if (this.cancelRequested || this.skipFolderRequested || (this.Edition != StringTable.GetString55() && num > 29))
						{
							break;
						}
						try
						{
							// num counts only messages that did not throw, so a failing message
							// does not use up a file name or a place in the 30-message limit.
							string fileName = num.ToString();
							if (format == StringTable.GetString79())
							{
								string filePath = targetDirectory + this.separator + fileName + StringTable.GetString519() + format;
								mapiMessage.Save(filePath, SaveOptions.DefaultEml);
							}
							else if (format == StringTable.GetString82())
							{
								string filePath = targetDirectory + this.separator + fileName + StringTable.GetString519() + format;
								mapiMessage.Save(filePath, SaveOptions.CreateSaveOptions(MailMessageSaveType.EmlxFormat));
							}
							else if (format == StringTable.GetString80())
							{
								string filePath = targetDirectory + this.separator + fileName + StringTable.GetString519() + format;
								mapiMessage.Save(filePath, SaveOptions.DefaultMsg);
							}
							else if (format == StringTable.GetString83())
							{
								// The vCard and ICS formats write only items whose lowered message
								// class contains a given text. Other items still advance num, so
								// file numbers can have gaps.
								if (mapiMessage.MessageClass.ToLower().Contains(StringTable.GetString514()))
								{
									MapiContact mapiContact = (MapiContact)mapiMessage.ToMapiMessageItem();
									string filePath = string.Concat(new string[]
									{
										targetDirectory,
										this.separator,
										fileName,
										StringTable.GetString519(),
										format
									});
									mapiContact.Save(filePath, ContactSaveFormat.VCard);
								}
							}
							else if (format == StringTable.GetString520())
							{
								if (mapiMessage.MessageClass.ToLower().Contains(StringTable.GetString521()))
								{
									MapiCalendar mapiCalendar = (MapiCalendar)mapiMessage.ToMapiMessageItem();
									string filePath = string.Concat(new string[]
									{
										targetDirectory,
										this.separator,
										fileName,
										StringTable.GetString519(),
										format
									});
									mapiCalendar.Save(filePath, AppointmentSaveFormat.Ics);
								}
							}
							else if (format == StringTable.GetString84())
							{
								string filePath = targetDirectory + this.separator + fileName + StringTable.GetString519() + format;
								mapiMessage.Save(filePath, SaveOptions.DefaultHtml);
							}
							else if (format == StringTable.GetString85())
							{
								string filePath = targetDirectory + this.separator + fileName + StringTable.GetString519() + format;
								mapiMessage.Save(filePath, SaveOptions.DefaultMhtml);
							}
							else if (format == StringTable.GetString81())
							{
								MailMessage mailMessage = mapiMessage.ToMailMessage(new Aspose.Email.Mapi.MailConversionOptions());
								mboxrdStorageWriter.WriteMessage(mailMessage);
							}
							// Progress is reported only for messages that have a subject; a
							// message without one is written but leaves the status and the bar
							// unchanged.
							if (mapiMessage.Subject != null)
							{
								this.statusText = string.Concat(new string[]
								{
									StringTable.GetString24(),
									num.ToString(),
									StringTable.GetString19(),
									contentCount.ToString(),
									StringTable.GetString522(),
									mapiMessage.Subject
								});
								this.ReportProgress(num, contentCount, this.statusText);
							}
							num++;
						}
						catch (Exception ex)
						{
							this.ShowMessage(ex.Message, 0);
						}
					}
					// The folder's mbox writer is closed once, after its last message.
					if (format == StringTable.GetString81())
					{
						try
						{
							if (mboxrdStorageWriter != null)
							{
								mboxrdStorageWriter.Dispose();
							}
						}
						catch (Exception ex2)
						{
							this.ShowMessage(ex2.Message, 0);
						}
					}
				}
			}
			catch (Exception ex3)
			{
				this.ShowMessage(ex3.Message, 0);
			}
		}
		private void UploadToImap(string messageClass, MapiMessage message)
		{
			try
			{
				if (this.CurrentImapFolder != null)
				{
					try
					{
						if (messageClass == StringTable.GetString516() || messageClass == StringTable.GetString524())
						{
							this.AppendToImap(message);
						}
						else
						{
							this.AppendToImap(message);
						}
					}
					catch (Exception)
					{
					}
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Uploads fi's messages to CurrentImapFolder one by one, with the same cancel check and
		/// 30-message limit as the file export. Errors on single messages are reported through
		/// statusText.
		/// </summary>
		private void ExportFolderToImap(FolderInfo fi)
		{
			try
			{
				this.ReportProgress(0, 100, StringTable.GetString525() + fi.RetrieveFullPath());
				IEnumerable<MapiMessage> enumerable = fi.EnumerateMapiMessages();
				int contentCount = fi.ContentCount;
				if (contentCount > 0)
				{
					int num = 0;
					foreach (MapiMessage message in enumerable)
					{
						if (this.cancelRequested || (this.Edition != StringTable.GetString55() && num > 29))
						{
							break;
						}
						try
						{
							// Skip is checked inside the try; break still leaves the foreach, so
							// the rest of the folder is skipped.
							if (this.skipFolderRequested)
							{
								break;
							}
							if (this.CurrentImapFolder != null)
							{
								this.UploadToImap(message.MessageClass, message);
								if (message.Subject != null)
								{
									this.statusText = string.Concat(new string[]
									{
										StringTable.GetString24(),
										num.ToString(),
										StringTable.GetString19(),
										contentCount.ToString(),
										StringTable.GetString522(),
										message.Subject
									});
									this.ReportProgress(num, contentCount, this.statusText);
								}
							}
							// num advances even when no IMAP folder is set, so the limit counts
							// messages looked at rather than messages uploaded.
							num++;
						}
						catch (Exception ex)
						{
							this.ShowMessage(ex.Message, 0);
						}
					}
				}
			}
			catch (Exception ex2)
			{
				this.ShowMessage(ex2.Message, 0);
			}
		}
		/// <summary>
		/// Copies fi's messages into exchangeFolder through UploadToExchange, stopping on cancel or
		/// at the 30-message limit. Errors on single messages are reported through statusText.
		/// </summary>
		private void ExportFolderToExchange(FolderInfo fi)
		{
			try
			{
				this.ReportProgress(0, 100, StringTable.GetString526() + fi.RetrieveFullPath());
				IEnumerable<MapiMessage> enumerable = fi.EnumerateMapiMessages();
				int contentCount = fi.ContentCount;
				if (contentCount > 0)
				{
					int num = 0;
					foreach (MapiMessage message in enumerable)
					{
						if (this.cancelRequested || (this.Edition != StringTable.GetString55() && num > 29))
						{
							break;
						}
						try
						{
							if (this.exchangeFolder != null)
							{
								this.UploadToExchange(message.MessageClass, message);
								if (message.Subject != null)
								{
									this.statusText = string.Concat(new string[]
									{
										StringTable.GetString24(),
										num.ToString(),
										StringTable.GetString19(),
										contentCount.ToString(),
										StringTable.GetString522(),
										message.Subject
									});
									this.ReportProgress(num, contentCount, this.statusText);
								}
							}
							num++;
						}
						catch (Exception ex)
						{
							this.ShowMessage(ex.Message, 0);
						}
					}
				}
			}
			catch (Exception ex2)
			{
				this.ShowMessage(ex2.Message, 0);
			}
		}
		/// <summary>
		/// Chooses how to save one item on Exchange by its message class. Contacts, appointments,
		/// tasks and notes are converted to their Aspose item types and rebuilt field by field.
		/// Mail and any unmatched class go through SaveMessage as MIME. Errors for single items are
		/// swallowed.
		/// </summary>
		private void UploadToExchange(string messageClass, MapiMessage message)
		{
			try
			{
				if (this.exchangeFolder != null)
				{
					try
					{
						if (messageClass == StringTable.GetString516() || messageClass == StringTable.GetString524())
						{
							try
							{
								this.SaveMessage(this.exchangeFolder.Id, message);
							}
							catch
							{
							}
						}
						else if (messageClass == StringTable.GetString515() || messageClass == StringTable.GetString527())
						{
							try
							{
								this.SaveContact(this.exchangeFolder.Id, (MapiContact)message.ToMapiMessageItem());
							}
							catch
							{
							}
						}
						else if (messageClass == StringTable.GetString505() || messageClass == StringTable.GetString528())
						{
							try
							{
								this.SaveAppointment(this.exchangeFolder.Id, (MapiCalendar)message.ToMapiMessageItem());
							}
							catch
							{
							}
						}
						else if (messageClass == StringTable.GetString510() || messageClass == StringTable.GetString529())
						{
							try
							{
								this.SaveTask(this.exchangeFolder.Id, (MapiTask)message.ToMapiMessageItem());
							}
							catch
							{
							}
						}
						else if (messageClass == StringTable.GetString512() || messageClass == StringTable.GetString530())
						{
							try
							{
								this.SaveNote(this.exchangeFolder.Id, (MapiNote)message.ToMapiMessageItem());
							}
							catch
							{
							}
						}
						else
						{
							try
							{
								this.SaveMessage(this.exchangeFolder.Id, message);
							}
							catch
							{
							}
						}
					}
					catch (Exception)
					{
					}
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Removes fourteen fixed substrings from a folder path before it is used to build output
		/// folders or directories; the order of the removals is kept as written.
		/// </summary>
		private string CleanFolderPath(string folderPath)
		{
			folderPath = folderPath.Replace(StringTable.GetString531(), StringTable.GetString3());
			folderPath = folderPath.Replace(StringTable.GetString532(), StringTable.GetString3());
			folderPath = folderPath.Replace(StringTable.GetString533(), StringTable.GetString3());
			folderPath = folderPath.Replace(StringTable.GetString534(), StringTable.GetString3());
			folderPath = folderPath.Replace(StringTable.GetString535(), StringTable.GetString3());
			folderPath = folderPath.Replace(StringTable.GetString536(), StringTable.GetString3());
			folderPath = folderPath.Replace(StringTable.GetString537(), StringTable.GetString3());
			folderPath = folderPath.Replace(StringTable.GetString538(), StringTable.GetString3());
			folderPath = folderPath.Replace(StringTable.GetString539(), StringTable.GetString3());
			folderPath = folderPath.Replace(StringTable.GetString540(), StringTable.GetString3());
			folderPath = folderPath.Replace(StringTable.GetString541(), StringTable.GetString3());
			folderPath = folderPath.Replace(StringTable.GetString542(), StringTable.GetString3());
			folderPath = folderPath.Replace(StringTable.GetString543(), StringTable.GetString3());
			return folderPath.Replace(StringTable.GetString544(), StringTable.GetString3());
		}
		/// <summary>
		/// Converts one source store. It collects the folders, picks storeName, and then, by
		/// OutputFormat, sends each folder that can still be found by EntryId to the matching
		/// export. Unknown formats do nothing after the folders are collected.
		/// </summary>
		private void ConvertStorage(PersonalStorage pstFile, string title, List<FolderEntry> entries)
		{
			// The folder list is collected before the working directory is created, so a failing
			// directory creation does not stop collection.
			this.CollectFolders(pstFile, entries);
			try
			{
				Directory.CreateDirectory(this.WorkingDirectory);
				this.sourceText = this.sourcePath;
			}
			catch
			{
			}
			// PST output: storeName comes from the document title, or from the source file name
			// when there is no title, and one target file is opened before the loop and closed
			// after it.
			if (this.OutputFormat == StringTable.GetString2())
			{
				if (string.IsNullOrEmpty(title))
				{
					this.storeName = System.IO.Path.GetFileName(this.sourcePath);
				}
				else
				{
					this.storeName = title;
				}
				this.NextPstPath();
				this.OpenTargetStorage(this.CurrentPstPath);
				if (this.foldersToConvert != null)
				{
					foreach (FolderInfo folderInfo in this.foldersToConvert)
					{
						try
						{
							// Each folder is looked up again in pstFile by EntryId. A folder that
							// no longer resolves returns null and is passed over.
							FolderInfo folderById = pstFile.GetFolderById(folderInfo.EntryId);
							if (folderById != null)
							{
								int contentCount = folderById.ContentCount;
								this.ReportProgress(0, 100, folderById.RetrieveFullPath());
								// On cancel the remaining folders are still looked up, but nothing
								// more is exported, and the target is still closed afterwards.
								if (!this.cancelRequested)
								{
									try
									{
										this.skipFolderRequested = false;
										this.ReportProgress(0, contentCount, StringTable.GetString545());
										string folderPath = folderById.RetrieveFullPath();
										folderPath = this.CleanFolderPath(folderPath);
										if (!string.IsNullOrEmpty(folderPath))
										{
											// The chain is created first with the source container
											// class, and GetOrCreateFolder then walks that same
											// chain to set targetFolder for ExportFolderToPst.
											this.CreateFolderPath(folderPath, folderById.ContainerClass);
											this.GetOrCreateFolder(folderPath);
											if (this.targetFolder != null)
											{
												this.folderText = folderById.RetrieveFullPath();
												this.ExportFolderToPst(folderById);
											}
										}
									}
									catch
									{
									}
								}
							}
						}
						catch (Exception)
						{
						}
					}
				}
				try
				{
					if (this.OutputFormat == StringTable.GetString2())
					{
						this.CloseTargetStorage();
					}
				}
				catch
				{
				}
			}
			else if (this.OutputFormat == StringTable.GetString80() || this.OutputFormat == StringTable.GetString81() || this.OutputFormat == StringTable.GetString83() || this.OutputFormat == StringTable.GetString520() || this.OutputFormat == StringTable.GetString79() || this.OutputFormat == StringTable.GetString82() || this.OutputFormat == StringTable.GetString84() || this.OutputFormat == StringTable.GetString85())
			{
				// File output: each folder's cleaned path is joined under DestinationPath and the
				// folder is written into it. Cancel returns at once, ahead of any further folders.
				this.storeName = System.IO.Path.GetFileName(this.sourcePath);
				this.storeName = this.storeName.ToLower().Replace(StringTable.GetString546(), StringTable.GetString3());
				if (this.foldersToConvert != null)
				{
					foreach (FolderInfo fi in this.foldersToConvert)
					{
						try
						{
							FolderInfo folderById = pstFile.GetFolderById(fi.EntryId);
							if (folderById != null)
							{
								if (this.cancelRequested)
								{
									return;
								}
								string folderPath = folderById.RetrieveFullPath();
								folderPath = this.CleanFolderPath(folderPath);
								if (!string.IsNullOrEmpty(folderPath))
								{
									folderPath = this.CombinePath(this.DestinationPath, folderPath);
									try
									{
										if (!Directory.Exists(folderPath))
										{
											Directory.CreateDirectory(folderPath);
										}
										this.skipFolderRequested = false;
										this.folderText = folderPath;
										this.ExportFolderToFiles(folderById, folderPath, this.OutputFormat);
									}
									catch
									{
									}
								}
							}
						}
						catch
						{
						}
					}
				}
			}
			else if (this.OutputFormat == StringTable.GetString91())
			{
				// IMAP output: for each folder a remote folder is built under storeName and
				// selected, and the messages are appended to it through temporary EML files in
				// WorkingDirectory.
				if (!Directory.Exists(this.WorkingDirectory))
				{
					Directory.CreateDirectory(this.WorkingDirectory);
				}
				this.storeName = System.IO.Path.GetFileName(this.sourcePath);
				this.storeName = this.storeName.ToLower().Replace(StringTable.GetString546(), StringTable.GetString3());
				if (this.foldersToConvert != null)
				{
					foreach (FolderInfo fi in this.foldersToConvert)
					{
						if (this.cancelRequested)
						{
							break;
						}
						try
						{
							FolderInfo folderById = pstFile.GetFolderById(fi.EntryId);
							if (folderById != null)
							{
								string folderPath = folderById.RetrieveFullPath();
								folderPath = this.CleanFolderPath(folderPath);
								if (!string.IsNullOrEmpty(folderPath))
								{
									this.folderText = folderPath;
									// Clearing the working directory before each folder removes
									// the EML files that AppendToImap left for the previous
									// folder.
									ConvertProgressDialog.DeleteDirectory(this.WorkingDirectory, true);
									this.skipFolderRequested = false;
									try
									{
										// The remote path is rooted at the lowered source file
										// name, with one fixed string removed from it, and one
										// separator string is replaced by the platform separator.
										string imapPath = this.storeName + this.separator + folderPath;
										imapPath = imapPath.Replace(StringTable.GetString488(), this.separator);
										this.CurrentImapFolder = this.GetImapFolder(imapPath, StringTable.GetString3());
										if (this.CurrentImapFolder != null)
										{
											// AppendToImap targets Imap.CurrentFolder, so the
											// folder has to be selected before messages are
											// exported; it is also subscribed.
											this.Imap.SelectFolder(this.CurrentImapFolder.Name);
											this.Imap.SubscribeFolder(this.Imap.CurrentFolder.Name);
											this.ExportFolderToImap(folderById);
										}
									}
									catch
									{
									}
								}
							}
						}
						catch
						{
						}
					}
				}
			}
			else if (this.OutputFormat == StringTable.GetString87())
			{
				// Exchange output: for each folder the matching Exchange folder is found or
				// created with the source container class, and the items are saved into it.
				if (!Directory.Exists(this.WorkingDirectory))
				{
					Directory.CreateDirectory(this.WorkingDirectory);
				}
				this.storeName = System.IO.Path.GetFileName(this.sourcePath);
				this.storeName = this.storeName.ToLower().Replace(StringTable.GetString546(), StringTable.GetString3());
				if (this.foldersToConvert != null)
				{
					foreach (FolderInfo fi in this.foldersToConvert)
					{
						if (this.cancelRequested)
						{
							break;
						}
						try
						{
							FolderInfo folderById = pstFile.GetFolderById(fi.EntryId);
							if (folderById != null)
							{
								string folderPath = folderById.RetrieveFullPath();
								folderPath = this.CleanFolderPath(folderPath);
								if (!string.IsNullOrEmpty(folderPath))
								{
									this.folderText = folderPath;
									ConvertProgressDialog.DeleteDirectory(this.WorkingDirectory, true);
									this.skipFolderRequested = false;
									this.exchangeFolder = this.GetExchangeFolder(folderPath, folderById.ContainerClass);
									if (this.exchangeFolder != null)
									{
										this.ExportFolderToExchange(folderById);
									}
								}
							}
						}
						catch
						{
						}
					}
				}
			}
		}
		private string CombinePath(string basePath, string folderPath)
		{
			string result = basePath;
			try
			{
				// Empty pieces are skipped so a leading separator does not produce a rooted
				// segment. System.IO.Path.Combine discards the base path when the second part is rooted.
				foreach (string path in folderPath.Split(new string[]
				{
					StringTable.GetString488(),
					StringTable.GetString19()
				}, StringSplitOptions.None))
				{
					if (!string.IsNullOrEmpty(path))
					{
						result = System.IO.Path.Combine(result, path);
					}
				}
			}
			catch
			{
			}
			return result;
		}
		/// <summary>
		/// Adds fi's messages to targetFolder in TargetStorage. Before each message, in split mode,
		/// the current file's size decides whether to roll over to a new part. Errors on single
		/// messages go to statusText.
		/// </summary>
		private void ExportFolderToPst(FolderInfo fi)
		{
			try
			{
				this.ReportProgress(0, 100, StringTable.GetString518() + fi.RetrieveFullPath());
				IEnumerable<MapiMessage> enumerable = fi.EnumerateMapiMessages();
				int contentCount = fi.ContentCount;
				if (contentCount > 0)
				{
					int num = 0;
					foreach (MapiMessage mapiMessage in enumerable)
					{
						if (mapiMessage != null)
						{
							if (this.SplitOutput)
							{
								// SplitSizeMB is converted to bytes in int arithmetic, so 50 gives
								// 52,428,800. From 2048 upwards the product overflows; 2048 gives
								// a negative number, and the size check then never splits.
								int splitSize = this.SplitSizeMB * 1024 * 1024;
								if (splitSize > 0 && new FileInfo(this.CurrentPstPath).Length >= splitSize)
								{
									// On rollover the full part is closed and the next one is
									// opened. The folder chain is then rebuilt, because
									// targetFolder has to point into the new file before the next
									// AddMessage.
									this.CloseTargetStorage();
									this.NextPstPath();
									this.OpenTargetStorage(this.CurrentPstPath);
									this.CreateFolderPath(this.CleanFolderPath(fi.RetrieveFullPath()), fi.ContainerClass);
									this.GetOrCreateFolder(this.CleanFolderPath(fi.RetrieveFullPath()));
								}
							}
							// The stop checks come after the split step, so a rollover can open a
							// new part even when this message is the point where the loop stops.
							if (this.cancelRequested || this.skipFolderRequested || (this.Edition != StringTable.GetString55() && num > 29))
							{
								break;
							}
							try
							{
								if (this.targetFolder != null)
								{
									this.targetFolder.AddMessage(mapiMessage);
									if (mapiMessage.Subject != null)
									{
										this.statusText = string.Concat(new string[]
										{
											StringTable.GetString24(),
											num.ToString(),
											StringTable.GetString19(),
											contentCount.ToString(),
											StringTable.GetString522(),
											mapiMessage.Subject
										});
										this.ReportProgress(num, contentCount, this.statusText);
									}
								}
								num++;
							}
							catch (Exception ex)
							{
								this.ShowMessage(ex.Message, 0);
							}
						}
					}
				}
			}
			catch (Exception ex2)
			{
				this.ShowMessage(ex2.Message, 0);
			}
		}
		/// <summary>
		/// Saves the message as an EML file under WorkingDirectory, falling back to the system temp
		/// directory when none is set, and appends that file to the currently selected IMAP folder.
		/// The file stays behind until ConvertStorage clears the directory before the next folder.
		/// </summary>
		private void AppendToImap(MapiMessage mm)
		{
			try
			{
				if (string.IsNullOrEmpty(this.WorkingDirectory))
				{
					this.WorkingDirectory = System.IO.Path.GetTempPath();
				}
				if (!Directory.Exists(this.WorkingDirectory))
				{
					Directory.CreateDirectory(this.WorkingDirectory);
				}
				// A NewFileId token placed between fixed prefix and suffix strings gives each
				// temporary file its own name.
				string emlPath = this.WorkingDirectory + this.separator + StringTable.GetString547() + this.NewFileId() + StringTable.GetString548();
				mm.Save(emlPath, SaveOptions.DefaultEml);
				try
				{
					this.Imap.AppendMessage(this.Imap.CurrentFolder.Name, emlPath);
				}
				catch (Exception)
				{
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Rebuilds a Contact on the Exchange service from a MapiContact and saves it in
		/// parentFolder. Name, professional and address fields, e-mail fields, and phone and
		/// remaining fields are copied in separate try blocks. A throw skips only the rest of its
		/// own block, and the contact is still saved with what was set.
		/// </summary>
		private void SaveContact(FolderId parentFolder, MapiContact mc)
		{
			try
			{
				Microsoft.Exchange.WebServices.Data.Contact contact = new Microsoft.Exchange.WebServices.Data.Contact(this.Exchange);
				PhysicalAddressEntry workAddress = new PhysicalAddressEntry();
				PhysicalAddressEntry homeAddress = new PhysicalAddressEntry();
				PhysicalAddressEntry otherAddress = new PhysicalAddressEntry();
				EmailAddress email1 = new EmailAddress();
				EmailAddress email2 = new EmailAddress();
				EmailAddress email3 = new EmailAddress();
				string displayName = mc.NameInfo.DisplayName;
				if (!string.IsNullOrEmpty(displayName))
				{
					try
					{
						contact.DisplayName = displayName;
					}
					catch
					{
					}
				}
				try
				{
					contact.GivenName = mc.NameInfo.GivenName;
					contact.MiddleName = mc.NameInfo.MiddleName;
					contact.Surname = mc.NameInfo.Surname;
					contact.FileAsMapping = FileAsMapping.SurnameCommaGivenName;
				}
				catch
				{
				}
				try
				{
					string companyName = mc.ProfessionalInfo.CompanyName;
					if (!string.IsNullOrEmpty(companyName))
					{
						contact.CompanyName = companyName;
					}
					string departmentName = mc.ProfessionalInfo.DepartmentName;
					if (!string.IsNullOrEmpty(departmentName))
					{
						contact.Department = departmentName;
					}
					string managerName = mc.ProfessionalInfo.ManagerName;
					if (!string.IsNullOrEmpty(managerName))
					{
						contact.Manager = managerName;
					}
					string officeLocation = mc.ProfessionalInfo.OfficeLocation;
					if (!string.IsNullOrEmpty(officeLocation))
					{
						contact.OfficeLocation = officeLocation;
					}
					string profession = mc.ProfessionalInfo.Profession;
					if (!string.IsNullOrEmpty(profession))
					{
						contact.Profession = profession;
					}
					string title = mc.ProfessionalInfo.Title;
					if (!string.IsNullOrEmpty(title))
					{
						contact.JobTitle = title;
					}
					string assistant = mc.ProfessionalInfo.Assistant;
					if (!string.IsNullOrEmpty(assistant))
					{
						contact.AssistantName = assistant;
					}
					string businessHomePage = mc.PersonalInfo.BusinessHomePage;
					if (!string.IsNullOrEmpty(businessHomePage))
					{
						contact.BusinessHomePage = businessHomePage;
					}
					string spouseName = mc.PersonalInfo.SpouseName;
					if (!string.IsNullOrEmpty(spouseName))
					{
						contact.SpouseName = spouseName;
					}
					// Both the combined Address and Street go to the same Street property, so when
					// both are present Street, assigned later, wins.
					string text = mc.PhysicalAddresses.HomeAddress.Address;
					if (!string.IsNullOrEmpty(text))
					{
						homeAddress.Street = text;
					}
					text = mc.PhysicalAddresses.HomeAddress.City;
					if (!string.IsNullOrEmpty(text))
					{
						homeAddress.City = text;
					}
					text = mc.PhysicalAddresses.HomeAddress.Country;
					if (!string.IsNullOrEmpty(text))
					{
						homeAddress.CountryOrRegion = text;
					}
					text = mc.PhysicalAddresses.HomeAddress.CountryCode;
					if (!string.IsNullOrEmpty(text))
					{
						// The country code is appended directly to any country text already set,
						// with nothing in between.
						homeAddress.CountryOrRegion += text;
					}
					text = mc.PhysicalAddresses.HomeAddress.PostalCode;
					if (!string.IsNullOrEmpty(text))
					{
						homeAddress.PostalCode = text;
					}
					text = mc.PhysicalAddresses.HomeAddress.StateOrProvince;
					if (!string.IsNullOrEmpty(text))
					{
						homeAddress.State = text;
					}
					text = mc.PhysicalAddresses.HomeAddress.Street;
					if (!string.IsNullOrEmpty(text))
					{
						homeAddress.Street = text;
					}
					text = mc.PhysicalAddresses.WorkAddress.Address;
					if (!string.IsNullOrEmpty(text))
					{
						workAddress.Street = text;
					}
					text = mc.PhysicalAddresses.WorkAddress.City;
					if (!string.IsNullOrEmpty(text))
					{
						workAddress.City = text;
					}
					text = mc.PhysicalAddresses.WorkAddress.Country;
					if (!string.IsNullOrEmpty(text))
					{
						workAddress.CountryOrRegion = text;
					}
					text = mc.PhysicalAddresses.WorkAddress.PostalCode;
					if (!string.IsNullOrEmpty(text))
					{
						workAddress.PostalCode = text;
					}
					text = mc.PhysicalAddresses.WorkAddress.StateOrProvince;
					if (!string.IsNullOrEmpty(text))
					{
						workAddress.State = text;
					}
					text = mc.PhysicalAddresses.WorkAddress.Street;
					if (!string.IsNullOrEmpty(text))
					{
						workAddress.Street = text;
					}
					text = mc.PhysicalAddresses.OtherAddress.Address;
					if (!string.IsNullOrEmpty(text))
					{
						otherAddress.Street = text;
					}
					text = mc.PhysicalAddresses.OtherAddress.City;
					if (!string.IsNullOrEmpty(text))
					{
						otherAddress.City = text;
					}
					text = mc.PhysicalAddresses.OtherAddress.Country;
					if (!string.IsNullOrEmpty(text))
					{
						otherAddress.CountryOrRegion = text;
					}
					text = mc.PhysicalAddresses.OtherAddress.PostalCode;
					if (!string.IsNullOrEmpty(text))
					{
						otherAddress.PostalCode = text;
					}
					text = mc.PhysicalAddresses.OtherAddress.StateOrProvince;
					if (!string.IsNullOrEmpty(text))
					{
						otherAddress.State = text;
					}
					text = mc.PhysicalAddresses.OtherAddress.Street;
					if (!string.IsNullOrEmpty(text))
					{
						otherAddress.Street = text;
					}
					// All three address entries are attached even when they hold no fields.
					contact.PhysicalAddresses[PhysicalAddressKey.Home] = homeAddress;
					contact.PhysicalAddresses[PhysicalAddressKey.Business] = workAddress;
					contact.PhysicalAddresses[PhysicalAddressKey.Other] = otherAddress;
				}
				catch
				{
				}
				try
				{
					// Each e-mail entry is attached only if it has a display name or an address,
					// so empty slots stay unset on the contact.
					bool hasEmail1 = false;
					string text = mc.ElectronicAddresses.Email1.DisplayName;
					if (!string.IsNullOrEmpty(text))
					{
						email1.Name = text;
						hasEmail1 = true;
					}
					text = mc.ElectronicAddresses.Email1.EmailAddress;
					if (!string.IsNullOrEmpty(text))
					{
						email1.Address = text;
						hasEmail1 = true;
					}
					bool hasEmail2 = false;
					text = mc.ElectronicAddresses.Email2.DisplayName;
					if (!string.IsNullOrEmpty(text))
					{
						email2.Name = text;
						hasEmail2 = true;
					}
					text = mc.ElectronicAddresses.Email2.EmailAddress;
					if (!string.IsNullOrEmpty(text))
					{
						email2.Address = text;
						hasEmail2 = true;
					}
					bool hasEmail3 = false;
					text = mc.ElectronicAddresses.Email3.DisplayName;
					if (!string.IsNullOrEmpty(text))
					{
						email3.Name = text;
						hasEmail3 = true;
					}
					text = mc.ElectronicAddresses.Email3.EmailAddress;
					if (!string.IsNullOrEmpty(text))
					{
						email3.Address = text;
						hasEmail3 = true;
					}
					if (hasEmail1)
					{
						contact.EmailAddresses[EmailAddressKey.EmailAddress1] = email1;
					}
					if (hasEmail2)
					{
						contact.EmailAddresses[EmailAddressKey.EmailAddress2] = email2;
					}
					if (hasEmail3)
					{
						contact.EmailAddresses[EmailAddressKey.EmailAddress3] = email3;
					}
				}
				catch
				{
				}
				try
				{
					string text = mc.Telephones.AssistantTelephoneNumber;
					if (!string.IsNullOrEmpty(text))
					{
						contact.PhoneNumbers[PhoneNumberKey.AssistantPhone] = text;
					}
					text = mc.Telephones.Business2TelephoneNumber;
					if (!string.IsNullOrEmpty(text))
					{
						contact.PhoneNumbers[PhoneNumberKey.BusinessPhone2] = text;
					}
					text = mc.Telephones.BusinessTelephoneNumber;
					if (!string.IsNullOrEmpty(text))
					{
						contact.PhoneNumbers[PhoneNumberKey.BusinessPhone] = text;
					}
					text = mc.Telephones.CallbackTelephoneNumber;
					if (!string.IsNullOrEmpty(text))
					{
						contact.PhoneNumbers[PhoneNumberKey.Callback] = text;
					}
					text = mc.ElectronicAddresses.HomeFax.FaxNumber;
					if (!string.IsNullOrEmpty(text))
					{
						contact.PhoneNumbers[PhoneNumberKey.HomeFax] = text;
					}
					text = mc.ElectronicAddresses.BusinessFax.FaxNumber;
					if (!string.IsNullOrEmpty(text))
					{
						contact.PhoneNumbers[PhoneNumberKey.BusinessFax] = text;
					}
					text = mc.Telephones.CarTelephoneNumber;
					if (!string.IsNullOrEmpty(text))
					{
						contact.PhoneNumbers[PhoneNumberKey.CarPhone] = text;
					}
					text = mc.Telephones.CompanyMainTelephoneNumber;
					if (!string.IsNullOrEmpty(text))
					{
						contact.PhoneNumbers[PhoneNumberKey.CompanyMainPhone] = text;
					}
					text = mc.Telephones.Home2TelephoneNumber;
					if (!string.IsNullOrEmpty(text))
					{
						contact.PhoneNumbers[PhoneNumberKey.HomePhone2] = text;
					}
					text = mc.Telephones.HomeTelephoneNumber;
					if (!string.IsNullOrEmpty(text))
					{
						contact.PhoneNumbers[PhoneNumberKey.HomePhone] = text;
					}
					text = mc.Telephones.IsdnNumber;
					if (!string.IsNullOrEmpty(text))
					{
						contact.PhoneNumbers[PhoneNumberKey.Isdn] = text;
					}
					text = mc.Telephones.MobileTelephoneNumber;
					if (!string.IsNullOrEmpty(text))
					{
						contact.PhoneNumbers[PhoneNumberKey.MobilePhone] = text;
					}
					text = mc.Telephones.OtherTelephoneNumber;
					if (!string.IsNullOrEmpty(text))
					{
						contact.PhoneNumbers[PhoneNumberKey.OtherTelephone] = text;
					}
					text = mc.Telephones.PagerTelephoneNumber;
					if (!string.IsNullOrEmpty(text))
					{
						contact.PhoneNumbers[PhoneNumberKey.Pager] = text;
					}
					text = mc.Telephones.PrimaryTelephoneNumber;
					if (!string.IsNullOrEmpty(text))
					{
						contact.PhoneNumbers[PhoneNumberKey.PrimaryPhone] = text;
					}
					text = mc.Telephones.RadioTelephoneNumber;
					if (!string.IsNullOrEmpty(text))
					{
						contact.PhoneNumbers[PhoneNumberKey.RadioPhone] = text;
					}
					text = mc.Telephones.TelexNumber;
					if (!string.IsNullOrEmpty(text))
					{
						contact.PhoneNumbers[PhoneNumberKey.Telex] = text;
					}
					text = mc.Telephones.TtyTddPhoneNumber;
					if (!string.IsNullOrEmpty(text))
					{
						contact.PhoneNumbers[PhoneNumberKey.TtyTddPhone] = text;
					}
					text = mc.NameInfo.Initials;
					if (!string.IsNullOrEmpty(text))
					{
						contact.Initials = text;
					}
					text = mc.NameInfo.Nickname;
					if (!string.IsNullOrEmpty(text))
					{
						contact.NickName = text;
					}
					text = mc.Body;
					if (!string.IsNullOrEmpty(text))
					{
						contact.Body = text;
					}
				}
				catch
				{
				}
				try
				{
					contact.Save(parentFolder);
				}
				catch (Exception)
				{
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Copies body, attachments, start, subject, location and end from the MapiCalendar into a
		/// new Exchange appointment and saves it in parentFolder. If any of these steps throws, the
		/// later properties are skipped, but the save is still attempted.
		/// </summary>
		private void SaveAppointment(FolderId parentFolder, MapiCalendar calendar)
		{
			try
			{
				Microsoft.Exchange.WebServices.Data.Appointment appointment = new Microsoft.Exchange.WebServices.Data.Appointment(this.Exchange);
				try
				{
					appointment.Body = calendar.Body;
					if (calendar.Attachments.Count > 0)
					{
						foreach (MapiAttachment mapiAttachment in calendar.Attachments)
						{
							try
							{
								appointment.Attachments.AddFileAttachment(mapiAttachment.FileName, mapiAttachment.BinaryData);
							}
							catch
							{
							}
						}
					}
					appointment.Start = calendar.StartDate;
					appointment.Subject = calendar.Subject;
					appointment.Location = calendar.Location;
					appointment.End = calendar.EndDate;
				}
				catch
				{
				}
				try
				{
					appointment.Save(parentFolder);
				}
				catch (Exception)
				{
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Saves a note as an Exchange EmailMessage carrying the note's plain-text body and
		/// subject, with its item class set to a fixed note class string.
		/// </summary>
		private void SaveNote(FolderId parentFolder, MapiNote note)
		{
			try
			{
				Microsoft.Exchange.WebServices.Data.EmailMessage emailMessage = new Microsoft.Exchange.WebServices.Data.EmailMessage(this.Exchange);
				try
				{
					emailMessage.Body = new Microsoft.Exchange.WebServices.Data.MessageBody(Microsoft.Exchange.WebServices.Data.BodyType.Text, note.Body);
					emailMessage.ItemClass = StringTable.GetString530();
					emailMessage.Subject = note.Subject;
				}
				catch
				{
				}
				try
				{
					emailMessage.Save(parentFolder);
				}
				catch (Exception)
				{
				}
			}
			catch (Exception)
			{
			}
		}
		private void SaveTaskFromMessage(ExchangeService service, FolderId parentFolder, MapiMessage message)
		{
			try
			{
				Microsoft.Exchange.WebServices.Data.Task task = new Microsoft.Exchange.WebServices.Data.Task(this.Exchange);
				MapiTask mapiTask = (MapiTask)message.ToMapiMessageItem();
				try
				{
					task.Body = mapiTask.Body;
					if (mapiTask.Attachments.Count > 0)
					{
						foreach (MapiAttachment mapiAttachment in mapiTask.Attachments)
						{
							try
							{
								task.Attachments.AddFileAttachment(mapiAttachment.FileName, mapiAttachment.BinaryData);
							}
							catch
							{
							}
						}
					}
					task.StartDate = mapiTask.StartDate;
					task.Subject = mapiTask.Subject;
					task.DueDate = mapiTask.DueDate;
				}
				catch
				{
				}
				try
				{
					task.Save(parentFolder);
				}
				catch (Exception)
				{
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Copies body, attachments, start date, subject and due date from the MapiTask into a new
		/// Exchange task and saves it in parentFolder. A throw while copying skips the later fields
		/// but not the save.
		/// </summary>
		private void SaveTask(FolderId parentFolder, MapiTask ts)
		{
			try
			{
				Microsoft.Exchange.WebServices.Data.Task task = new Microsoft.Exchange.WebServices.Data.Task(this.Exchange);
				try
				{
					task.Body = ts.Body;
					if (ts.Attachments.Count > 0)
					{
						foreach (MapiAttachment mapiAttachment in ts.Attachments)
						{
							try
							{
								task.Attachments.AddFileAttachment(mapiAttachment.FileName, mapiAttachment.BinaryData);
							}
							catch
							{
							}
						}
					}
					task.StartDate = ts.StartDate;
					task.Subject = ts.Subject;
					task.DueDate = ts.DueDate;
				}
				catch
				{
				}
				try
				{
					task.Save(parentFolder);
				}
				catch (Exception)
				{
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Sends a message to Exchange as MIME. It writes the message as an EML file in
		/// WorkingDirectory, reads the whole file back into memory, sets it as the item's MIME
		/// content with two extended properties, and saves the item in parentFolder.
		/// </summary>
		private void SaveMessage(FolderId parentFolder, MapiMessage message)
		{
			try
			{
				if (!Directory.Exists(this.WorkingDirectory))
				{
					Directory.CreateDirectory(this.WorkingDirectory);
				}
				string emlPath = this.WorkingDirectory + this.separator + StringTable.GetString547() + this.NewFileId() + StringTable.GetString548();
				message.Save(emlPath, SaveOptions.CreateSaveOptions(MailMessageSaveType.EmlFormat));
				Microsoft.Exchange.WebServices.Data.EmailMessage emailMessage = new Microsoft.Exchange.WebServices.Data.EmailMessage(this.Exchange);
				using (FileStream fileStream = new FileStream(emlPath, FileMode.Open, FileAccess.Read))
				{
					// Stream.Read may return fewer bytes than asked, so reading loops until the
					// whole file is in the buffer or the stream reports end of file.
					byte[] content = new byte[fileStream.Length];
					int remaining = (int)fileStream.Length;
					int offset = 0;
					while (remaining > 0)
					{
						int read = fileStream.Read(content, offset, remaining);
						if (read == 0)
						{
							break;
						}
						offset += read;
						remaining -= read;
					}
					emailMessage.MimeContent = new Microsoft.Exchange.WebServices.Data.MimeContent(StringTable.GetString549(), content);
					fileStream.Close();
				}
				// The SystemTime property takes the source message's delivery time, and the
				// integer property is set to 1 on every uploaded message.
				ExtendedPropertyDefinition flagDefinition = new ExtendedPropertyDefinition(3591, Microsoft.Exchange.WebServices.Data.MapiPropertyType.Integer);
				emailMessage.SetExtendedProperty(new ExtendedPropertyDefinition(3590, Microsoft.Exchange.WebServices.Data.MapiPropertyType.SystemTime), message.DeliveryTime);
				emailMessage.SetExtendedProperty(flagDefinition, 1);
				try
				{
					// The temporary file is deleted only after a successful save. A failed save
					// leaves it in WorkingDirectory until that directory is cleared for the next
					// folder.
					emailMessage.Save(parentFolder);
					File.Delete(emlPath);
				}
				catch (Exception)
				{
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Derives a short random token from a new GUID by XOR-ing its four 32-bit words. Folding
		/// to 32 bits means two calls can return the same token, though this is rare.
		/// </summary>
		private string NewFileId()
		{
			byte[] bytes = Guid.NewGuid().ToByteArray();
			uint token = BitConverter.ToUInt32(bytes, 0) ^ BitConverter.ToUInt32(bytes, 4) ^ BitConverter.ToUInt32(bytes, 8) ^ BitConverter.ToUInt32(bytes, 12);
			return token.ToString(StringTable.GetString550());
		}
		/// <summary>
		/// Makes sure every level of folderPath exists on the IMAP server and returns the folder
		/// info for the full path. It returns null when the folder can neither be found nor
		/// created, or when Imap is null.
		/// </summary>
		private ImapFolderInfo CreateImapFolder(string folderPath, string folderClass)
		{
			ImapFolderInfo result;
			try
			{
				ImapFolderInfo imapFolderInfo = null;
				folderPath = folderPath.Replace(StringTable.GetString19(), StringTable.GetString488());
				folderPath = folderPath.Replace(StringTable.GetString551(), StringTable.GetString488());
				// One leading and one trailing separator are trimmed only when the path is longer
				// than 2 characters, so very short paths keep them.
				if (folderPath.Length > 2)
				{
					try
					{
						if (folderPath.Substring(0, 1) == StringTable.GetString488())
						{
							folderPath = folderPath.Substring(1);
						}
						if (folderPath.Substring(folderPath.Length - 1, 1) == StringTable.GetString488())
						{
							folderPath = folderPath.Substring(0, folderPath.Length - 1);
						}
					}
					catch
					{
					}
				}
				folderPath = folderPath.Replace(StringTable.GetString488(), StringTable.GetString19());
				folderPath = folderPath.Replace(StringTable.GetString19(), StringTable.GetString552());
				folderPath = folderPath.Replace(StringTable.GetString552(), StringTable.GetString19());
				try
				{
					string[] levels = folderPath.Split(new char[]
					{
						'/'
					});
					string levelPath = StringTable.GetString3();
					// Each non-empty level is added to a running prefix and created if missing, so
					// parents exist before their children. Empty levels from doubled separators
					// add nothing to the prefix.
					foreach (string level in levels)
					{
						if (!string.IsNullOrEmpty(level))
						{
							levelPath += level;
							try
							{
								if (this.Imap != null && !this.Imap.ExistFolder(levelPath))
								{
									this.Imap.CreateFolder(levelPath);
								}
							}
							catch
							{
							}
							levelPath += StringTable.GetString19();
						}
					}
				}
				catch
				{
				}
				// After the levels are made, the full path is checked again. A newly created
				// folder is reported in the status line.
				if (this.Imap != null)
				{
					if (this.Imap.ExistFolder(folderPath))
					{
						imapFolderInfo = this.Imap.GetFolderInfo(folderPath);
					}
					else
					{
						try
						{
							this.Imap.CreateFolder(folderPath);
							imapFolderInfo = this.Imap.GetFolderInfo(folderPath);
						}
						catch
						{
						}
						if (imapFolderInfo != null)
						{
							this.ReportProgress(0, 100, imapFolderInfo.Name);
						}
					}
				}
				result = imapFolderInfo;
			}
			catch (Exception ex)
			{
				this.ReportProgress(0, 100, ex.Message);
				result = null;
			}
			return result;
		}
		/// <summary>
		/// Returns the IMAP folder for folderPath. When that cannot be found or created, it falls
		/// back to the server folder with one fixed name, and returns null if that lookup also
		/// fails.
		/// </summary>
		private ImapFolderInfo GetImapFolder(string folderPath, string folderClass)
		{
			ImapFolderInfo imapFolderInfo = null;
			try
			{
				imapFolderInfo = this.CreateImapFolder(folderPath, folderClass);
				try
				{
					if (imapFolderInfo == null)
					{
						imapFolderInfo = this.Imap.GetFolderInfo(StringTable.GetString495());
					}
				}
				catch
				{
				}
			}
			catch (Exception)
			{
			}
			return imapFolderInfo;
		}
		private string RemoveDateCharacters(string value)
		{
			value = value.Replace(StringTable.GetString412(), StringTable.GetString3());
			value = value.Replace(StringTable.GetString19(), StringTable.GetString3());
			value = value.Replace(StringTable.GetString489(), StringTable.GetString3());
			value = value.Replace(StringTable.GetString262(), StringTable.GetString3());
			value = value.Replace(StringTable.GetString264(), StringTable.GetString3());
			value = value.Replace(StringTable.GetString553(), StringTable.GetString3());
			value = value.Replace(StringTable.GetString554(), StringTable.GetString3());
			return value.Replace(StringTable.GetString60(), string.Empty);
		}
		/// <summary>
		/// The worker body. For each document it sets the source texts, takes the document's
		/// storage, and converts it with its folder selection, or with the whole tree when it has
		/// none. Documents without storage are passed over.
		/// </summary>
		private void OnDoWork(object sender, DoWorkEventArgs e)
		{
			this.isWorking = true;
			// A document that fails is kept to report the run as failed once all are done.
			Exception error = null;
			try
			{
				this.ReportProgress(0, 100, StringTable.GetString555());
				if (this.Documents != null)
				{
					foreach (StorageDocument document in this.Documents)
					{
						// sourcePath also drives storeName and the output names in ConvertStorage,
						// so it must be set before that call.
						this.sourceText = (this.sourcePath = document.Path);
						string title = document.Title;
						try
						{
							this.SourceStorage = document.Storage;
							if (this.SourceStorage != null)
							{
								try
								{
									if (document.Folders != null)
									{
										this.ConvertStorage(this.SourceStorage, title, document.Folders);
									}
									else
									{
										this.ConvertStorage(this.SourceStorage, title, null);
									}
								}
								catch (Exception ex)
								{
									// Each failure overwrites the last one, so only the exception
									// of the last failing document is reported, and the remaining
									// documents still run.
									error = ex;
								}
							}
						}
						catch
						{
						}
					}
				}
			}
			catch
			{
			}
			this.isWorking = false;
			// A cancel or a failure is handed to OnWorkerCompleted through the event arguments.
			e.Cancel = this.cancelRequested;
			if (error != null)
			{
				// Rethrowing here makes BackgroundWorker deliver the exception in
				// RunWorkerCompletedEventArgs.Error, which OnWorkerCompleted turns into the
				// failure status.
				throw error;
			}
		}
		/// <summary>
		/// Asks the worker to leave the folder being exported; the export loops check the flag
		/// before each message, and ConvertStorage clears it before the next folder.
		/// </summary>
		protected void OnSkipClicked(object sender, EventArgs args)
		{
			this.skipFolderRequested = true;
			this.statusText = StringTable.GetString556();
		}
	}
}
