/*
 * User control used as an option folder's content. It shows the node's name as a headline and its
 * description as an overview, with layout and text taken from the class's resources. Its other
 * IOptionControl members do nothing: it never reports dirty, so it is never saved, and the
 * DirtyChanged accessors drop any handler.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Callalor.DDP.OptionDialogService;   // IOptionControl
using Microsoft.Samples;
using System.Resources;
using Callalor.DDP.FoundationObjects.Localization;

namespace Callalor.DDP.OptionDialogManager
{
	/// <summary>
	/// Summary description for OptionDescription.
	/// </summary>
    internal class OptionDescription : System.Windows.Forms.UserControl, IOptionControl
    {
        private System.Windows.Forms.Label lblHeadline;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblOverview;
        private LocalizationFilter localizationFilter1;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

		public OptionDescription()
		{
			// Required for Windows.Forms Class Composition Designer support
			InitializeComponent();
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region IOptionControl members

        /// <summary>
        /// Always false, so callers that check IsDirty before saving skip this control.
        /// </summary>
        bool IOptionControl.IsDirty
        {
            get
            {
                return false;
            }
        }
        void IOptionControl.Save()
        {
            return;
        }
        void IOptionControl.ResetToDefaults()
        {
            return;
        }
        void IOptionControl.Load()
        {
            return;
        }
        void IOptionControl.Help()
        {
            return;
        }
        /// <summary>
        /// The only member with an effect. It copies name and description into the two labels and
        /// runs again after a language change, so the labels follow the node's current strings.
        /// </summary>
        void IOptionControl.FetchOptionNodeInfo(IOptionNode on)
        {
            lblHeadline.Text = on.GetName();
            lblOverview.Text = on.GetDescription();
        }
        void IOptionControl.DoLanguageChange()
        {
            return;
        }
        event EventHandler IOptionControl.DirtyChanged 
        {
            add { } 
            remove { }
        }
        #endregion
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OptionDescription));
            this.lblHeadline = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblOverview = new System.Windows.Forms.Label();
            this.localizationFilter1 = new Microsoft.Samples.LocalizationFilter();
            this.SuspendLayout();
            // 
            // lblHeadline
            // 
            this.lblHeadline.Font = ((System.Drawing.Font)(resources.GetObject("lblHeadline.Font")));
            this.lblHeadline.Image = ((System.Drawing.Image)(resources.GetObject("lblHeadline.Image")));
            this.lblHeadline.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblHeadline.ImeMode")));
            this.lblHeadline.Location = ((System.Drawing.Point)(resources.GetObject("lblHeadline.Location")));
            this.lblHeadline.Name = "lblHeadline";
            this.lblHeadline.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblHeadline.RightToLeft")));
            this.lblHeadline.Size = ((System.Drawing.Size)(resources.GetObject("lblHeadline.Size")));
            this.lblHeadline.TabIndex = 0;
            this.lblHeadline.Text = resources.GetString("lblHeadline.Text");
            this.lblHeadline.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
            this.label1.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
            this.label1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label1.ImeMode")));
            this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
            this.label1.Name = "label1";
            this.label1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label1.RightToLeft")));
            this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
            this.label1.TabIndex = 1;
            this.label1.Text = resources.GetString("label1.Text");
            // 
            // lblOverview
            // 
            this.lblOverview.Font = ((System.Drawing.Font)(resources.GetObject("lblOverview.Font")));
            this.lblOverview.Image = ((System.Drawing.Image)(resources.GetObject("lblOverview.Image")));
            this.lblOverview.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblOverview.ImeMode")));
            this.lblOverview.Location = ((System.Drawing.Point)(resources.GetObject("lblOverview.Location")));
            this.lblOverview.Name = "lblOverview";
            this.lblOverview.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblOverview.RightToLeft")));
            this.lblOverview.Size = ((System.Drawing.Size)(resources.GetObject("lblOverview.Size")));
            this.lblOverview.TabIndex = 2;
            this.lblOverview.Text = resources.GetString("lblOverview.Text");
            //
            // $this
            // 
            this.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.lblOverview);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblHeadline);
            this.Enabled = true;
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "OptionDescription";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.ResumeLayout(false);

        }
		#endregion
	}

}
