/*
 * Builds and drives the main converter window: the user adds mail storage files, picks folders in
 * a check-box tree, picks an output format and starts a conversion. The constructor builds the
 * widgets first, then loads a library license, a cached or downloaded link record and a local
 * activation record, and only then wires the tree and list models. Each time the file list
 * changes, UpdateTreeList reopens every file and rebuilds the folder tree and the flat FolderEntry
 * list that the selection, check-box and message-list code all search by TreeIter. Selecting a
 * folder loads up to 100 message headers on a background worker while the main loop keeps turning.
 * Convert validates the inputs, runs an Exchange or IMAP connection dialog when that target is
 * chosen, and hands everything to ConvertProgressDialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Gtk;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Mapi;
using Gdk;
using GLib;
using Mono.Unix;
using System.Diagnostics;
using Aspose.Email.Clients.Imap;
using Localization;

namespace App.Mail
{
	public class MainWindow: Gtk.Window
	{	
		#region Variable Declaration
		/// <summary>
		/// Passed to ConvertProgressDialog as its Edition; getConfigData switches it between two
		/// string-table entries depending on whether the activation record matches.
		/// </summary>
		public string exportSignature = StringTable.GetString0 ();
		/// <summary>
		/// Sent when the link record is downloaded, handed to the activation dialog, and compared
		/// with the stored name in getConfigData.
		/// </summary>
		string productKey = StringTable.GetString1 ();
		string status = StringTable.GetString3 ();
		/// <summary>
		/// Holds the lower-cased text of the active format in comboConvertType; it is compared
		/// against string-table entries in OnConvertTypeChanged and OnConvertActivated.
		/// </summary>
		string selectedConvertType = StringTable.GetString2 ();
		/// <summary>
		/// Set by OnRow_activated from column 2 of the activated row and used by
		/// OnRemovefile_activated to pick which files to drop.
		/// </summary>
		string selectedTitle = StringTable.GetString3 ();
		/// <summary>
		/// Written only by OnBrowseButtonClicked, so OnConvertActivated sees a destination only
		/// after the browse dialog has been accepted.
		/// </summary>
		string targetpath = StringTable.GetString3 ();
		/// <summary>
		/// Filled from the deciphered local activation file by getConfigData; its Country field
		/// decides the window title.
		/// </summary>
		ContactRecord configRecord = new ContactRecord ();
		/// <summary>
		/// Filled from the downloaded or cached XML by getLicensePriceList; its Author and Isbn
		/// fields are opened as web links by the upgrade and help handlers.
		/// </summary>
		BookRecord priceRecord = new BookRecord ();
		/// <summary>
		/// The storage most recently opened by AddFileRows; UpdateMessageList returns an empty list
		/// while this is null.
		/// </summary>
		PersonalStorage pst = null;
		/// <summary>
		/// Input files in the order they were added; UpdateTreeList creates one top-level tree row
		/// for each of them.
		/// </summary>
		public List<StorageDocument> pstFiles;
		/// <summary>
		/// Folder under the user's documents folder that holds the cached link record and the
		/// activation file, created by the constructor if it is missing.
		/// </summary>
		string logFileLocation = StringTable.GetString3 ();
		/// <summary>
		/// Working folder handed to the conversion dialog; the constructor sets it twice and the
		/// second value is the one that is kept.
		/// </summary>
		string tempOutDir;
		/// <summary>
		/// Folder list returned by the IMAP settings dialog; OnConvertActivated sets it but does
		/// not pass it on to ConvertProgressDialog.
		/// </summary>
		ImapFolderInfoCollection folders = null;
		/// <summary>
		/// Model behind treeView_PSTFiles with columns (0) check state, (1) icon and (2) display
		/// text; UpdateTreeList replaces it on every rebuild.
		/// </summary>
		Gtk.TreeStore treeStoreFolders;
		/// <summary>
		/// Three string columns for sender, subject and date; UpdateMessageList fills a fresh
		/// instance, and it reaches treeView_Folder only after the background worker ends.
		/// </summary>
		Gtk.ListStore listStore;
		Gtk.TreeModelFilter filter;
		System.IO.FileStream fs;
		System.ComponentModel.BackgroundWorker backgroundWorker1;
		bool backgroundRunning = false;
		/// <summary>
		/// Progress percentage derived by UpdateProgress from the current and total counts.
		/// </summary>
		int percent; //progrssbar update
		public string outputPath;
		public int itemCount;
		bool dialogBusy = false;
		bool connected = false;
		int maxMemoryForEWS = 1024; //in MB
		/// <summary>
		/// Flat list of every folder row across all loaded files, each linking a TreeIter to its
		/// FolderInfo and parent iter; the selection, check and convert code search it linearly.
		/// </summary>
		List<FolderEntry> objPstTreeFolders;
		/// <summary>
		/// Iter of the selected row, written on the UI thread by OnTreeSelectionChanged_TreeData
		/// and read by the background worker.
		/// </summary>
		TreeIter treeiter;
		/// <summary>
		/// ContentCount of the last folder whose messages were listed, shown in lblChildCount after
		/// the worker finishes.
		/// </summary>
		int contentCountOfSelectedNode = 0;
		Gtk.UIManager UIManager1;
		Gtk.Action BrowseAction;
		Gtk.Action ConvertAction;
		Gtk.Action SettingsAction;
		Gtk.Action AboutAction;
		Gtk.Action QuitAction;
		Gtk.Action FileAction;
		Gtk.Action HelpAction;
		Gtk.Action BrowseAction1;
		Gtk.Action ConvertAction1;
		Gtk.Action QuitAction1;
		Gtk.Action AboutAction1;
		Gtk.Action PriceAction;
		Gtk.Action SettingsAction1;
		Gtk.Action BrowseAction2;
		Gtk.Action ConvertAction2;
		Gtk.Action miUpgrade;
		Gtk.Action miActivation;
		Gtk.Action AboutAction2;
		Gtk.Action QuitAction2;
		Gtk.VBox vboxMain;
		Gtk.MenuBar menubar1;
		Gtk.HBox hboxToolbar;
		Gtk.Toolbar toolbar1;
		Gtk.Image imageLogo;
		Gtk.HSeparator hseparator1;
		Gtk.VBox vboxContent;
		Gtk.HBox hboxFiles;
		Gtk.Label lblFiles;
		Gtk.Button btnAddFile;
		Gtk.HSeparator hseparator2;
		Gtk.HBox tabVBox;
		Gtk.VBox vboxFolders;
		Gtk.Label lblFolders;
		Gtk.HSeparator hseparator3;
		Gtk.ScrolledWindow scrolledWindowFolders;
		Gtk.TreeView treeView_PSTFiles;
		Gtk.VSeparator vseparator1;
		Gtk.VBox vboxMessages;
		Gtk.VBox vboxMessageList;
		Gtk.HBox hboxMessageHeader;
		Gtk.Label lblMessages;
		Gtk.Label lblChildCount;
		Gtk.HSeparator hseparator4;
		Gtk.ScrolledWindow scrolledWindowMessages;
		Gtk.TreeView treeView_Folder;
		Gtk.HSeparator hseparator5;
		Gtk.HBox hboxConvertType;
		Gtk.Label lblConvertType;
		Gtk.VSeparator vseparator2;
		Gtk.ComboBox comboConvertType;
		Gtk.HBox hboxSplit;
		Gtk.VSeparator vseparator3;
		Gtk.CheckButton checkSplit;
		Gtk.VSeparator vseparator4;
		Gtk.Label lblMemoryLimit;
		Gtk.Entry entphMemoryLimit;
		Gtk.Label lblMemoryUnit;
		Gtk.HSeparator hseparator6;
		Gtk.HBox hboxTarget;
		Gtk.Label lblTargetPath;
		Gtk.VSeparator vseparator5;
		Gtk.Entry exLPSPath;
		Gtk.VSeparator vseparator6;
		Gtk.Button btnBrowseTarget;
		Gtk.HSeparator hseparator7;
		Gtk.HBox hboxFooter;
		Gtk.Label lblFooter1;
		Gtk.Label lblFooter2;
		Gtk.VSeparator vseparator7;
		Gtk.Label lblFooter3;
		Gtk.Label lblFooter4;
		Gtk.Button btnConvert;
		#endregion
		

		public MainWindow () : base (Gtk.WindowType.Toplevel)
		{
			// Widgets must exist before anything below, since later lines configure the tree views
			// and getConfigData toggles menu actions that BuildUi creates.
			BuildUi ();
			// The link cache and the activation file are both read from this folder, so it has to
			// be set and created before getLicensePriceList and getConfigData run.
			logFileLocation = System.IO.Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.MyDocuments), StringTable.GetString5 (), StringTable.GetString6 (), StringTable.GetString7 ());
			if (!(Directory.Exists (logFileLocation))) {
				Directory.CreateDirectory (logFileLocation);
			}
			LoadLicense ();
			getLicensePriceList ();
			getConfigData ();
			tempOutDir = System.IO.Path.GetTempPath ();
			pstFiles = new List<StorageDocument> ();
			// The split-size entry starts disabled and is enabled only by OnSplitToggled while the
			// split box is checked.
			entphMemoryLimit.Sensitive = false;
			treeView_PSTFiles.HeadersClickable = true;
		
			//folder tree of the loaded files
			Gtk.TreeViewColumn foldersColumn = new Gtk.TreeViewColumn ();
			foldersColumn.Title = StringTable.GetString8 (); 
			Gtk.CellRendererText folderNameCell = new Gtk.CellRendererText ();
			foldersColumn.PackStart (folderNameCell, true);
			foldersColumn.MinWidth = 170;
			// Binds the renderer attribute named by this entry to model column 2, the row's
			// display text.
			foldersColumn.AddAttribute (folderNameCell, StringTable.GetString9 (), 2);
			// Column order (bool, Pixbuf, string) must match every AppendValues call in
			// UpdateTreeList, AddFileRows and AddFolderRows.
			treeStoreFolders = new Gtk.TreeStore (typeof (bool), typeof (Gdk.Pixbuf), typeof (string));

			//add checkbox to treeView
			Gtk.TreeViewColumn checkBox = new Gtk.TreeViewColumn ();
			Gtk.CellRendererToggle treeViewcheckbox = new Gtk.CellRendererToggle (); 
			checkBox.PackStart (treeViewcheckbox, true); 
			// Binds the toggle renderer to model column 0, the check state that
			// OnTreeViewRowActivated and SetSubFoldersChecked change.
			checkBox.AddAttribute (treeViewcheckbox, StringTable.GetString10 (),  0);  
			checkBox.Title = StringTable.GetString11 (); 
			checkBox.Clickable = true;

			//add column to treeview
			treeView_PSTFiles.AppendColumn (checkBox);
			// The icon column reads model column 1 through the attribute named by this entry.
			treeView_PSTFiles.AppendColumn (StringTable.GetString12 (), new Gtk.CellRendererPixbuf (), StringTable.GetString13 (), 1);
			treeView_PSTFiles.AppendColumn (foldersColumn);

			//set model to treeview
			treeView_PSTFiles.Model = treeStoreFolders;
			treeView_PSTFiles.ExpandAll ();
			//message list of the selected folder
			listStore = new Gtk.ListStore (typeof (string), typeof (string), typeof (string));

			Gtk.TreeViewColumn fromColumn = new Gtk.TreeViewColumn ();
			fromColumn.Title = StringTable.GetString14 (); //"From";
			Gtk.CellRendererText FromNameCell = new Gtk.CellRendererText ();
			fromColumn.PackStart (FromNameCell, true);
			fromColumn.MinWidth = 150;
			// The sender column shows column 0 of listStore; the subject and date columns below
			// show columns 1 and 2, matching the AppendValues order in UpdateMessageList.
			fromColumn.AddAttribute (FromNameCell, StringTable.GetString9 (), 0);

			Gtk.TreeViewColumn subjectColumn = new Gtk.TreeViewColumn ();
			subjectColumn.Title = StringTable.GetString15 (); //Subject";
			subjectColumn.MinWidth = 200;
			Gtk.CellRendererText SubjectCell = new Gtk.CellRendererText ();
			subjectColumn.PackStart (SubjectCell, true);
			subjectColumn.AddAttribute (SubjectCell, StringTable.GetString9 (), 1);
		
			Gtk.TreeViewColumn dateColumn = new Gtk.TreeViewColumn ();
			dateColumn.Title = StringTable.GetString16 (); //"Date";
			dateColumn.MinWidth = 100;
			Gtk.CellRendererText dateCell = new Gtk.CellRendererText ();
			dateColumn.PackStart (dateCell, true);
			dateColumn.AddAttribute (dateCell, StringTable.GetString9 (), 2);

			treeView_Folder.AppendColumn (fromColumn);
			treeView_Folder.AppendColumn (subjectColumn);
			treeView_Folder.AppendColumn (dateColumn);

			treeView_Folder.Model = listStore;
		
			// Every change of selection in the folder tree reloads the message list for the chosen
			// row.
			treeView_PSTFiles.Selection.Changed += new EventHandler (OnTreeSelectionChanged_TreeData);
			// Replaces the plain temp path set earlier with the temp path plus a string-table
			// suffix, after which one table entry is replaced by another throughout the path.
			tempOutDir = System.IO.Path.GetTempPath () + StringTable.GetString17 ();
			tempOutDir = tempOutDir.Replace (StringTable.GetString18 (), StringTable.GetString19 ());

			this.ModifyBg (Gtk.StateType.Normal, new Gdk.Color (253, 253, 253));  
			toolbar1.ModifyBg (Gtk.StateType.Normal, new Gdk.Color (253, 253, 253));  
			menubar1.ModifyBg (Gtk.StateType.Normal, new Gdk.Color (235, 168, 91));  
			tabVBox.ModifyBg (Gtk.StateType.Normal, new Gdk.Color (255, 255, 255));  
		}

		/// <summary>
		/// Runs on the worker's thread and reads the shared treeiter field, which the selection
		/// handler sets before starting the worker.
		/// </summary>
		void WorkerDoWork_UpdateNode (object sender, System.ComponentModel.DoWorkEventArgs ev)
		{
			UpdateTreeSelectedNode (treeiter);
		}

		/// <summary>
		/// Linear search of the flat folder list for the entry whose Iter equals the given one;
		/// file rows have no entry, so selecting one leaves the message list as the fresh empty
		/// store.
		/// </summary>
		void UpdateTreeSelectedNode (TreeIter iter)
		{
			// Stops at the first match, so only one folder's messages are loaded per selection.
			if (objPstTreeFolders != null) {
				foreach (FolderEntry objData in objPstTreeFolders) {
					if (objData.Iter.Equals (iter)) {
						UpdateMessageList (objData.Info);
						break;
					}
				}
			}
		}


		//update right folder details for selected node
		void UpdateMessageList (FolderInfo folderInfo)
		{
			listStore = new Gtk.ListStore (typeof (string), typeof (string), typeof (string));
			// With no open storage or no folder the new store stays empty and
			// contentCountOfSelectedNode keeps its previous value.
			if (pst != null && folderInfo != null) {
				try {
					IEnumerable<MapiMessage> list = folderInfo.EnumerateMapiMessages ();
					int counter = 0;
					if (list != null) {
						foreach (MapiMessage message in list) {
							// The counter is raised before the test, so 100 messages are appended
							// at most and reading stops when the 101st is reached.
							counter++;
							if (counter > 100)
								break;
							if (message != null) {
								try {
									// A missing sender address becomes a string-table entry so the
									// Contains and Length calls below never see null.
									string fromData = message.SenderEmailAddress ?? StringTable.GetString3 ();
									string subData = message.Subject;
									string timeStamp = message.DeliveryTime.ToString ();
									//fetch sender email for particular folder = sender
									if (fromData.Contains (StringTable.GetString20 ())) {
										string[] colonSplit = fromData.Split (new string[]{ StringTable.GetString20 () }, StringSplitOptions.RemoveEmptyEntries);
										fromData = colonSplit [colonSplit.Length - 1].ToString ();
									}
								
									//store sender name with limit 20 for treeview_folder
									if (fromData.Length > 20) {
										fromData = fromData.Substring (0, 20) + StringTable.GetString21 ();
									}
									//store subject of folder message
									if (!string.IsNullOrEmpty (subData)) {
										// Subjects longer than 30 characters are cut to 30 plus a
										// suffix entry; null or empty subjects are replaced with a
										// string-table entry.
										if (subData.Length > 30) {
											subData = subData.Substring (0, 30) + StringTable.GetString22 ();
										}
									} else {
										subData = StringTable.GetString3 ();
									}
									// A message whose fields throw is skipped on its own by the
									// empty catch, so the other rows still appear.
									listStore.AppendValues (fromData, subData, timeStamp);
								} catch {
								}
							}
						}
						// Taken from the folder rather than counted here, so the label can show
						// more messages than the at most 100 rows listed.
						contentCountOfSelectedNode = folderInfo.ContentCount;
					}
				} catch (Exception ex) {
					// Errors from enumerating the folder go only to the console; the list stays
					// with whatever rows were added before the failure.
					System.Console.WriteLine (ex.Message);
				}
			}
		}





		//Main UI Tree for file selection with TreeIter for each node
		TreePath PathFromIter (TreeIter iter)
		{
			// Resolves the iter against the model currently attached to treeView_PSTFiles, so it
			// has to be called after UpdateTreeList has attached the new store.
			TreePath path = treeView_PSTFiles.Model.GetPath (iter);
			if (path == null)
				return null;
			return path;
		}

		/// <summary>
		/// Stores a rounded percentage and a status text; the percentage changes only when the
		/// total is above 5, otherwise it keeps its old value.
		/// </summary>
		void UpdateProgress (int sub_num, int total_num, string total_file)
		{
		
		
			try {
				if (total_num > 5) {
					// Example: sub_num 3 of total_num 12 gives 300 / 12 = 25; 1 of 7 gives 14.29,
					// which rounds to 14.
					percent = (int)Math.Round ((double)(100 * sub_num) / total_num);
				}
			} catch {
			}
			status = total_file;			
		}

		void OnConvertActivated (object sender, EventArgs e)
		{
			// Both sources start null on every call, so the Exchange and IMAP settings dialogs
			// below run each time their format is chosen.
			Microsoft.Exchange.WebServices.Data.ExchangeService service_src = null;
			ImapClient client_src = null;

			// Read again here instead of trusting the field, so the check below uses the combo's
			// current text in lower case.
			selectedConvertType = comboConvertType.ActiveText.ToLower ();
			if (pstFiles.Count == 0) {
				ShowMessage (StringTable.GetString77 (), 1);
				return;
			}
			// Empty when every added file failed to open or had no folders, so there is nothing to
			// convert.
			if (objPstTreeFolders.Count == 0) {
				ShowMessage (StringTable.GetString78 (), 1);
				return;
			}
			// These eight entries are the formats that write to a folder and need a destination;
			// OnConvertTypeChanged enables the target row for the same list, and the two must be
			// kept in step.
			if (selectedConvertType == StringTable.GetString2 () || selectedConvertType == StringTable.GetString79 () || selectedConvertType == StringTable.GetString80 () || selectedConvertType == StringTable.GetString81 () || selectedConvertType == StringTable.GetString82 () || selectedConvertType == StringTable.GetString83 () || selectedConvertType == StringTable.GetString84 () || selectedConvertType == StringTable.GetString85 ()) {
				if (string.IsNullOrEmpty (targetpath)) {
					ShowMessage (StringTable.GetString86 (), 1);
					return;
				}
			          
			}
			// Exchange target: the settings dialog supplies the connected service.
			if (selectedConvertType == StringTable.GetString87 ()) {
				if (service_src == null) {
					using (ExchangeSettingsDialog dialog = new ExchangeSettingsDialog (this)) {
						dialog.Name = StringTable.GetString88 ();
						dialog.SetPosition (Gtk.WindowPosition.CenterAlways);
						int response = dialog.Run ();
						// OK shows a notice and copies the dialog's result; Cancel clears the
						// connection; any other response, such as closing the window, keeps the
						// service only when the dialog reports success.
						if (response == (int)ResponseType.Ok) {
							ShowMessage (StringTable.GetString89 (), 1);
							connected = dialog.Succeeded;
							service_src = dialog.Service;
							dialogBusy = dialog.Busy;

						} else if (response == (int)ResponseType.Cancel) {
							dialogBusy = true;
							connected = false;
							service_src = null;
							dialogBusy = false;
						} else {
							if (dialog.Succeeded) {
								connected = dialog.Succeeded;
								service_src = dialog.Service;
								dialogBusy = dialog.Busy;
							} else {
								dialogBusy = true;
								connected = false;
								service_src = null;
								dialogBusy = false;
							}
						}
						dialog.Destroy ();
					}


					// A busy dialog ends the handler without a message; otherwise a failed
					// connection is reported before returning.
					if (dialogBusy)
						return;
					if (!connected) {
						ShowMessage (StringTable.GetString90 (), 1);
						return;
					}
				}
			}

			// IMAP target: the dialog provides the client and its folder list; unlike the Exchange
			// branch, a response other than OK or Cancel copies the dialog's result without
			// checking Succeeded.
			if (selectedConvertType == StringTable.GetString91 ()) {
				if (client_src == null) {
					using (ImapSettingsDialog dialog = new ImapSettingsDialog (this)) {
						dialog.Name = StringTable.GetString92 ();
						dialog.SetPosition (Gtk.WindowPosition.CenterAlways);
						int response = dialog.Run ();
						if (response == (int)ResponseType.Ok) {
							connected = dialog.Succeeded;
							client_src = dialog.ImapClient;
							folders = dialog.Folders;
							dialogBusy = dialog.Busy;
						} else if (response == (int)ResponseType.Cancel) {
							dialogBusy = true;
							connected = false;
							client_src = null;
							folders = null;	
							dialogBusy = dialog.Busy;
						} else {
							connected = dialog.Succeeded;
							client_src = dialog.ImapClient;
							folders = dialog.Folders;
							dialogBusy = dialog.Busy;
						}
						dialog.Destroy ();
					}
					if (dialogBusy)
						return;
					if (!connected) {
						ShowMessage (StringTable.GetString93 (), 1);
						return;
					}
				}
			}

		
			// Every setting is copied into the progress dialog before StartConversion, and Run
			// then blocks until the dialog is closed.
			using (ConvertProgressDialog modal = new ConvertProgressDialog(this)) {
				modal.Name = StringTable.GetString94 ();
				modal.SetPosition (Gtk.WindowPosition.CenterAlways);
				modal.OutputFormat = selectedConvertType;
				modal.WorkingDirectory = tempOutDir;
				modal.Edition = exportSignature;
				modal.SplitOutput = checkSplit.Active;
				try {
					// A split size that cannot be parsed as an integer, including an empty entry,
					// falls back to 1024.
					modal.SplitSizeMB = int.Parse (entphMemoryLimit.Text);
				} catch {
					modal.SplitSizeMB = 1024;
				}
				// The dialog receives the live folder tree, which carries the check state of every
				// row as set in column 0.
				modal.FolderTree = treeView_PSTFiles;
				modal.DestinationPath = targetpath; //user entered value
				modal.Documents = pstFiles; //initial folders list - inputs
				modal.Exchange = service_src;
				modal.Imap = client_src;
				modal.StartConversion ();
				modal.Run ();
				modal.Destroy ();
			}
		}
	

		void UpdateTreeList ()
		{
			// Rebuilds the whole tree from pstFiles, so every add or remove reopens every file
			// instead of patching single rows.
			treeStoreFolders = new Gtk.TreeStore (typeof (bool), typeof (Gdk.Pixbuf), typeof (string));
			TreeIter iterNext = new TreeIter ();  
			// Each file keeps its own folder list; the tree's handlers look through all of them.
			List<FolderEntry> allFolders = new List<FolderEntry> ();

			if (pstFiles != null) {
				foreach (StorageDocument fileInfoObj in pstFiles) {
					// Every file gets a checked top-level row titled with its name; its folders
					// are nested under that row.
					iterNext = treeStoreFolders.AppendValues (true, IconLoader.LoadIcon (this, StringTable.GetString23 (), Gtk.IconSize.Menu), fileInfoObj.Title);
					// AddFileRows points objPstTreeFolders at a fresh list for this file and
					// stores that list on the document, so the field has to be rebuilt from all
					// files after the loop.
					AddFileRows (fileInfoObj, iterNext);
					allFolders.AddRange (fileInfoObj.Folders);
				}
			}
			// After the loop the field holds the combined list of every file's folders, which the
			// selection and check handlers search.
			objPstTreeFolders = allFolders;
			treeView_PSTFiles.Model = treeStoreFolders;
			TreePath treepath1 = PathFromIter (iterNext);
			// Only the row of the last file the loop added is expanded; other files stay
			// collapsed.
			treeView_PSTFiles.ExpandRow (treepath1, false);
		}

		/// <summary>
		/// Walks the folder hierarchy depth first, adding one row and one FolderEntry per subfolder
		/// under the given parent iter.
		/// </summary>
		void AddFolderRows (PersonalStorage objPStorage, FolderInfo objFolder, TreeIter iter)
		{
			try {
				foreach (FolderInfo fInfo in objFolder.GetSubFolders()) {
					try {
						string FolderName = fInfo.DisplayName;
						if (fInfo.ContentCount > 0) {		
							// Folders that hold items show the count between two string-table
							// entries after their name; empty folders show only the name.
							FolderName = FolderName + StringTable.GetString24 () + fInfo.ContentCount.ToString () + StringTable.GetString25 ();
						}
						TreeIter newFolderIter = treeStoreFolders.AppendValues (iter, true, IconLoader.LoadIcon (this, StringTable.GetString23 (), Gtk.IconSize.Menu), FolderName);
						FolderEntry objPstTreeData = new FolderEntry ();
						objPstTreeData.Info = fInfo;
						objPstTreeData.Name = fInfo.RetrieveFullPath ();
						// The Depth field is given the folder's item count, not its nesting level.
						objPstTreeData.Depth = fInfo.ContentCount;
						objPstTreeData.ParentIter = iter;
						objPstTreeData.Iter = newFolderIter;
						// Adds to whichever list objPstTreeFolders points to at that moment, which
						// during a rebuild is the per-file list set by AddFileRows.
						objPstTreeFolders.Add (objPstTreeData);
			
						// A failure inside one subfolder drops only that subfolder and its
						// subtree, because the inner catch lets the loop go on to the next
						// sibling.
						AddFolderRows (objPStorage, fInfo, newFolderIter);
					} catch (Exception) {
					}	         
				}
			} catch (Exception ex) {
				// A failure listing the subfolders of a folder stops its siblings and is reported
				// in a dialog.
				ShowMessage (ex.Message, 0);
			}
		}

		//select or unselect subfolders 
		void SetSubFoldersChecked (TreeIter iter, bool newValue)
		{
			if (objPstTreeFolders != null) {
				foreach (FolderEntry objData in objPstTreeFolders) {
				
					try {
						// Root-folder entries and top-level subfolders both carry the file row as
						// their parent, so toggling a file row reaches all of its folders.
						if (objData.ParentIter.Equals (iter)) {
							treeView_PSTFiles.Model.SetValue (objData.Iter, 0, newValue);
							if (treeView_PSTFiles.Model.IterHasChild (objData.Iter)) {
								SetSubFoldersChecked (objData.Iter, newValue);								
							}
						}
					} catch {
					}
				}
			}
		}



		//enable/disable at tree view
		protected virtual void OnTreeViewRowActivated (object sender, Gtk.RowActivatedArgs args)
		{
			TreeIter iter;
			TreeView treeView = (TreeView)sender;
			if (treeView.Model.GetIter (out iter, args.Path)) {
				try {
					// Compares the text form of column 0 with a string-table entry; on a match the
					// row and its subtree are cleared, otherwise they are set.
					if (treeView.Model.GetValue (iter, 0).ToString () == StringTable.GetString26 ()) {
						treeView.Model.SetValue (iter, 0, false);
						if (treeView.Model.IterHasChild (iter)) {
							SetSubFoldersChecked (iter, false);
						}
					} else {
						treeView.Model.SetValue (iter, 0, true);
						if (treeView.Model.IterHasChild (iter)) {
							SetSubFoldersChecked (iter, true);
						}
					}
				} catch (Exception ex) {
					ShowMessage (ex.Message.ToString (), 1);
				}
			}

		}
			
		/// <summary>
		/// Opens one storage file and adds its folder rows under the given file row, recording the
		/// FolderEntry list on the document.
		/// </summary>
		void AddFileRows (StorageDocument fileInfoObj, TreeIter iter)
		{
			// The field is reset per file so that document.Folders ends up holding only this
			// file's entries.
			objPstTreeFolders = new List<FolderEntry> ();  
			if (File.Exists (fileInfoObj.Path)) {
				try {
					// Storage from an earlier rebuild is disposed before the file is opened again,
					// so each document holds one open storage at a time.
					if (fileInfoObj.Storage != null) {
						fileInfoObj.Storage.Dispose ();
					}
					// The shared pst field ends up pointing at the last file opened, which
					// UpdateMessageList checks for null.
					pst = PersonalStorage.FromFile (fileInfoObj.Path);
					if (pst != null) {
						fileInfoObj.Storage = pst;
						try {
							// The root folder gets its own row only when it holds items directly;
							// its subfolders are still added by the call below.
							if (pst.RootFolder.ContentCount > 0) {
								try {
									TreeIter newFolderIter = treeStoreFolders.AppendValues (iter, true, IconLoader.LoadIcon (this, StringTable.GetString23 (), Gtk.IconSize.Menu), pst.RootFolder.DisplayName);
									FolderEntry objPstTreeData = new FolderEntry ();
									objPstTreeData.Info = pst.RootFolder;
									objPstTreeData.Name = pst.RootFolder.RetrieveFullPath ();
									objPstTreeData.Depth = pst.RootFolder.ContentCount;
									objPstTreeData.ParentIter = iter;
									objPstTreeData.Iter = newFolderIter;
									objPstTreeFolders.Add (objPstTreeData);
								} catch {
								}
							}
							// Subfolders of the root are hung under the file row, not under the
							// root's row, so they are siblings of it in the tree.
							AddFolderRows (pst, pst.RootFolder, iter);
							
						} catch {
						}
					}
				} catch (Exception ex) {
					ShowMessage (ex.Message.ToString (), 1);
				}
			}
			// A missing file, or one that fails to open, still gets an entry here, with an empty
			// list.
			fileInfoObj.Folders = objPstTreeFolders;
		}

		#region operations over license and content validation

		/// <summary>
		/// Deciphers and decompresses an embedded resource string, then gives the resulting text to
		/// the Aspose.Email license loader; any failure is swallowed and construction continues.
		/// </summary>
		private void LoadLicense ()
		{
			try {
				string resourceName = StringTable.GetString27 ();
				Aspose.Email.License license = new Aspose.Email.License ();
				// Decipher has to run before Decompress, since Decompress expects Base64 that
				// carries the length prefix and gzip data.
				resourceName = Decipher (resourceName);
				string xmlWithLicense = Decompress (resourceName);

				// The text is encoded back to UTF-8 bytes because SetLicense reads a stream.
				Stream licenseWithtSrc = new MemoryStream (Encoding.UTF8.GetBytes (xmlWithLicense));
				licenseWithtSrc.Seek (0, SeekOrigin.Begin);
				license.SetLicense (licenseWithtSrc);
				licenseWithtSrc.Close ();
			} catch {
			}
		}

		/// <summary>
		/// Turns Base64 into text: the first four bytes give the uncompressed length as read by
		/// BitConverter, and the rest is a gzip stream.
		/// </summary>
		string Decompress (string  input)
		{
			byte[] gzBuffer = System.Convert.FromBase64String (input);
			using (MemoryStream memoryStream = new MemoryStream()) {
				// Example: a decoded buffer of 4 + 120 bytes whose prefix reads 500 allocates 500
				// bytes and inflates the 120 bytes into them.
				int msgLength = BitConverter.ToInt32 (gzBuffer, 0);
				memoryStream.Write (gzBuffer, 4, gzBuffer.Length - 4);
				byte[] buffer = new byte[msgLength];
				// The stream is rewound so the gzip reader starts at the first compressed byte
				// rather than at the end of what was written.
				memoryStream.Position = 0;
				using (GZipStream gzipStream = new GZipStream (memoryStream, CompressionMode.Decompress)) {
					gzipStream.Read (buffer, 0, buffer.Length); 
				}
				// The length prefix, not the number of bytes read, sets the string length; bytes
				// the read leaves unfilled stay zero.
				return Encoding.UTF8.GetString (buffer);
			}
		}

		/// <summary>
		/// Hashes the input's bytes in the platform default encoding with MD5 and joins the 16 hash
		/// bytes, each formatted with a string-table format.
		/// </summary>
		private string MD5Hash (string input)
		{
			byte[] hash = MD5.Create ().ComputeHash (Encoding.Default.GetBytes (input));
			StringBuilder builder = new StringBuilder ();
			for (int i = 0; i < hash.Length; i++) {
				builder.Append (hash [i].ToString (StringTable.GetString62 ()));
			}
			return builder.ToString ();
		}

		/// <summary>
		/// Gets an XML record of links either from a cache file in logFileLocation or, when that
		/// file is missing, by posting the product key to a URL and caching the reply.
		/// </summary>
		private void getLicensePriceList ()
		{
			string priceListResult = StringTable.GetString3 ();
			string nameValueCollectionPath = System.IO.Path.Combine (logFileLocation, StringTable.GetString28 ());
			if (!File.Exists (nameValueCollectionPath)) {
				string priceListUrl = StringTable.GetString29 ();
				try {
					using (WebClient request = new WebClient()) {
						NameValueCollection nameValueCollection = new NameValueCollection {
							{ 
								StringTable.GetString30 (),
								productKey
							},
						};
						// The form holds a single field, the product key, under a name taken from
						// the string table.
						priceListResult = Encoding.UTF8.GetString (request.UploadValues (priceListUrl, nameValueCollection));
		
						// Only a reply that arrives is cached; a network failure leaves the result
						// at its initial value, and parsing it below fails quietly.
						System.IO.File.WriteAllText (nameValueCollectionPath, priceListResult);
					}
				} catch {
				}
			} else {
				priceListResult = System.IO.File.ReadAllText (nameValueCollectionPath);
			}
			try {
				XDocument licenseStore = XDocument.Parse (priceListResult);
				if (licenseStore != null) {
					// XDocument.Elements yields only the root element, and only when its name
					// matches, so at most one record is read.
					foreach (var item in licenseStore.Elements(StringTable.GetString31 ())) {
						// Each child is read with Element(...).Value, so a missing child throws
						// and the catch below leaves the remaining fields unset.
						priceRecord.Title = item.Element (StringTable.GetString32 ()).Value.ToString ();
						priceRecord.Subtitle = item.Element (StringTable.GetString33 ()).Value.ToString ();
						priceRecord.Author = item.Element (StringTable.GetString34 ()).Value.ToString ();
						priceRecord.Publisher = item.Element (StringTable.GetString35 ()).Value.ToString ();
						priceRecord.Year = item.Element (StringTable.GetString36 ()).Value.ToString ();
						priceRecord.Isbn = item.Element (StringTable.GetString37 ()).Value.ToString ();
						priceRecord.Language = item.Element (StringTable.GetString38 ()).Value.ToString ();
						priceRecord.Genre = item.Element (StringTable.GetString39 ()).Value.ToString ();
						priceRecord.Summary = item.Element (StringTable.GetString40 ()).Value.ToString ();
						priceRecord.Keywords = item.Element (StringTable.GetString41 ()).Value.ToString ();
					}
				}
			} catch {
			}
		}

		/// <summary>
		/// Reads the local activation file, recomputes a check value from its fields, and sets the
		/// export edition, the upgrade and activation menu items and the window title.
		/// </summary>
		private void getConfigData ()
		{
			try {
				string lpsConfigPath = System.IO.Path.Combine (logFileLocation, StringTable.GetString42 ());
				if (File.Exists (lpsConfigPath)) {
					string lpsConfigData = File.ReadAllText (lpsConfigPath);
					// The file goes through the same Decipher then Decompress chain as the
					// embedded license text.
					lpsConfigData = Decipher (lpsConfigData);
					string lpsXMLconfigData = Decompress (lpsConfigData);
					string keyWord = StringTable.GetString3 ();
					XDocument xdoc = XDocument.Parse (lpsXMLconfigData);
					if (xdoc != null) {
						// Every matching child of the root is processed in turn, so the last one
						// decides the final state.
						foreach (var item in xdoc.Root.Elements(StringTable.GetString43 ())) {
							configRecord.Name = item.Element (StringTable.GetString44 ()).Value.ToString ();
							configRecord.Email = item.Element (StringTable.GetString45 ()).Value.ToString ();
							configRecord.Phone = item.Element (StringTable.GetString46 ()).Value.ToString ();
							configRecord.Company = item.Element (StringTable.GetString47 ()).Value.ToString ();
							configRecord.Street = item.Element (StringTable.GetString48 ()).Value.ToString ();
							configRecord.City = item.Element (StringTable.GetString49 ()).Value.ToString ();
							configRecord.Region = item.Element (StringTable.GetString50 ()).Value.ToString ();
							configRecord.PostalCode = item.Element (StringTable.GetString51 ()).Value.ToString ();

							// The check value wraps name, street, city and region in the same
							// string-table entry on both sides, lower-cases it, hashes it with
							// MD5Hash and upper-cases the hex.
							keyWord = StringTable.GetString52 () + configRecord.Name + configRecord.Street + configRecord.City + configRecord.Region + StringTable.GetString52 ();
							keyWord = keyWord.ToLower ();
							keyWord = MD5Hash (keyWord);
							keyWord = keyWord.ToUpper ();
							
							configRecord.Country = item.Element (StringTable.GetString53 ()).Value.ToString ();
							configRecord.Notes = lpsXMLconfigData;
							// Activation holds only when all three match: the stored country
							// equals entry 54, the stored postal code equals the computed hash,
							// and the stored name equals productKey.
							if (configRecord.Country == StringTable.GetString54 () && configRecord.PostalCode == keyWord && configRecord.Name == productKey) {
								configRecord.Country = StringTable.GetString54 ();
								exportSignature = StringTable.GetString55 ();
								// Menu items for upgrading and activating are disabled once
								// activated and enabled otherwise, which is why BuildUi must run
								// before this method.
								miUpgrade.Sensitive = false;
								miActivation.Sensitive = false;
							} else {
								configRecord.Country = StringTable.GetString56 ();
								exportSignature = StringTable.GetString0 ();
								miUpgrade.Sensitive = true;
								miActivation.Sensitive = true;
							}
						}
					}
				}
				// The title reflects the Country field, so a missing or unreadable file leaves the
				// title chosen by the non-activated branch.
				if (configRecord != null) {
					if (configRecord.Country != null) {
						if (configRecord.Country == StringTable.GetString54 ()) {
							this.Title = StringTable.GetString57 ();
						} else {
							this.Title = StringTable.GetString58 ();
						}
					} else {
						this.Title = StringTable.GetString58 ();
					}
				} else {
					this.Title = StringTable.GetString58 ();
				}
			} catch {
			}
		}


		/// <summary>
		/// Reverses a Base64 and AES encoding: the key comes from a password in the string table
		/// through Rfc2898DeriveBytes with a fixed 13-byte salt.
		/// </summary>
		private static string Decipher (string str)
		{
			string key = StringTable.GetString59 ();
		
			// One string-table entry is swapped for another before decoding, so the stored text
			// need not be plain Base64.
			str = str.Replace (StringTable.GetString60 (), StringTable.GetString61 ());
			byte[] buffer = System.Convert.FromBase64String (str);
			using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create()) {
				Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes (key, new byte[]{ 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
				// Key and IV come from one derivation stream, key first and then IV, so swapping
				// these two lines would change both values.
				aes.Key = pdb.GetBytes (32);
				aes.IV = pdb.GetBytes (16);
				using (MemoryStream ms = new MemoryStream()) {
					// Closing the CryptoStream flushes the final padded block into ms; reading ms
					// before the close would lose that block.
					using (CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write)) {
						cs.Write (buffer, 0, buffer.Length);
						cs.Close ();
					}
					// Plain text is decoded as UTF-16, matching the encoding used when the text
					// was enciphered.
					str = Encoding.Unicode.GetString (ms.ToArray ());
				}
			}
			return str;
		}

		/// <summary>
		/// True only for absolute http or https URIs, so the handlers below never start other
		/// schemes or relative paths.
		/// </summary>
		static bool IsWebLink (string link)
		{
			System.Uri uri;
			return System.Uri.TryCreate (link, System.UriKind.Absolute, out uri) && (uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps);
		}
		
		#endregion



		#region events

		protected virtual void OnDeleteEvent (object sender, Gtk.DeleteEventArgs a)
		{
			// Setting RetVal stops GTK's default destroy of the window; the main loop is already
			// told to quit.
			Gtk.Application.Quit ();
			a.RetVal = true;
		}


		protected virtual void OnAddFileActivated (object sender, System.EventArgs e)
		{
			// Guards against a null list before the chooser opens, so the Add call below cannot
			// fail on it.
			pstFiles = pstFiles ?? new List<StorageDocument> ();
			Gtk.FileChooserDialog fc = new Gtk.FileChooserDialog (StringTable.GetString63 (), null, FileChooserAction.Open);
			fc.AddButton (Gtk.Stock.Cancel, Gtk.ResponseType.Cancel);
			fc.AddButton (Gtk.Stock.Open, Gtk.ResponseType.Ok);
			fc.DefaultResponse = Gtk.ResponseType.Ok;
			fc.SelectMultiple = false;
			Gtk.FileFilter filter = new Gtk.FileFilter () {
				Name = StringTable.GetString64 ()
			};
			// The filter accepts two file patterns from the string table.
			filter.AddPattern (StringTable.GetString65 ());
			filter.AddPattern (StringTable.GetString66 ());
			fc.AddFilter (filter);
			if (fc.Run () == (int)(Gtk.ResponseType.Ok)) {
				string filePath = fc.Filename;
				string fileName = System.IO.Path.GetFileName (fc.Filename);
				// Titles are lower-cased, and both extension entries are removed wherever they
				// occur in the name, not only at its end.
				fileName = fileName.ToLower ();
				fileName = fileName.Replace (StringTable.GetString67 (), StringTable.GetString3 ());
				fileName = fileName.Replace (StringTable.GetString68 (), StringTable.GetString3 ());
				// A file whose exact path is already in the list is ignored, so adding it twice
				// changes nothing.
				if (IsPresent_inSYLANIXFileInof (filePath) == false) {
					StorageDocument obj = new StorageDocument ();
					obj.Path = filePath;
					obj.Title = fileName;
					pstFiles.Add (obj);
					// Each successful add rebuilds the whole tree, reopening every file loaded so
					// far.
					UpdateTreeList ();
				}
			}
			fc.Destroy ();
		}

		// to verify the node is present in the folder
		bool IsPresent_inSYLANIXFileInof (string path)
		{
			bool flag = false;
			foreach (StorageDocument objVSPLPSTFileInfo in pstFiles) {
				if (objVSPLPSTFileInfo.Path == path) {
					flag = true;
					break;
				}
			}
			return flag;
		}

		private void AddPSTFolderItems (string folderPath)
		{
			try {
				// Only files directly inside the folder are examined; subfolders are not searched.
				foreach (var fil in new DirectoryInfo(folderPath).GetFiles()) {
					string ext = fil.Extension;
					// Extensions are lower-cased before the comparison, so upper-case extensions
					// are accepted as well.
					if (ext.ToLower () == StringTable.GetString68 () || ext.ToLower () == StringTable.GetString67 ()) {
						try {
							string filePath = fil.FullName;
							string fileName = fil.Name;
							fileName = fileName.ToLower ();
							fileName = fileName.Replace (StringTable.GetString68 (), StringTable.GetString3 ());
							fileName = fileName.Replace (StringTable.GetString67 (), StringTable.GetString3 ());
							if (IsPresent_inSYLANIXFileInof (filePath) == false) {
								StorageDocument obj = new StorageDocument ();
								obj.Path = filePath;
								obj.Title = fileName;
								pstFiles.Add (obj);
							}
						} catch {
						}
					}
				}
				// The tree is rebuilt once after the whole folder has been scanned rather than
				// once per file.
				UpdateTreeList ();
			} catch {
			}
		}

		protected virtual void OnAddFoldersActivated (object sender, EventArgs e)
		{
			Gtk.FileChooserDialog fc = new Gtk.FileChooserDialog (StringTable.GetString69 (), null, Gtk.FileChooserAction.SelectFolder);
			fc.AddButton (Gtk.Stock.Cancel, Gtk.ResponseType.Cancel);
			fc.AddButton (Gtk.Stock.SelectAll, Gtk.ResponseType.Ok);
			fc.DefaultResponse = Gtk.ResponseType.Ok;
			fc.SelectMultiple = false;

			if (fc.Run () == (int)(Gtk.ResponseType.Ok)) {
				string folderPath = fc.Filename;
				AddPSTFolderItems (folderPath);
			}
			
			fc.Destroy ();
		}

		//remove slecected pst from browsed list
		protected virtual void OnRemovefile_activated (object sender, System.EventArgs e)
		{
			// Every document whose title equals the selected title is removed, so two files with
			// the same lower-cased name go together.
			if (!string.IsNullOrEmpty (selectedTitle)) {
				try {
					// Iterates over a copy so that removing from pstFiles does not break the
					// enumeration.
					foreach (StorageDocument fileInfObj in pstFiles.ToArray()) {
						try {
							if (fileInfObj.Title == selectedTitle) {
								pstFiles.Remove (fileInfObj);
							}
						} catch {
						}
					}
				} catch {
				}
				// Rebuilding reopens the remaining files and drops the removed file's rows and
				// FolderEntry list.
				UpdateTreeList ();
			} else {
				ShowMessage (StringTable.GetString70 (), 1);
			}
		}

		/// <summary>
		/// Records the display text of the activated row as the selection that
		/// OnRemovefile_activated matches against document titles.
		/// </summary>
		protected virtual void OnRow_activated (object o, Gtk.RowActivatedArgs args)
		{
			TreeModel model = treeView_PSTFiles.Model;
			TreeIter iter;
			model.GetIter (out iter, args.Path);
			// Column 2 holds the file's title; column 0 is its check box.
			object title = model.GetValue (iter, 2);
			selectedTitle = title.ToString ();
		}


		/// <summary>
		/// Blocks in a modal warning dialog with a Close button until the user dismisses it.
		/// </summary>
		private void ShowMessage (string sdata, int line_num = 0)
		{
			Gtk.MessageDialog md = new Gtk.MessageDialog (this, 
				                       Gtk.DialogFlags.DestroyWithParent, Gtk.MessageType.Warning,  
				                       Gtk.ButtonsType.Close, sdata);
			md.Run ();
			md.Destroy ();
		}
		
		protected virtual void OnRemoveallActivated (object sender, System.EventArgs e)
		{
			if (pstFiles != null) {
				// Removes every document through a copy of the list, then the rebuild below leaves
				// the tree empty.
				foreach (StorageDocument fileInfObj in pstFiles.ToArray()) {
					try {
						pstFiles.Remove (fileInfObj);
					} catch {
					}
				}
			}
			UpdateTreeList ();
		}

		protected virtual void OnHelpLpsActivated (object sender, System.EventArgs e)
		{
			// Opens the record's Isbn field in the default handler only when it is an http or
			// https link; otherwise nothing happens.
			if (priceRecord != null && priceRecord.Isbn != null && IsWebLink (priceRecord.Isbn)) {
				System.Diagnostics.Process.Start (priceRecord.Isbn);
			}   
		}

		protected virtual void On_about_activated (object sender, System.EventArgs e)
		{
			try {
				AboutDialog dialog = new AboutDialog();
				dialog.SetPosition (Gtk.WindowPosition.Center);
				dialog.ProgramName = StringTable.GetString71 ();
				dialog.Version = StringTable.GetString72 ();
				dialog.Copyright = StringTable.GetString73 ();
				dialog.Comments = StringTable.GetString74 ();
				dialog.Website = StringTable.GetString75 ();
				dialog.Run ();
				dialog.Destroy ();
			} catch {
			}
		}

		protected virtual void OnQuitActionActivated (object sender, System.EventArgs e)
		{
			Gtk.Application.Quit ();
		}

		/// <summary>
		/// Same pattern as the help handler, but opens the record's Author field; both PriceAction
		/// and miUpgrade run it.
		/// </summary>
		protected virtual void PriceEvtActivated (object sender, System.EventArgs e)
		{
			if (priceRecord != null && priceRecord.Author != null && IsWebLink (priceRecord.Author)) {
				System.Diagnostics.Process.Start (priceRecord.Author);
			}
		}

		/// <summary>
		/// After the activation dialog closes, getConfigData re-reads the activation file so the
		/// title, edition and menu items reflect any change.
		/// </summary>
		protected virtual void OnLicenseActivated (object sender, System.EventArgs e)
		{
			using (ActivationDialog dialog = new ActivationDialog (this)) {
				dialog.Name = StringTable.GetString76 ();
				dialog.SetPosition (Gtk.WindowPosition.CenterAlways);
				dialog.ProductKey = productKey;
				dialog.StorageFolder = logFileLocation;
				dialog.Run ();
				dialog.Destroy ();
				getConfigData ();
			}
		}

		/// <summary>
		/// The chosen folder goes both to the visible entry and to targetpath, the value
		/// OnConvertActivated checks.
		/// </summary>
		protected virtual void OnBrowseButtonClicked (object sender, System.EventArgs e)
		{
			Gtk.FileChooserDialog fc = new FileChooserDialog(
				                           StringTable.GetString63 (),
				                           null, 
				                           FileChooserAction.SelectFolder);
			
			fc.AddButton (Gtk.Stock.Cancel, Gtk.ResponseType.Cancel);
			fc.AddButton (Gtk.Stock.Open, Gtk.ResponseType.Ok);
			fc.DefaultResponse = Gtk.ResponseType.Ok;
			fc.SelectMultiple = false;
			if (fc.Run () == (int)(Gtk.ResponseType.Ok)) {
				exLPSPath.Text = fc.Filename;
				targetpath = fc.Filename;
			}
			fc.Destroy ();
		}

		protected virtual void OnConvertTypeChanged (object sender, EventArgs e)
		{
			// Uses the same eight-entry list as OnConvertActivated to decide whether the
			// destination row can be edited.
			selectedConvertType = comboConvertType.ActiveText.ToLower ();
			if (selectedConvertType == StringTable.GetString2 () || selectedConvertType == StringTable.GetString79 () || selectedConvertType == StringTable.GetString80 () || selectedConvertType == StringTable.GetString81 () || selectedConvertType == StringTable.GetString82 () || selectedConvertType == StringTable.GetString83 () || selectedConvertType == StringTable.GetString84 () || selectedConvertType == StringTable.GetString85 ()) {
				hboxTarget.Sensitive = true;//user enter target path
			} else {
				hboxTarget.Sensitive = false;
			}
		
			// Splitting is offered only for the format in entry 2, the same entry
			// selectedConvertType starts with.
			if (selectedConvertType == StringTable.GetString2 ()) {
				hboxSplit.Sensitive = true;
			} else {
				hboxSplit.Sensitive = false;
			}
		
		}


		protected void OnTreeViewStateChanged (object sender, StateChangedArgs args)
		{
		}

		/// <summary>
		/// Keeps the size entry editable only while splitting is on; OnConvertActivated still reads
		/// the entry text whatever its state.
		/// </summary>
		protected virtual void OnSplitToggled (object sender, EventArgs e)
		{
			if (checkSplit.Active) {
				entphMemoryLimit.Sensitive = true; //activate the entry part so tht user can enter value manually
			} else {
				entphMemoryLimit.Sensitive = false;
			}
		}

		/// <summary>
		/// Creates the actions, menus, toolbar and all layout boxes in code, shows the window, and
		/// attaches event handlers last, once every widget exists.
		/// </summary>
		protected virtual void BuildUi ()
		{
			WidgetInitializer.MarkInitialized (this);
			UIManager1 = new Gtk.UIManager ();
			// Every action goes into one group that the UI manager resolves by name when it builds
			// the menu bar and toolbar from string definitions.
			Gtk.ActionGroup actionGroup = new Gtk.ActionGroup (StringTable.GetString95 ());
			BrowseAction = new Gtk.Action (StringTable.GetString96 (), Catalog.GetString (StringTable.GetString97 ()), null, StringTable.GetString98 ());
			BrowseAction.ShortLabel = Catalog.GetString (StringTable.GetString97 ());
			actionGroup.Add (BrowseAction, null);
			ConvertAction = new Gtk.Action (StringTable.GetString99 (), Catalog.GetString (StringTable.GetString100 ()), null, StringTable.GetString101 ());
			ConvertAction.ShortLabel = Catalog.GetString (StringTable.GetString100 ());
			actionGroup.Add (ConvertAction, null);
			SettingsAction = new Gtk.Action (StringTable.GetString102 (), Catalog.GetString (StringTable.GetString103 ()), null, StringTable.GetString104 ());
			SettingsAction.ShortLabel = Catalog.GetString (StringTable.GetString103 ());
			actionGroup.Add (SettingsAction, null);
			AboutAction = new Gtk.Action (StringTable.GetString105 (), Catalog.GetString (StringTable.GetString106 ()), null, StringTable.GetString107 ());
			AboutAction.ShortLabel = Catalog.GetString (StringTable.GetString106 ());
			actionGroup.Add (AboutAction, null);
			QuitAction = new Gtk.Action (StringTable.GetString108 (), Catalog.GetString (StringTable.GetString109 ()), null, StringTable.GetString110 ());
			QuitAction.ShortLabel = Catalog.GetString (StringTable.GetString109 ());
			actionGroup.Add (QuitAction, null);
			FileAction = new Gtk.Action (StringTable.GetString111 (), Catalog.GetString (StringTable.GetString112 ()), null, null);
			FileAction.ShortLabel = Catalog.GetString (StringTable.GetString112 ());
			actionGroup.Add (FileAction, null);
			HelpAction = new Gtk.Action (StringTable.GetString113 (), Catalog.GetString (StringTable.GetString106 ()), null, null);
			HelpAction.ShortLabel = Catalog.GetString (StringTable.GetString106 ());
			actionGroup.Add (HelpAction, null);
			BrowseAction1 = new Gtk.Action (StringTable.GetString114 (), Catalog.GetString (StringTable.GetString97 ()), null, StringTable.GetString23 ());
			BrowseAction1.ShortLabel = Catalog.GetString (StringTable.GetString97 ());
			actionGroup.Add (BrowseAction1, null);
			ConvertAction1 = new Gtk.Action (StringTable.GetString115 (), Catalog.GetString (StringTable.GetString116 ()), null, StringTable.GetString101 ());
			ConvertAction1.ShortLabel = Catalog.GetString (StringTable.GetString116 ());
			actionGroup.Add (ConvertAction1, null);
			QuitAction1 = new Gtk.Action (StringTable.GetString117 (), Catalog.GetString (StringTable.GetString118 ()), null, StringTable.GetString110 ());
			QuitAction1.ShortLabel = Catalog.GetString (StringTable.GetString118 ());
			actionGroup.Add (QuitAction1, null);
			AboutAction1 = new Gtk.Action (StringTable.GetString119 (), Catalog.GetString (StringTable.GetString120 ()), null, StringTable.GetString107 ());
			AboutAction1.ShortLabel = Catalog.GetString (StringTable.GetString120 ());
			actionGroup.Add (AboutAction1, null);
			PriceAction = new Gtk.Action (StringTable.GetString121 (), Catalog.GetString (StringTable.GetString122 ()), null, StringTable.GetString123 ());
			PriceAction.ShortLabel = Catalog.GetString (StringTable.GetString122 ());
			actionGroup.Add (PriceAction, null);
			SettingsAction1 = new Gtk.Action (StringTable.GetString124 (), Catalog.GetString (StringTable.GetString125 ()), null, StringTable.GetString104 ());
			SettingsAction1.ShortLabel = Catalog.GetString (StringTable.GetString125 ());
			actionGroup.Add (SettingsAction1, null);
			BrowseAction2 = new Gtk.Action (StringTable.GetString126 (), Catalog.GetString (StringTable.GetString97 ()), null, StringTable.GetString98 ());
			BrowseAction2.ShortLabel = Catalog.GetString (StringTable.GetString97 ());
			actionGroup.Add (BrowseAction2, null);
			ConvertAction2 = new Gtk.Action (StringTable.GetString127 (), Catalog.GetString (StringTable.GetString128 ()), null, StringTable.GetString101 ());
			ConvertAction2.ShortLabel = Catalog.GetString (StringTable.GetString128 ());
			actionGroup.Add (ConvertAction2, null);
			miUpgrade = new Gtk.Action (StringTable.GetString129 (), Catalog.GetString (StringTable.GetString130 ()), null, StringTable.GetString123 ());
			miUpgrade.ShortLabel = Catalog.GetString (StringTable.GetString130 ());
			actionGroup.Add (miUpgrade, null);
			miActivation = new Gtk.Action (StringTable.GetString131 (), Catalog.GetString (StringTable.GetString103 ()), null, StringTable.GetString104 ());
			miActivation.ShortLabel = Catalog.GetString (StringTable.GetString103 ());
			actionGroup.Add (miActivation, null);
			AboutAction2 = new Gtk.Action (StringTable.GetString132 (), Catalog.GetString (StringTable.GetString106 ()), null, StringTable.GetString107 ());
			AboutAction2.ShortLabel = Catalog.GetString (StringTable.GetString106 ());
			actionGroup.Add (AboutAction2, null);
			QuitAction2 = new Gtk.Action (StringTable.GetString133 (), Catalog.GetString (StringTable.GetString109 ()), null, StringTable.GetString134 ());
			QuitAction2.ShortLabel = Catalog.GetString (StringTable.GetString109 ());
			actionGroup.Add (QuitAction2, null);
			// The group's accelerators work only after the manager's accel group is added to this
			// window.
			UIManager1.InsertActionGroup (actionGroup, 0);
			this.AddAccelGroup (UIManager1.AccelGroup);
			this.Name = StringTable.GetString135 ();
			this.Title = Catalog.GetString (StringTable.GetString135 ());
			this.Icon = Gdk.Pixbuf.LoadFromResource (StringTable.GetString136 ());
			this.WindowPosition = Gtk.WindowPosition.Center;

			vboxMain = new Gtk.VBox ();
			vboxMain.Name = StringTable.GetString137 ();
			// Menu bar and toolbar are built from UI definition strings whose element names must
			// match the action names added above.
			UIManager1.AddUiFromString (StringTable.GetString138 ());
			menubar1 = (Gtk.MenuBar)UIManager1.GetWidget (StringTable.GetString139 ());
			menubar1.Name = StringTable.GetString140 ();
			vboxMain.Add (menubar1);
			// BoxChild settings like these apply packing after Add: Expand and Fill off keep a
			// child at its natural size, while children left at the defaults take the spare space.
			Gtk.Box.BoxChild w1 = (Gtk.Box.BoxChild)vboxMain [menubar1];
			w1.Position = 0;
			w1.Expand = false;
			w1.Fill = false;

			hboxToolbar = new Gtk.HBox ();
			hboxToolbar.Name = StringTable.GetString141 ();
			hboxToolbar.Spacing = 6;
			UIManager1.AddUiFromString (StringTable.GetString142 ());
			toolbar1 = (Gtk.Toolbar)UIManager1.GetWidget (StringTable.GetString143 ());
			toolbar1.Name = StringTable.GetString144 ();
			toolbar1.ShowArrow = false;
			toolbar1.ToolbarStyle = Gtk.ToolbarStyle.Both;
			toolbar1.IconSize = Gtk.IconSize.LargeToolbar;
			hboxToolbar.Add (toolbar1);
			Gtk.Box.BoxChild w2 = (Gtk.Box.BoxChild)hboxToolbar [toolbar1];
			w2.Position = 0;
			imageLogo = new Gtk.Image ();
			imageLogo.Name = StringTable.GetString145 ();
			imageLogo.Pixbuf = Gdk.Pixbuf.LoadFromResource (StringTable.GetString146 ());
			hboxToolbar.Add (imageLogo);
			Gtk.Box.BoxChild w3 = (Gtk.Box.BoxChild)hboxToolbar [imageLogo];
			w3.Position = 1;
			w3.Expand = false;
			w3.Fill = false;
			w3.Padding = 12;
			vboxMain.Add (hboxToolbar);
			Gtk.Box.BoxChild w4 = (Gtk.Box.BoxChild)vboxMain [hboxToolbar];
			w4.Position = 1;
			w4.Expand = false;
			w4.Fill = false;

			hseparator1 = new Gtk.HSeparator ();
			hseparator1.Name = StringTable.GetString147 ();
			vboxMain.Add (hseparator1);
			Gtk.Box.BoxChild w5 = (Gtk.Box.BoxChild)vboxMain [hseparator1];
			w5.Position = 2;
			w5.Expand = false;
			w5.Fill = false;

			vboxContent = new Gtk.VBox ();
			vboxContent.Name = StringTable.GetString148 ();
			vboxContent.Spacing = 6;
			vboxContent.BorderWidth = 10;

			hboxFiles = new Gtk.HBox ();
			hboxFiles.Name = StringTable.GetString149 ();
			hboxFiles.Spacing = 6;
			lblFiles = new Gtk.Label ();
			lblFiles.Name = StringTable.GetString150 ();
			lblFiles.Xalign = 0.02F;
			lblFiles.LabelProp = Catalog.GetString (StringTable.GetString151 ());
			hboxFiles.Add (lblFiles);
			Gtk.Box.BoxChild w6 = (Gtk.Box.BoxChild)hboxFiles [lblFiles];
			w6.Position = 0;
			w6.Expand = false;
			w6.Fill = false;
			btnAddFile = new Gtk.Button ();
			btnAddFile.CanFocus = true;
			btnAddFile.Name = StringTable.GetString152 ();
			btnAddFile.FocusOnClick = false;
			btnAddFile.Label = Catalog.GetString (StringTable.GetString153 ());
			Gtk.Image addFileImage = new Gtk.Image ();
			addFileImage.Pixbuf = IconLoader.LoadIcon (this, StringTable.GetString23 (), Gtk.IconSize.Menu);
			btnAddFile.Image = addFileImage;
			hboxFiles.Add (btnAddFile);
			Gtk.Box.BoxChild w7 = (Gtk.Box.BoxChild)hboxFiles [btnAddFile];
			// Packed from the end, so the add-file button sits at the right of its row.
			w7.PackType = Gtk.PackType.End;
			w7.Position = 2;
			w7.Expand = false;
			w7.Fill = false;
			vboxContent.Add (hboxFiles);
			Gtk.Box.BoxChild w8 = (Gtk.Box.BoxChild)vboxContent [hboxFiles];
			w8.Position = 0;
			w8.Expand = false;
			w8.Fill = false;

			hseparator2 = new Gtk.HSeparator ();
			hseparator2.Name = StringTable.GetString154 ();
			vboxContent.Add (hseparator2);
			Gtk.Box.BoxChild w9 = (Gtk.Box.BoxChild)vboxContent [hseparator2];
			w9.Position = 1;
			w9.Expand = false;
			w9.Fill = false;
			w9.Padding = 1;

			tabVBox = new Gtk.HBox ();
			tabVBox.Name = StringTable.GetString155 ();
			tabVBox.Spacing = 1;
			vboxFolders = new Gtk.VBox ();
			vboxFolders.Name = StringTable.GetString156 ();
			vboxFolders.Spacing = 6;
			lblFolders = new Gtk.Label ();
			lblFolders.Name = StringTable.GetString157 ();
			lblFolders.Xalign = 0.02F;
			lblFolders.LabelProp = Catalog.GetString (StringTable.GetString158 ());
			vboxFolders.Add (lblFolders);
			Gtk.Box.BoxChild w10 = (Gtk.Box.BoxChild)vboxFolders [lblFolders];
			w10.Position = 0;
			w10.Expand = false;
			w10.Fill = false;
			hseparator3 = new Gtk.HSeparator ();
			hseparator3.Name = StringTable.GetString159 ();
			vboxFolders.Add (hseparator3);
			Gtk.Box.BoxChild w11 = (Gtk.Box.BoxChild)vboxFolders [hseparator3];
			w11.Position = 1;
			w11.Expand = false;
			w11.Fill = false;
			w11.Padding = 2;
			scrolledWindowFolders = new Gtk.ScrolledWindow ();
			scrolledWindowFolders.Name = StringTable.GetString160 ();
			scrolledWindowFolders.ShadowType = Gtk.ShadowType.In;
			treeView_PSTFiles = new Gtk.TreeView ();
			treeView_PSTFiles.WidthRequest = 235;
			treeView_PSTFiles.HeightRequest = 250;
			treeView_PSTFiles.CanFocus = true;
			treeView_PSTFiles.Name = StringTable.GetString161 ();
			treeView_PSTFiles.HeadersVisible = false;
			// Searching by typing uses model column 0.
			treeView_PSTFiles.SearchColumn = 0;
			scrolledWindowFolders.Add (treeView_PSTFiles);
			vboxFolders.Add (scrolledWindowFolders);
			Gtk.Box.BoxChild w12 = (Gtk.Box.BoxChild)vboxFolders [scrolledWindowFolders];
			w12.Position = 2;
			tabVBox.Add (vboxFolders);
			Gtk.Box.BoxChild w13 = (Gtk.Box.BoxChild)tabVBox [vboxFolders];
			w13.Position = 0;
			w13.Expand = false;
			w13.Fill = false;

			vseparator1 = new Gtk.VSeparator ();
			vseparator1.Name = StringTable.GetString162 ();
			tabVBox.Add (vseparator1);
			Gtk.Box.BoxChild w14 = (Gtk.Box.BoxChild)tabVBox [vseparator1];
			w14.Position = 1;
			w14.Expand = false;
			w14.Fill = false;
			w14.Padding = 6;

			vboxMessages = new Gtk.VBox ();
			vboxMessages.Name = StringTable.GetString163 ();
			vboxMessages.Spacing = 6;
			vboxMessageList = new Gtk.VBox ();
			vboxMessageList.Name = StringTable.GetString164 ();
			vboxMessageList.Spacing = 6;
			hboxMessageHeader = new Gtk.HBox ();
			hboxMessageHeader.Name = StringTable.GetString165 ();
			hboxMessageHeader.Spacing = 6;
			lblMessages = new Gtk.Label ();
			lblMessages.Name = StringTable.GetString166 ();
			lblMessages.Xalign = 0.02F;
			lblMessages.LabelProp = Catalog.GetString (StringTable.GetString167 ());
			hboxMessageHeader.Add (lblMessages);
			Gtk.Box.BoxChild w15 = (Gtk.Box.BoxChild)hboxMessageHeader [lblMessages];
			w15.Position = 0;
			w15.Expand = false;
			w15.Fill = false;
			lblChildCount = new Gtk.Label ();
			lblChildCount.Name = StringTable.GetString168 ();
			lblChildCount.Xalign = 0.02F;
			lblChildCount.LabelProp = Catalog.GetString (StringTable.GetString169 ());
			hboxMessageHeader.Add (lblChildCount);
			Gtk.Box.BoxChild w16 = (Gtk.Box.BoxChild)hboxMessageHeader [lblChildCount];
			w16.PackType = Gtk.PackType.End;
			w16.Position = 2;
			w16.Expand = false;
			w16.Fill = false;
			vboxMessageList.Add (hboxMessageHeader);
			Gtk.Box.BoxChild w17 = (Gtk.Box.BoxChild)vboxMessageList [hboxMessageHeader];
			w17.Position = 0;
			w17.Expand = false;
			w17.Fill = false;
			hseparator4 = new Gtk.HSeparator ();
			hseparator4.Name = StringTable.GetString170 ();
			vboxMessageList.Add (hseparator4);
			Gtk.Box.BoxChild w18 = (Gtk.Box.BoxChild)vboxMessageList [hseparator4];
			w18.Position = 1;
			w18.Expand = false;
			w18.Fill = false;
			scrolledWindowMessages = new Gtk.ScrolledWindow ();
			scrolledWindowMessages.Name = StringTable.GetString171 ();
			scrolledWindowMessages.ShadowType = Gtk.ShadowType.In;
			treeView_Folder = new Gtk.TreeView ();
			treeView_Folder.WidthRequest = 550;
			treeView_Folder.CanFocus = true;
			treeView_Folder.Name = StringTable.GetString172 ();
			scrolledWindowMessages.Add (treeView_Folder);
			vboxMessageList.Add (scrolledWindowMessages);
			Gtk.Box.BoxChild w19 = (Gtk.Box.BoxChild)vboxMessageList [scrolledWindowMessages];
			w19.Position = 2;
			vboxMessages.Add (vboxMessageList);
			Gtk.Box.BoxChild w20 = (Gtk.Box.BoxChild)vboxMessages [vboxMessageList];
			w20.Position = 0;
			w20.Padding = 2;
			tabVBox.Add (vboxMessages);
			Gtk.Box.BoxChild w21 = (Gtk.Box.BoxChild)tabVBox [vboxMessages];
			w21.Position = 2;
			vboxContent.Add (tabVBox);
			Gtk.Box.BoxChild w22 = (Gtk.Box.BoxChild)vboxContent [tabVBox];
			w22.Position = 2;

			hseparator5 = new Gtk.HSeparator ();
			hseparator5.Name = StringTable.GetString173 ();
			vboxContent.Add (hseparator5);
			Gtk.Box.BoxChild w23 = (Gtk.Box.BoxChild)vboxContent [hseparator5];
			w23.Position = 3;
			w23.Expand = false;
			w23.Fill = false;

			hboxConvertType = new Gtk.HBox ();
			hboxConvertType.Name = StringTable.GetString174 ();
			hboxConvertType.Spacing = 12;
			hboxConvertType.BorderWidth = 5;
			lblConvertType = new Gtk.Label ();
			lblConvertType.Name = StringTable.GetString175 ();
			lblConvertType.Xalign = 0.02F;
			lblConvertType.LabelProp = Catalog.GetString (StringTable.GetString176 ());
			hboxConvertType.Add (lblConvertType);
			Gtk.Box.BoxChild w24 = (Gtk.Box.BoxChild)hboxConvertType [lblConvertType];
			w24.Position = 0;
			w24.Expand = false;
			w24.Fill = false;
			vseparator2 = new Gtk.VSeparator ();
			vseparator2.Name = StringTable.GetString177 ();
			hboxConvertType.Add (vseparator2);
			Gtk.Box.BoxChild w25 = (Gtk.Box.BoxChild)hboxConvertType [vseparator2];
			w25.Position = 1;
			w25.Expand = false;
			w25.Fill = false;
			// Eleven formats are listed; conversion logic compares the lower-cased active text
			// with string-table entries, so these labels and those entries must agree.
			comboConvertType = Gtk.ComboBox.NewText ();
			comboConvertType.AppendText (Catalog.GetString (StringTable.GetString178 ()));
			comboConvertType.AppendText (Catalog.GetString (StringTable.GetString179 ()));
			comboConvertType.AppendText (Catalog.GetString (StringTable.GetString180 ()));
			comboConvertType.AppendText (Catalog.GetString (StringTable.GetString181 ()));
			comboConvertType.AppendText (Catalog.GetString (StringTable.GetString182 ()));
			comboConvertType.AppendText (Catalog.GetString (StringTable.GetString183 ()));
			comboConvertType.AppendText (Catalog.GetString (StringTable.GetString184 ()));
			comboConvertType.AppendText (Catalog.GetString (StringTable.GetString185 ()));
			comboConvertType.AppendText (Catalog.GetString (StringTable.GetString186 ()));
			comboConvertType.AppendText (Catalog.GetString (StringTable.GetString187 ()));
			comboConvertType.AppendText (Catalog.GetString (StringTable.GetString188 ()));
			comboConvertType.Name = StringTable.GetString189 ();
			// Active is set before the Changed handler is attached, so OnConvertTypeChanged does
			// not run for the first item, and the target and split rows start sensitive.
			comboConvertType.Active = 0;
			hboxConvertType.Add (comboConvertType);
			Gtk.Box.BoxChild w26 = (Gtk.Box.BoxChild)hboxConvertType [comboConvertType];
			w26.Position = 2;
			w26.Expand = false;
			w26.Fill = false;

			hboxSplit = new Gtk.HBox ();
			hboxSplit.Name = StringTable.GetString190 ();
			hboxSplit.Spacing = 2;
			hboxSplit.BorderWidth = 1;
			vseparator3 = new Gtk.VSeparator ();
			vseparator3.Name = StringTable.GetString191 ();
			hboxSplit.Add (vseparator3);
			Gtk.Box.BoxChild w27 = (Gtk.Box.BoxChild)hboxSplit [vseparator3];
			w27.Position = 0;
			w27.Expand = false;
			w27.Fill = false;
			checkSplit = new Gtk.CheckButton ();
			checkSplit.CanFocus = true;
			checkSplit.Name = StringTable.GetString192 ();
			checkSplit.Label = Catalog.GetString (StringTable.GetString193 ());
			checkSplit.DrawIndicator = true;
			checkSplit.UseUnderline = true;
			hboxSplit.Add (checkSplit);
			Gtk.Box.BoxChild w28 = (Gtk.Box.BoxChild)hboxSplit [checkSplit];
			w28.Position = 1;
			vseparator4 = new Gtk.VSeparator ();
			vseparator4.Name = StringTable.GetString194 ();
			hboxSplit.Add (vseparator4);
			Gtk.Box.BoxChild w29 = (Gtk.Box.BoxChild)hboxSplit [vseparator4];
			w29.Position = 2;
			w29.Expand = false;
			w29.Fill = false;
			lblMemoryLimit = new Gtk.Label ();
			lblMemoryLimit.Name = StringTable.GetString195 ();
			lblMemoryLimit.LabelProp = Catalog.GetString (StringTable.GetString196 ());
			hboxSplit.Add (lblMemoryLimit);
			Gtk.Box.BoxChild w30 = (Gtk.Box.BoxChild)hboxSplit [lblMemoryLimit];
			w30.Position = 3;
			w30.Expand = false;
			w30.Fill = false;
			entphMemoryLimit = new Gtk.Entry ();
			entphMemoryLimit.CanFocus = true;
			entphMemoryLimit.Name = StringTable.GetString197 ();
			// Default split size text; a value that fails to parse gives 1024 at conversion time.
			entphMemoryLimit.Text = Catalog.GetString (StringTable.GetString198 ());
			entphMemoryLimit.IsEditable = true;
			entphMemoryLimit.InvisibleChar = '●';
			hboxSplit.Add (entphMemoryLimit);
			Gtk.Box.BoxChild w31 = (Gtk.Box.BoxChild)hboxSplit [entphMemoryLimit];
			w31.Position = 4;
			w31.Fill = false;
			lblMemoryUnit = new Gtk.Label ();
			lblMemoryUnit.Name = StringTable.GetString199 ();
			lblMemoryUnit.LabelProp = Catalog.GetString (StringTable.GetString200 ());
			hboxSplit.Add (lblMemoryUnit);
			Gtk.Box.BoxChild w32 = (Gtk.Box.BoxChild)hboxSplit [lblMemoryUnit];
			w32.Position = 5;
			w32.Expand = false;
			w32.Fill = false;
			hboxConvertType.Add (hboxSplit);
			Gtk.Box.BoxChild w33 = (Gtk.Box.BoxChild)hboxConvertType [hboxSplit];
			w33.Position = 3;
			vboxContent.Add (hboxConvertType);
			Gtk.Box.BoxChild w34 = (Gtk.Box.BoxChild)vboxContent [hboxConvertType];
			w34.Position = 4;
			w34.Expand = false;
			w34.Fill = false;
			w34.Padding = 2;

			hseparator6 = new Gtk.HSeparator ();
			hseparator6.Name = StringTable.GetString201 ();
			vboxContent.Add (hseparator6);
			Gtk.Box.BoxChild w35 = (Gtk.Box.BoxChild)vboxContent [hseparator6];
			w35.Position = 5;
			w35.Expand = false;
			w35.Fill = false;

			hboxTarget = new Gtk.HBox ();
			hboxTarget.Name = StringTable.GetString202 ();
			hboxTarget.Spacing = 12;
			hboxTarget.BorderWidth = 5;
			lblTargetPath = new Gtk.Label ();
			lblTargetPath.Name = StringTable.GetString203 ();
			lblTargetPath.Xalign = 0.02F;
			lblTargetPath.LabelProp = Catalog.GetString (StringTable.GetString204 ());
			hboxTarget.Add (lblTargetPath);
			Gtk.Box.BoxChild w36 = (Gtk.Box.BoxChild)hboxTarget [lblTargetPath];
			w36.Position = 0;
			w36.Expand = false;
			w36.Fill = false;
			vseparator5 = new Gtk.VSeparator ();
			vseparator5.Name = StringTable.GetString205 ();
			hboxTarget.Add (vseparator5);
			Gtk.Box.BoxChild w37 = (Gtk.Box.BoxChild)hboxTarget [vseparator5];
			w37.Position = 1;
			w37.Expand = false;
			w37.Fill = false;
			exLPSPath = new Gtk.Entry ();
			exLPSPath.CanFocus = true;
			exLPSPath.Name = StringTable.GetString206 ();
			exLPSPath.IsEditable = true;
			exLPSPath.InvisibleChar = '●';
			hboxTarget.Add (exLPSPath);
			Gtk.Box.BoxChild w38 = (Gtk.Box.BoxChild)hboxTarget [exLPSPath];
			w38.Position = 2;
			vseparator6 = new Gtk.VSeparator ();
			vseparator6.Name = StringTable.GetString207 ();
			hboxTarget.Add (vseparator6);
			Gtk.Box.BoxChild w39 = (Gtk.Box.BoxChild)hboxTarget [vseparator6];
			w39.Position = 3;
			w39.Expand = false;
			w39.Fill = false;
			btnBrowseTarget = new Gtk.Button ();
			btnBrowseTarget.CanFocus = true;
			btnBrowseTarget.Name = StringTable.GetString208 ();
			btnBrowseTarget.UseUnderline = true;
			btnBrowseTarget.Xalign = 0.2F;
			btnBrowseTarget.Label = Catalog.GetString (StringTable.GetString209 ());
			Gtk.Image browseImage = new Gtk.Image ();
			browseImage.Pixbuf = IconLoader.LoadIcon (this, StringTable.GetString23 (), Gtk.IconSize.Menu);
			btnBrowseTarget.Image = browseImage;
			hboxTarget.Add (btnBrowseTarget);
			Gtk.Box.BoxChild w40 = (Gtk.Box.BoxChild)hboxTarget [btnBrowseTarget];
			w40.Position = 4;
			w40.Expand = false;
			w40.Fill = false;
			vboxContent.Add (hboxTarget);
			Gtk.Box.BoxChild w41 = (Gtk.Box.BoxChild)vboxContent [hboxTarget];
			w41.Position = 6;
			w41.Expand = false;
			w41.Fill = false;

			hseparator7 = new Gtk.HSeparator ();
			hseparator7.Name = StringTable.GetString210 ();
			vboxContent.Add (hseparator7);
			Gtk.Box.BoxChild w42 = (Gtk.Box.BoxChild)vboxContent [hseparator7];
			w42.Position = 7;
			w42.Expand = false;
			w42.Fill = false;

			hboxFooter = new Gtk.HBox ();
			hboxFooter.Name = StringTable.GetString211 ();
			hboxFooter.Spacing = 6;
			hboxFooter.BorderWidth = 10;
			lblFooter1 = new Gtk.Label ();
			lblFooter1.Name = StringTable.GetString212 ();
			lblFooter1.Xalign = 0.02F;
			lblFooter1.LabelProp = Catalog.GetString (StringTable.GetString213 ());
			hboxFooter.Add (lblFooter1);
			Gtk.Box.BoxChild w43 = (Gtk.Box.BoxChild)hboxFooter [lblFooter1];
			w43.Position = 0;
			w43.Expand = false;
			w43.Fill = false;
			w43.Padding = 5;
			lblFooter2 = new Gtk.Label ();
			lblFooter2.Name = StringTable.GetString214 ();
			lblFooter2.Xalign = 0.02F;
			lblFooter2.LabelProp = Catalog.GetString (StringTable.GetString215 ());
			hboxFooter.Add (lblFooter2);
			Gtk.Box.BoxChild w44 = (Gtk.Box.BoxChild)hboxFooter [lblFooter2];
			w44.Position = 1;
			w44.Expand = false;
			w44.Fill = false;
			vseparator7 = new Gtk.VSeparator ();
			vseparator7.Name = StringTable.GetString216 ();
			hboxFooter.Add (vseparator7);
			Gtk.Box.BoxChild w45 = (Gtk.Box.BoxChild)hboxFooter [vseparator7];
			w45.Position = 2;
			w45.Expand = false;
			w45.Fill = false;
			lblFooter3 = new Gtk.Label ();
			lblFooter3.Name = StringTable.GetString217 ();
			lblFooter3.Xalign = 0.02F;
			lblFooter3.LabelProp = Catalog.GetString (StringTable.GetString218 ());
			hboxFooter.Add (lblFooter3);
			Gtk.Box.BoxChild w46 = (Gtk.Box.BoxChild)hboxFooter [lblFooter3];
			w46.Position = 3;
			w46.Expand = false;
			w46.Fill = false;
			lblFooter4 = new Gtk.Label ();
			lblFooter4.Name = StringTable.GetString219 ();
			lblFooter4.Xalign = 0.02F;
			lblFooter4.LabelProp = Catalog.GetString (StringTable.GetString220 ());
			hboxFooter.Add (lblFooter4);
			Gtk.Box.BoxChild w47 = (Gtk.Box.BoxChild)hboxFooter [lblFooter4];
			w47.Position = 4;
			w47.Expand = false;
			w47.Fill = false;
			w47.Padding = 5;
			btnConvert = new Gtk.Button ();
			btnConvert.CanFocus = true;
			btnConvert.Name = StringTable.GetString221 ();
			btnConvert.UseUnderline = true;
			btnConvert.Xalign = 0.2F;
			btnConvert.Label = Catalog.GetString (StringTable.GetString222 ());
			Gtk.Image convertImage = new Gtk.Image ();
			convertImage.Pixbuf = IconLoader.LoadIcon (this, StringTable.GetString223 (), Gtk.IconSize.Menu);
			btnConvert.Image = convertImage;
			hboxFooter.Add (btnConvert);
			Gtk.Box.BoxChild w48 = (Gtk.Box.BoxChild)hboxFooter [btnConvert];
			// Packed from the end, so the convert button sits at the right of the footer.
			w48.PackType = Gtk.PackType.End;
			w48.Position = 5;
			w48.Expand = false;
			w48.Fill = false;
			vboxContent.Add (hboxFooter);
			Gtk.Box.BoxChild w49 = (Gtk.Box.BoxChild)vboxContent [hboxFooter];
			w49.Position = 8;
			w49.Expand = false;
			w49.Fill = false;
			w49.Padding = 5;

			vboxMain.Add (vboxContent);
			Gtk.Box.BoxChild w50 = (Gtk.Box.BoxChild)vboxMain [vboxContent];
			w50.Position = 3;
			this.Add (vboxMain);
			if (this.Child != null) {
				this.Child.ShowAll ();
			}
			this.DefaultWidth = 847;
			this.DefaultHeight = 650;
			// The window is shown before the handlers are wired, so no handler runs during
			// construction.
			this.Show ();

			this.DeleteEvent += OnDeleteEvent;
			// Toolbar, menu and button actions share handlers, so browse, convert, quit, about and
			// license each behave the same from every entry point.
			BrowseAction1.Activated += OnAddFileActivated;
			ConvertAction1.Activated += OnConvertActivated;
			QuitAction1.Activated += OnQuitActionActivated;
			AboutAction1.Activated += On_about_activated;
			PriceAction.Activated += PriceEvtActivated;
			SettingsAction1.Activated += OnLicenseActivated;
			BrowseAction2.Activated += OnAddFileActivated;
			ConvertAction2.Activated += OnConvertActivated;
			miUpgrade.Activated += PriceEvtActivated;
			miActivation.Activated += OnLicenseActivated;
			AboutAction2.Activated += On_about_activated;
			QuitAction2.Activated += OnQuitActionActivated;
			btnAddFile.Clicked += OnAddFileActivated;
			// Row activation toggles check boxes; OnRow_activated, which sets selectedTitle, is
			// not attached here.
			treeView_PSTFiles.RowActivated += OnTreeViewRowActivated;
			treeView_PSTFiles.StateChanged += OnTreeViewStateChanged;
			comboConvertType.Changed += OnConvertTypeChanged;
			checkSplit.Clicked += OnSplitToggled;
			btnBrowseTarget.Clicked += OnBrowseButtonClicked;
			btnConvert.Clicked += OnConvertActivated;
		}

		//on selection change: clear and load the messages of the selected folder
		void OnTreeSelectionChanged_TreeData (object sender, EventArgs args)
		{
			try {  
				// The selected iter is saved in the shared field before the worker starts, since
				// the worker reads it from there.
				if (treeView_PSTFiles.Selection.GetSelected (out treeiter)) {
					
					// The tree is disabled while messages load, so the events pumped below cannot
					// start a second load.
					treeView_PSTFiles.Sensitive = false;
					lblChildCount.Text = StringTable.GetString224 ();
					backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
					backgroundWorker1.DoWork +=
						new System.ComponentModel.DoWorkEventHandler(WorkerDoWork_UpdateNode);
					backgroundWorker1.WorkerReportsProgress = true;
					backgroundWorker1.WorkerSupportsCancellation = true;
					if (backgroundWorker1.IsBusy != true)
					{
						backgroundWorker1.RunWorkerAsync();
					}
					// Sleeps in 100 ms steps and runs one main-loop iteration each time, so the
					// window keeps redrawing while the worker reads messages.
					while (backgroundWorker1.IsBusy == true)
					{
						System.Threading.Thread.Sleep(100);
						GLib.MainContext.Iteration();
					}
					// Count and new store are applied only after the worker has finished, so the
					// view never shows a half-filled list.
					lblChildCount.Text = StringTable.GetString225 ()+contentCountOfSelectedNode.ToString()+StringTable.GetString226 ();
					treeView_Folder.Model = listStore;
					treeView_PSTFiles.Sensitive = true;
				}
				
			} catch {
			}
		}
		#endregion
	}
}
