/*
 * Uploads XML stores through ConvertProgressDialog into the ExchangeService, which keeps each
 * mailbox as directories on disk. Its root is pointed at a per-test directory through
 * APPMAIL_EXCHANGE_ROOT. The saved .eml and .xml files are then read back to check how many items
 * each folder keeps and which kind each item class is saved as. The variable is process-wide, but
 * the assembly turns off parallel tests, so no two tests change it at once.
 */
namespace AppMail.Tests
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Xml.Linq;
	using Localization;
	using Microsoft.Exchange.WebServices.Data;
	using MimeKit;
	using Xunit;

	/// <summary>Upload to Exchange into the stand-in mailbox, kept under a temp root per test.</summary>
	[Collection ("Gtk")]
	public class ExchangeUploadTests : IDisposable
	{
		readonly string dir = Path.Combine (Path.GetTempPath (), "ews-" + Guid.NewGuid ().ToString ("N"));

		public ExchangeUploadTests ()
		{
			Directory.CreateDirectory (dir);
			// Mailbox reads this variable on every call, so it has to be set before any upload
			// runs.
			Environment.SetEnvironmentVariable ("APPMAIL_EXCHANGE_ROOT", Path.Combine (dir, "mailboxes"));
		}

		public void Dispose ()
		{
			// Clearing the variable makes later services fall back to the temp-directory default.
			Environment.SetEnvironmentVariable ("APPMAIL_EXCHANGE_ROOT", null);
			Directory.Delete (dir, true);
		}

		// Uploads the store to a service set up as ExchangeSettingsDialog.Request does; gives the
		// mailbox folder of a name.
		Func<string, string> Upload (string store)
		{
			// Mailbox throws unless both Url and Credentials are set. The user name has no invalid
			// file-name characters, so it becomes the mailbox directory name unchanged, which the
			// lookup below relies on.
			var service = new ExchangeService {
				Credentials = new WebCredentials ("ann@example.com", "secret"),
				Url = new Uri ("https://localhost/EWS/Exchange.asmx")
			};
			TestStore.Convert (store, StringTable.GetString87 (), Path.Combine (dir, "out"), d => {
				d.Exchange = service;
				d.WorkingDirectory = Path.Combine (dir, "work");
			});
			// Folders are searched for by name anywhere under the mailbox, since the upload may
			// nest them; Single fails if the name is found twice or not at all.
			return name => Directory.GetDirectories (Path.Combine (dir, "mailboxes", "ann@example.com"), name, SearchOption.AllDirectories).Single ();
		}

		[Fact]
		public void UploadsEachFolderWithAtMost30Items ()
		{
			string store = TestStore.Write (Path.Combine (dir, "s.xml"), 2, "Alpha", "Beta");
			// Alpha ends with 32 items and Beta with 2; the checks expect 30 and 2 .eml files.
			for (int i = 0; i < 30; i++)
				TestStore.Add (store, "Alpha", "message", "IPM.Note", "Extra " + i);
			var folder = Upload (store);
			// Only .eml files are counted, because each item with MimeContent also leaves an .xml
			// file beside it.
			Assert.Equal (30, Directory.GetFiles (folder ("Alpha"), "*.eml").Length);
			var beta = Directory.GetFiles (folder ("Beta"), "*.eml").Select (f => MimeMessage.Load (f).Subject);
			Assert.Equal (new[] { "Beta 0", "Beta 1" }, beta.OrderBy (s => s));
		}

		[Fact]
		public void SavesEachMessageClassAsItsKind ()
		{
			string store = TestStore.Write (Path.Combine (dir, "s.xml"), 0, "Box");
			TestStore.Add (store, "Box", "contact", StringTable.GetString527 (), "Ann Lee",
				new XElement ("NameInfo", new XAttribute ("GivenName", "Ann"), new XAttribute ("Surname", "Lee")));
			TestStore.Add (store, "Box", "appointment", StringTable.GetString528 (), "Meeting", new XElement ("location", "Room 1"));
			TestStore.Add (store, "Box", "task", StringTable.GetString529 (), "Report", new XElement ("start", "2024-05-01T09:00:00Z"));
			TestStore.Add (store, "Box", "note", StringTable.GetString530 (), "Idea", new XElement ("body", "Note text"));
			// Each saved .xml has the item's type name as its root. ToDictionary throws on a
			// repeated name, so each of the four kinds must appear exactly once.
			var items = Directory.GetFiles (Upload (store) ("Box"), "*.xml").Select (f => XElement.Load (f)).ToDictionary (x => x.Name.LocalName);
			Assert.Equal (new[] { "Appointment", "Contact", "EmailMessage", "Task" }, items.Keys.OrderBy (k => k));
			Assert.Equal ("Lee", (string) items ["Contact"].Element ("Surname"));
			Assert.Equal ("Room 1", (string) items ["Appointment"].Element ("Location"));
			// The XElement cast parses the StartDate text, and the comparison is in UTC, so the
			// offset in the written text doesn't matter.
			Assert.Equal (new DateTime (2024, 5, 1, 9, 0, 0, DateTimeKind.Utc), ((DateTime) items ["Task"].Element ("StartDate")).ToUniversalTime ());
			XElement note = items ["EmailMessage"];
			// The note is saved as an EmailMessage that keeps its own item class, subject and body
			// text.
			Assert.Equal (new[] { StringTable.GetString530 (), "Idea", "Note text" },
				new[] { (string) note.Element ("ItemClass"), (string) note.Element ("Subject"), (string) note.Element ("Body") });
		}
	}
}
