namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
	using System;
	using System.Windows.Forms;
	using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;


	#region Documentation
	#endregion


	#region STSModalForm
	/// <summary>
	/// Representation of a system modal form.
	/// </summary>
	/// <remarks>
	/// <b>Version:</b> 1.0.000<br></br><br></br>
	/// <b>Creation date:</b> 26th May 2004<br></br>
	/// <b>Update date:</b> 11st July 2005<br></br>
	/// <b>Short description:</b> A instance of the class represents a system modal form.<br></br><br></br>
	/// <b>Description:</b>
	/// This class derivited from <see cref="Callalor.DDP.DesktopFoundationLayer.WindowsImplementation.DFLModalForm"/>
	/// to refelct the class hierarhcy of the Desktop.
	/// In the long range there can be functionalities coded in this class which are needed for engineering development.
	/// </remarks>
	public class ENGModalForm : DFLModalForm
	{
		#region Internal methods and properties

		/// <summary>
		/// Adds nothing to DFLModalForm, so engineering dialogs derive from an engineering type
		/// that can later hold shared behaviour.
		/// </summary>
		public ENGModalForm()
		{
		}


		#endregion
  }
  #endregion
}
