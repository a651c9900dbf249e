/*
 * Holds the device selection-change and double-click events. Internal raise methods let code in
 * this assembly notify subscribers and do nothing when none are attached.
 */
using System;

namespace OEMFDTContainer.Controls
{
    public class DTMCatalogueControlEvents
    {

        public delegate void SelectionChangeEventHandler(object sender, EventArgs eventArgs);
        public delegate void DeviceDoubleClickEventHandler(object sender, DeviceDoubleClickEventArgs eventArgs);

        public event SelectionChangeEventHandler DeviceSelectionChange;
        public event DeviceDoubleClickEventHandler DeviceDoubleClick;

        internal void OnDeviceSelectionChange(object sender, EventArgs eventArgs)
        {
            // Each raise checks for subscribers first, since invoking a null event throws.
            if (DeviceSelectionChange != null)
            {
                DeviceSelectionChange(sender, eventArgs);
            }
        }

        internal void OnDeviceDoubleClick(object sender, DeviceDoubleClickEventArgs eventArgs)
        {
            if (DeviceDoubleClick != null)
            {
                DeviceDoubleClick(sender, eventArgs);
            }
        }

    }

}
