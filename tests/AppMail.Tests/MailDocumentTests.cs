/*
 * Checks how MailDocument reads and writes MIME-style text: nested multiparts parsed into nodes
 * with a title and subject, single-part input and input without a content type, and parts written
 * back between boundary lines. The header names, parameters and boundary prefix all come from
 * StringTable, and the helpers below build the input from them so no test spells those strings
 * out.
 */
using System;
using System.Text;
using App.Mail;
using Localization;
using Xunit;

namespace AppMail.Tests
{
	public class MailDocumentTests
	{
		// Header lines as VCard parses them; the boundary line prefix is a table entry.
		static string Line (string name, string value)
		{
			// CRLF ends each header line; an extra CRLF after the last header ends the header
			// block.
			return name + ": " + value + "\r\n";
		}

		static string TypeLine (string type, string parameters = "")
		{
			return Line (StringTable.GetString324 (), type + parameters);
		}

		static string BoundaryParam (string boundary)
		{
			return "; " + StringTable.GetString327 () + "=" + boundary;
		}

		static string Delimiter (string boundary, bool closing = false)
		{
			// The table prefix, then the boundary; the closing delimiter repeats the prefix after
			// the boundary.
			return StringTable.GetString329 () + boundary + (closing ? StringTable.GetString329 () : "") + "\r\n";
		}

		static MailDocument Load (string text)
		{
			return MailDocument.LoadFromBytes (Encoding.UTF8.GetBytes (text));
		}

		[Fact]
		public void NewDocumentWritesIdDateAndVersionLines ()
		{
			string text = new MailDocument ().ToText ();
			string sep = StringTable.GetString412 () + StringTable.GetString60 ();

			Assert.Contains (StringTable.GetString321 () + sep + StringTable.GetString262 (), text);
			Assert.Contains (StringTable.GetString322 () + sep, text);
			Assert.Contains (StringTable.GetString323 () + sep + StringTable.GetString228 () + StringTable.GetString250 (), text);
		}

		[Fact]
		public void NestedMultipartGivesTitleSubjectAndNodes ()
		{
			// Base64 of two non-ASCII characters, so Subject only matches if the second inner part
			// is decoded with its charset parameter.
			string html = Convert.ToBase64String (Encoding.UTF8.GetBytes ("\u00e9\u00e8"));
			// Outer b1 holds inner b2 with two parts, then a third raw part. The preamble and
			// epilogue lie outside every part and must reach no node.
			string text =
				TypeLine (StringTable.GetString344 (), BoundaryParam ("b1")) + "\r\n" +
				"preamble\r\n" +
				Delimiter ("b1") +
				TypeLine (StringTable.GetString344 (), BoundaryParam ("b2")) + "\r\n" +
				Delimiter ("b2") +
				TypeLine (StringTable.GetString338 ()) +
				Line (StringTable.GetString325 (), StringTable.GetString334 ()) + "\r\n" +
				"a=3Db=\r\nc\r\nd\r\n" +
				Delimiter ("b2") +
				TypeLine (StringTable.GetString339 (), "; " + StringTable.GetString328 () + "=" + Encoding.UTF8.WebName) +
				Line (StringTable.GetString325 (), StringTable.GetString335 ()) +
				Line (StringTable.GetString326 (), StringTable.GetString337 ()) + "\r\n" +
				html + "\r\n" +
				Delimiter ("b2", true) +
				"epilogue\r\n" +
				Delimiter ("b1") +
				TypeLine (StringTable.GetString341 ()) +
				Line (StringTable.GetString326 (), StringTable.GetString336 () + "; x=y") + "\r\n" +
				"raw\r\n" +
				Delimiter ("b1", true);

			MailDocument doc = Load (text);
			MessageNode[] all = doc.AllNodes;

			// From the body a=3Db=, c, d: =3D gives =, a line ending in = joins the next one, and
			// the line break before the delimiter is not part of the body.
			Assert.Equal ("a=bc\r\nd", doc.Title);
			Assert.Equal ("\u00e9\u00e8", doc.Subject);
			// Five nodes in all. all[1] is the inner multipart with its two parts, and all[4] is
			// the raw part.
			Assert.Equal (5, all.Length);
			Assert.Equal (2, all[1].GetParts ().GetCount ());
			Assert.Equal ("raw", all[4].GetBodyText ());
			// Only the second inner part and the raw part are exportable: the plain text part and
			// both multiparts are not.
			Assert.Equal (new[] { all[3], all[4] }, doc.ExportableNodes);
		}

		[Fact]
		public void SinglePartBodyRunsToEndOfStream ()
		{
			// Without a boundary the prefixed x line is ordinary body text, so the body runs to
			// the end of the data.
			MailDocument doc = Load (TypeLine (StringTable.GetString338 ()) + "\r\n" + "one\r\n" + StringTable.GetString329 () + "x\r\ntwo");

			Assert.Equal ("one\r\n" + StringTable.GetString329 () + "x\r\ntwo", doc.Title);
			Assert.Null (doc.Subject);
			Assert.Single (doc.AllNodes);
			// A lone text node gives no exportable nodes.
			Assert.Empty (doc.ExportableNodes);
		}

		[Fact]
		public void MissingContentTypeCountsAsPlainText ()
		{
			// The blank line ends the headers; with no content type the body is read as plain text
			// and becomes the title.
			Assert.Equal ("body", Load (Line (StringTable.GetString321 (), "id") + "\r\n" + "body").Title);
		}

		[Fact]
		public void WritingMultipartPutsPartsBetweenBoundaryLinesAndReencodes ()
		{
			string text =
				TypeLine (StringTable.GetString344 (), BoundaryParam ("b1")) + "\r\n" +
				Delimiter ("b1") +
				Line (StringTable.GetString325 (), StringTable.GetString335 ()) + "\r\n" +
				"AQ\r\nID\r\n" +
				Delimiter ("b1", true);
			string nl = StringTable.GetString250 ();
			string dashes = StringTable.GetString329 ();

			// AQ and ID decode to three bytes that re-encode as one line, AQID. Between the
			// structural lines the writer uses the table's line-break entry, not CRLF.
			string written = Load (text).ToText ();

			Assert.Contains (nl + nl + dashes + "b1" + nl + StringTable.GetString325 (), written);
			Assert.EndsWith (nl + "AQID\r\n" + nl + dashes + "b1" + dashes + nl, written);
		}
	}
}
