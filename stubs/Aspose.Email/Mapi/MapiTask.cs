// Stand-in for Aspose.Email's MapiTask: a task item of the XML store (subject, body, start,
// due, attachments), as the product reads it for an Exchange upload.
namespace Aspose.Email.Mapi
{
	using System;
	using System.Collections.Generic;
	using System.Xml.Linq;

	public class MapiTask : IMapiMessageItem
	{
		public MapiTask ()
		{
		}

		internal MapiTask (XElement item)
		{
			Subject = Item.Text (item, "subject");
			Body = Item.Text (item, "body");
			StartDate = Item.Date (item, "start");
			DueDate = Item.Date (item, "due");
			Attachments = Item.Attachments (item);
		}

		public string Subject { get; set; }
		public string Body { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime DueDate { get; set; }
		public List<MapiAttachment> Attachments { get; } = new List<MapiAttachment> ();
	}
}
