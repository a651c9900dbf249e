/*
 * Hosts the option pages: a tree of OptionFolder nodes sits in the left half of the split
 * container, and the page of the selected node is hosted in _userPanel on the right. Callers pass
 * the folders to Initialize, set the default page and sizing properties, and call
 * PrepareShowDialog before each show. Hosted pages raise DirtyChanged, which rescans the whole
 * tree to drive the Apply button and _dataChanged. Apply and OK save every top folder and flush
 * the persistence service, while Closing asks for confirmation if unsaved changes remain.
 * ReInitializeComponent reloads localized texts on the buttons, the form, the tree and the pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;

using Callalor.DDP.OptionDialogService;
using Callalor.DDP.OptionDialogService.Exceptions;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.OptionsDialogApplication;

namespace Callalor.DDP.OptionDialogManager
{
  internal partial class OptionDialogForm : Form
  {
    /// <summary>
    /// Set once by CalculateMinSize after the start page size is applied, so PrepareShowDialog
    /// applies the 615x425 default only before the first sizing.
    /// </summary>
    private bool _initSizeSet;
    /// <summary>
    /// Form size minus split container size, taken right after designer layout; CalculateMinSize
    /// adds it to page sizes to get form sizes.
    /// </summary>
    private readonly Size _deltaOffset;
    /// <summary>
    /// The page now in _userPanel: either the control of the selected node or an ErrorControl.
    /// </summary>
    private Control _currentControl;
    /// <summary>
    /// Empty until Initialize, so the loops over it do nothing before then.
    /// </summary>
    private List<OptionFolder> _topLevelNodes;
    /// <summary>
    /// Guid handed to SelectTreeNodeByGuid in PrepareShowDialog.
    /// </summary>
    private string _defaultPage;
    /// <summary>
    /// True while any page reports dirty; OK saves only when it is set, and Closing prompts on it.
    /// </summary>
    private bool _dataChanged;
    private Size _minPageSize;
    /// <summary>
    /// Set by Cancel to skip the unsaved-changes prompt; PrepareShowDialog clears it for each show.
    /// </summary>
    private bool _procesCancelButton;
    /// <summary>
    /// Set when ReInitializeComponent runs before a handle exists; OnShown then repeats the
    /// translation.
    /// </summary>
    private bool _needTranslation;

    //-- Form scaling support
    protected SizeF _scaleFactor = new SizeF(1.0f, 1.0f);
    /// <summary>
    /// Keys are control hash codes and the values are unused, so a page hosted again is not scaled
    /// a second time.
    /// </summary>
    private readonly Hashtable _scaledControlHashCodes = new Hashtable();
    private bool _allowResize = true;    //-- Default up to OptionsManager
    /// <summary>
    /// 0x0 means no start size; CalculateMinSize applies it only when both sides are positive.
    /// </summary>
    private Size _startPageSize = new Size(0, 0);

    public OptionDialogForm()
    {
      // Must come first: the handler wiring and _deltaOffset below read the designer-created
      // controls.
      this.InitializeComponent();
      // Mono closes a modal form as soon as a button sets its DialogResult, before the button's
      // Click handler runs; OK and Cancel close the dialog from their handlers instead.
      this._btnOK.DialogResult = DialogResult.None;
      this._btnCancel.DialogResult = DialogResult.None;
      this.Icon = null;
      this._btnApply.Click += new EventHandler(this.BtnApply_Click);
      this._btnOK.Click += new EventHandler(this.BtnOK_Click);
      this._btnReset.Click += new EventHandler(this.BtnReset_Click);
      this._btnCancel.Click += new EventHandler(this.BtnCancel_Click);
      this._btnHelp.Click += new EventHandler(this.BtnHelp_Click);
      // Example: a 615x425 form with a 595x370 split container gives an offset of 20x55.
      this._deltaOffset = this.Size - this._panel.Size;
      InitializeDialog();
      _topLevelNodes = new List<OptionFolder>();
    }

    #region Treeview Initialization
    /// <summary>
    /// Overridable hook; the base version only turns on node tooltips.
    /// </summary>
    protected virtual void InitializeTreeControl()
    {
      _navigationPane.ShowNodeToolTips = true;
    }
    private void InitializeDialog()
    {
      _panel.BackColor = BackColor;
      _panel.ForeColor = ForeColor;
      InitializeTreeControl();
    }
    #endregion

    /// <summary>
    /// Returning true makes the form scale its child controls along with itself.
    /// </summary>
    protected override bool ScaleChildren
    {
      get { return true; }
    }

    /// <summary>
    /// Records the latest factor so that pages hosted later, which were not children at scaling
    /// time, can be scaled by DoScaleControl.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      _scaleFactor = factor;
      base.ScaleControl(factor, specified);
    }

    /// <summary>
    /// Scales a control by _scaleFactor at most once in the form's lifetime.
    /// </summary>
    private void DoScaleControl(Control control)
    {
      int iControlHash = control.GetHashCode();

      if (_scaledControlHashCodes.ContainsKey(iControlHash))
      {
        return;
      }
      _scaledControlHashCodes.Add(iControlHash, 0);
      control.Scale(_scaleFactor);

    }

    /// <summary>
    /// Each top folder and the tree relabel themselves, then the form lays out again; the finally
    /// block restores the cursor even if a node throws.
    /// </summary>
    private void SetNodeAndPageCulture()
    {
      Cursor oldCursor = Cursor;
      try
      {
        Cursor = Cursors.WaitCursor;
        //-- Language translation
        foreach (OptionFolder node in _topLevelNodes)
        {
          node.DoLanguageChange();
        }
        _navigationPane.DoLanguageChange();

        this.PerformLayout();
        Refresh();
      }
      finally
      {
        Cursor = oldCursor;
      }
    }

    /// <summary>
    /// Runs from Closed; each top folder disposes the controls of its pages.
    /// </summary>
    private void DestroyControls()
    {
      //--removes the top level nodes
      foreach (OptionFolder topFolder in _topLevelNodes)
      {
        topFolder.DisposeControl();
      }
    }

    /// <summary>
    /// Each folder saves in its own try, so a failing folder is reported and the rest still save;
    /// the settings are then flushed and _dataChanged is cleared.
    /// </summary>
    private void ApplySettings()
    {
      Cursor oldCursor = Cursor;
      try
      {
        try
        {
          Cursor = Cursors.WaitCursor;
          //--Applies changes to every top most node
          //  kind of like every top level node
          foreach (OptionFolder curFolder in _topLevelNodes)
          {
            try
            {
              curFolder.Save();
            }
            catch (Exception e)
            {
              ExceptionReport.DoReport(new OptionNodeSaveException("", e));
            }
          }
          //--Stores setting to disk.
          IPersistenceManager pers =
            ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
          // With no persistence service registered, nothing is flushed.
          if (pers != null)
          {
            pers.Flush();
          }
          _dataChanged = false;
        }
        catch (Exception ex)
        {
          ExceptionReport.DoReport(new OptionNodeSaveException("", ex));
        }
      }
      finally
      {
        Cursor = oldCursor;
      }
    }

    /// <summary>
    /// Detaches the old page (removes it and unhooks its events), then fetches, scales and
    /// subscribes the page of the selected node. Any exception, including a null page from the
    /// tree, puts an ErrorControl in its place.
    /// </summary>
    private void LoadAndHostControl()
    {
      try
      {
        if (_currentControl != null)
        {
          //-- Remove current page from Form
          _userPanel.Controls.Remove(_currentControl);
          // An ErrorControl belongs to no node, so it is released here.
          if (_currentControl is ErrorControl)
            _currentControl.Dispose();
          try
          {
            // A page that is not an IOptionControl makes this cast throw; the catch below ignores
            // it.
            IOptionControl curControl = (IOptionControl)_currentControl;
            if(curControl != null) 
            {
              curControl.DirtyChanged -= new EventHandler(PageDataChanged);
              IOptionControl2 curControl2 = curControl as IOptionControl2;
              if(curControl2 != null) {
                curControl2.DefaultButtonChanged -= new EventHandler(PageDefaultButtonChanged);
              }
            }
          }
          catch
          {
            //--Don't fail when trying to remove som unknown page from dialog
          }
          _currentControl = null;
          // OK again until the next page names its own default button.
          SetDefaultButton(null);
        }

        IOptionControl nextControl = _navigationPane.GetControlForSelectedNode();
        UserControl aControl = nextControl as UserControl;

        if (aControl != null)
        {
          // With Inherit the page follows the form's scaling; DoScaleControl applies the stored
          // factor once.
          aControl.AutoScaleMode = AutoScaleMode.Inherit;
          DoScaleControl(aControl);
          aControl.Size = _userPanel.Size;
        }

        nextControl.DirtyChanged += new EventHandler(PageDataChanged);

        IOptionControl2 nextControl2 = nextControl as IOptionControl2;

        if(nextControl2 != null) {
          nextControl2.DefaultButtonChanged += new EventHandler(PageDefaultButtonChanged);
          SetDefaultButton(nextControl2.DefaultButton);
        }
        _currentControl = nextControl as Control;
      }
        //--Don't barf when trying to load some unknown page.
      catch
      {
        _currentControl = new ErrorControl();
      }
      finally
      {
        // Runs for both the real page and the ErrorControl: the page fills the panel, its minimum
        // size is cleared so it cannot force the panel to grow, and the panel takes its colors.
        _currentControl.Dock = DockStyle.Fill;
        ((UserControl)_currentControl).AutoScroll = true;
        _currentControl.MinimumSize = new Size(0, 0);
        //--Add to current form
        _userPanel.Controls.Add(_currentControl);
        _userPanel.BackColor = _currentControl.BackColor;
        _userPanel.ForeColor = _currentControl.ForeColor;
      }
    }

    /// <summary>
    /// True only at 96 DPI; the monitor DPI is read once per process by the static initializer.
    /// </summary>
    public static bool StandardDPISetting
    {
      get { return _currentMonitorDPISetting == 96; }
    }
    private static readonly int _currentMonitorDPISetting = NativeAPIHelper.GetMonitorDPI();

    //--(in) Receives a list of all the nodes that have have
    //       defined a settings page.
    public void Initialize(List<OptionFolder> topNodes)
    {
      // Must run before PrepareShowDialog so the tree has nodes to select.
      _topLevelNodes = topNodes;
      _navigationPane.Setup(_topLevelNodes);
    }

    /// <summary>
    /// Selecting the default page raises AfterSelect, which hosts its control; then the flags are
    /// reset and the form is centered on the primary working area.
    /// </summary>
    public void PrepareShowDialog()
    {
      _navigationPane.SelectTreeNodeByGuid(this._defaultPage);
      _navigationPane.CallPrepareShowNodes();

      //-- Initialize dialog variables
      _procesCancelButton = false;
      _dataChanged = false;

      StartPosition = FormStartPosition.Manual;
      Rectangle visibleArea = Screen.PrimaryScreen.WorkingArea;
      this.MaximumSize = new Size(visibleArea.Width, visibleArea.Height);
      // Example: a working area at left 0, 1920 wide gives startX 960, and a 615-wide form is then
      // placed at left 652.
      int startX = visibleArea.Left + ((visibleArea.Width) / 2);
      int startY = visibleArea.Top + ((visibleArea.Height) / 2);

      // Without resizing, both the splitter and the dialog border are fixed.
      _panel.IsSplitterFixed = !_allowResize;
      FormBorderStyle = (_allowResize ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog);

      //-- first time we open the dialog only.
      if (!_initSizeSet && _allowResize)
      {
        {
          Height = 425;
          Width = 615;
          _panel.Panel1MinSize = 25;
        }
      }

      // CalculateMinSize may change Width and Height from the start page size, so the position is
      // computed after it.
      CalculateMinSize();
      int left = startX - Width / 2;
      int top = startY - Height / 2;
      Location = new Point(left, top);
    }

    /// <summary>
    /// Recomputes the minimum size once the form is visible and its layout is final.
    /// </summary>
    protected override void SetVisibleCore(bool value)
    {
      base.SetVisibleCore(value);
      if (value)
      {
        CalculateMinSize();
      }
    }

    /// <summary>
    /// On the first call it sizes the form so the page area matches StartPageSize. Example: form
    /// 615 wide, Panel2 400 gives 215 of chrome; a 500 start width makes the form 715. It then sets
    /// the minimum form size.
    /// </summary>
    private void CalculateMinSize()
    {
      int startPanel2Width;
      int startFormHeight;

      if (!_initSizeSet)
      {
        if (_startPageSize.Width > 0 && _startPageSize.Height > 0)
        {
          startPanel2Width = this.Width - _panel.Panel2.Width;
          startFormHeight = this.Height - _panel.Height;
          _panel.Panel2.Size = _startPageSize;
          this.Width = _startPageSize.Width + startPanel2Width;
          this.Height = _startPageSize.Height + startFormHeight;
        }
        _initSizeSet = true;
      }

      // navpane width ( to exact pixel when not resized)
      // + splitter width
      // + page width
      // + difference between form width and panel width
      int minimumDialogWidth = _panel.Panel1MinSize +
                               _panel.SplitterWidth +
                               _minPageSize.Width + _deltaOffset.Width;

      // discover min dialog width based on buttons
      int buttonWidth = _btnHelp.Right - _btnOK.Left +
                        2 * (Width - _btnHelp.Right); //Buttons are anchored to the right
      // The buttons are anchored right; the span from OK to Help plus twice the right margin, e.g.
      // 400 + 2*15 = 430, keeps them all visible.
      minimumDialogWidth = Math.Max(buttonWidth, minimumDialogWidth);

      int minimumDialogHeight = _minPageSize.Height + _deltaOffset.Height;
      
      MinimumSize = new Size(minimumDialogWidth, minimumDialogHeight);

      // The split container and the page panel get the same minimum expressed in their own sizes.
      _panel.MinimumSize = MinimumSize - _deltaOffset;
      _userPanel.MinimumSize = _minPageSize;
      _panel.Panel2MinSize = _minPageSize.Width;
    }

    /// <summary>
    /// Takes effect at the next PrepareShowDialog.
    /// </summary>
    public void SetDefaultPage(string guid)
    {
      _defaultPage = guid;
    }

    /// <summary>
    /// Read by PrepareShowDialog for the border style and splitter.
    /// </summary>
    public bool AllowResize
    {
      get { return _allowResize; }
      set { _allowResize = value; }
    }

    /// <summary>
    /// Read by CalculateMinSize; 0x0 leaves only the tree, splitter and buttons to set the minimum.
    /// </summary>
    public Size MinPageSize
    {
      get { return _minPageSize; }
      set { _minPageSize = value; }
    }

    /// <summary>
    /// Used only on the first sizing of the form.
    /// </summary>
    public Size StartPageSize
    {
      get { return _startPageSize; }
      set { _startPageSize = value; }
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      if (_needTranslation)
      {
        ReInitializeComponent();
      }
    }

    /// <summary>
    /// Reloads fonts, images and texts of the five buttons and the form from resources, then
    /// relabels the nodes. Without a handle it only sets _needTranslation for OnShown. At non-96
    /// DPI a bitmap of the client area covers the form while it changes, and the page is hosted
    /// again.
    /// </summary>
    public void ReInitializeComponent()
    {
      //--- Language translation problem.
      if (!IsHandleCreated || IsDisposed)
      {
        _needTranslation = true;
        return;
      }
      _needTranslation = false;

      //-- .Net documentation says: Windows buttons do not update their text when they are in dpi-aware
      //--                          mode that is not equal to the current setting.
      //-- Root explanation Here: http://support.microsoft.com/kb/937828

      ResourceManager resources = new ResourceManager(typeof(OptionDialogForm));
      Panel localResetPanel = new Panel();
      try
      {
        //-- taking a snapsnot of the dialog if dpi is not 96 (standard for Windows 7)        
        if (!StandardDPISetting)
        {
          localResetPanel.BackgroundImage = NativeAPIHelper.CopyClientAreaToBitmap(this);
          localResetPanel.Dock = DockStyle.Fill;
          Controls.Add(localResetPanel);
          localResetPanel.BringToFront();
          Refresh();
        }

        SuspendLayout();

        //-- Reset buttons
        //-- _btnOk
        this._btnOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_btnOK.BackgroundImage")));
        this._btnOK.Font = ((System.Drawing.Font)(resources.GetObject("_btnOK.Font")));
        this._btnOK.Image = ((System.Drawing.Image)(resources.GetObject("_btnOK.Image")));
        this._btnOK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_btnOK.ImeMode")));
        this._btnOK.Text = resources.GetString("_btnOK.Text");

        //-- _btnCancel
        this._btnCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_btnCancel.BackgroundImage")));
        this._btnCancel.Font = ((System.Drawing.Font)(resources.GetObject("_btnCancel.Font")));
        this._btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("_btnCancel.Image")));
        this._btnCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_btnCancel.ImeMode")));
        this._btnCancel.Text = resources.GetString("_btnCancel.Text");

        //-- _btnApply
        this._btnApply.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_btnApply.BackgroundImage")));
        this._btnApply.Font = ((System.Drawing.Font)(resources.GetObject("_btnApply.Font")));
        this._btnApply.Image = ((System.Drawing.Image)(resources.GetObject("_btnApply.Image")));
        this._btnApply.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_btnApply.ImeMode")));
        this._btnApply.Text = resources.GetString("_btnApply.Text");

        //-- _btnHelp
        this._btnHelp.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_btnHelp.BackgroundImage")));
        this._btnHelp.Font = ((System.Drawing.Font)(resources.GetObject("_btnHelp.Font")));
        this._btnHelp.Image = ((System.Drawing.Image)(resources.GetObject("_btnHelp.Image")));
        this._btnHelp.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_btnHelp.ImeMode")));
        this._btnHelp.Text = resources.GetString("_btnHelp.Text");

        //-- _btnReset
        this._btnReset.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_btnReset.BackgroundImage")));
        this._btnReset.Font = ((System.Drawing.Font)(resources.GetObject("_btnReset.Font")));
        this._btnReset.Image = ((System.Drawing.Image)(resources.GetObject("_btnReset.Image")));
        this._btnReset.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_btnReset.ImeMode")));
        this._btnReset.Text = resources.GetString("_btnReset.Text");

        //-- control      
        this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
        this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
        this.Text = resources.GetString("$this.Text");

        SetNodeAndPageCulture();
        if (!StandardDPISetting)
        {
          //-- Translation of these buttons flushes layout. make sure
          //-- the form is consistent
          LoadAndHostControl();
        }
      }
      finally
      {
        if (!StandardDPISetting && Controls.Contains(localResetPanel))
        {
          Controls.Remove(localResetPanel);
          localResetPanel.Dispose();
          Refresh();
        }
        ResumeLayout();
      }
    }
    /// <summary>
    /// A null button falls back to OK.
    /// </summary>
    private void SetDefaultButton(IButtonControl button)
    {
      AcceptButton = (button ?? _btnOK);
    }

    #region UI Event Handling
    /// <summary>
    /// Close runs in finally even if saving throws; after a save _dataChanged is cleared, so
    /// Closing does not prompt.
    /// </summary>
    private void BtnOK_Click(object sender, EventArgs e)
    {
      try
      {
        //-- Don't try to save settings that haven't changed.
        if (_dataChanged)
        {
          ApplySettings();
        }
      }
      catch (Exception ex)
      {
        throw new OptionsDialogApplyException("", ex);
      }
      finally
      {
        _btnApply.Enabled = false;
        Close();
      }
    }

    private void BtnCancel_Click(object sender, EventArgs e)
    {
      // Suppresses the unsaved-changes prompt in Closing. Escape reaches here too, because this
      // button is the CancelButton. Set first: under Mono, setting DialogResult raises Closing.
      _procesCancelButton = true;
      DialogResult = DialogResult.Cancel;

      Close();
    }

    /// <summary>
    /// Saves even when nothing is marked dirty; Apply is then disabled.
    /// </summary>
    private void BtnApply_Click(object sender, EventArgs e)
    {
      try
      {
        ApplySettings();
      }
      catch (Exception ex)
      {
        throw new OptionsDialogApplyException("", ex);
      }
      finally
      {
        _btnApply.Enabled = false;
      }
    }

    /// <summary>
    /// The Help button and F1 share DDPHelpRequested.
    /// </summary>
    private void BtnHelp_Click(object sender, EventArgs e)
    {
      DDPHelpRequested();
    }

    /// <summary>
    /// Down expands a node with children so the arrow moves into them. On Up from a first child, it
    /// climbs to the first ancestor that has a previous sibling and selects that sibling or its
    /// last child. Example: from B's first child, with A (children A.1, A.2) before B, A.2 is
    /// selected.
    /// </summary>
    private void NavigationPane_KeyDown(Object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Down)
      {
        if (_navigationPane.SelectedNode.FirstNode != null)
        {
          _navigationPane.SelectedNode.Expand();
        }
      }

      //-- Pressing up and target next in queue is a child
      if (e.KeyCode == Keys.Up)
      {
        if (_navigationPane.SelectedNode.PrevNode != null)
        {
          _navigationPane.SelectedNode.PrevNode.ExpandAll();
        }

        //-- Pressing up next in queue is a parent in the tree we have to go
        //   find a valid target that actually has something in it..

        if (_navigationPane.SelectedNode.Parent != null)
        {
          if (_navigationPane.SelectedNode == _navigationPane.SelectedNode.Parent.FirstNode)
          {
            TreeNode target = _navigationPane.SelectedNode;

            // Stops at an ancestor that is not a first child, or at a top-level node.
            while (target.Parent.FirstNode == target)
            {
              target = target.Parent;
              if (target.Parent == null)
              {
                break;
              }
            }
            if (target.PrevNode != null)
            {
              _navigationPane.SelectedNode = 0 < target.PrevNode.Nodes.Count ?
                target.PrevNode.LastNode : target.PrevNode;
              e.Handled = true;
            }
          }
        }
      }
    }

    /// <summary>
    /// Every selection change rehosts the page.
    /// </summary>
    private void NavigationPane_AfterSelect(object sender, TreeViewEventArgs e)
    {
      LoadAndHostControl();
    }

    private void OptionsDialog_Closed(object sender, EventArgs e)
    {
      //--clean up page resources
      DestroyControls();
    }

    /// <summary>
    /// Depth-first: a folder is dirty if any descendant is, else by its own control; a node with no
    /// control counts as clean.
    /// </summary>
    private static bool CheckDirty(OptionNode node)
    {
      OptionFolder folderNode = node as OptionFolder;
      if (folderNode != null)
      {
        foreach (OptionNode curNode in folderNode.OptionList)
        {
          if (CheckDirty(curNode))
          {
            return true;
          }
        }
      }

      IOptionControl nodeControl = node.EmbeddedControl;
      if (nodeControl != null)
      {
        return nodeControl.IsDirty;
      }

      return false;
    }

    /// <summary>
    /// Stops at the first dirty folder; Apply and _dataChanged are always set to the same value.
    /// </summary>
    private void CheckDataChanged()
    {
      foreach (OptionFolder curFolder in _topLevelNodes)
      {
        if (CheckDirty(curFolder))
        {
          _btnApply.Enabled = true;
          _dataChanged = true;
          return;
        }
      }

      _btnApply.Enabled = false;
      _dataChanged = false;
    }

    /// <summary>
    /// Rescans the whole tree rather than only the sender, since another page may still be dirty.
    /// </summary>
    private void PageDataChanged(object sender, EventArgs e)
    {
      CheckDataChanged();
    }

    /// <summary>
    /// Ignored when no page is hosted.
    /// </summary>
    private void PageDefaultButtonChanged(object sender, EventArgs e)
    {
      if(_currentControl == null)
        return;

      IOptionControl2 curControl = _currentControl as IOptionControl2;
      if (curControl != null)
      {
        SetDefaultButton(curControl.DefaultButton);
      }
    }

    /// <summary>
    /// After confirmation, resets only the selected page, then rescans dirty state; errors are
    /// rethrown with the node text.
    /// </summary>
    private void BtnReset_Click(object sender, EventArgs e)
    {
      try
      {
        ResourceManager rm =
          new ResourceManager("Callalor.DDP.OptionDialogManager.OptionDialogManager", Assembly.GetExecutingAssembly());
        string msg = rm.GetString("ResetMessage");
        string caption = rm.GetString("MsgBoxTitle");
        DialogResult result =
            MessageBox.Show(msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

        if (result == DialogResult.Yes)
        {
          IOptionControl curControl = _navigationPane.GetControlForSelectedNode();

          if (curControl != null)
          {
            curControl.ResetToDefaults();
          }
          CheckDataChanged();
        }
      }
      catch (Exception ex)
      {
        string nodeMsg = "An error occurred resetting page" + _navigationPane.SelectedNode.Text;
        throw new OptionsDialogResetException(nodeMsg, ex);
      }
    }

    /// <summary>
    /// Apply stays disabled until a page reports dirty. The icon is taken from the desktop frame
    /// form only for a sizable dialog, since the constructor cleared it.
    /// </summary>
    private void OptionsDialog_Load(object sender, EventArgs e)
    {
      _btnApply.Enabled = false;

      IDesktopFrameManager desktopFrame =
        ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
      if (FormBorderStyle == FormBorderStyle.Sizable)
      {
        Form parentForm = Control.FromHandle(desktopFrame.Hwnd) as Form;
        if(parentForm != null) {
          Icon = parentForm.Icon;
        }
      }

      if (_navigationPane == null)
      {
        return;
      }
      // Setting the width to 0 and back forces the tree to lay itself out again.
      int tmpWidth = _navigationPane.Width;
      _navigationPane.Width = 0;
      _navigationPane.Width = tmpWidth;
    }

    /// <summary>
    /// Answering anything but Yes cancels the close, so the dialog stays open with its edits.
    /// </summary>
    private void OptionsDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      //-- don't prompt if the user cancels out.
      if (!_procesCancelButton && _dataChanged)
      {
        ResourceManager rm = 
          new ResourceManager("Callalor.DDP.OptionDialogManager.OptionDialogManager", Assembly.GetExecutingAssembly());
        string msg = rm.GetString("CancelMessage");
        string caption = rm.GetString("MsgBoxTitle");
        DialogResult result =
            MessageBox.Show(msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

        if (result != DialogResult.Yes)
        {
          e.Cancel = true;
          return;
        }
      }
      _navigationPane.Focus();//-- Clean up from mouse issues.
    }

    private void OptionDialogForm_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
      DDPHelpRequested();
    }

    /// <summary>
    /// The node's HelpProvider goes first; the page's own Help runs only if the provider did not
    /// mark help handled. A selection that is not an OptionNode does nothing.
    /// </summary>
    private void DDPHelpRequested()
    {
      try
      {
        bool pageHandledHelp = false;
        IOptionNode curNode = _navigationPane.GetOptionNodeForSelectedTreeNode();
        OptionNode node = curNode as OptionNode;

        if (node != null)
        {
          if (node.HelpProvider != null)
          {
            node.HelpProvider.InvokeHelp(ref pageHandledHelp);
          }
          if (!pageHandledHelp && (curNode.GetControl() != null))
          {
            curNode.GetControl().Help();
          }
        }
      }
      catch (Exception ex)
      {
        string nodeMsg = "An error occurred displaying help for the page " + _navigationPane.SelectedNode.Text;
        throw new OptionsDialogHelpException(nodeMsg, ex);
      }
    }
    #endregion
  }
}
