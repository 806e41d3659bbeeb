// Stand-in for Aspose.Email's ImapFolderInfo (Aspose.Email.Clients.Imap): one IMAP folder, named
// by its full name.
namespace Aspose.Email.Clients.Imap
{
	public class ImapFolderInfo
	{
		internal ImapFolderInfo (string name)
		{
			Name = name;
		}

		public string Name { get; }
	}
}
