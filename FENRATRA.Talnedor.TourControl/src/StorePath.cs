using System;
using System.IO;

namespace FENRATRA.Talnedor.TourControl
{
	/// <summary>
	/// Where the state recordings are kept: the folder the Designer's state recorder writes to
	/// (ProgramData\Talnedor\Talnedor State Recorder), with one subfolder per product.
	/// </summary>
	public static class StorePath
	{
		public static string GetFolder()
		{
			return Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ),
			                     "Talnedor", "Talnedor State Recorder" );
		}
	}
}
