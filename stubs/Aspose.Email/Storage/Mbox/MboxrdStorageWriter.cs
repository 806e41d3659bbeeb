// Stand-in for Aspose.Email's MboxrdStorageWriter: writes messages to an mbox file in the
// mboxrd form (a "From " separator line per message, and any line of the message matching
// ">*From " quoted with one more ">"). Each message is written through to the file at once, as
// the product never disposes the writer it opens for a folder.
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
		readonly string path;

		// With append false an existing file is replaced; with true new messages go after it.
		public MboxrdStorageWriter (string path, bool append)
		{
			this.path = path;
			if (!append || !File.Exists (path))
				File.WriteAllBytes (path, new byte[0]);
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
			File.AppendAllText (path, separator + text + "\n", new UTF8Encoding (false));
		}

		public void Dispose ()
		{
		}
	}
}
