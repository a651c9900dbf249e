using System.Windows.Forms;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.DTMCatalogData;

namespace OEMFDTContainer.Controls
{
	/// <summary>
	/// Shows and reads the properties of device types, DTMs and projects.
	/// </summary>
	public interface IPropertiesManager
	{
		void DisplayDeviceProperties(bool readOnly, DeviceTypeInfo deviceTypeInfo, IWin32Window owner);
		void DisplayDeviceProperties(bool readOnly, IDTMListItem dtmItem, IWin32Window owner);
		void DisplayProjectProperties(bool readOnly, IFrameProject frameProject, IWin32Window owner);
		ProjectProperties GetProjectProperties(IFrameProject frameProject);
	}
}
