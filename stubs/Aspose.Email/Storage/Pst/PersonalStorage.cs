// Stand-in for Aspose.Email's PersonalStorage (with MessageStore, FileFormatVersion and
// StandardIpmFolder): Outlook's PST/OST format can't be had here, so a store is a plain XML file
// of its own (described in the README). The root element <store> is the root folder; every change
// is written through to the file at once, so its size on disk grows with each item added.
namespace Aspose.Email.Storage.Pst
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Xml.Linq;

	public enum FileFormatVersion
	{
		Unicode
	}

	public enum StandardIpmFolder
	{
		Unspecified,
		Inbox,
		Outbox,
		Drafts,
		Appointments,
		Contacts,
		Journal,
		Notes,
		Tasks
	}

	public class MessageStore
	{
		readonly PersonalStorage storage;

		internal MessageStore (PersonalStorage storage)
		{
			this.storage = storage;
		}

		public void ChangeDisplayName (string name)
		{
			storage.Document.Root.SetAttributeValue ("name", name);
			storage.Changed ();
		}
	}

	public class PersonalStorage : IDisposable
	{
		readonly string path;
		readonly bool writable;
		bool disposed;

		PersonalStorage (string path, XDocument document, bool writable)
		{
			this.path = path;
			this.writable = writable;
			Document = document;
			// Hand-written stores may leave ids out; they get fresh ones, kept from the next write on.
			foreach (XElement folder in document.Root.DescendantsAndSelf ().Where (e => e.Name == "store" || e.Name == "folder"))
				if (folder.Attribute ("id") == null)
					folder.SetAttributeValue ("id", NewId ());
		}

		internal XDocument Document { get; }

		internal static string NewId ()
		{
			return Guid.NewGuid ().ToString ("N");
		}

		public static PersonalStorage FromFile (string path)
		{
			return FromFile (path, false);
		}

		public static PersonalStorage FromFile (string path, bool writable)
		{
			XDocument document = XDocument.Load (path);
			if (document.Root.Name != "store")
				throw new InvalidDataException ("Not a mail store: " + path);
			return new PersonalStorage (path, document, writable);
		}

		public static PersonalStorage Create (string path, FileFormatVersion version)
		{
			var storage = new PersonalStorage (path, new XDocument (new XElement ("store", new XAttribute ("name", ""))), true);
			storage.Changed ();
			return storage;
		}

		public FolderInfo RootFolder => new FolderInfo (this, Document.Root);

		public MessageStore Store => new MessageStore (this);

		public FolderInfo CreatePredefinedFolder (string name, StandardIpmFolder folder)
		{
			FolderInfo existing = RootFolder.EnumerateFolders ().FirstOrDefault (f => f.DisplayName == name);
			return existing ?? RootFolder.AddSubFolder (name, ContainerClassOf (folder));
		}

		static string ContainerClassOf (StandardIpmFolder folder)
		{
			switch (folder) {
			case StandardIpmFolder.Appointments:
				return "IPF.Appointment";
			case StandardIpmFolder.Contacts:
				return "IPF.Contact";
			case StandardIpmFolder.Journal:
				return "IPF.Journal";
			case StandardIpmFolder.Notes:
				return "IPF.StickyNote";
			case StandardIpmFolder.Tasks:
				return "IPF.Task";
			default:
				return "IPF.Note";
			}
		}

		public FolderInfo GetFolderById (string entryId)
		{
			XElement element = Document.Root.DescendantsAndSelf ()
				.FirstOrDefault (e => (e.Name == "store" || e.Name == "folder") && (string)e.Attribute ("id") == entryId);
			return element == null ? null : new FolderInfo (this, element);
		}

		// Writes the whole store to its file after every change.
		internal void Changed ()
		{
			if (!writable)
				throw new InvalidOperationException ("The store was opened read-only: " + path);
			if (disposed)
				throw new ObjectDisposedException (path);
			Document.Save (path);
		}

		public void Dispose ()
		{
			disposed = true;
		}
	}
}
