using System;

namespace Calbelia.Pen.Utils
{
	/// <summary>
	/// The packages of UI strings; DEFAULT and PenNotes name the one package
	/// </summary>
	public enum UIPackage
	{
		DEFAULT = 0,
		PenNotes = DEFAULT
	}
}
