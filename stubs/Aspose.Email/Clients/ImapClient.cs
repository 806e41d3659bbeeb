// Stand-in for Aspose.Email's ImapClient (Aspose.Email.Clients.Imap), handing on to MailKit's
// ImapClient: it connects and logs in on first use and keeps the connection. Folders are named
// by their full names, in the personal namespace's hierarchy.
using System.Linq;
using MailKit;
using MailKit.Security;
using MimeKit;

namespace Aspose.Email.Clients.Imap
{
	public class ImapClient
	{
		MailKit.Net.Imap.ImapClient client;

		public string Host { get; set; }

		public int Port { get; set; }

		public string Username { get; set; }

		public string Password { get; set; }

		public SecurityOptions SecurityOptions { get; set; }

		public ImapFolderInfo CurrentFolder { get; private set; }

		MailKit.Net.Imap.ImapClient Client {
			get {
				if (client == null) {
					var connection = new MailKit.Net.Imap.ImapClient ();
					connection.Connect (Host, Port, SocketOptions ());
					connection.Authenticate (Username, Password);
					client = connection;
				}
				return client;
			}
		}

		SecureSocketOptions SocketOptions ()
		{
			switch (SecurityOptions) {
			case SecurityOptions.None:
				return SecureSocketOptions.None;
			case SecurityOptions.SSLExplicit:
				return SecureSocketOptions.StartTls;
			case SecurityOptions.SSLImplicit:
				return SecureSocketOptions.SslOnConnect;
			case SecurityOptions.SSLAuto:
				// TLS either way: implicit on the IMAPS port, STARTTLS elsewhere.
				return Port == 993 ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.StartTls;
			default:
				return SecureSocketOptions.Auto;
			}
		}

		FolderNamespace Personal {
			get { return Client.PersonalNamespaces [0]; }
		}

		public ImapFolderInfoCollection ListFolders ()
		{
			var result = new ImapFolderInfoCollection ();
			foreach (IMailFolder folder in Client.GetFolders (Personal))
				result.Add (new ImapFolderInfo (folder.FullName));
			return result;
		}

		public bool ExistFolder (string folderName)
		{
			return Client.GetFolders (Personal).Any (f => f.FullName == folderName);
		}

		public void CreateFolder (string folderName)
		{
			IMailFolder parent = Client.GetFolder (Personal);
			foreach (string name in folderName.Split (Personal.DirectorySeparator)) {
				if (name.Length == 0)
					continue;
				IMailFolder child = parent.GetSubfolders ().FirstOrDefault (f => f.Name == name);
				parent = child ?? parent.Create (name, true);
			}
		}

		public ImapFolderInfo GetFolderInfo (string folderName)
		{
			return new ImapFolderInfo (Client.GetFolder (folderName).FullName);
		}

		public void SelectFolder (string folderName)
		{
			IMailFolder folder = Client.GetFolder (folderName);
			folder.Open (FolderAccess.ReadWrite);
			CurrentFolder = new ImapFolderInfo (folder.FullName);
		}

		public void SubscribeFolder (string folderName)
		{
			Client.GetFolder (folderName).Subscribe ();
		}

		public void AppendMessage (string folderName, string fileName)
		{
			Client.GetFolder (folderName).Append (MimeMessage.Load (fileName));
		}
	}
}
