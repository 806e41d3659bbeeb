/*
 * Runs ConvertProgressDialog's conversion jobs through TestStore on XML stores written into a
 * per-test temp directory. The outputs are read back with PersonalStorage, MimeKit and plain file
 * reads to check folder layout, item limits, file names and content. Each Run call gets its own
 * output directory inside that temp directory, so several conversions in one test don't mix.
 * Joining the Gtk collection gives the class the shared GTK fixture and runs it one test at a time
 * with the other widget tests.
 */
namespace AppMail.Tests
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Xml.Linq;
	using Aspose.Email.Storage.Pst;
	using Localization;
	using MimeKit;
	using Xunit;

	/// <summary>The conversion jobs of ConvertProgressDialog on stores of the stand-in, as an unlicensed copy.</summary>
	[Collection ("Gtk")]
	public class ConversionTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own unique directory,
		/// and Dispose removes it with everything in it.
		/// </summary>
		readonly string dir = Directory.CreateDirectory (Path.Combine (Path.GetTempPath (), "conv" + Guid.NewGuid ().ToString ("N"))).FullName;

		public void Dispose ()
		{
			Directory.Delete (dir, true);
		}

		string Run (string store, string format, Action<App.Mail.ConvertProgressDialog> setup = null)
		{
			// The name counts the directories already in dir, and the input XML files are not
			// directories, so the first call in a test writes to out0, the second to out1, and so
			// on.
			string destination = Directory.CreateDirectory (Path.Combine (dir, "out" + Directory.GetDirectories (dir).Length)).FullName;
			TestStore.Convert (store, format, destination, setup);
			return destination;
		}

		// Files of each folder's own directory, keyed by the directory's name.
		static Dictionary<string, string[]> FilesByFolder (string destination)
		{
			// Only the top level of destination is read: files lying directly in it are ignored,
			// and each subdirectory's files are sorted by full path.
			return Directory.GetDirectories (destination).ToDictionary (d => Path.GetFileName (d), d => Directory.GetFiles (d).OrderBy (f => f).ToArray ());
		}

		static FolderInfo Folder (PersonalStorage storage, string name)
		{
			// Single throws unless exactly one top-level folder has this display name, so a
			// missing or duplicated folder fails the test here.
			return storage.RootFolder.EnumerateFolders ().Single (f => f.DisplayName == name);
		}

		[Fact]
		public void ToMailStoreRebuildsFoldersWithAtMost30ItemsAndSplitsBySize ()
		{
			// Inbox gets 31 items; the assertion below expects only the first 30 subjects, in
			// order.
			string store = TestStore.Write (Path.Combine (dir, "in.xml"), 31, "Inbox");
			// The folder name carries a text that CleanFolderPath removes: every part gets the cleaned chain.
			string big = "Big" + StringTable.GetString531 ();
			// Written with no items. The six messages added next each carry a 300000-byte
			// attachment, about 1.8 million bytes in all.
			TestStore.Write (Path.Combine (dir, "big.xml"), 0, big);
			for (int i = 0; i < 6; i++)
				TestStore.Add (Path.Combine (dir, "big.xml"), big, "message", "IPM.Note", "big " + i,
					new XElement ("attachment", new XAttribute ("name", "a.bin"), Convert.ToBase64String (new byte[300000])));

			// Without splitting, the job must write exactly one file, or Single throws.
			string[] whole = Directory.GetFiles (Run (store, StringTable.GetString2 ()));
			PersonalStorage target = PersonalStorage.FromFile (whole.Single ());
			Assert.Equal (Enumerable.Range (0, 30).Select (i => "Inbox " + i), Folder (target, "Inbox").EnumerateMapiMessages ().Select (m => m.Subject));

			// At 1 MB per part, 1.8 million bytes can't fit in one part. The test expects exactly
			// two parts, the first at least 1048576 bytes, with all six items spread across them
			// and found under the plain name Big.
			string[] parts = Directory.GetFiles (Run (Path.Combine (dir, "big.xml"), StringTable.GetString2 (), d => {
				d.SplitOutput = true;
				d.SplitSizeMB = 1;
			})).OrderBy (p => p).ToArray ();
			Assert.Equal (2, parts.Length);
			Assert.True (new FileInfo (parts [0]).Length >= 1024 * 1024);
			Assert.Equal (6, parts.Sum (p => Folder (PersonalStorage.FromFile (p), "Big").ContentCount));
		}

		[Fact]
		public void ToMailStoreNormalisesGivenFolderClassesAndGuessesMissingOnesFromTheName ()
		{
			string store = Path.Combine (dir, "classes.xml");
			// Three folders: one with a class given, one with only a name taken from the table,
			// and one with neither.
			new XDocument (new XElement ("store",
				new XElement ("folder", new XAttribute ("name", "Given"), new XAttribute ("class", StringTable.GetString503 ())),
				new XElement ("folder", new XAttribute ("name", StringTable.GetString517 ())),
				new XElement ("folder", new XAttribute ("name", "Other")))).Save (store);

			// Each folder's class is checked against its own table entry rather than against the
			// input, so a given class may be rewritten, and a folder without one gets a class
			// chosen by its name.
			PersonalStorage target = PersonalStorage.FromFile (Directory.GetFiles (Run (store, StringTable.GetString2 ())).Single ());
			Assert.Equal (StringTable.GetString505 (), Folder (target, "Given").ContainerClass);
			Assert.Equal (StringTable.GetString510 (), Folder (target, StringTable.GetString517 ()).ContainerClass);
			Assert.Equal (StringTable.GetString516 (), Folder (target, "Other").ContainerClass);
		}

		[Fact]
		public void ToMessageFilesWritesOneFilePerItemInADirectoryPerFolder ()
		{
			// Two folders of two items each. Each of the five formats below is converted into its
			// own output directory.
			string store = TestStore.Write (Path.Combine (dir, "in.xml"), 2, "Inbox", "Sent");
			// Each format key maps to a check that takes a written file's bytes and the subject
			// that file should carry.
			var formats = new Dictionary<string, Func<byte[], string, bool>> {
				[StringTable.GetString79 ()] = (file, subject) => MimeMessage.Load (new MemoryStream (file)).Subject == subject,
				[StringTable.GetString80 ()] = (file, subject) => file.Take (4).SequenceEqual (new byte[] { 0xD0, 0xCF, 0x11, 0xE0 })
					&& Encoding.Unicode.GetString (file).Contains (subject),
				[StringTable.GetString82 ()] = (file, subject) => {
					string text = Encoding.UTF8.GetString (file);
					// The file must start with a decimal byte count and a newline, and that many
					// bytes after the newline must parse as a message. The character index is used
					// as a byte offset, which holds while the text before it is ASCII.
					int count = int.Parse (text.Substring (0, text.IndexOf ('\n')));
					return MimeMessage.Load (new MemoryStream (file, text.IndexOf ('\n') + 1, count)).Subject == subject
						&& text.EndsWith ("</plist>\n");
				},
				[StringTable.GetString84 ()] = (file, subject) => Encoding.UTF8.GetString (file).Contains ("<title>" + subject + "</title>"),
				[StringTable.GetString85 ()] = (file, subject) => MimeMessage.Load (new MemoryStream (file)).HtmlBody.Contains (subject),
			};
			foreach (var format in formats) {
				Dictionary<string, string[]> folders = FilesByFolder (Run (store, format.Key));
				Assert.Equal (2, folders.Count);
				foreach (string folder in new[] { "Inbox", "Sent" }) {
					string[] files = folders.Single (f => f.Key.EndsWith (folder)).Value;
					// Names are 0 and 1, then a table separator, then the format key itself. The
					// folder key only has to end with the folder name, since the job may put
					// something before it.
					Assert.Equal (new[] { "0", "1" }.Select (n => n + StringTable.GetString519 () + format.Key), files.Select (Path.GetFileName));
					for (int i = 0; i < 2; i++)
						Assert.True (format.Value (File.ReadAllBytes (files [i]), folder + " " + i), files [i]);
				}
			}
		}

		[Fact]
		public void ToMboxWritesOneMailboxPerFolderWithItsFirst30Items ()
		{
			// 31 items per folder; each mailbox must hold only the first 30, in order.
			string store = TestStore.Write (Path.Combine (dir, "in.xml"), 31, "Inbox", "Sent");
			var folders = FilesByFolder (Run (store, StringTable.GetString81 ()));
			Assert.Equal (2, folders.Count);
			foreach (string name in new[] { "Inbox", "Sent" }) {
				// Each folder's directory holds exactly one file, named after the folder itself.
				string mailbox = folders.Single (f => f.Key.EndsWith (name)).Value.Single ();
				Assert.Equal (name, Path.GetFileName (mailbox));
				// In Mbox mode the parser splits the file at its From lines, so looping to end of
				// stream collects every message.
				var parser = new MimeParser (File.OpenRead (mailbox), MimeFormat.Mbox);
				var subjects = new List<string> ();
				while (!parser.IsEndOfStream)
					subjects.Add (parser.ParseMessage ().Subject);
				Assert.Equal (Enumerable.Range (0, 30).Select (i => name + " " + i), subjects);
			}
		}

		[Fact]
		public void ContactsAndAppointmentsWriteOnlyItemsOfMatchingClass ()
		{
			// Each folder gets three items: one of another class, one of the matching class but
			// the wrong kind, and the real one.
			string store = TestStore.Write (Path.Combine (dir, "in.xml"), 0, "Contacts", "Calendar");
			var name = new XElement ("NameInfo", new XAttribute ("GivenName", "Ann"), new XAttribute ("Surname", "Lee"));
			TestStore.Add (store, "Contacts", "contact", "IPM.Other", "other class", name);
			// Of the matching class but not a contact: it fails and the folder goes on.
			TestStore.Add (store, "Contacts", "message", StringTable.GetString514 (), "wrong kind");
			TestStore.Add (store, "Contacts", "contact", StringTable.GetString514 (), "contact", name);
			var start = new XElement ("start", "2024-05-01T09:00:00Z");
			TestStore.Add (store, "Calendar", "appointment", "IPM.Other", "other class", start);
			TestStore.Add (store, "Calendar", "message", StringTable.GetString521 (), "wrong kind");
			TestStore.Add (store, "Calendar", "appointment", StringTable.GetString521 (), "meeting", start, new XElement ("end", "2024-05-01T10:00:00Z"));

			// Each tuple holds the format key, the folder whose items the job takes, and a line
			// its output must contain: a vCard FN line or an iCalendar DTSTART in UTC basic form.
			foreach (var job in new[] { (StringTable.GetString83 (), "Contacts", "FN:Ann Lee"), (StringTable.GetString520 (), "Calendar", "DTSTART:20240501T090000Z") }) {
				var folders = FilesByFolder (Run (store, job.Item1));
				// Directories of other folders may exist, but they must not contain any file.
				Assert.Empty (folders.Where (f => !f.Key.EndsWith (job.Item2)).SelectMany (f => f.Value));
				string file = folders.Single (f => f.Key.EndsWith (job.Item2)).Value.Single ();
				Assert.Equal ("1" + StringTable.GetString519 () + job.Item1, Path.GetFileName (file));
				Assert.Contains (job.Item3, File.ReadAllText (file));
			}
		}
	}
}
