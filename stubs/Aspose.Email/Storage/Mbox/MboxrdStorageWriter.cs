// Stand-in for Aspose.Email's MboxrdStorageWriter: writes messages to an mbox file in the
// mboxrd form (a "From " separator line per message, and any line of the message matching
// ">*From " quoted with one more ">"). The file stays open from the constructor on, and what is
// written is complete on disk only once the writer is disposed.
namespace Aspose.Email.Storage.Mbox
{
	using System;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Text.RegularExpressions;
	using MimeKit;

	public class MboxrdStorageWriter : IDisposable
	{
		static readonly Regex FromLine = new Regex ("^>*From ", RegexOptions.Multiline);
		readonly StreamWriter writer;

		// With append false an existing file is replaced; with true new messages go after it.
		public MboxrdStorageWriter (string path, bool append)
		{
			writer = new StreamWriter (path, append, new UTF8Encoding (false));
		}

		public void WriteMessage (MailMessage message)
		{
			MimeMessage mime = message.Mime;
			string text;
			using (var stream = new MemoryStream ()) {
				var format = FormatOptions.Default.Clone ();
				format.NewLineFormat = NewLineFormat.Unix;
				mime.WriteTo (format, stream);
				text = Encoding.UTF8.GetString (stream.ToArray ());
			}
			text = FromLine.Replace (text, ">$0");
			if (!text.EndsWith ("\n", StringComparison.Ordinal))
				text += "\n";
			string sender = mime.From.Mailboxes.Select (m => m.Address).FirstOrDefault ();
			string date = mime.Date.UtcDateTime.ToString ("ddd MMM d HH:mm:ss yyyy", CultureInfo.InvariantCulture);
			string separator = "From " + (string.IsNullOrEmpty (sender) ? "MAILER-DAEMON" : sender) + " " + date + "\n";
			writer.Write (separator + text + "\n");
		}

		public void Dispose ()
		{
			writer.Dispose ();
		}
	}
}
