// Stand-in for the Exchange Web Services client (Microsoft.Exchange.WebServices.Data): no
// registry here serves it and no Exchange server can be had. The mailbox is kept on local disk:
// one folder per user name under the folder named by APPMAIL_EXCHANGE_ROOT (by default
// AppMailExchange in the temp directory). The mailbox folder is the message folder root.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
	public enum ExchangeVersion
	{
		Exchange2007_SP1,
		Exchange2010,
		Exchange2010_SP1,
		Exchange2010_SP2,
		Exchange2013,
		Exchange2013_SP1
	}

	public sealed class WebCredentials
	{
		internal readonly string UserName;

		public WebCredentials (string username, string password)
		{
			UserName = username;
		}
	}

	public sealed class ExchangeService
	{
		const string RootVariable = "APPMAIL_EXCHANGE_ROOT";

		public ExchangeService ()
		{
		}

		// The requested version changes nothing on the local mailbox.
		public ExchangeService (ExchangeVersion requestedServerVersion)
		{
		}

		public WebCredentials Credentials { get; set; }

		public Uri Url { get; set; }

		public bool UseDefaultCredentials { get; set; }

		public FindFoldersResults FindFolders (WellKnownFolderName parentFolderName, FolderView view)
		{
			return FindFolders (WellKnown (parentFolderName), view);
		}

		public FindFoldersResults FindFolders (FolderId parentFolderId, FolderView view)
		{
			string path = Resolve (parentFolderId);
			IEnumerable<Folder> children = Directory.GetDirectories (path).OrderBy (d => d, StringComparer.Ordinal)
				.Take (view.PageSize).Select (d => Folder.Load (this, d));
			return new FindFoldersResults (children.ToList ());
		}

		// The mailbox of the signed-in user, made with its Inbox on first use.
		internal string Mailbox ()
		{
			if (Url == null)
				throw new InvalidOperationException ("The Url property on the ExchangeService object must be set.");
			if (Credentials == null || string.IsNullOrEmpty (Credentials.UserName))
				throw new UnauthorizedAccessException ("The request failed. The remote server returned an error: (401) Unauthorized.");
			string root = Environment.GetEnvironmentVariable (RootVariable);
			if (string.IsNullOrEmpty (root))
				root = Path.Combine (Path.GetTempPath (), "AppMailExchange");
			string name = string.Concat (Credentials.UserName.Select (c => Path.GetInvalidFileNameChars ().Contains (c) ? '_' : c));
			string mailbox = Path.Combine (root, name);
			if (!Directory.Exists (mailbox)) {
				Directory.CreateDirectory (mailbox);
				Folder.Create (Path.Combine (mailbox, "Inbox"), "IPF.Note");
			}
			return mailbox;
		}

		internal FolderId WellKnown (WellKnownFolderName name)
		{
			string mailbox = Mailbox ();
			return new FolderId (name == WellKnownFolderName.Inbox ? Path.Combine (mailbox, "Inbox") : mailbox);
		}

		// A folder id is checked against this user's mailbox before use.
		internal string Resolve (FolderId id)
		{
			string mailbox = Path.GetFullPath (Mailbox ());
			string path = Path.GetFullPath (id.Path);
			if (!(path == mailbox || path.StartsWith (mailbox + Path.DirectorySeparatorChar)) || !Directory.Exists (path))
				throw new InvalidOperationException ("The specified folder could not be found in the store.");
			return path;
		}
	}
}
