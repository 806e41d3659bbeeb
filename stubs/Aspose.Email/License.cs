// Stand-in for Aspose.Email's License: the paid library can't be had here, and no licence is
// ever granted. SetLicense refuses every stream, so the product stays an unlicensed copy with its
// own trial limit in force.
namespace Aspose.Email
{
	using System;
	using System.IO;

	public class License
	{
		public void SetLicense (Stream stream)
		{
			throw new InvalidOperationException ("The stand-in library grants no licence.");
		}
	}
}
