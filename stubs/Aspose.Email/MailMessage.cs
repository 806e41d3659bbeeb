// Stand-in for Aspose.Email's MailMessage: the MIME form of a stored item, as
// MapiMessage.ToMailMessage hands it to the mbox writer. It holds a MimeKit message.
namespace Aspose.Email
{
	using MimeKit;

	public class MailMessage
	{
		internal MailMessage (MimeMessage mime)
		{
			Mime = mime;
		}

		internal MimeMessage Mime { get; }
	}
}
