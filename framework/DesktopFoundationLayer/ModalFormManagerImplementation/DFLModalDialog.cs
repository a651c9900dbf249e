namespace Callalor.DDP.DesktopFoundationLayer.ModalFormManagerImplementation
{
using System.Drawing;
using System.Windows.Forms;

using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
using Callalor.DDP.DesktopObjects.Windows;

	/// <summary>
	/// The dialog the modal form manager shows a modal form in: DFLModalDialogBase with its three
	/// standard buttons, placed in a row below the hosted control or in a column at its right. The
	/// panel of the hosted control takes the rest of the client area.
	/// </summary>
	public class DFLModalDialog : DFLModalDialogBase
	{
		#region Constants
		private const int buttonWidth = 75;
		private const int buttonHeight = 23;
		/// <summary>
		/// Gap between the buttons of the column and to the edges.
		/// </summary>
		private const int gap = 9;
		private const int columnSpacing = 6;
		#endregion

		#region Members
		/// <summary>
		/// Room the buttons take below (bottom layout) or at the right of (right layout) the panel,
		/// measured from the edge of the client area to the buttons' near edge.
		/// </summary>
		private Size buttonStrip = Size.Empty;
		#endregion

		public DFLModalDialog()
		{
			dialogButtonA = CreateDialogButton("dialogButtonA", 0);
			dialogButtonB = CreateDialogButton("dialogButtonB", 1);
			dialogButtonC = CreateDialogButton("dialogButtonC", 2);
		}

		private Button CreateDialogButton(string name, int tabIndex)
		{
			Button button = new Button();
			button.Name = name;
			button.Size = new Size(buttonWidth, buttonHeight);
			button.TabIndex = tabIndex;
			button.Visible = false;
			Controls.Add(button);
			return button;
		}

		/// <summary>
		/// Places the standard buttons for the layout style, gives the panel the client area beside
		/// the buttons, then lets the base choose and caption the buttons.
		/// </summary>
		protected override void ConfigureButtons()
		{
			bool atRight = modalForm.ModalDialogLayoutStyle == ModalDialogLayoutStyle.DialogbuttonsAtRight;
			bool userButtons = modalForm.ModalDialogButtons == ModalDialogButtons.UserButtons;
			AnchorStyles anchor = atRight ? (AnchorStyles.Top | AnchorStyles.Right) : (AnchorStyles.Bottom | AnchorStyles.Left);
			if (atRight)
			{
				int left = ClientSize.Width - buttonWidth - gap;
				locationA = new Point(left, gap);
				locationB = new Point(left, gap + buttonHeight + columnSpacing);
				locationC = new Point(left, gap + 2 * (buttonHeight + columnSpacing));
			}
			dialogButtonA.Anchor = anchor;
			dialogButtonB.Anchor = anchor;
			dialogButtonC.Anchor = anchor;

			// The base places user buttons against the bottom-right corner, each moved in by its
			// margin; standard buttons sit at locationA..C.
			int userButtonCount = userButtons ? ((DFLModalForm)modalForm).UserButtons.Count : 0;
			if (userButtons && userButtonCount == 0)
			{
				buttonStrip = Size.Empty;
			}
			else if (userButtons)
			{
				int widest = 0;
				int highest = 0;
				foreach (DFLButton dflButton in ((DFLModalForm)modalForm).UserButtons)
				{
					Button button = dflButton.GetButton;
					widest = System.Math.Max(widest, button.Width + button.Margin.All);
					highest = System.Math.Max(highest, button.Height + button.Margin.All);
				}
				buttonStrip = new Size(widest, highest);
			}
			else
			{
				buttonStrip = atRight ? new Size(ClientSize.Width - locationA.X, 0) : new Size(0, ClientSize.Height - locationA.Y);
			}
			ContainerSize = atRight ?
				new Size(ClientSize.Width - 2 * gap - buttonStrip.Width, ClientSize.Height - 2 * gap) :
				new Size(ClientSize.Width - 2 * gap, ClientSize.Height - 2 * gap - buttonStrip.Height);

			base.ConfigureButtons();
		}

		/// <summary>
		/// The room the buttons need beside the panel: a row below it (width of the row, height of
		/// the strip) or a column at its right (width of the strip, height of the column).
		/// </summary>
		protected override Size GetMinimumSize()
		{
			bool atRight = modalForm.ModalDialogLayoutStyle == ModalDialogLayoutStyle.DialogbuttonsAtRight;
			int row = 0;
			int column = 0;
			if (modalForm.ModalDialogButtons == ModalDialogButtons.UserButtons)
			{
				foreach (DFLButton dflButton in ((DFLModalForm)modalForm).UserButtons)
				{
					Button button = dflButton.GetButton;
					row += button.Width + button.Margin.All;
					column += button.Height + button.Margin.All;
				}
				row += gap;
				column += gap;
			}
			else
			{
				foreach (Button button in new Button[] { dialogButtonA, dialogButtonB, dialogButtonC })
				{
					// Tag marks the standard buttons of the chosen set.
					if (button.Tag == null)
						continue;
					row = System.Math.Max(row, button.Right + gap);
					column = System.Math.Max(column, button.Bottom + gap);
				}
			}
			// The panel keeps its gap on both sides, which the base adds to the control's size.
			return atRight ? new Size(buttonStrip.Width, column) : new Size(row, System.Math.Max(0, buttonStrip.Height));
		}
	}
}
