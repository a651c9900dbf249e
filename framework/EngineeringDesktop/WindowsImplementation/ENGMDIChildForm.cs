namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for ENGMDIChildForm.
	/// </summary>
	public class ENGMDIChildForm : Form
	{
		#region Component Designer generated code
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Empty child form. Size and caption come only from the designer defaults below.
		/// </summary>
		public ENGMDIChildForm()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Owned components are released only on an explicit Dispose, not when the finalizer runs.
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(208, 86);
			this.Name = "ENGMDIChildForm";
			this.Text = "MDIChildForm";
		}
		#endregion
	}
	#endregion

}
