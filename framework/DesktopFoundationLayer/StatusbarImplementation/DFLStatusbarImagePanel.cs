namespace Callalor.DDP.DesktopFoundationLayer.StatusbarImplementation
{
using System;
using System.Drawing;
using System.Windows.Forms;

using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Statusbar;

	/// <summary>
	/// A status bar cell showing the image of a StatusbarImagePanel in a DFLImagePanelControl,
	/// scaled to the cell height and aligned as the panel says; it follows changes of the image.
	/// </summary>
	public class DFLStatusbarImagePanel : DFLStatusbarPanel
	{
		#region Members
		private readonly DFLImagePanelControl imagePanelControl;
		private StatusbarImagePanel imagePanel;
		#endregion

		public DFLStatusbarImagePanel()
		{
			// The image control draws the cell border itself.
			PanelBorderStyle = BorderStyle.None;
			Padding = new Padding(0);
			imagePanelControl = new DFLImagePanelControl();
			imagePanelControl.Dock = DockStyle.Fill;
			Controls.Add(imagePanelControl);
		}

		#region Properties
		/// <summary>
		/// The control showing the image.
		/// </summary>
		public DFLImagePanelControl ImagePanelControl
		{
			get { return imagePanelControl; }
		}
		#endregion

		#region Public methods
		public override void Attach(StatusbarPanel panel)
		{
			base.Attach(panel);
			imagePanelControl.Alignment = panel.Alignment;
			imagePanel = panel as StatusbarImagePanel;
			if (imagePanel != null)
			{
				UpdateImage();
				imagePanel.Image.ResourceItemChanged += new ResourceItemChangedEventHandler(Image_ResourceItemChanged);
			}
		}

		public override void Detach()
		{
			if (imagePanel != null)
			{
				imagePanel.Image.ResourceItemChanged -= new ResourceItemChangedEventHandler(Image_ResourceItemChanged);
				imagePanel = null;
			}
			base.Detach();
		}
		#endregion

		protected override int GetContentWidth()
		{
			return imagePanelControl.ImageWidth;
		}

		private void UpdateImage()
		{
			Icon icon = imagePanel.Image.Icon;
			imagePanelControl.Image = (icon != null) ? icon.ToBitmap() : null;
		}

		private void Image_ResourceItemChanged(ResourceItem sender, EventArgs args)
		{
			UpdateImage();
			if (Parent != null)
				Parent.PerformLayout();
		}
	}
}
