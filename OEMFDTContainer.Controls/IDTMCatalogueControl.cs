using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.DTMCatalogData;

namespace OEMFDTContainer.Controls
{
	/// <summary>
	/// A control that browses a DTM catalogue, as a host uses it.
	/// </summary>
	public interface IDTMCatalogueControl
	{
		DTMCatalogueControlEvents Events { get; }
		/// <summary>Null when no device type is selected.</summary>
		DeviceTypeInfo GetCurrentlySelectedDevice();
		void Initialise();
		void Initialise(ResourceManager resourceManager, CultureInfo cultureInfo);
		/// <summary>Fills the control again from the catalogue.</summary>
		void ReInitialize();
		void SetDtmCatalogue(IDTMCatalog dtmCatalogue);
		void SetQueryTreeContextMenu(ContextMenu contextMenu);
		void SetQueryResultsListContextMenu(ContextMenu contextMenu);
	}
}
