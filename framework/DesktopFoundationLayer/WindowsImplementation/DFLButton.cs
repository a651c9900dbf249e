namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation
{
using System;
using System.Windows.Forms;

using Callalor.DDP.DesktopObjects.Windows;

	/// <summary>
	/// A button added to a modal form: a standard button (Ok, Cancel, ...), whose caption and dialog
	/// result the dialog sets from its resources, or a user button with its own text, settings and
	/// click handler.
	/// </summary>
	public class DFLButton
	{
		#region Members
		private readonly Button button;
		private readonly bool isStandardButton;
		private readonly ButtonTypes buttonType;
		#endregion

		#region Constructors
		/// <summary>
		/// A standard button; the dialog gives it its localised caption and dialog result.
		/// </summary>
		public DFLButton(ButtonTypes buttonType)
		{
			this.button = new Button();
			this.button.Name = "button" + buttonType.ToString();
			this.button.Text = buttonType.ToString();
			this.isStandardButton = true;
			this.buttonType = buttonType;
		}

		/// <summary>
		/// A user button with its own caption. The settings give its dialog result (None keeps
		/// the dialog open) and whether it is enabled.
		/// </summary>
		public DFLButton(string buttonText, ButtonSettings buttonSettings, EventHandler clickEventHandler)
		{
			this.button = new Button();
			this.button.Name = "button" + buttonText;
			this.button.Text = buttonText;
			if (buttonSettings != null)
			{
				this.button.DialogResult = buttonSettings.DialogResult;
				this.button.Enabled = buttonSettings.Enabled;
			}
			if (clickEventHandler != null)
			{
				this.button.Click += clickEventHandler;
			}
			this.isStandardButton = false;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The WinForms button.
		/// </summary>
		public Button GetButton
		{
			get { return button; }
		}

		/// <summary>
		/// True for a standard button (see ButtonType).
		/// </summary>
		public bool IsStandardButton
		{
			get { return isStandardButton; }
		}

		/// <summary>
		/// The kind of a standard button.
		/// </summary>
		public ButtonTypes ButtonType
		{
			get { return buttonType; }
		}
		#endregion
	}
}
