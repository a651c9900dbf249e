namespace OEMFDTContainer.Controls
{
    partial class ActiveXHostWindow  : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        
        private System.Windows.Forms.Panel m_activeXPanel;
        private System.Windows.Forms.Label label1;
        
        private void InitializeComponent()
        {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ActiveXHostWindow));
        	this.m_activeXPanel = new System.Windows.Forms.Panel();
        	this.label1 = new System.Windows.Forms.Label();
        	this.m_activeXPanel.SuspendLayout();
        	this.SuspendLayout();
        	// 
        	// m_activeXPanel
        	// 
        	this.m_activeXPanel.AutoScroll = true;
        	this.m_activeXPanel.Controls.Add(this.label1);
        	this.m_activeXPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        	this.m_activeXPanel.Location = new System.Drawing.Point(0, 0);
        	this.m_activeXPanel.Name = "m_activeXPanel";
        	this.m_activeXPanel.Size = new System.Drawing.Size(217, 108);
        	this.m_activeXPanel.TabIndex = 0;
        	// 
        	// label1
        	// 
        	this.label1.Location = new System.Drawing.Point(7, 9);
        	this.label1.Name = "label1";
        	this.label1.Size = new System.Drawing.Size(195, 88);
        	this.label1.TabIndex = 0;
        	this.label1.Text = "*********************************** Don\'t resize this window.  Resizing results to i" +
        		"ncorrect default size of non-resizable DTM-ActiveX controls !!! ***********************************";
        	this.label1.Visible = false;
        	// 
        	// frmActiveXWindow
        	// 
        	this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
        	this.AutoScroll = true;
        	this.ClientSize = new System.Drawing.Size(217, 108);
        	this.Controls.Add(this.m_activeXPanel);
        	this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        	this.MaximizeBox = false;
        	this.MinimizeBox = false;
        	this.Name = "ActiveXHostWindow";
        	this.ShowInTaskbar = false;
        	this.Text = "frmActiveXWindow";
        	this.Closing += new System.ComponentModel.CancelEventHandler(this.frmActiveXWindow_Closing);
        	this.m_activeXPanel.ResumeLayout(false);
        	this.ResumeLayout(false);
        }
    }
    
}
