/*
 * Declares four plain enums; ItemFlags values are bit patterns, and some of them contain another
 * member's bits.
 */
namespace App.Mail
{
	public enum ItemKind
	{
		Alpha = 1,
		Beta = 2,
		Gamma = 3,
		QuotedPrintable = 4,
		Base64 = 5,
		NotSpecified = 30,
		Unknown = 40,
	}
	public enum ItemFlags
	{
		Text = 1,
		/// <summary>
		/// TextPlain 3 is Text 1 plus bit 2, and TextHtml 5 is Text plus bit 4.
		/// </summary>
		TextPlain = 3,
		TextHtml = 5,
		FlagD = 9,
		FlagE = 17,
		FlagF = 32,
		FlagG = 96,
		FlagH = 160,
		FlagI = 288,
		FlagJ = 256,
		FlagK = 1024,
		FlagL = 2048,
		FlagM = 6144,
		FlagN = 8192,
		FlagO = 24576,
		FlagP = 40960,
		FlagQ = 73728,
		FlagR = 139264,
		FlagS = 270336,
		FlagT = 532480,
		Multipart = 1048576,
		FlagV = 2097152,
	}
	public enum ModeKind
	{
		Attachment = 0,
		Inline = 1,
		/// <summary>
		/// These two values equal ItemKind's NotSpecified and Unknown.
		/// </summary>
		NotSpecified = 30,
		Unknown = 40,
	}
	public enum Stage
	{
		Zero = 0,
		One = 1,
		Two = 2,
		Three = 3,
		Four = 4,
	}
}
