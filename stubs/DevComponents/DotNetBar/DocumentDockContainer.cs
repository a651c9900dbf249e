// Stands in for DevComponents DotNetBar's DocumentDockContainer (the container of docked document
// bars). The project only assigns null to DockSite.DocumentDockContainer.
namespace DevComponents.DotNetBar
{
	/// <summary>
	/// Container of document-docked bars; the stand-in docks no document bars.
	/// </summary>
	public class DocumentDockContainer
	{
	}
}
