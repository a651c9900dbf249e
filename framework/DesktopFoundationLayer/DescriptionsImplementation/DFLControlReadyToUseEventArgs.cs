using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.HostedControls;

namespace Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation
{
	/// <summary>
	/// Raised by the hosted-control descriptions of this layer once the control they made can be
	/// used.
	/// </summary>
	public class DFLControlReadyToUseEventArgs : ControlReadyToUseEventArgs
	{
		public DFLControlReadyToUseEventArgs(Control control) : base(control)
		{
		}
	}
}
