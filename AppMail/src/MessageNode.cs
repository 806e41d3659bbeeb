using System;
using System.IO;
using System.Text;
using System.Collections;

using Localization;

namespace App.Mail
{
	/// <summary>
	/// Represents one message entity: its header lines, its body and, for a multipart entity, its parts.
	/// </summary>
	public class MessageNode
	{
		private VCard           m_pHeaders  = null;
		private MessageNodeList m_pChildren = null;
		private byte[]          m_Data      = null;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public MessageNode()
		{
			m_pHeaders  = new VCard();
			m_pChildren = new MessageNodeList();
			m_Data      = new byte[0];
		}

		/// <summary>
		/// Sets message id line.
		/// </summary>
		/// <param name="id">Message id.</param>
		public void SetMessageId(string id)
		{
			SetLine(StringTable.GetString321(),id);
		}

		/// <summary>
		/// Sets date line.
		/// </summary>
		/// <param name="date">Date.</param>
		public void SetDate(DateTime date)
		{
			SetLine(StringTable.GetString322(),CardUtility.FormatDate(date));
		}

		/// <summary>
		/// Sets MIME version line.
		/// </summary>
		/// <param name="version">Version.</param>
		public void SetMimeVersion(string version)
		{
			SetLine(StringTable.GetString323(),version);
		}

		/// <summary>
		/// Reads entity from stream.
		/// </summary>
		/// <param name="strm">Stream to read, from its current position.</param>
		/// <param name="boundary">Boundary of parent entity or null if entity runs to the end of stream.</param>
		/// <returns>Returns true if the entity ended on a boundary line of the parent and another part follows.</returns>
		public bool LoadFromStream(Stream strm,string boundary)
		{
			// Existing lines, body and parts are dropped; reading replaces them.
			m_pHeaders.LoadFromStream(strm);
			m_pChildren = new MessageNodeList();
			m_Data      = new byte[0];

			LineReader reader = new LineReader(strm);
			string ownBoundary = GetBoundary();
			if(ownBoundary == null){
				MemoryStream body = new MemoryStream();
				bool more = ReadToBoundary(reader,boundary,body);
				m_Data = DecodeBody(body.ToArray());
				return more;
			}

			// Text before the first boundary line is not kept.
			bool next = ReadToBoundary(reader,ownBoundary,null);
			while(next){
				MessageNode part = new MessageNode();
				next = part.LoadFromStream(strm,ownBoundary);
				m_pChildren.Add(part);
			}
			// Text after the closing boundary line, up to the parent's boundary line, is not kept.
			return ReadToBoundary(reader,boundary,null);
		}

		/// <summary>
		/// Writes entity to stream.
		/// </summary>
		/// <param name="strm">Stream where to write.</param>
		public void WriteTo(Stream strm)
		{
			WriteText(strm,m_pHeaders.Serialize(null) + StringTable.GetString250());

			string boundary = GetBoundary();
			if(boundary == null){
				byte[] body = EncodeBody(m_Data);
				strm.Write(body,0,body.Length);
				return;
			}

			foreach(MessageNode part in m_pChildren){
				WriteText(strm,StringTable.GetString329() + boundary + StringTable.GetString250());
				part.WriteTo(strm);
				WriteText(strm,StringTable.GetString250());
			}
			WriteText(strm,StringTable.GetString329() + boundary + StringTable.GetString329() + StringTable.GetString250());
		}

		/// <summary>
		/// Gets parts of multipart entity.
		/// </summary>
		/// <returns>Returns parts; empty for a single part entity.</returns>
		public MessageNodeList GetParts()
		{
			return m_pChildren;
		}

		/// <summary>
		/// Gets content disposition.
		/// </summary>
		/// <returns>Returns Attachment, Inline, NotSpecified when the line is missing and Unknown for any other value.</returns>
		public ModeKind GetContentDisposition()
		{
			ContentLine line = FindLine(StringTable.GetString326());
			if(line == null){
				return ModeKind.NotSpecified;
			}
			string val = new PropertyValue(line).PrimaryValue.Trim().ToLower();
			if(val == StringTable.GetString336()){
				return ModeKind.Attachment;
			}
			if(val == StringTable.GetString337()){
				return ModeKind.Inline;
			}
			return ModeKind.Unknown;
		}

		/// <summary>
		/// Gets content type.
		/// </summary>
		/// <returns>Returns TextPlain (also when the line is missing), TextHtml, else the flag of the
		/// media type group; an unknown type gives FlagN.</returns>
		public ItemFlags GetContentType()
		{
			ContentLine line = FindLine(StringTable.GetString324());
			if(line == null){
				return ItemFlags.TextPlain;
			}
			// Whole types are checked before type groups, so a known subtype wins over its group.
			string val = new PropertyValue(line).PrimaryValue.Trim().ToLower();
			if(val == StringTable.GetString338()){
				return ItemFlags.TextPlain;
			}
			if(val == StringTable.GetString339()){
				return ItemFlags.TextHtml;
			}
			if(val.StartsWith(StringTable.GetString340())){
				return ItemFlags.Text;
			}
			if(val.StartsWith(StringTable.GetString341())){
				return ItemFlags.FlagF;
			}
			if(val.StartsWith(StringTable.GetString342())){
				return ItemFlags.FlagK;
			}
			if(val.StartsWith(StringTable.GetString343())){
				return ItemFlags.FlagL;
			}
			if(val.StartsWith(StringTable.GetString344())){
				return ItemFlags.Multipart;
			}
			if(val.StartsWith(StringTable.GetString345())){
				return ItemFlags.FlagV;
			}
			return ItemFlags.FlagN;
		}

		/// <summary>
		/// Gets body as text.
		/// </summary>
		/// <returns>Returns body decoded by its transfer encoding and charset.</returns>
		public string GetBodyText()
		{
			string charset = GetParameter(StringTable.GetString328());
			// Without a charset the system default code page is used, as LineReader does.
			if(charset == null || charset == StringTable.GetString3()){
				return Encoding.Default.GetString(m_Data);
			}
			return Encoding.GetEncoding(charset).GetString(m_Data);
		}

		#region Private

		/// <summary>
		/// Gets line with specified name, or null if there is none.
		/// </summary>
		private ContentLine FindLine(string name)
		{
			// ContentLine stores names with the suffix.
			return m_pHeaders.FindByName(name + StringTable.GetString412());
		}

		/// <summary>
		/// Replaces value of line with specified name, or adds the line if there is none.
		/// </summary>
		private void SetLine(string name,string val)
		{
			ContentLine line = FindLine(name);
			if(line == null){
				m_pHeaders.Add(name,val);
			}
			else{
				line.Value = val;
			}
		}

		/// <summary>
		/// Gets content type parameter, or null if there is none.
		/// </summary>
		private string GetParameter(string name)
		{
			ContentLine line = FindLine(StringTable.GetString324());
			if(line != null){
				PropertyValue val = new PropertyValue(line);
				if(val.Parameters.Contains(name)){
					return val.Parameters[name];
				}
			}
			return null;
		}

		/// <summary>
		/// Gets boundary of multipart entity, or null if entity isn't multipart or has no boundary.
		/// </summary>
		private string GetBoundary()
		{
			if((GetContentType() & ItemFlags.Multipart) == ItemFlags.Multipart){
				return GetParameter(StringTable.GetString327());
			}
			return null;
		}

		/// <summary>
		/// Gets content transfer encoding.
		/// </summary>
		/// <returns>Returns Alpha to Base64 for the known encodings, NotSpecified when the line is missing and Unknown for any other value.</returns>
		private ItemKind GetTransferEncoding()
		{
			ContentLine line = FindLine(StringTable.GetString325());
			if(line == null){
				return ItemKind.NotSpecified;
			}
			string val = line.Value.Trim().ToLower();
			if(val == StringTable.GetString330()){
				return ItemKind.Alpha;
			}
			if(val == StringTable.GetString332()){
				return ItemKind.Beta;
			}
			if(val == StringTable.GetString333()){
				return ItemKind.Gamma;
			}
			if(val == StringTable.GetString334()){
				return ItemKind.QuotedPrintable;
			}
			if(val == StringTable.GetString335()){
				return ItemKind.Base64;
			}
			return ItemKind.Unknown;
		}

		/// <summary>
		/// Decodes body as its transfer encoding says; other encodings are kept as read.
		/// </summary>
		private byte[] DecodeBody(byte[] data)
		{
			ItemKind encoding = GetTransferEncoding();
			if(encoding == ItemKind.Base64){
				return EncodingHelper.DecodeBase64(data);
			}
			if(encoding == ItemKind.QuotedPrintable){
				return EncodingHelper.DecodeQuotedPrintable(data,true);
			}
			return data;
		}

		/// <summary>
		/// Encodes body as its transfer encoding says; other encodings are written as held.
		/// </summary>
		private byte[] EncodeBody(byte[] data)
		{
			ItemKind encoding = GetTransferEncoding();
			if(encoding == ItemKind.Base64){
				return EncodingHelper.EncodeBase64(data);
			}
			if(encoding == ItemKind.QuotedPrintable){
				return EncodingHelper.EncodeQuotedPrintable(data);
			}
			return data;
		}

		/// <summary>
		/// Reads lines up to a boundary line of specified boundary or the end of stream.
		/// </summary>
		/// <param name="reader">Line reader.</param>
		/// <param name="boundary">Boundary or null to read to the end of stream.</param>
		/// <param name="body">Stream where read lines are stored, or null if they are not kept.</param>
		/// <returns>Returns true if a boundary line that isn't the closing one was reached.</returns>
		private static bool ReadToBoundary(LineReader reader,string boundary,MemoryStream body)
		{
			byte[] line = reader.ReadLineBytes();
			bool first = true;
			while(line != null){
				if(boundary != null){
					string text = Encoding.Default.GetString(line);
					if(text == StringTable.GetString329() + boundary){
						return true;
					}
					if(text == StringTable.GetString329() + boundary + StringTable.GetString329()){
						return false;
					}
				}
				// The line break before a boundary line belongs to the boundary, so lines are
				// joined with CR LF and none follows the last one.
				if(body != null){
					if(!first){
						body.Write(new byte[]{13,10},0,2);
					}
					body.Write(line,0,line.Length);
				}
				first = false;
				line = reader.ReadLineBytes();
			}
			return false;
		}

		/// <summary>
		/// Writes text to stream.
		/// </summary>
		private static void WriteText(Stream strm,string text)
		{
			byte[] data = Encoding.Default.GetBytes(text);
			strm.Write(data,0,data.Length);
		}

		#endregion

	}

	/// <summary>
	/// Provides collection of message entity parts.
	/// </summary>
	public class MessageNodeList : IEnumerable
	{
		private ArrayList list;

		/// <summary>
		/// Default constructor.
		/// </summary>
		internal MessageNodeList()
		{
			list = new ArrayList();
		}

		/// <summary>
		/// Add part to collection.
		/// </summary>
		/// <param name="node">Part.</param>
		internal void Add(MessageNode node)
		{
			list.Add(node);
		}

		/// <summary>
		/// Gets count of parts in collection.
		/// </summary>
		public int GetCount()
		{
			return list.Count;
		}

		/// <summary>
		/// Enumerates MessageNode items in insertion order.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}
}
