using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Callalor.DDP.DesktopObjects.Statusbar;


namespace Callalor.DDP.DesktopFoundationLayer
{
	public class DFLImagePanelControl : System.Windows.Forms.UserControl
	{
		private const int padding = 2;
		private DFLBorderPanel panel;
		private System.Windows.Forms.PictureBox pictureBox;

		private System.ComponentModel.Container components = null;

		private Image originalImage;
		private StatusbarPanelAlignment alignment;
		/// <summary>
		/// This field contains the width correction for the widths of the image.
		/// </summary>
		private int borderAllowance;
		private System.Windows.Forms.ToolTip toolTip;

		public DFLImagePanelControl()
		{
			InitializeComponent();
			pictureBox.Top = 1;
			pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
		}

		#region Public properties
		public BorderStyle BorderStyle
		{
			get
			{
				return panel.PanelBorderStyle;
			}
			set
			{
				panel.PanelBorderStyle = value;
			}
		}

		public Color BorderColor
		{
			get
			{
				return panel.PanelBorderColor;
			}
			set
			{
				panel.PanelBorderColor = value;
			}
		}

		public int ImageWidth
		{
			get
			{
				// Adds the border allowance on both sides. The value is only current after the
				// last UpdateImage.
				return (pictureBox.Width + 2 * borderAllowance);
			}
		}

		public Image Image
		{
			get
			{
				return originalImage;
			}
			set
			{
				originalImage = value;
				UpdateImage();
			}
		}

		public StatusbarPanelAlignment Alignment
		{
			get
			{
				return alignment;
			}
			set
			{
				alignment = value;
				PositionPictureBox();
			}
		}

		public string ToolTip
		{
			set
			{
				toolTip.SetToolTip(pictureBox, value);
				toolTip.SetToolTip(panel, value);
			}
		}

		#endregion
		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged (e);
			// The panel and picture box take the control's background so the image sits on one
			// color.
			panel.BackColor = this.BackColor;
			pictureBox.BackColor = this.BackColor;
		}

		/// <summary> 
		/// Clean up any resources being used. 
		/// </summary> 
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// borderAllowance is the room kept per side for the border, taken from panel.BorderStyle: 3 for Fixed3D,
		/// 2 for FixedSingle, 1 otherwise. The height leaves that much above and below. The width
		/// keeps the image's aspect ratio and adds the allowance on both sides. Example: control
		/// height 20, FixedSingle, image 40x30 gives height 16 and width 40*16/30+0.5+4 = 25.8,
		/// rounded to 26. With no image the width is 2.
		/// </summary>
		private void UpdateImage()
		{
			borderAllowance = 1;
			if(panel.BorderStyle == BorderStyle.Fixed3D)
				borderAllowance = 3;
			else if (panel.BorderStyle == BorderStyle.FixedSingle)
				borderAllowance = 2;
			pictureBox.Image = originalImage;
			pictureBox.Height = this.Height - 2 * borderAllowance;
			pictureBox.Width = (originalImage == null) ? 2 : 
				Convert.ToInt32(originalImage.Width * ((float)pictureBox.Height / originalImage.Height) + 0.5 + (2 * borderAllowance));
			PositionPictureBox();
		}

		private void PositionPictureBox()
		{
			switch(alignment)
			{
				case StatusbarPanelAlignment.center:
					pictureBox.Left = (panel.Width / 2) - (pictureBox.Width / 2);
					break;
				case StatusbarPanelAlignment.right:
					// Leaves a gap of 2*(borderAllowance-1)+1 at the right edge: 1 with no border, 3 for
					// FixedSingle, 5 for Fixed3D.
					pictureBox.Left = panel.Width - pictureBox.Width - (((borderAllowance - 1) * 2) + 1);
					break;
				default:
					pictureBox.Left = 1;
					break;
			}
		}
		/// <summary>
		/// UpdateImage resizes the picture box, which raises this event again. The second pass
		/// computes the same size, so the event does not repeat.
		/// </summary>
		private void pictureBox_SizeChanged(object sender, System.EventArgs args)
		{
			UpdateImage();
		}

		private void panel_BackColorChanged(object sender, EventArgs args)
		{
			panel.BackColor = this.BackColor;
		}

		private void panel_ForeColorChanged(object sender, EventArgs args)
		{
			panel.ForeColor = this.ForeColor;
		}

		private void panel_Resize(object sender, System.EventArgs args)
		{
			PositionPictureBox();
			UpdateImage();
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			panel = new DFLBorderPanel();
			pictureBox = new PictureBox();
			panel.SuspendLayout();
			SuspendLayout();
			
			toolTip = new System.Windows.Forms.ToolTip(components);
			panel.Controls.AddRange(new System.Windows.Forms.Control[] {pictureBox});
			panel.Dock = System.Windows.Forms.DockStyle.Fill;
			panel.Name = "panel";
			panel.PanelBorderColor = System.Drawing.SystemColors.ControlDark;
			panel.PanelBorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			panel.Size = new System.Drawing.Size(192, 144);
			panel.TabIndex = 0;
			panel.ForeColorChanged += new EventHandler(panel_ForeColorChanged);
			panel.Resize +=new EventHandler(panel_Resize);
			panel.BackColorChanged +=new EventHandler (panel_BackColorChanged);

			// 
			// pictureBox
			// 
			pictureBox.Name = "pictureBox";
			pictureBox.Size = new System.Drawing.Size(8, 8);
			pictureBox.TabIndex = 0;
			pictureBox.TabStop = false;
			pictureBox.SizeChanged +=new System.EventHandler(pictureBox_SizeChanged);
			Controls.AddRange(new System.Windows.Forms.Control[] {panel});
			
			Name = "ImagePanelControl";
			this.Size = new System.Drawing.Size(192, 144);
			panel.ResumeLayout(false);
			ResumeLayout(false);

		}
		#endregion
	}
}
