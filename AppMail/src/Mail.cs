namespace App.Mail
{
	public enum ItemKind
	{
		Alpha = 1,
		Beta = 2,
		Gamma = 3,
		Delta = 4,
		Epsilon = 5,
		Wide = 30,
		Extended = 40,
	}
	/// <summary>
	/// Several values contain others' bits, e.g. FlagI 288 = FlagJ 256 | FlagF 32, so test
	/// membership with (value &amp; flag) == flag, not equality.
	/// </summary>
	public enum ItemFlags
	{
		FlagA = 1,
		FlagB = 3,
		FlagC = 5,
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
		FlagU = 1048576,
		FlagV = 2097152,
	}
	public enum ModeKind
	{
		Idle = 0,
		Busy = 1,
		Wide = 30,
		Extended = 40,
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
