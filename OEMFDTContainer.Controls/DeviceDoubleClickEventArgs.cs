/*
 * Carries the device type targeted by a device double-click to DeviceDoubleClick subscribers.
 */
using System;
using OEMFDTContainer.Runtime.DTMCatalogData;

namespace OEMFDTContainer.Controls
{
    public class DeviceDoubleClickEventArgs : EventArgs
    {
        public DeviceDoubleClickEventArgs(DeviceTypeInfo targetDevice)
        {
            TargetDevice = targetDevice;
        }

        public DeviceTypeInfo TargetDevice { get; set; }
    }

}
