// Stand-in for the folders of the Exchange Web Services client (Microsoft.Exchange.WebServices.Data):
// a folder is a directory of the local mailbox (see ExchangeService) named by its display name,
// its folder class kept in the file .folderclass inside it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Exchange.WebServices.Data
{
	public enum WellKnownFolderName
	{
		MsgFolderRoot,
		Inbox
	}

	public sealed class FolderId
	{
		internal readonly string Path;

		internal FolderId (string path)
		{
			Path = path;
		}
	}

	public sealed class FolderView
	{
		internal readonly int PageSize;

		public FolderView (int pageSize)
		{
			PageSize = pageSize;
		}
	}

	public sealed class FindFoldersResults : IEnumerable<Folder>
	{
		readonly List<Folder> folders;

		internal FindFoldersResults (List<Folder> folders)
		{
			this.folders = folders;
		}

		public IEnumerator<Folder> GetEnumerator ()
		{
			return folders.GetEnumerator ();
		}

		IEnumerator IEnumerable.GetEnumerator ()
		{
			return GetEnumerator ();
		}
	}

	public class Folder
	{
		internal const string ClassFile = ".folderclass";

		readonly ExchangeService service;

		public Folder (ExchangeService service)
		{
			this.service = service;
		}

		public FolderId Id { get; private set; }

		public string DisplayName { get; set; }

		public string FolderClass { get; set; }

		public static Folder Bind (ExchangeService service, WellKnownFolderName name)
		{
			return Load (service, service.WellKnown (name).Path);
		}

		// Makes the folder as a child of the parent folder; a child of the same name already there
		// is an error, as on the server.
		public void Save (FolderId parentFolderId)
		{
			string path = Path.Combine (service.Resolve (parentFolderId), DisplayName);
			if (Directory.Exists (path))
				throw new InvalidOperationException ("A folder with the specified name already exists.");
			Create (path, FolderClass);
			Id = new FolderId (path);
		}

		internal static void Create (string path, string folderClass)
		{
			Directory.CreateDirectory (path);
			if (folderClass != null)
				File.WriteAllText (Path.Combine (path, ClassFile), folderClass);
		}

		internal static Folder Load (ExchangeService service, string path)
		{
			string classFile = Path.Combine (path, ClassFile);
			return new Folder (service) {
				Id = new FolderId (path),
				DisplayName = Path.GetFileName (path),
				FolderClass = File.Exists (classFile) ? File.ReadAllText (classFile) : null
			};
		}
	}
}
