/*
 * Groups an Aspose PersonalStorage with its path, title, owner string and a list of FolderEntry
 * items; plain get/set properties, with nothing opened, closed or kept in sync here.
 */
namespace App.Mail
{
	using Aspose.Email.Storage.Pst;
	using System.Collections.Generic;

	public class StorageDocument
	{
		private PersonalStorage storage;

		private string path;

		private string title;

		private string owner;

		private List<FolderEntry> folders;

		public PersonalStorage Storage {
			set {
				storage = value;
			}
			get {
				return storage;
			}
		}

		public string Path {
			set {
				path = value;
			}
			get {
				return path;
			}
		}

		public string Title {
			set {
				title = value;
			}
			get {
				return title;
			}
		}

		public string Owner {
			set {
				owner = value;
			}
			get {
				return owner;
			}
		}

		/// <summary>
		/// Folders is null until assigned; the setter stores the list reference the caller passes.
		/// </summary>
		public List<FolderEntry> Folders {
			set {
				folders = value;
			}
			get {
				return folders;
			}
		}
	}
}
