namespace OEMFDTContainer.Controls
{
    partial class UserControlHostWindow 
    {
        private System.ComponentModel.IContainer components;
        
        private System.Windows.Forms.Panel m_activeXPanel;
        private System.Windows.Forms.Label label1;

        private void InitializeComponent()
        {
        	this.m_activeXPanel = new System.Windows.Forms.Panel();
        	this.label1 = new System.Windows.Forms.Label();
        	this.m_activeXPanel.SuspendLayout();
        	this.SuspendLayout();
        	// 
        	// m_activeXPanel
        	// 
        	this.m_activeXPanel.AutoScroll = true;
        	this.m_activeXPanel.Controls.AddRange(new System.Windows.Forms.Control[] { this.label1 });
        	this.m_activeXPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        	this.m_activeXPanel.Name = "m_activeXPanel";
        	this.m_activeXPanel.Size = new System.Drawing.Size(204, 102);
        	this.m_activeXPanel.TabIndex = 0;
        	// 
        	// label1
        	// 
        	this.label1.Location = new System.Drawing.Point(7, 8);
        	this.label1.Name = "label1";
        	this.label1.Size = new System.Drawing.Size(183, 83);
        	this.label1.TabIndex = 0;
        	this.label1.Text = "*********************************** Don\'t resize this window.  Resizing results to i" +
        		"ncorrect default size of non-resizable DTM-ActiveX controls !!! ***********************************";
        	this.label1.Visible = false;
        	// 
        	// frmAlternateActiveX
        	// 
        	// No AutoScaleBaseSize: with it Mono scales the window and the DTM's control by its own
        	// font's width when shown, while AddControl sizes the window to the control's unscaled size.
        	this.AutoScroll = true;
        	this.ClientSize = new System.Drawing.Size(204, 102);
        	this.Controls.AddRange(new System.Windows.Forms.Control[] { this.m_activeXPanel });
        	this.Name = "frmAlternateActiveX";
        	this.Text = "frmActiveXWindow";
        	this.Closing += new System.ComponentModel.CancelEventHandler(this.frmActiveXWindow_Closing);
        	this.m_activeXPanel.ResumeLayout(false);
        	this.ResumeLayout(false);
        }
    }
}
