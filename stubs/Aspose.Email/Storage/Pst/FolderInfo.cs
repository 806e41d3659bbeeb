// Stand-in for Aspose.Email's FolderInfo: one folder of the XML store (the root <store> element
// or a <folder> element), its items and subfolders.
namespace Aspose.Email.Storage.Pst
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;
	using Aspose.Email.Mapi;

	public class FolderInfo
	{
		readonly PersonalStorage storage;
		readonly XElement element;

		internal FolderInfo (PersonalStorage storage, XElement element)
		{
			this.storage = storage;
			this.element = element;
		}

		public string DisplayName => (string)element.Attribute ("name") ?? "";

		public int ContentCount => element.Elements ("item").Count ();

		public string ContainerClass => (string)element.Attribute ("class") ?? "";

		public string EntryId => (string)element.Attribute ("id");

		public List<FolderInfo> GetSubFolders ()
		{
			return EnumerateFolders ().ToList ();
		}

		public IEnumerable<FolderInfo> EnumerateFolders ()
		{
			return element.Elements ("folder").Select (e => new FolderInfo (storage, e)).ToList ();
		}

		// The names from the root down to this folder, each after a backslash; the root is "\".
		public string RetrieveFullPath ()
		{
			var names = element.AncestorsAndSelf ("folder").Reverse ().Select (e => "\\" + ((string)e.Attribute ("name") ?? ""));
			string path = string.Concat (names);
			return path.Length == 0 ? "\\" : path;
		}

		public IEnumerable<MapiMessage> EnumerateMapiMessages ()
		{
			return element.Elements ("item").Select (e => new MapiMessage (new XElement (e))).ToList ();
		}

		public FolderInfo AddSubFolder (string name)
		{
			return AddSubFolder (name, "IPF.Note");
		}

		public FolderInfo AddSubFolder (string name, string containerClass)
		{
			var folder = new XElement ("folder", new XAttribute ("name", name), new XAttribute ("class", containerClass ?? ""), new XAttribute ("id", PersonalStorage.NewId ()));
			element.Add (folder);
			storage.Changed ();
			return new FolderInfo (storage, folder);
		}

		public void AddMessage (MapiMessage message)
		{
			element.Add (new XElement (message.Element));
			storage.Changed ();
		}
	}
}
