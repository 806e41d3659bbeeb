// Stand-in for Aspose.Email's SaveOptions and MailMessageSaveType: which file format
// MapiMessage.Save writes (EML, EMLX, MSG, HTML or MHTML).
namespace Aspose.Email
{
	public enum MailMessageSaveType
	{
		EmlFormat,
		EmlxFormat
	}

	public class SaveOptions
	{
		internal enum Kind
		{
			Eml,
			Emlx,
			Msg,
			Html,
			Mhtml
		}

		SaveOptions (Kind format)
		{
			Format = format;
		}

		internal Kind Format { get; }

		public static SaveOptions DefaultEml => new SaveOptions (Kind.Eml);

		public static SaveOptions DefaultMsg => new SaveOptions (Kind.Msg);

		public static SaveOptions DefaultHtml => new SaveOptions (Kind.Html);

		public static SaveOptions DefaultMhtml => new SaveOptions (Kind.Mhtml);

		public static SaveOptions CreateSaveOptions (MailMessageSaveType type)
		{
			return new SaveOptions (type == MailMessageSaveType.EmlxFormat ? Kind.Emlx : Kind.Eml);
		}
	}
}
