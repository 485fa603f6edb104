using System;
using Microsoft.Win32;

namespace Calbelia.Pen.Utils
{
	/// <summary>
	/// Reads the program's settings from the registry key Software\Calbelia\PenNotes
	/// </summary>
	public class LRegManager
	{
		/// <summary>
		/// The settings; ADVERTISEMENT and ShowAds name the one setting
		/// </summary>
		public enum RegEnum
		{
			ADVERTISEMENT = 0,
			ShowAds = ADVERTISEMENT
		}

		private const string REG_KEY = @"Software\Calbelia\PenNotes";
		// Value names, indexed by RegEnum
		private static string[] s_asValueNames = { "ShowAds" };

		/// <summary>
		/// Reads an int setting from the current user's key when bCurrentUser, else from the machine's.
		/// nValue is left as it was when the setting is absent.
		/// </summary>
		public static void GetValue(RegEnum eValue, ref int nValue, bool bCurrentUser)
		{
			RegistryKey rkRoot = bCurrentUser ? Registry.CurrentUser : Registry.LocalMachine;
			using (RegistryKey rkKey = rkRoot.OpenSubKey(REG_KEY))
			{
				if (rkKey != null)
					nValue = (int)rkKey.GetValue(s_asValueNames[(int)eValue], nValue);
			}
		}
	}
}
