using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Callalor.DDP.BaseUtils;
using Callalor.DDP.BaseUtils.CommandLineHelper;
using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.EngineeringDesktop.Exceptions;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.EngineeringDesktop.LanguageResources;
using Callalor.DDP.FoundationObjects.Exceptions;
using Syncfusion.Runtime.Serialization;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms.Tools.XPMenus;

namespace Callalor.DDP.EngineeringDesktop
{
	/// <summary>
	/// Handles all aspects of MDI management.
	/// </summary>
	public class ENGTabbedMDIManager : TabbedMDIManager
	{
	  #region Public methods

    /// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="frameWindow">The frame window of the MDI application.</param>
		/// <remarks>
		/// <b>Description:</b>
		/// The constructor initializes a new instance of the <b>ENGTabbedMDIManager</b> class.
		/// </remarks>
		public ENGTabbedMDIManager(ENGFrameWindow frameWindow)
		{
			//Save reference to STSRoutedframeWindow
			_engFrameWindow = frameWindow;

			//By default the placement name for TabbedMDI Form will be the name of the type
			//that is instantiating this TabbedMdiManager
			//This is important to note because there are bugs in locating this type name
			//in certain code bases.
			//If there are problems w/ persisting settings when the Form is created 
			//non-dynamically, the set the default placement name here as user must set the Form Name property

      //We are going to use form name instead of type name
      base.UseFormNameForLayoutPersistence = true;

      // Layouts are persisted by form name by default. The useNotFormName command line argument
      // switches back to type names.
      CommandLineHelper commandLineHelper = CommandLineHelper.GetInstance();
      //command line argument wants to use always type based name
      bool argUseTypeName = commandLineHelper.ContainsCommandArg("useNotFormName", true);
      if (argUseTypeName)
      {
        //command line argument wants to use always type based name
        base.UseFormNameForLayoutPersistence = false;
      }
		}

	  #endregion

	  #region Internal methods
   
	  #region Context Menu

    /// <summary>
    /// Handle the BeforePopup event of the context Menu.
    /// </summary>
    /// <param name="sender">Object which fires the event.</param>
    /// <param name="e">Event arguments.</param>
    protected override void ContextMenu_BeforePopup(object sender, CancelEventArgs e)
    {
      // The base class fills the menu first, so the translation below works on the final entries.
      base.ContextMenu_BeforePopup (sender, e);

      // A new ResourceManager is created for each popup. GetString looks texts up for the current
      // UI culture.
      ResourceManager resourceManager = new ResourceManager("LanguageResources.LanguageResources",  
        Assembly.GetAssembly(typeof(LanguageResources.LanguageResources)));

      // Only a ParentBarItem sender has items to translate. Any other sender is left as the base
      // class built it.
      ParentBarItem parentBarItem = sender as ParentBarItem;
      if (parentBarItem != null)
      {
        for (int i = 0; i < parentBarItem.Items.Count ; i++)
        {
          BarItem barItem = parentBarItem.Items[i];
          TranslateText(barItem, resourceManager);
        }
      }
    }

    /// <summary>
    /// Method to translate the contextmenu
    /// </summary>
    /// <param name="barItem">context Menu which should be processed</param>
    /// <param name="resourceManager">Language resource of the application</param>
    protected void TranslateText(BarItem barItem, ResourceManager resourceManager)
    {
      // resourceKeys and defaultCaptions are parallel arrays: index i pairs a resource key with the
      // default English caption of the same entry. Both must keep the same length and order.
      string[] resourceKeys = {"mdisysmenu_close", "DocumentWindowMoveToPreviousTabGroup", "DocumentWindowMoveToNextTabGroup", "Cancel", 
                             "DocumentWindowNewHorizontalTabGroup", "DocumentWindowNewVerticalTabGroup"};
      string[] defaultCaptions = {"&Close", "Move Previous","Move Next","C&ancel","New Hori&zontal Tab Group", "New &Vertical Tab Group"};

      // An item matches either by its default caption or by the text stored for that key on an
      // earlier popup, because after the first popup the item already shows the translated text.
      for (int i = 0; i< defaultCaptions.Length; i++)
      {
        //translate MDIsysMenu
        if (barItem.Text == defaultCaptions[i] || (_currentTextForMenuEntries.Contains(resourceKeys[i]) && barItem.Text == (string)_currentTextForMenuEntries[resourceKeys[i]]))
        {
          barItem.Text = resourceManager.GetString(resourceKeys[i]);
          // Remove comes before Add because Hashtable.Add throws on a duplicate key. The table
          // keeps only the latest text for each key.
          if (_currentTextForMenuEntries.Contains(resourceKeys[i]))
          {
            _currentTextForMenuEntries.Remove(resourceKeys[i]);
          }
          _currentTextForMenuEntries.Add(resourceKeys[i], barItem.Text);
        }
      }
    }
    #endregion

  #region MDIManager

    /// <summary>
    ///  Wrapper function of base class method.
    /// </summary>
    /// <remarks>
    /// <b>Description:</b>
    /// The method calls the corresponding method of the wrapped class
    /// </remarks>
    internal void ENGLockHostFormUpdate()
    {
      // Every wrapper in this region rethrows library failures as SyncFusionException, so callers
      // handle a single exception type.
      try
      {
        LockHostFormUpdate();
      }
      catch (Exception ex)
      {
        throw new SyncFusionException(ex);
      }
    }

    /// <summary>
    /// Wrapper function of base class method.
    /// </summary>
    /// <remarks>
    /// <b>Description:</b>
    /// The method calls the corresponding method of the wrapped class
    /// </remarks>
    internal void ENGUnlockHostFormUpdate()
    {
      try
      {
        UnlockHostFormUpdate();
      }
      catch (Exception ex)
      {
        throw new SyncFusionException(ex);
      }
    }

    /// <summary>
    /// Wrapper function of base class method.
    /// </summary>
    /// <param name="mdiChild">form for this tooltip is able</param>
    /// <param name="tooltip">new tooltip</param>
    internal void ENGSetTooltip(Form mdiChild, string tooltip)
    {
      try
      {
        SetTooltip (mdiChild, tooltip);
      }
      catch (Exception ex)
      {
        throw new SyncFusionException(ex);
      }
    }

    /// <summary>
    /// Create a new horizontal group.
    /// </summary>
    /// <remarks>
    /// <b>Description:</b>
    /// The method calls the corresponding method of the wrapped class.
    /// </remarks>
    internal void ENGCreateNewHorizontalGroup()
    {
      try
      {
        CreateNewHorizontalGroup();
      }
      catch (Exception ex)
      {
        throw new SyncFusionException(ex);
      }
    }

    /// <summary>
    /// Create a new vertical group.
    /// </summary>
    /// <remarks>
    /// <b>Description:</b>
    /// The method calls the corresponding method of the wrapped class.
    /// </remarks>
    internal void ENGCreateNewVerticalGroup()
    {
      try
      {
        CreateNewVerticalGroup();
      }
      catch (Exception ex)
      {
        throw new SyncFusionException(ex);
      }
    }

    /// <summary>
    /// Attaches to the specified MDI container.
    /// If there is a container control that was previously attached to,
    /// it is detached before attaching to new container.
    /// Subscribes to the MDI container's events.
    /// </summary> 
    /// <param name="mdiContainer">The Mdi container to attach to.</param>
    /// <remarks>
    /// <b>Description:</b>
    /// The method calls the corresponding method of the wrapped class
    /// </remarks>
    internal void ENGAttachToMdiContainer (System.Windows.Forms.Form mdiContainer)
    {
      try
      {
        // Avoid the floating windows are reported as Minimized from STSWindowPlacementHelper, 
        // during switching to MDI state.
        ENGWindowPlacementHelper.IgnoreWindowStateChanges = true;

        // we want to distinguish between the change of the MDIContainer size caused by the window state of the
        // main window or by, for example, docking of a window. Therefore we switch off the handling of
        // the MDIClient size during the operation.
        GetMdiClientFromParentWindow();
        // The size handler is removed here and added again only in ENGDetachFromMdiContainer, so
        // MDI client size changes are not forwarded while attached. The ignore flag is reset in
        // finally even if attaching throws.
        if(_mdiClient != null)
        {
          _mdiClient.SizeChanged -= new EventHandler(mdiClient_SizeChanged);
        }

        AttachToMdiContainer(mdiContainer);
      }
      catch (Exception ex)
      {
        throw new SyncFusionException(ex);
      }
      finally
      {
        // Avoid the floating windows are reported as Minimized from STSWindowPlacementHelper, 
        // during switching to MDI state.
        ENGWindowPlacementHelper.IgnoreWindowStateChanges = false;
      }
    }

    /// <summary>
    /// Detach from the current MDI container.
    /// </summary>
    /// <param name="mdiContainer">The Mdi container to detach.</param>
    /// <param name="setCascade">Boolean that determines whether to set Mdi children back 
    /// to cascaded state when detaching from Mdi mode.</param>
    /// <remarks>
    /// <b>Description:</b>
    /// The method calls the corresponding method of the wrapped class.
    /// </remarks>
    internal void ENGDetachFromMdiContainer(Form mdiContainer, bool setCascade)
    {
      try
      {
        DetachFromMdiContainer(mdiContainer, setCascade);

        // restore situation
        GetMdiClientFromParentWindow();
        // Size forwarding is restored after detaching. This runs only if DetachFromMdiContainer
        // did not throw.
        if(_mdiClient != null)
        {
          _mdiClient.SizeChanged += new EventHandler(mdiClient_SizeChanged);
        }
      }
      catch (Exception ex)
      {
        throw new SyncFusionException(ex);
      }
    }

    /// <summary>
    /// Forwards MDI client size changes to the window manager. This handler is only subscribed
    /// while not attached to an MDI container.
    /// </summary>
    private void mdiClient_SizeChanged(object sender, EventArgs e)
    {
      // Avoid deferring when no workbench is available
      if(_engFrameWindow != null && _engFrameWindow.WindowManager != null)
      {
        // The MDIContainer size has been changed
        _engFrameWindow.WindowManager.OnMdiContainerSizeChanged();
      }
    }

    /// <summary>
    /// Wrapper function of base class method.
    /// </summary>
    /// <param name="ser">AppStateSerializer with the layout information</param>
    /// <returns>Returns true, if layout has been read from AppStateSerializer, otherwise false.</returns>
    /// <remarks>
    /// <b>Description:</b>
    /// The method calls the corresponding method of the wrapped class.
    /// </remarks>
    internal bool ENGLoadTabGroupStates (AppStateSerializer ser)
    {
      try
      {
        return LoadTabGroupStates(ser);
      }
      catch (Exception ex)
      {
        throw new SyncFusionException(ex);
      }
    }

    /// <summary>
    /// Wrapper function of base class method.
    /// </summary>
    /// <param name="ser">AppStateSerializer with the layout information</param>
    /// <returns>Returns true</returns>
    /// <remarks>
    /// <b>Description:</b>
    /// The method calls the corresponding method of the wrapped class.
    /// </remarks>
    internal bool ENGSaveTabGroupStates (AppStateSerializer ser)
    {
      try
      {
        return SaveTabGroupStates (ser);
      }
      catch (Exception ex)
      {
        throw new SyncFusionException(ex);
      }
    }

    /// <summary>
    /// Wrapper function of base class method.
    /// </summary>
    /// <param name="form">Form</param>
    /// <returns>Returns TabPageAdv-Object</returns>
    /// <remarks>
    /// <b>Description:</b>
    /// The method calls the corresponding method of the wrapped class.
    /// </remarks>
    internal TabPageAdv ENGGetTabPageAdvFromForm (Form form)
    {
      try
      {
        //Get TabPageAdv from form
        return GetTabPageAdvFromForm(form);
      }
      catch (Exception ex)
      {
        throw new SyncFusionException(ex);
      }
    }

    /// <summary>
    /// Wrapper function of base class method.
    /// </summary>
    /// <param name="form">Form</param>
    /// <returns>Returns TabHost-Object</returns>
    /// <remarks>
    /// <b>Description:</b>
    /// The method calls the corresponding method of the wrapped class.
    /// </remarks>
    internal TabHost ENGGetTabHostFromForm (Form form)
    {
      try
      {
        //Get TabHost from form
        return GetTabHostFromForm(form);
      }
      catch (Exception ex)
      {
        throw new SyncFusionException(ex);
      }
    }

    /// <summary>
    /// Get the Form to be temporaryBeActivated.
    /// </summary>
    /// <param name="currentForm">Form</param>
    /// <returns>Returns Form-Object</returns>
    internal Form GetFormToTemporaryBeActivated(Form currentForm)
    {
      //Get CurrentTabHost
      TabHost currentTabHost = ENGGetTabHostFromForm(currentForm);
      // Returns another form to activate in place of currentForm. It picks a different tab in the
      // same group when there is one, otherwise the selected tab of the first other group. Returns
      // null if neither exists or the form has no tab host.
      if (currentTabHost != null)
      {
        //Get MDITabPanel
        MDITabPanel mdiTabPanel = currentTabHost.MDITabPanel;
        //Get Other TabAdv
        if (mdiTabPanel.TabPages.Count > 1)
        {
          // The first tab whose form differs is returned, which need not be a neighbour of the
          // current tab.
          foreach (TabPageAdv tabPageAdv in mdiTabPanel.TabPages)
          {
            // Each tab's Tag holds its MDI form and is compared by reference.
            if (tabPageAdv.Tag != currentForm)
            {
              //Return
              return tabPageAdv.Tag as Form;
            }
          }
        }
          //Get OtherTabHost, TabPage and return Tag as Form
        else
        {
          //Search for another tabMan
          TabHost otherHost = null;
          // Only the first other group is considered. If it has no selected tab the result is
          // null, even when further groups exist.
          foreach (TabHost host in this.TabGroupHosts)
          {
            if (host != currentTabHost)
            {
              otherHost = host;
              break;
            }
          }
          if (otherHost != null && otherHost.MDITabPanel != null
            && otherHost.MDITabPanel.SelectedTab != null)
          {
            //Return
            return otherHost.MDITabPanel.SelectedTab.Tag as Form;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Get the index of the tab group, where the form is connected.
    /// </summary>
    /// <param name="form">Reference to the form, for which the index of the tab group is returned.</param>
    /// <returns>Returns the index of the tab group, where the form is connected.
    ///   If not connected, return -1.</returns>
    internal int GetTabGroupIndex(Form form)
    {
      // The index follows the order of TabGroupHosts. A form without a host, or whose host is not
      // listed, gives -1.
      TabHost[] tabHostCollection = TabGroupHosts;
      TabHost host = ENGGetTabHostFromForm(form);

      // Check whether tab host is available
      if((tabHostCollection != null) && (host != null))
      {
        for (int currentHostIndex = 0; currentHostIndex < tabHostCollection.Length; currentHostIndex++)
        {
          // Check with reference equal
          if(host == tabHostCollection[currentHostIndex])
          {
            // Index found
            return currentHostIndex;
          }
        }
      }

      // Index not found
      return -1;
    }

    /// <summary>
    /// Get the index of the tab, where the form is connected.
    /// </summary>
    /// <param name="form">Reference to the form, for which the index of the tab group is returned.</param>
    /// <returns>Returns the index of the tab, where the form is connected.
    ///   If not connected, -1 is returned.</returns>
    internal int GetTabIndex(Form form)
    {
      // The index counts tab pages in panel order, starting at 0. A form without a host or tab
      // gives -1.
      TabHost host = ENGGetTabHostFromForm(form);

      if(host != null)
      {
        MDITabPanel tabPanel = host.MDITabPanel;
        if((tabPanel != null) && (tabPanel.TabPages != null))
        {
          int currentTabIndex = 0;
          foreach (TabPageAdv currentTabPage in tabPanel.TabPages)
          {
            if(currentTabPage.Tag == form)
            {
              // tab found
              return currentTabIndex;
            }
            currentTabIndex++;
          }
        }
      }

      // tab not found
      return -1;
    }
    #endregion
  
    #region MDIManager handling

    /// <summary>
    /// Lock updating of engineering frame window.
    /// </summary>
    /// <returns>Returns true, if the lock was performed successfull, otherwise false.</returns>
    internal bool ENGLockMDIClientUpdate()
    {
      // Safety
      if(_updateMDIClientLocked == true)
      {
        // control update already locked
        return false;
      }

      // nessesary to do it ?
      GetMdiClientFromParentWindow();
      // Without an MdiClient the lock fails and the flag stays unset.
      if(_mdiClient == null)
      {
        return false;
      }

      // Drawing is suspended only if a handle exists, but the lock flag is set either way. Every
      // true result must be paired with ENGUnlockMDIClientUpdate, or later locks return false.
      if(_mdiClient.IsHandleCreated == true)
      {
        NativeAPIHelper.SuspendWindowDrawing(_mdiClient.Handle);
      }
      _updateMDIClientLocked = true;
      return true;
    }

    //-----================================================-----
    private void mdiClient_HandleDestroyed(object sender, EventArgs e)
    {
      // Dropping the cached client lets GetMdiClientFromParentWindow find and watch a recreated
      // MdiClient on its next call.
      _mdiClient.HandleDestroyed -= new EventHandler(mdiClient_HandleDestroyed);
      _mdiClient.SizeChanged -= new EventHandler(mdiClient_SizeChanged);
      _mdiClient = null;
    }

    //-----================================================-----
    internal Size MDIContainerSize
    {
      get
      {
        // Size.Empty is returned when the frame window has no MdiClient.
        Size mdiContainerSize = Size.Empty;
        GetMdiClientFromParentWindow();
        if(_mdiClient != null)
        {
          // Get the client area rectangle
          mdiContainerSize = _mdiClient.Size;
        }
        return mdiContainerSize;
      }
    }

    //-----================================================-----
    private void GetMdiClientFromParentWindow ()
    {
      // do it only once
      if(_mdiClient != null)
      {
        return;
      }

      // get mdi client defined in frame window
      if(_engFrameWindow != null)
      {
        // Only direct children of the frame window are searched. The first MdiClient found is
        // cached and watched for handle destruction, but its size changes are not subscribed here.
        foreach (Control control in _engFrameWindow.Controls)
        {
          if(control is MdiClient)
          {
            _mdiClient = control as MdiClient;
            _mdiClient.HandleDestroyed += new EventHandler (mdiClient_HandleDestroyed);
            break;
          }
        }
      }
    }

    /// <summary>
    /// Unlock updating of engineering frame window
    /// </summary>
    public void ENGUnlockMDIClientUpdate()
    {
      // is Lock active ? 
      if(_updateMDIClientLocked == false)
      {
        return;
      }

      // release only if instance is still available
      if(_mdiClient != null && _mdiClient.IsHandleCreated == true)
      {
        // Drawing is resumed only if the cached client still has a handle. The flag is cleared
        // either way, so the next lock can succeed.
        NativeAPIHelper.ResumeWindowDrawing(_mdiClient.Handle);
      }

      // reset lock flag
      _updateMDIClientLocked = false;
    }
	  #endregion
	  #endregion

	  #region Protected methods

    /// <summary>
    /// Processes Windows Key command shortcuts
    /// </summary>
    /// <param name="keyData">One of the System.Windows.Forms.Keys values representing the keyboard shortcut.</param>
    /// <param name="isSysKeyDown">Flag, if the window menu key was pressed.</param>
    /// <returns>Returns true, when the key is processed.</returns>
    /// <remarks>
    /// <b>Description:</b>
    /// The method handles the window switching shortcuts and passes all other keys to the wrapped class.
    /// </remarks>
    public override bool ProcessCmdKey(Keys keyData, bool isSysKeyDown)
    {
      // check for environment is available
      IDesktopFrameManager desktopFrameManager = _engFrameWindow.DesktopFrameManager;
      // A disabled frame manager window means a modal dialog is open. Returning false leaves the
      // key to that dialog.
      if(desktopFrameManager != null)
      {
        // if there is a modal dialog active, all needed activate operations will be done from
        // the FrameManager
        if(NativeAPI.IsWindowEnabled(desktopFrameManager.Hwnd) == false)
        {
          // let modal dialog decide
          return false;
        }
      }

      bool processKey = false;
      // Ctrl+Tab and Ctrl+Shift+Tab are handled by the window manager instead of the base class,
      // and the key counts as processed.
      if(keyData == (Keys.Control | Keys.Tab))
      {
        _engFrameWindow.WindowManager.ActivateNextWindow();
        
        processKey = true;
      }
      else if(keyData == (Keys.Control | Keys.Tab | Keys.Shift))
      {
        _engFrameWindow.WindowManager.ActivatePreviousWindow();
        
        processKey = true;
      }
      else if (keyData == (Keys.F4 | Keys.Control | Keys.Shift) )
      {
        // disable closing active tabpage with ctrl + shift + F4
        // Return true so the key isn't processed by the control with focus
        //SyncFusion OnKeyDown(..) will close the tab page.

        processKey = true;
      }
      if( processKey )
        return true;

      // All other keys, including combinations not matched above, go to the base class.
      return base.ProcessCmdKey(keyData, isSysKeyDown);
    }
    #endregion

    #region Private fields
    /// <summary>
    /// True between a successful lock and the matching unlock. While it is set, a further lock
    /// returns false.
    /// </summary>
    private bool _updateMDIClientLocked;
    private readonly ENGFrameWindow _engFrameWindow;
    private MdiClient _mdiClient;
    /// <summary>
    /// Maps each resource key to the text last written into its menu item, so an item that is
    /// already translated is recognised on the next popup.
    /// </summary>
    private readonly Hashtable _currentTextForMenuEntries = new Hashtable();
    #endregion
  }
}
