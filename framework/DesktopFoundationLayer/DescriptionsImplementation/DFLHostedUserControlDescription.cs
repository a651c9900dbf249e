/*
 * Builds a hosted user control by loading the named assembly, creating the named type through its
 * parameterless constructor and raising ControlReadyToUse with the result. Any failure is wrapped
 * in HostedUserControlDescriptionException.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation
{
	public class DFLHostedUserControlDescription: HostedUserControlDescription, IControlDescriptionImpl
	{
		public override Control CreateControl()
		{
			try
			{
				base.CreateControl();
				Assembly assembly = Assembly.Load(assemblyName);
				// GetType returns null for an unknown type name; CreateInstance then throws, and
				// the catch wraps it.
				Type type = assembly.GetType(controlTypeName);
				Control control = Activator.CreateInstance(type) as Control;
				OnControlReadyToUse(control);
				return control;
			}
			catch (Exception e)
			{
				throw new HostedUserControlDescriptionException(e);
			}
		}
        
		private ControlReadyToUseEventHandler controlReadyToUseHandler;
		public event ControlReadyToUseEventHandler ControlReadyToUse
		{
			add { controlReadyToUseHandler += value; }
			remove { controlReadyToUseHandler -= value; }
		}

		private void OnControlReadyToUse(Control control)
		{
			if (controlReadyToUseHandler != null)
				controlReadyToUseHandler(this, new DFLControlReadyToUseEventArgs(control));
		}
	}
}
