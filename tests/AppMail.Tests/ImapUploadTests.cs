// Uploading a store to IMAP, against the local server of stubs/imap/dovecot.sh
// (127.0.0.1:1143, user appmail). The server is read back with MailKit; what the tests create
// there is deleted afterwards.
namespace AppMail.Tests
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using App.Mail;
	using Aspose.Email.Clients;
	using Aspose.Email.Clients.Imap;
	using Localization;
	using MailKit;
	using MailKit.Security;
	using Xunit;

	[Collection ("Gtk")]
	public class ImapUploadTests : IDisposable
	{
		readonly string dir = Path.Combine (Path.GetTempPath (), Guid.NewGuid ().ToString ("N"));
		readonly MailKit.Net.Imap.ImapClient server = new MailKit.Net.Imap.ImapClient ();
		/// <summary>
		/// Full names of the folders present before the test; Dispose and Uploaded treat every
		/// other folder as made by the test.
		/// </summary>
		readonly List<string> before;

		public ImapUploadTests ()
		{
			Directory.CreateDirectory (dir);
			// Plain connection without TLS, then login; the constructor, and with it the test,
			// fails if the server can't be reached.
			server.Connect ("127.0.0.1", 1143, SecureSocketOptions.None);
			server.Authenticate ("appmail", "appmail");
			before = Folders ().Select (f => f.FullName).ToList ();
		}

		public void Dispose ()
		{
			// Longest names first, so child folders are deleted before their parents.
			foreach (IMailFolder folder in Folders ().Where (f => !before.Contains (f.FullName)).OrderByDescending (f => f.FullName.Length))
				folder.Delete ();
			server.Disconnect (true);
			Directory.Delete (dir, true);
		}

		IList<IMailFolder> Folders ()
		{
			return server.GetFolders (server.PersonalNamespaces [0]);
		}

		// Subjects on the server, by folder, of the folders the upload made.
		Dictionary<string, List<string>> Uploaded ()
		{
			// NoSelect folders are skipped because they can't be opened. Fetching from 0 to -1
			// takes the envelope of every message.
			return Folders ().Where (f => !before.Contains (f.FullName) && !f.Attributes.HasFlag (FolderAttributes.NoSelect))
				.ToDictionary (f => f.FullName, f => {
					f.Open (FolderAccess.ReadOnly);
					List<string> subjects = f.Fetch (0, -1, MessageSummaryItems.Envelope).Select (m => m.Envelope.Subject).OrderBy (s => s).ToList ();
					f.Close ();
					return subjects;
				});
		}

		void Upload (string store)
		{
			// Set up as ImapSettingsDialog.Login does.
			var client = new ImapClient ();
			client.Host = "127.0.0.1";
			client.Username = "appmail";
			client.Password = "appmail";
			client.Port = int.Parse ("1143");
			client.SecurityOptions = SecurityOptions.None;
			// The dialog's working directory is deleted here, because Dispose only deletes dir.
			ConvertProgressDialog dialog = TestStore.Convert (store, StringTable.GetString91 (), dir, d => d.Imap = client);
			dialog.Destroy ();
			if (Directory.Exists (dialog.WorkingDirectory))
				Directory.Delete (dialog.WorkingDirectory, true);
		}

		static List<string> Subjects (string folder, int count)
		{
			// Sorted as strings to match Uploaded's order: with 30 items, "Alpha 10" comes before
			// "Alpha 2".
			return Enumerable.Range (0, count).Select (i => folder + " " + i).OrderBy (s => s).ToList ();
		}

		[Fact]
		public void EachFolderGoesToItsOwnImapFolderUnderTheStoreName ()
		{
			// 35 items per folder; each IMAP folder is expected to hold only the first 30.
			Upload (TestStore.Write (Path.Combine (dir, "Upload" + StringTable.GetString546 ()), 35, "Alpha", "Beta"));

			Dictionary<string, List<string>> uploaded = Uploaded ();
			foreach (string folder in new[] { "Alpha", "Beta" }) {
				// The target folder is found by its subjects, because the name the upload builds
				// is only checked by its prefix and suffix.
				KeyValuePair<string, List<string>> target = uploaded.Single (p => p.Value.Any (s => s.StartsWith (folder + " ")));
				Assert.StartsWith ("upload/", target.Key);
				Assert.EndsWith (folder, target.Key);
				Assert.Equal (Subjects (folder, 30), target.Value);
			}
		}

		[Fact]
		public void AFolderTheServerRefusesGoesToTheFallbackFolder ()
		{
			// It is created after the constructor took its list of folders, so Uploaded sees it
			// and Dispose deletes it.
			server.GetFolder (server.PersonalNamespaces [0]).Create (StringTable.GetString495 (), true);
			// A 300-character folder name, which the test expects the server to refuse, so the
			// items must land in the folder created above.
			string refused = new string ('x', 300);
			Upload (TestStore.Write (Path.Combine (dir, "Refused" + StringTable.GetString546 ()), 35, refused));

			Assert.Equal (Subjects (refused, 30), Uploaded () [StringTable.GetString495 ()]);
		}
	}
}
