// Stand-in for Aspose.Email's ImapFolderInfoCollection (Aspose.Email.Clients.Imap): the folders
// ImapClient.ListFolders found.
using System.Collections;
using System.Collections.Generic;

namespace Aspose.Email.Clients.Imap
{
	public class ImapFolderInfoCollection : IEnumerable<ImapFolderInfo>
	{
		readonly List<ImapFolderInfo> folders = new List<ImapFolderInfo> ();

		internal void Add (ImapFolderInfo folder)
		{
			folders.Add (folder);
		}

		public int Count {
			get { return folders.Count; }
		}

		public IEnumerator<ImapFolderInfo> GetEnumerator ()
		{
			return folders.GetEnumerator ();
		}

		IEnumerator IEnumerable.GetEnumerator ()
		{
			return GetEnumerator ();
		}
	}
}
