// Part of the stand-in for Aspose.Email's MAPI items: writes the content lines that vCard
// (RFC 6350) and iCalendar (RFC 5545) files are made of, with text escaped and long lines folded.
namespace Aspose.Email.Mapi
{
	using System.Text;

	class ContentLines
	{
		readonly StringBuilder text = new StringBuilder ();

		internal static string Escape (string value)
		{
			return (value ?? "").Replace ("\\", "\\\\").Replace (";", "\\;").Replace (",", "\\,").Replace ("\r\n", "\\n").Replace ("\n", "\\n");
		}

		// Adds "name:value" as given (already escaped), folded at 75 characters with CRLF and a space.
		internal void Add (string name, string value)
		{
			string line = name + ":" + value;
			while (line.Length > 75) {
				text.Append (line, 0, 75).Append ("\r\n ");
				line = line.Substring (75);
			}
			text.Append (line).Append ("\r\n");
		}

		// Adds the line only when the value is not empty, escaping it.
		internal void AddText (string name, string value)
		{
			if (!string.IsNullOrEmpty (value))
				Add (name, Escape (value));
		}

		public override string ToString ()
		{
			return text.ToString ();
		}
	}
}
