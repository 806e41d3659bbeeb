// Stand-in for Aspose.Email's MapiNote: a note item of the XML store (subject and body), as
// the product reads it for an Exchange upload.
namespace Aspose.Email.Mapi
{
	using System.Xml.Linq;

	public class MapiNote : IMapiMessageItem
	{
		internal MapiNote (XElement item)
		{
			Subject = Item.Text (item, "subject");
			Body = Item.Text (item, "body");
		}

		public string Subject { get; }
		public string Body { get; }
	}
}
