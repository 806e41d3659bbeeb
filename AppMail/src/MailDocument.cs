/*
 * Keeps a MIME-style message as a tree of MessageNode parts under one root. The constructor stamps
 * the root with a new unique id, the local time and a MIME version, and the static loaders build
 * such a document and then let its root parse a byte array, file or stream. Every output path
 * funnels into WriteTo, which serializes the root, and the node properties flatten the tree in
 * pre-order before filtering by disposition or content type. SanitizeText and EscapeText are
 * standalone string rewrites driven by string-table patterns and do not touch the tree.
 */
namespace App.Mail
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Text;
	using System.Text.RegularExpressions;
	using Microsoft.Exchange.WebServices.Data;
	using Aspose.Email.Storage.Pst;
	using Localization;

	public class MailDocument
	{
		/// <summary>
		/// Only the constructor assigns the root, so loading parses into this same node and every
		/// traversal and write starts from it.
		/// </summary>
		private MessageNode root;

		public MailDocument() {
			this.root = new MessageNode();
			this.root.SetMessageId(CardUtility.NewUid());
			// DateTime.Now is local time, not UTC.
			this.root.SetDate(DateTime.Now);
			this.root.SetMimeVersion(StringTable.GetString228());
		}

		/// <summary>
		/// Runs a fixed sequence of literal and regex replacements, most of them case-insensitive,
		/// each applied to the previous step's output, so reordering steps can change what later
		/// patterns match. A null value throws at the first Replace.
		/// </summary>
		public static string SanitizeText(string value) {
			string text = value.Replace(StringTable.GetString229(), StringTable.GetString60());
			text = text.Replace(StringTable.GetString230(), StringTable.GetString60());
			text = text.Replace(StringTable.GetString231(), string.Empty);
			text = Regex.Replace(text, StringTable.GetString232(), StringTable.GetString60());
			text = Regex.Replace(text, StringTable.GetString233(), StringTable.GetString234(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString235(), StringTable.GetString236(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString237(), string.Empty, RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString238(), StringTable.GetString239(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString240(), StringTable.GetString241(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString242(), string.Empty, RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString243(), StringTable.GetString244(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString245(), StringTable.GetString246(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString247(), string.Empty, RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString248(), StringTable.GetString231(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString249(), StringTable.GetString250(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString251(), StringTable.GetString250(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString252(), StringTable.GetString253(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString254(), StringTable.GetString253(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString255(), StringTable.GetString256(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString257(), string.Empty, RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString258(), StringTable.GetString60(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString259(), StringTable.GetString260(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString261(), StringTable.GetString262(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString263(), StringTable.GetString264(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString265(), StringTable.GetString266(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString267(), StringTable.GetString19(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString262(), StringTable.GetString262(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString264(), StringTable.GetString264(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString268(), StringTable.GetString269(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString270(), StringTable.GetString271(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString272(), string.Empty, RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString273(), StringTable.GetString256(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString274(), StringTable.GetString275(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString276(), StringTable.GetString277(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString278(), StringTable.GetString279(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString280(), StringTable.GetString256(), RegexOptions.IgnoreCase);
			text = Regex.Replace(text, StringTable.GetString281(), StringTable.GetString279(), RegexOptions.IgnoreCase);
			// Each pass first replaces every occurrence of the current text2 and text3, then
			// appends GetString229 to text2 and GetString231 to text3, so successive passes look
			// for ever longer sequences. The bound re-reads text.Length on every pass, and that
			// length changes as replacements run.
			string text2 = StringTable.GetString282();
			string text3 = StringTable.GetString283();
			for (int i = 0; i < text.Length; i++) {
				text = text.Replace(text2, StringTable.GetString256());
				text = text.Replace(text3, StringTable.GetString284());
				text2 += StringTable.GetString229();
				text3 += StringTable.GetString231();
			}
			return text;
		}

		public static void ProcessFields(string field1, string field2, string field3, string field4, string field5, string field6, string field7, string field8) {
		}

		/// <summary>
		/// Null or empty input returns GetString3 at once; otherwise the chained Replace calls run
		/// left to right, so text produced by one replacement can be matched again by a later
		/// search string.
		/// </summary>
		private static string EscapeText(string value) {
			if (string.IsNullOrEmpty(value)) {
				return StringTable.GetString3();
			}
			return value.Replace(StringTable.GetString285(), StringTable.GetString286()).Replace(StringTable.GetString287(), StringTable.GetString288()).Replace(StringTable.GetString289(), StringTable.GetString290()).Replace(StringTable.GetString291(), StringTable.GetString292()).Replace(StringTable.GetString293(), StringTable.GetString294()).Replace(StringTable.GetString295(), StringTable.GetString296()).Replace(StringTable.GetString297(), StringTable.GetString298()).Replace(StringTable.GetString299(), StringTable.GetString300()).Replace(StringTable.GetString301(), StringTable.GetString302()).Replace(StringTable.GetString303(), StringTable.GetString304()).Replace(StringTable.GetString305(), StringTable.GetString306()).Replace(StringTable.GetString307(), StringTable.GetString308()).Replace(StringTable.GetString309(), StringTable.GetString310()).Replace(StringTable.GetString311(), StringTable.GetString312()).Replace(StringTable.GetString313(), StringTable.GetString314()).Replace(StringTable.GetString315(), StringTable.GetString316()).Replace(StringTable.GetString317(), StringTable.GetString318()).Replace(StringTable.GetString319(), StringTable.GetString320());
		}

		/// <summary>
		/// MemoryStream throws on null data; the stream is disposed when LoadFromStream returns, so
		/// parsing must be complete by then.
		/// </summary>
		public static MailDocument LoadFromBytes(byte[] data) {
			using (MemoryStream memoryStream = new MemoryStream(data)) {
				return MailDocument.LoadFromStream(memoryStream);
			}
		}

		/// <summary>
		/// The file is opened read-only and closed on return or on an exception from parsing.
		/// </summary>
		public static MailDocument LoadFromFile(string path) {
			using (FileStream fileStream = File.OpenRead(path)) {
				return MailDocument.LoadFromStream(fileStream);
			}
		}

		public static MailDocument LoadFromStream(Stream stream) {
			MailDocument document = new MailDocument();
			// The root already carries the constructor's id, date and MIME version before it
			// parses the stream.
			document.Root.LoadFromStream(stream, null);
			return document;
		}

		public string ToText() {
			// Encoding.Default differs between platforms and runtimes, so the same bytes can
			// decode to different text.
			return Encoding.Default.GetString(this.ToBytes());
		}

		public byte[] ToBytes() {
			byte[] result;
			using (MemoryStream memoryStream = new MemoryStream()) {
				// WriteTo finishes before ToArray copies the buffer, and the stream is disposed
				// only after the copy.
				this.WriteTo(memoryStream);
				result = memoryStream.ToArray();
			}
			return result;
		}

		public void SaveToFile(string path) {
			// File.Create truncates an existing file first, so an exception from WriteTo leaves a
			// partial file behind.
			using (FileStream fileStream = File.Create(path)) {
				this.WriteTo(fileStream);
			}
		}

		public void WriteTo(Stream stream) {
			this.root.WriteTo(stream);
		}

		/// <summary>
		/// Pre-order walk: each node is added before its children, so for a root with parts A
		/// (holding B) and C, AllNodes yields root, A, B, C. A null list adds nothing, and
		/// recursion goes as deep as the nesting.
		/// </summary>
		private void CollectNodes(MessageNodeList list, ArrayList nodes) {
			if (list != null) {
				foreach (MessageNode node in list) {
					nodes.Add(node);
					if (node.GetParts().GetCount() > 0) {
						this.CollectNodes(node.GetParts(), nodes);
					}
				}
			}
		}

		public MessageNode Root {
			get {
				return this.root;
			}
		}

		/// <summary>
		/// Keeps only nodes whose disposition is Attachment or Inline; rebuilds the whole node list on
		/// each read.
		/// </summary>
		public MessageNode[] ExportableNodes {
			get {
				ArrayList arrayList = new ArrayList();
				foreach (MessageNode node in this.AllNodes) {
					// The root is tested like any other node, so it is included only when its own
					// disposition matches.
					if (node.GetContentDisposition() == ModeKind.Attachment || node.GetContentDisposition() == ModeKind.Inline) {
						arrayList.Add(node);
					}
				}
				return (MessageNode[])arrayList.ToArray(typeof(MessageNode));
			}
		}

		public MessageNode[] AllNodes {
			get {
				ArrayList arrayList = new ArrayList();
				// Each read builds a new array, so changing the array never changes the tree and
				// repeated reads repeat the walk.
				arrayList.Add(this.root);
				this.CollectNodes(this.root.GetParts(), arrayList);
				return (MessageNode[])arrayList.ToArray(typeof(MessageNode));
			}
		}

		/// <summary>
		/// Returns the first plain-text (TextPlain) node in depth-first order, or null when there is
		/// none.
		/// </summary>
		public string Title {
			get {
				foreach (MessageNode node in this.AllNodes) {
					if (node.GetContentType() == ItemFlags.TextPlain) {
						// Returns the body text, not the node, and stops at the first match, so
						// later plain-text parts are never read.
						return node.GetBodyText();
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the first HTML (TextHtml) node in depth-first order, or null when there is
		/// none.
		/// </summary>
		public string Subject {
			get {
				foreach (MessageNode node in this.AllNodes) {
					if (node.GetContentType() == ItemFlags.TextHtml) {
						// As in Title, only the first match counts and later HTML parts are
						// ignored.
						return node.GetBodyText();
					}
				}
				return null;
			}
		}
	}
}
