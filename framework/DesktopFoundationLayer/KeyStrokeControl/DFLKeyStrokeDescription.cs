/*
 * Shows an option node's name as a bold headline, a separator line and the node's description.
 * FetchOptionNodeInfo is the only interface member that does anything, so the page never saves,
 * loads or reports changes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Callalor.DDP.OptionDialogService;

namespace Callalor.DDP.DesktopFoundationLayer.KeyStrokeControl
{
	/// <summary>
	/// Beschreibungsseite fuer die Tastenkuerzel-Optionen.
	/// </summary>
	public class DFLKeyStrokeDescription : System.Windows.Forms.UserControl, IOptionControl
	{
		private System.Windows.Forms.Label lblOverview;
		/// <summary>
		/// A 2-pixel-high label with a Fixed3D border, drawn as the separator under the headline.
		/// </summary>
		private System.Windows.Forms.Label lblLine;
		private System.Windows.Forms.Label lblHeadline;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <remarks>
		/// <list type="bullet">
		/// <item>Erzeugung im Designer</item>
		/// </list>
		/// </remarks>
		public DFLKeyStrokeDescription()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.lblOverview = new System.Windows.Forms.Label();
			this.lblLine = new System.Windows.Forms.Label();
			this.lblHeadline = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblOverview
			// 
			this.lblOverview.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.lblOverview.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblOverview.Location = new System.Drawing.Point(8, 72);
			this.lblOverview.Name = "lblOverview";
			this.lblOverview.Size = new System.Drawing.Size(384, 224);
			this.lblOverview.TabIndex = 5;
			// 
			// lblLine
			// 
			this.lblLine.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.lblLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblLine.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblLine.Location = new System.Drawing.Point(0, 56);
			this.lblLine.Name = "lblLine";
			this.lblLine.Size = new System.Drawing.Size(400, 2);
			this.lblLine.TabIndex = 4;
			// 
			// lblHeadline
			// 
			this.lblHeadline.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.lblHeadline.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold);
			this.lblHeadline.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblHeadline.Location = new System.Drawing.Point(8, 8);
			this.lblHeadline.Name = "lblHeadline";
			this.lblHeadline.Size = new System.Drawing.Size(384, 40);
			this.lblHeadline.TabIndex = 3;
			this.lblHeadline.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// DFLKeyStrokeDescription
			// 
			this.Controls.Add(this.lblOverview);
			this.Controls.Add(this.lblLine);
			this.Controls.Add(this.lblHeadline);
			this.Name = "DFLKeyStrokeDescription";
			this.Size = new System.Drawing.Size(392, 296);
			this.ResumeLayout(false);

		}
		#region IOptionControl Members
		bool IOptionControl.IsDirty
		{
			get
			{
				// The page holds no editable values, so it never counts as changed.
				return false;
			}
		}

		void IOptionControl.Save()
		{
		}

		void IOptionControl.ResetToDefaults()
		{
		}

		void IOptionControl.Load()
		{
		}

		void IOptionControl.Help()
		{
		}

		void IOptionControl.FetchOptionNodeInfo(IOptionNode on)
		{
			// The labels stay empty until this is called with a node.
			lblHeadline.Text = on.GetName();
			lblOverview.Text = on.GetDescription();
		}

		void IOptionControl.DoLanguageChange()
		{
		}

		/// <summary>
		/// Handlers are neither stored nor raised, which matches IsDirty staying false.
		/// </summary>
		event System.EventHandler IOptionControl.DirtyChanged
		{
			add
			{
			}
			remove
			{
			}
		}
		#endregion
	}
}
