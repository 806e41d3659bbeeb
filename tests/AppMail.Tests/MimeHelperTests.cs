/*
 * Pins down, with small inputs and exact expected outputs, how the encoding, line-reading,
 * quoting, tokenizing, header-line and address helpers behave. The two ASCII helpers convert
 * between bytes and strings, so expected results can be written as text. Separators, quotes and
 * brackets come from StringTable, so each assertion builds them from the table rather than
 * spelling them out.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using App.Mail;
using Localization;
using Xunit;

namespace AppMail.Tests
{
	public class MimeHelperTests
	{
		static string Ascii (byte[] data)
		{
			return Encoding.ASCII.GetString (data);
		}

		static byte[] Bytes (string text)
		{
			return Encoding.ASCII.GetBytes (text);
		}

		[Fact]
		public void Base64SplitsInto76CharLinesAndDecodesBack ()
		{
			// 100 bytes make 136 base64 characters: one 76-character line, then 60, each ending in
			// CRLF, so the split leaves an empty last piece.
			byte[] data = Enumerable.Range (0, 100).Select (i => (byte)i).ToArray ();

			string[] lines = Ascii (EncodingHelper.EncodeBase64 (data)).Split (new[] { "\r\n" }, StringSplitOptions.None);

			Assert.Equal (new[] { 76, 60, 0 }, lines.Select (l => l.Length));
			Assert.Equal (data, EncodingHelper.DecodeBase64 (EncodingHelper.EncodeBase64 (data)));
			// Spaces and line breaks alone decode to nothing.
			Assert.Empty (EncodingHelper.DecodeBase64 (Bytes (" \r\n")));
		}

		[Fact]
		public void QuotedPrintableEscapesSoftBreaksAndDecodes ()
		{
			// Code page 28591 is Latin-1, which stores é as the single byte 0xE9.
			byte[] data = Encoding.GetEncoding (28591).GetBytes ("a b=c!\u00e9~" + new string ('x', 57) + "\u00e9x");

			string encoded = Ascii (EncodingHelper.EncodeQuotedPrintable (data));

			// Space, =, ! and ~ are escaped as well as é. The escaped prefix takes 18 characters,
			// and the 57 x's bring the line to 75.
			Assert.StartsWith ("a=20b=3Dc=21=E9=7Ex", encoded);
			// The length is checked before each byte, so an escape at 75 takes the line to 78.
			Assert.Equal (78, encoded.IndexOf ("=\r\n"));
			// With true, decoding gives back the original bytes; a line ending in = vanishes while
			// a plain CRLF stays.
			Assert.Equal (data, EncodingHelper.DecodeQuotedPrintable (Bytes (encoded), true));
			Assert.Equal ("ab\r\nc", Ascii (EncodingHelper.DecodeQuotedPrintable (Bytes ("a=\r\nb\r\nc"), true)));
			// With false, the plain CRLF is dropped as well as the soft break, giving abc.
			Assert.Equal ("abc", EncodingHelper.DecodeText (Encoding.ASCII, Bytes ("a\r\nb=\r\nc"), false));
			// Q text: the table's underscore entry stands for a space.
			Assert.Equal ("a" + StringTable.GetString60 () + "b!", EncodingHelper.DecodeQEncodedText (Encoding.ASCII, "a" + StringTable.GetString363 () + "b=21"));
		}

		[Fact]
		public void HexEncodesHighNibbleFirstAndDecodesEitherCase ()
		{
			// Uppercase digits, high nibble first: 0xE9 gives E9, 0x0A gives 0A, and 61 gives 3D.
			Assert.Equal ("E90A", Ascii (EncodingHelper.EncodeHex (new byte[] { 0xE9, 0x0A })));
			Assert.Equal ("3D", Ascii (EncodingHelper.EncodeHexByte (61)));
			Assert.Equal (new byte[] { 0xE9, 0xAB }, EncodingHelper.DecodeHex (Bytes ("e9Ab")));
			// Characters that aren't hex digits don't throw: ZZ gives one zero byte.
			Assert.Equal (new byte[] { 0 }, EncodingHelper.DecodeHex (Bytes ("ZZ")));
			// An odd number of digits, or no input at all, throws.
			Assert.ThrowsAny<Exception> (() => EncodingHelper.DecodeHex (Bytes ("abc")));
			Assert.ThrowsAny<Exception> (() => EncodingHelper.DecodeHex (new byte[0]));
		}

		[Fact]
		public void EncodedWordsWrapOnlyNonAsciiText ()
		{
			string charset = Encoding.UTF8.WebName;

			// ASCII text comes back unchanged. Non-ASCII text becomes one encoded word holding the
			// base64 of its UTF-8 bytes, between the table's prefix, the charset and the table's
			// suffix.
			Assert.Equal ("abc", EncodingHelper.EncodeEncodedWord ("abc", charset));
			Assert.Equal (StringTable.GetString467 () + charset + StringTable.GetString470 () + Convert.ToBase64String (Encoding.UTF8.GetBytes ("\u00e9")) + StringTable.GetString468 (),
				EncodingHelper.EncodeEncodedWord ("\u00e9", charset));
			Assert.Equal ("plain text", EncodingHelper.DecodeEncodedWords ("plain text"));
			// IsAscii accepts characters up to 0x7F, so DEL passes and 0x80 does not.
			Assert.True (EncodingHelper.IsAscii ("\u007f"));
			Assert.False (EncodingHelper.IsAscii ("a\u0080"));
		}

		[Fact]
		public void StuffDotsAddsOrRemovesOneLeadingDot ()
		{
			byte[] data = Bytes (".a\r\n\r\nb.\r\n..c");

			// Adding: every line that starts with a dot gets one more, the b. line is untouched
			// because its dot isn't leading, and a final CRLF is appended.
			Assert.Equal ("..a\r\n\r\nb.\r\n...c\r\n", Ascii (EncodingHelper.StuffDots (data, true).ToArray ()));
			// Removing takes one leading dot from each such line, so ..c becomes .c.
			Assert.Equal ("a\r\n\r\nb.\r\n.c\r\n", Ascii (EncodingHelper.StuffDots (data, false).ToArray ()));

			MemoryStream strm = new MemoryStream (Bytes ("x\r\n.y"));
			// Reading starts at position 3, so only the line .y is read, and its leading dot is
			// removed.
			strm.Position = 3;
			Assert.Equal ("y\r\n", Ascii (EncodingHelper.StuffDots (strm, false, false).ToArray ()));
		}

		[Fact]
		public void HasLineBreakFindsBareCrOrLf ()
		{
			// CRLF pairs don't count; a lone LF or a lone CR is reported.
			Assert.False (EncodingHelper.HasLineBreak (new MemoryStream (Bytes ("a\r\nb\r\n"))));
			Assert.True (EncodingHelper.HasLineBreak (new MemoryStream (Bytes ("a\r\nb\nc"))));
			Assert.True (EncodingHelper.HasLineBreak (new MemoryStream (Bytes ("a\rb\r\n"))));
		}

		[Fact]
		public void AddressToTextUsesResolverAndFallsBack ()
		{
			// Loopback resolves through DNS to a host name, which must differ from the table entry
			// that null gives.
			Assert.Equal (Dns.GetHostEntry (IPAddress.Loopback).HostName, EncodingHelper.AddressToText (IPAddress.Loopback));
			Assert.NotEqual (StringTable.GetString466 (), EncodingHelper.AddressToText (IPAddress.Loopback));
			Assert.Equal (StringTable.GetString466 (), EncodingHelper.AddressToText (null));
		}

		[Fact]
		public void TrimPrefixAndIsInteger ()
		{
			// The spaces before and after the prefix and at the end are trimmed, leaving b.
			Assert.Equal ("b", EncodingHelper.TrimPrefix ("  xy  b ", "xy"));
			Assert.Equal ("c", EncodingHelper.TrimPrefix ("abc", "zz"));
			// Surrounding spaces and a minus sign are allowed; a value too large to parse is
			// refused.
			Assert.True (EncodingHelper.IsInteger (" -12 "));
			Assert.False (EncodingHelper.IsInteger ("99999999999999999999"));
		}

		[Fact]
		public void LineReaderSplitsOnCrLfOnly ()
		{
			// Only CRLF ends a line: the bare LF stays inside the first line, two CRLFs in a row
			// give an empty line, and the last line needs no terminator; after that ReadLine
			// returns null.
			LineReader reader = new LineReader (new MemoryStream (Bytes ("a\nb\r\n\r\nc")));

			Assert.Equal ("a\nb", reader.ReadLine ());
			Assert.Equal ("", reader.ReadLine ());
			Assert.Equal ("c", reader.ReadLine ());
			Assert.Null (reader.ReadLine ());

			// An unknown charset name throws, and EncodingName keeps its value from before, which
			// the next assertion compares with a table entry.
			Assert.ThrowsAny<Exception> (() => reader.EncodingName = "no-such-charset");
			Assert.Equal (StringTable.GetString3 (), reader.EncodingName);
			reader = new LineReader (new MemoryStream (new byte[] { 0xE9 }));
			reader.EncodingName = Encoding.GetEncoding (28591).WebName;
			Assert.Equal ("\u00e9", reader.ReadLine ());
		}

		[Fact]
		public void StringUtilSplitsOutsideQuotes ()
		{
			// SplitQuoted doesn't split at commas inside quotes and keeps the quotes, and a
			// trailing comma gives a final empty piece. Split ignores quotes and splits at every
			// comma.
			Assert.Equal (new[] { "a", "\"b,c\"", "" }, StringUtil.SplitQuoted ("a,\"b,c\",", ','));
			Assert.Equal (new[] { "a", "", "\"b", "c\"" }, StringUtil.Split ("a,,\"b,c\"", ','));
			// The colon inside the quotes is skipped, so the first unquoted colon is found at
			// index 5; with none outside quotes the result is -1.
			Assert.Equal (5, StringUtil.IndexOfUnquoted ("\"a:b\":c", ':'));
			Assert.Equal (-1, StringUtil.IndexOfUnquoted ("\"a:b\"", ':'));
			// Quote wraps the text in the table entry and replaces the inner occurrence of that
			// entry with another table entry.
			Assert.Equal (StringTable.GetString364 () + "a" + StringTable.GetString479 () + "b" + StringTable.GetString364 (),
				StringUtil.Quote ("a" + StringTable.GetString364 () + "b"));
			Assert.Equal (StringTable.GetString3 (), StringUtil.Quote (null));
			Assert.Equal ("a b", StringUtil.Unquote (" a b "));
		}

		[Fact]
		public void TokenizerReadsUntilUnquotedDelimiter ()
		{
			Tokenizer tokens = new Tokenizer ("\"a;b\";c;d");

			// ReadUntil returns the text up to the first unquoted semicolon, quotes included, and
			// drops the delimiter; Remaining then starts just after it.
			Assert.Equal ("\"a;b\"", tokens.ReadUntil (';'));
			Assert.Equal ("c;d", tokens.Remaining);
			Assert.Equal ("c", tokens.ReadUntil (';'));
			// The last token is read even though no delimiter follows it.
			Assert.Equal ("d", tokens.ReadUntil (';'));
			Assert.Equal ("", tokens.Remaining);
		}

		[Fact]
		public void VCardLoadsFoldedLinesUpToBlankLine ()
		{
			VCard card = new VCard ();
			card.Add ("old", "x");

			// Loading clears the card first, so old is gone. A line starting with a continuation
			// entry is joined to the line before it, with that entry kept in the value. Lines with
			// no colon or with a space in the name are skipped, and the blank line stops reading,
			// so C is never loaded.
			card.LoadFromText ("A: one\r\n" + StringTable.GetString60 () + "two\r\n" + StringTable.GetString231 () + "three\r\nno colon\r\nbad name: v\r\nB: b1\r\nb: b2\r\n\r\nC: after");

			string suffix = StringTable.GetString412 ();
			// Three lines remain: A and the two B lines. Names match regardless of case, and
			// FindAllByName returns null, not an empty list, when nothing matches.
			Assert.Equal (3, card.Count);
			Assert.Equal ("one" + StringTable.GetString60 () + "two" + StringTable.GetString231 () + "three", card.FindByName ("a" + suffix).Value);
			Assert.False (card.ContainsName ("old" + suffix));
			Assert.False (card.ContainsName ("c" + suffix));
			Assert.Equal (new[] { "b1", "b2" }, card.FindAllByName ("B" + suffix).Select (l => l.Value));
			Assert.Null (card.FindAllByName ("z" + suffix));
		}

		[Fact]
		public void VCardRemoveByNameRemovesEveryMatch ()
		{
			VCard card = new VCard ();
			card.Add ("a", "1");
			card.Add ("B", "2");
			card.Add ("b", "3");
			card.Add ("c", "4");

			// Every line whose name matches regardless of case is removed, here both B and b, and
			// the remaining lines keep their order.
			card.RemoveByName ("b" + StringTable.GetString412 ());

			Assert.Equal (new[] { "1", "4" }, card.Cast<ContentLine> ().Select (l => l.Value));
			// A name reads back as given with the table suffix after it.
			Assert.Equal ("a" + StringTable.GetString412 (), card[0].Name);
		}

		[Fact]
		public void ContentLineRefusesEmptyOrInvalidName ()
		{
			Assert.ThrowsAny<Exception> (() => new ContentLine (StringTable.GetString3 (), "v"));
			// A name containing a space throws.
			Assert.ThrowsAny<Exception> (() => new ContentLine ("a b", "v"));
		}

		[Fact]
		public void PropertyMapAddsRefusesDuplicateAndRemoves ()
		{
			ContentLine line = new ContentLine ("n", "v");
			PropertyValue value = new PropertyValue (line);

			value.Parameters.Add ("A", "1");
			// Adding a parameter rewrites the line's value at once, with the name lowercased and
			// joined by table separators.
			Assert.Equal ("v" + StringTable.GetString472 () + "a" + StringTable.GetString473 () + "1" + StringTable.GetString364 (), line.Value);

			// Setting the value parses it again. Parameter lookup ignores case, and the primary
			// value is the text before the first separator.
			line.Value = "v; a=1;B=2";
			Assert.Equal ("2", value.Parameters["b"]);
			Assert.Equal ("v", value.PrimaryValue);
			// Adding a name that is already there, or reading a name that isn't, throws.
			Assert.ThrowsAny<Exception> (() => value.Parameters.Add ("a", "x"));
			Assert.ThrowsAny<Exception> (() => value.Parameters["z"]);

			value.Parameters.Remove ("A");
			// Remove ignores case too, and the value is rewritten with b lowercased.
			Assert.Equal ("v" + StringTable.GetString472 () + "b" + StringTable.GetString473 () + "2" + StringTable.GetString364 (), line.Value);
		}

		[Fact]
		public void ComponentCollectionParsesAddressesAndSettings ()
		{
			ComponentCollection items = new ComponentCollection ();

			// The group (name, colon, addresses, semicolon) is a single item holding two
			// addresses, so four addresses make three items, and Entries lists all four in order.
			items.ParseText ("x@y, grp: a@b, c@d;, z@w");

			string open = StringTable.GetString262 (), close = StringTable.GetString264 (), sep = StringTable.GetString413 ();
			Assert.Equal (3, items.Count);
			Assert.Equal (new[] { "x@y", "a@b", "c@d", "z@w" }, items.Entries.Select (a => a.Address));
			Assert.Equal ("grp", ((Setting)items[1]).Name);
			// ToText puts each address in the table's brackets, quotes the group name and closes
			// the group with its own table entry.
			Assert.Equal (open + "x@y" + close + sep
				+ StringUtil.Quote ("grp") + StringTable.GetString412 () + open + "a@b" + close + sep + open + "c@d" + close + StringTable.GetString682 () + sep
				+ open + "z@w" + close, items.ToText ());
		}

		[Fact]
		public void NamedAddressParsesAndFormats ()
		{
			// A bare address is trimmed and gets an empty display name.
			NamedAddress plain = NamedAddress.Parse (" x@y ");
			Assert.Equal ("", plain.DisplayName);
			Assert.Equal (StringTable.GetString262 () + "x@y" + StringTable.GetString264 (), plain.FormattedAddress);

			NamedAddress named = new NamedAddress ("N", "x" + StringTable.GetString465 () + "y");
			Assert.Equal (StringUtil.Quote ("N") + StringTable.GetString60 () + StringTable.GetString262 () + named.Address + StringTable.GetString264 (), named.FormattedAddress);
			// LocalPart is the text before the table entry that joins the two parts.
			Assert.Equal ("x", named.LocalPart);

			// A non-ASCII address is refused, and the old address stays.
			Assert.ThrowsAny<Exception> (() => named.Address = "\u00e9");
			Assert.Equal ("x" + StringTable.GetString465 () + "y", named.Address);
		}
	}
}
