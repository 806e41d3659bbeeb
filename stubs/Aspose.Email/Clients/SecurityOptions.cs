// Stand-in for Aspose.Email's SecurityOptions (Aspose.Email.Clients): how a mail client secures
// its connection. ImapClient maps each value onto MailKit's SecureSocketOptions.
namespace Aspose.Email.Clients
{
	public enum SecurityOptions
	{
		None,
		SSLExplicit,
		SSLImplicit,
		SSLAuto,
		Auto
	}
}
