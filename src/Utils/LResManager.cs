using System;
using System.Resources;

namespace Calbelia.Pen.Utils
{
	/// <summary>
	/// Reads the UI strings that ship with the library
	/// </summary>
	public class LResManager
	{
		// Resources, indexed by UIPackage
		private static ResourceManager[] s_armPackages = { new ResourceManager("Calbelia.Pen.Utils.PenNotes", typeof(LResManager).Assembly) };

		/// <summary>
		/// Returns the string named sName from the package
		/// </summary>
		public static string GetString(UIPackage aPackage, string sName)
		{
			return s_armPackages[(int)aPackage].GetString(sName);
		}
	}
}
