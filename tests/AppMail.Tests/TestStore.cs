// Test helper for the mail store stand-in (its XML format is in the README).
//   Write (path, items, folders...): a store file with one top folder per name, each holding
//     `items` plain messages with distinct subjects ("<folder> <n>"); returns path.
//   Add (path, folder, kind, messageClass, subject, fields...): appends one item to the top
//     folder named `folder` of a written store. kind is "message", "contact", "appointment",
//     "task" or "note" (what MapiMessage.ToMapiMessageItem turns it into); messageClass is stored
//     as given. fields are further XElements or XAttributes of the <item>, for example
//     new XElement ("start", "2024-05-01T09:00:00Z"), new XElement ("location", "Room 1"),
//     new XElement ("NameInfo", new XAttribute ("GivenName", "Ann")) or
//     new XElement ("attachment", new XAttribute ("name", "a.bin"), base64 text).
//   Convert (storePath, outputFormat, destination, setup): opens the store and runs
//     ConvertProgressDialog the way MainWindow.OnConvertActivated sets it up, for an unlicensed copy;
//     setup may change the dialog (SplitOutput, ...) before StartConversion.
namespace AppMail.Tests
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Xml.Linq;
	using App.Mail;
	using Aspose.Email.Storage.Pst;
	using Localization;

	public static class TestStore
	{
		public static string Write (string path, int items, params string[] folders)
		{
			var store = new XElement ("store", new XAttribute ("name", "Test store"));
			foreach (string name in folders) {
				var folder = new XElement ("folder", new XAttribute ("name", name), new XAttribute ("class", "IPF.Note"));
				for (int i = 0; i < items; i++)
					folder.Add (Item ("message", "IPM.Note", name + " " + i,
						new XElement ("from", "sender@example.com"),
						new XElement ("to", "rcpt@example.com"),
						new XElement ("date", "2024-05-01T10:00:00Z"),
						new XElement ("body", "Body of " + name + " " + i)));
				store.Add (folder);
			}
			new XDocument (store).Save (path);
			return path;
		}

		public static void Add (string path, string folder, string kind, string messageClass, string subject, params object[] fields)
		{
			XDocument document = XDocument.Load (path);
			document.Root.Elements ("folder").First (f => (string)f.Attribute ("name") == folder)
				.Add (Item (kind, messageClass, subject, fields));
			document.Save (path);
		}

		static XElement Item (string kind, string messageClass, string subject, params object[] fields)
		{
			return new XElement ("item", new XAttribute ("kind", kind), new XAttribute ("class", messageClass),
				new XElement ("subject", subject), fields);
		}

		public static ConvertProgressDialog Convert (string storePath, string outputFormat, string destination, Action<ConvertProgressDialog> setup = null)
		{
			string title = Path.GetFileName (storePath).ToLower ()
				.Replace (StringTable.GetString67 (), StringTable.GetString3 ())
				.Replace (StringTable.GetString68 (), StringTable.GetString3 ());
			var document = new StorageDocument {
				Path = storePath,
				Title = title,
				Storage = PersonalStorage.FromFile (storePath)
			};
			var dialog = new ConvertProgressDialog (null) {
				Edition = StringTable.GetString0 (),
				WorkingDirectory = Path.Combine (Path.GetTempPath (), Guid.NewGuid ().ToString ("N")),
				DestinationPath = destination,
				OutputFormat = outputFormat,
				Documents = new List<StorageDocument> { document }
			};
			setup?.Invoke (dialog);
			dialog.StartConversion ();
			return dialog;
		}
	}
}
