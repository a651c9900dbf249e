namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation
{
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Callalor.DDP.DesktopFoundationLayer.ModalFormManagerImplementation;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.FoundationObjects.Services;

	/// <summary>
	/// The live modal form of this layer: the desktop factory creates it for every ModalForm. It
	/// holds the buttons added to the form, is shown by the modal form manager through a
	/// DFLModalDialogBase, and passes the hosted-control events of the dialog on to the listeners of
	/// the window.
	/// </summary>
	public class DFLModalForm : ModalForm
	{
		#region Members
		private readonly List<DFLButton> userButtons = new List<DFLButton>();
		/// <summary>
		/// The dialog while the form is shown.
		/// </summary>
		private DFLModalDialogBase dialog;
		#endregion

		#region Constructors
		public DFLModalForm()
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// The buttons added with AddStandardButton and AddUserButton, in order. They are shown
		/// when ModalDialogButtons is UserButtons.
		/// </summary>
		public List<DFLButton> UserButtons
		{
			get { return userButtons; }
		}

		/// <summary>
		/// The dialog showing this form, null while it is not shown.
		/// </summary>
		public DFLModalDialogBase Dialog
		{
			get { return dialog; }
			internal set { dialog = value; }
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Shows the form as modal dialog, owned by the frame window, and returns its result.
		/// </summary>
		public DialogResult ShowDialog()
		{
			return ShowDialog(null);
		}

		/// <summary>
		/// Shows the form as modal dialog owned by the given window (null: the frame window) and
		/// returns its result.
		/// </summary>
		public DialogResult ShowDialog(IWin32Window owner)
		{
			DFLModalFormManager modalFormManager = ServiceManager.GetInstance().QueryService(DFLModalFormManager.GUID) as DFLModalFormManager;
			if (modalFormManager == null)
			{
				// No desktop is running on this thread: a manager of its own shows the form.
				modalFormManager = new DFLModalFormManager(false);
			}
			return modalFormManager.ShowModalForm(this, owner);
		}

		/// <summary>
		/// Adds a standard button (Ok, Cancel, ...); its caption and dialog result come from the
		/// dialog.
		/// </summary>
		public override Button AddStandardButton(ButtonTypes buttonType)
		{
			DFLButton dflButton = new DFLButton(buttonType);
			userButtons.Add(dflButton);
			return dflButton.GetButton;
		}

		/// <summary>
		/// Adds a button with its own caption, settings and click handler.
		/// </summary>
		public override Button AddUserButton(string buttonText, ButtonSettings buttonSettings, EventHandler clickEventHandler)
		{
			DFLButton dflButton = new DFLButton(buttonText, buttonSettings, clickEventHandler);
			userButtons.Add(dflButton);
			return dflButton.GetButton;
		}

		/// <summary>
		/// Removes a button added before (also from the dialog while it is shown).
		/// </summary>
		public override bool RemoveButton(Button button)
		{
			DFLButton dflButton = userButtons.Find(delegate(DFLButton candidate) { return candidate.GetButton == button; });
			if (dflButton == null)
				return false;
			userButtons.Remove(dflButton);
			if (dialog != null)
				dialog.Controls.Remove(button);
			return true;
		}

		/// <summary>
		/// The control hosted by the dialog while it is shown, else null.
		/// </summary>
		public override object GetHostedControl()
		{
			return (dialog != null) ? dialog.ControlHost.HostedControl : null;
		}

		/// <summary>Raises BeforeHostedControlCreate.</summary>
		public void FireBeforeControlCreateEvent()
		{
			OnBeforeHostedControlCreate();
		}

		/// <summary>Raises HostedControlCreated.</summary>
		public void FireControlCreatedEvent()
		{
			OnHostedControlCreated();
		}

		/// <summary>Raises BeforeHostedControlDestroy.</summary>
		public void FireBeforeControlDestroyEvent()
		{
			OnBeforeHostedControlDestroy();
		}

		/// <summary>Raises HostedControlDestroyed.</summary>
		public void FireControlDestroyedEvent()
		{
			OnHostedControlDestroyed();
		}
		#endregion
	}
}
