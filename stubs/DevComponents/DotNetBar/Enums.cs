// Stands in for DevComponents DotNetBar (the commercial menu/toolbar library): the enumerations the
// project uses. Bars and items are drawn by plain WinForms tool strips.
namespace DevComponents.DotNetBar
{
	/// <summary>
	/// Visual style of the bars. The stand-in draws every style with the system tool-strip renderer.
	/// </summary>
	public enum eDotNetBarStyle
	{
		OfficeXP
	}

	/// <summary>
	/// The side of the form a bar is docked to.
	/// </summary>
	public enum eDockSide
	{
		Left,
		Right,
		Top,
		Bottom
	}
}
