namespace Callalor.DDP.OptionDialogManager
{
  partial class OptionDialogForm
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button _btnOK;
    private System.Windows.Forms.Button _btnCancel;
    private System.Windows.Forms.Button _btnApply;
    private System.Windows.Forms.Button _btnReset;
    private System.Windows.Forms.Button _btnHelp;
    private System.Windows.Forms.SplitContainer _panel;
    private NavigationPaneTreeView _navigationPane;
    private System.Windows.Forms.Panel _userPanel;
    private Microsoft.Samples.LocalizationFilter _localizationFilter1;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources =
        new System.ComponentModel.ComponentResourceManager(typeof(OptionDialogForm));
      this._panel = new System.Windows.Forms.SplitContainer();
      this._navigationPane = new Callalor.DDP.OptionDialogManager.NavigationPaneTreeView();
      this._userPanel = new System.Windows.Forms.Panel();
      this._btnOK = new System.Windows.Forms.Button();
      this._btnCancel = new System.Windows.Forms.Button();
      this._btnApply = new System.Windows.Forms.Button();
      this._btnReset = new System.Windows.Forms.Button();
      this._btnHelp = new System.Windows.Forms.Button();
      this._localizationFilter1 = new Microsoft.Samples.LocalizationFilter();
      this._panel.Panel1.SuspendLayout();
      this._panel.Panel2.SuspendLayout();
      this._panel.SuspendLayout();
      this.SuspendLayout();
      resources.ApplyResources(this._panel, "_panel");
      this._panel.Name = "_panel";
      //-- 
      //-- _panel.Panel1
      //-- 
      resources.ApplyResources(this._panel.Panel1, "_panel.Panel1");
      this._panel.Panel1.Controls.Add(this._navigationPane);
      //-- 
      //-- _panel.Panel2
      //-- 
      this._panel.Panel2.Controls.Add(this._userPanel);
      //-- 
      //-- _navigationPane
      //-- 
      resources.ApplyResources(this._navigationPane, "_navigationPane");                
      this._navigationPane.HideSelection = false;
      this._navigationPane.Name = "_navigationPane";
      this._navigationPane.KeyDown += new System.Windows.Forms.KeyEventHandler(this.NavigationPane_KeyDown);
      this._navigationPane.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.NavigationPane_AfterSelect);
      //-- 
      //-- _userPanel
      //-- 
      resources.ApplyResources(this._userPanel, "_userPanel");
      this._userPanel.Name = "_userPanel";
      //-- 
      //-- _btnOK
      //-- 
      resources.ApplyResources(this._btnOK, "_btnOK");
      this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this._btnOK.Name = "_btnOK";
      //-- 
      //-- _btnCancel
      //-- 
      resources.ApplyResources(this._btnCancel, "_btnCancel");
      this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._btnCancel.Name = "_btnCancel";
      //-- 
      //-- _btnApply
      //-- 
      resources.ApplyResources(this._btnApply, "_btnApply");
      this._btnApply.Name = "_btnApply";
      //-- 
      //-- _btnReset
      //-- 
      resources.ApplyResources(this._btnReset, "_btnReset");
      this._btnReset.Name = "_btnReset";
      //-- 
      //-- _btnHelp
      //-- 
      resources.ApplyResources(this._btnHelp, "_btnHelp");
      this._btnHelp.Name = "_btnHelp";
      //-- 
      //-- This Options Dialog
      //-- 
      this.AcceptButton = this._btnOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.CancelButton = this._btnCancel;
      this.Controls.Add(this._panel);
      this.Controls.Add(this._btnHelp);
      this.Controls.Add(this._btnReset);
      this.Controls.Add(this._btnApply);
      this.Controls.Add(this._btnCancel);
      this.Controls.Add(this._btnOK);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.ControlBox = false;
      this.Name = "OptionDialogForm";
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler(this.OptionsDialog_Load);
      this.Closed += new System.EventHandler(this.OptionsDialog_Closed);
      this.Closing += new System.ComponentModel.CancelEventHandler(this.OptionsDialog_Closing);
      this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OptionDialogForm_HelpRequested);
      this._panel.Panel1.ResumeLayout(false);
      this._panel.Panel2.ResumeLayout(false);
      this._panel.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion

  } // END internal partial class OptionDialogForm
} //-- END namespace Callalor.DDP.OptionDialogManager
