namespace Callalor.DDP.DesktopFoundationLayer.ModalFormManagerImplementation
{
using System;
using System.Windows.Forms;

using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Services;

	/// <summary>
	/// Shows the modal dialogs described by ModalForm desktop objects: each time a DFLModalDialog
	/// is configured from the form, shown modally (owned by the frame window unless another owner
	/// is given) and released again. The manager registers itself as the modal form manager
	/// service of its desktop.
	/// </summary>
	public class DFLModalFormManager
	{
		/// <summary>
		/// The service id the modal form manager of a desktop is registered under.
		/// </summary>
		public static readonly string GUID = "{AFA70A24-5A07-47BA-960A-523F0AA73D73}";

		#region Constructors
		/// <summary>
		/// Creates the modal form manager of the desktop and registers it as service.
		/// </summary>
		public DFLModalFormManager() : this(true)
		{
		}

		internal DFLModalFormManager(bool registerService)
		{
			if (registerService)
			{
				ServiceManager.GetInstance().RegisterService(GUID, this);
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Shows the modal form owned by the frame window and returns its result.
		/// </summary>
		public DialogResult ShowModalForm(ModalForm modalForm)
		{
			return ShowModalForm(modalForm, null);
		}

		/// <summary>
		/// Shows the modal form owned by the given window (null: the frame window) and returns its
		/// result. The form must be the live DFLModalForm the desktop factory creates.
		/// </summary>
		public DialogResult ShowModalForm(ModalForm modalForm, IWin32Window owner)
		{
			DFLModalForm dflModalForm = modalForm as DFLModalForm;
			if (dflModalForm == null)
			{
				throw new ArgumentException("Only the modal forms of the desktop layer (DFLModalForm) can be shown.", "modalForm");
			}
			if (owner == null)
			{
				owner = GetFrameWindow();
			}

			using (DFLModalDialog dialog = new DFLModalDialog())
			{
				dialog.Configure(dflModalForm);
				dflModalForm.Dialog = dialog;
				try
				{
					return (owner != null) ? dialog.ShowDialog(owner) : dialog.ShowDialog();
				}
				finally
				{
					// The buttons and the hosted control belong to the form, not to this dialog:
					// they are taken out before the dialog is disposed.
					dflModalForm.Dialog = null;
					if (modalForm.ModalDialogButtons == ModalDialogButtons.UserButtons)
					{
						dialog.RemoveUserControls();
					}
					dialog.ControlHost.DestroyHostedControl(true);
					dialog.ReleaseResources();
				}
			}
		}
		#endregion

		#region Helpers
		/// <summary>
		/// The frame window of the desktop, or null when there is none (or it is not shown).
		/// </summary>
		private static IWin32Window GetFrameWindow()
		{
			IDesktopFrameManager desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
			if (desktopFrameManager == null)
			{
				return null;
			}
			Control frameWindow = Control.FromHandle(desktopFrameManager.Hwnd);
			return (frameWindow != null && frameWindow.Visible) ? frameWindow : null;
		}
		#endregion
	}
}
