// Stand-in for the items of the Exchange Web Services client (Microsoft.Exchange.WebServices.Data).
// Save writes one item into its folder of the local mailbox (see ExchangeService): an item with
// MimeContent as <id>.eml, that MIME message as given, with <id>.xml beside it keeping its item
// class and extended properties; any other item as <id>.xml holding the fields that were set,
// attachments included. The XML root is the item's kind (EmailMessage, Contact, Appointment, Task).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
	public enum BodyType
	{
		HTML,
		Text
	}

	public sealed class MessageBody
	{
		public MessageBody (BodyType bodyType, string text)
		{
			BodyType = bodyType;
			Text = text;
		}

		public BodyType BodyType { get; set; }

		public string Text { get; set; }

		// A plain string assigned as a body is taken as HTML, as the service does.
		public static implicit operator MessageBody (string textBody)
		{
			return new MessageBody (BodyType.HTML, textBody);
		}
	}

	public sealed class MimeContent
	{
		public MimeContent (string characterSet, byte[] content)
		{
			CharacterSet = characterSet;
			Content = content;
		}

		public string CharacterSet { get; set; }

		public byte[] Content { get; set; }
	}

	public enum MapiPropertyType
	{
		Integer,
		SystemTime
	}

	public sealed class ExtendedPropertyDefinition
	{
		public ExtendedPropertyDefinition (int tag, MapiPropertyType mapiType)
		{
			Tag = tag;
			MapiType = mapiType;
		}

		public int Tag { get; }

		public MapiPropertyType MapiType { get; }
	}

	public sealed class AttachmentCollection
	{
		readonly List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>> ();

		public void AddFileAttachment (string name, byte[] content)
		{
			files.Add (new KeyValuePair<string, byte[]> (name, content));
		}

		internal XElement ToXml ()
		{
			return files.Count == 0 ? null : new XElement ("Attachments",
				files.Select (f => new XElement ("FileAttachment", new XAttribute ("Name", f.Key ?? ""), Convert.ToBase64String (f.Value ?? new byte[0]))));
		}
	}

	public abstract class Item
	{
		readonly ExchangeService service;
		readonly List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>> ();
		readonly List<KeyValuePair<ExtendedPropertyDefinition, object>> extended = new List<KeyValuePair<ExtendedPropertyDefinition, object>> ();

		protected Item (ExchangeService service)
		{
			this.service = service;
		}

		public string Subject { get => (string) Get (nameof (Subject)); set => Set (nameof (Subject), value); }

		public MessageBody Body { get => (MessageBody) Get (nameof (Body)); set => Set (nameof (Body), value); }

		public string ItemClass { get => (string) Get (nameof (ItemClass)); set => Set (nameof (ItemClass), value); }

		public MimeContent MimeContent { get; set; }

		public AttachmentCollection Attachments { get; } = new AttachmentCollection ();

		public void SetExtendedProperty (ExtendedPropertyDefinition extendedPropertyDefinition, object value)
		{
			extended.RemoveAll (p => p.Key.Tag == extendedPropertyDefinition.Tag);
			extended.Add (new KeyValuePair<ExtendedPropertyDefinition, object> (extendedPropertyDefinition, value));
		}

		public void Save (FolderId parentFolderId)
		{
			string folder = service.Resolve (parentFolderId);
			string id = Guid.NewGuid ().ToString ("N");
			XElement xml = new XElement (GetType ().Name,
				fields.Select (f => Field (f.Key, f.Value)),
				extended.Select (p => new XElement ("ExtendedProperty", new XAttribute ("Tag", p.Key.Tag), new XAttribute ("Type", p.Key.MapiType), Text (p.Value))),
				Attachments.ToXml ());
			if (MimeContent != null)
				File.WriteAllBytes (Path.Combine (folder, id + ".eml"), MimeContent.Content);
			xml.Save (Path.Combine (folder, id + ".xml"));
		}

		protected object Get (string name)
		{
			return fields.FirstOrDefault (f => f.Key == name).Value;
		}

		// Only the fields that were set are kept; setting null clears one.
		protected void Set (string name, object value)
		{
			int index = fields.FindIndex (f => f.Key == name);
			if (index >= 0)
				fields.RemoveAt (index);
			if (value != null)
				fields.Insert (index >= 0 ? index : fields.Count, new KeyValuePair<string, object> (name, value));
		}

		static XElement Field (string name, object value)
		{
			if (value is MessageBody body)
				return new XElement (name, new XAttribute ("BodyType", body.BodyType), body.Text);
			if (value is IXmlField field)
				return field.ToXml (name);
			return new XElement (name, Text (value));
		}

		internal static string Text (object value)
		{
			if (value is DateTime time)
				return XmlConvert.ToString (time, XmlDateTimeSerializationMode.RoundtripKind);
			return Convert.ToString (value, CultureInfo.InvariantCulture);
		}
	}

	internal interface IXmlField
	{
		XElement ToXml (string name);
	}

	public class EmailMessage : Item
	{
		public EmailMessage (ExchangeService service) : base (service)
		{
		}
	}
}
