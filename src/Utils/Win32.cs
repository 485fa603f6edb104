/*
 * Declares user32's ShowWindow, which shows, hides or resizes a window by handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Calbelia.Pen.Utils
{
	/// <summary>
	/// user32 definitions
	/// </summary>
	public class Win32
	{
		[DllImport("user32.dll")]
		public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
	}
}
