// Stand-in for Aspose.Email's MapiCalendar: an appointment item of the XML store (subject,
// location, body, start, end, attachments). Save writes an iCalendar (RFC 5545) file with one
// event.
namespace Aspose.Email.Mapi
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Text;
	using System.Xml.Linq;
	using Aspose.Email.Calendar;

	public class MapiCalendar : IMapiMessageItem
	{
		public MapiCalendar ()
		{
		}

		internal MapiCalendar (XElement item)
		{
			Subject = Item.Text (item, "subject");
			Location = Item.Text (item, "location");
			Body = Item.Text (item, "body");
			StartDate = Item.Date (item, "start");
			EndDate = Item.Date (item, "end");
			Attachments = Item.Attachments (item);
		}

		public string Subject { get; set; }
		public string Location { get; set; }
		public string Body { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
		public List<MapiAttachment> Attachments { get; } = new List<MapiAttachment> ();

		/// <summary>
		/// The format argument is not read and iCalendar is always written, whereas Aspose.Email's
		/// Save writes whichever format is asked for.
		/// </summary>
		public void Save (string path, AppointmentSaveFormat format)
		{
			string Utc (DateTime time) => time.ToUniversalTime ().ToString ("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);
			var ics = new ContentLines ();
			ics.Add ("BEGIN", "VCALENDAR");
			ics.Add ("VERSION", "2.0");
			ics.Add ("PRODID", "-//Mail store stand-in//EN");
			ics.Add ("METHOD", "PUBLISH");
			ics.Add ("BEGIN", "VEVENT");
			ics.Add ("UID", Guid.NewGuid ().ToString ());
			ics.Add ("DTSTAMP", Utc (DateTime.UtcNow));
			ics.Add ("DTSTART", Utc (StartDate));
			ics.Add ("DTEND", Utc (EndDate));
			ics.AddText ("SUMMARY", Subject);
			ics.AddText ("LOCATION", Location);
			ics.AddText ("DESCRIPTION", Body);
			foreach (MapiAttachment attachment in Attachments)
				ics.Add ("ATTACH;ENCODING=BASE64;VALUE=BINARY;FILENAME=\"" + attachment.FileName + "\"", Convert.ToBase64String (attachment.BinaryData));
			ics.Add ("END", "VEVENT");
			ics.Add ("END", "VCALENDAR");
			File.WriteAllText (path, ics.ToString (), new UTF8Encoding (false));
		}
	}
}
