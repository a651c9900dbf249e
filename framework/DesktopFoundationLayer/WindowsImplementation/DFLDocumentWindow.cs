#region Using directives

using System;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Settings;
using Callalor.DDP.DesktopObjects.Settings.Convert;
using Callalor.DDP.DesktopObjects.Settings.BasicData;

using Callalor.DDP.FoundationObjects.Events;
using Callalor.DDP.FoundationObjects.Types;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FoundationObjects.Services.Logging;
using Callalor.DDP.FoundationObjects.Services.Logging.Events.Task;

using Callalor.DDP.DesktopServices.ViewManager;
using Callalor.DDP.DesktopServices.ApplicationManager;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.DesktopServices.KeyStrokeManager;
using Callalor.DDP.DesktopServices.OptionsManager;
using Callalor.DDP.DesktopServices.ActionManager;

using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation.Settings;

using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Xml.Serialization;
using Callalor.DDP.FoundationObjects.GlobalIdentifiers;
using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation.Actions;


#endregion Using directives 


namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation
{
    #region DFLDocumentWindow
    //----------------------------------------------------------------------------
    /// <summary>
    /// This class is based on the DocumentWindow class and overrides 
    /// the PostCreate and PreDestroy methods.
    /// </summary>
    //----------------------------------------------------------------------------
    public class DFLDocumentWindow : DocumentWindow
    {
        #region Overridden Methods
        /// <summary>
        /// DocumentWindow creation code.
        /// </summary>
        /// <remarks>
        /// Registers the DocumentWindow with the KeyStrokeManager.
        /// This allows the KeyStrokes defined by the ActionManager to work.
        /// </remarks>
        protected internal override void PostCreate()
        {
            // The base creation runs first, so the key stroke manager only receives this window
            // once base creation has finished.
            base.PostCreate();

            // Requires the key stroke manager service to be registered. If the query returns
            // nothing or another type, the as-cast yields null and the next call throws a
            // NullReferenceException.
            IKeyStrokeManager keyStrokeManager = ServiceManager.GetInstance().QueryService(KeyStrokeManagerService.GUID) as IKeyStrokeManager;
            keyStrokeManager.RegisterKeyStroke(this);
        }

        //--------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// DocumentWindow dispose code.
        ///		Deregisters the DocumentWindow from the KeyStrokeManager
        /// </summary>
        //--------------------------------------------------------------------------------------------------------------
        protected internal override void PreDestroy()
        {
            // Base teardown runs first, so this window stays registered for key strokes until base
            // PreDestroy has returned.
            base.PreDestroy();

            // Same precondition as PostCreate: if the key stroke manager service is missing, this
            // throws while the window is being destroyed.
            IKeyStrokeManager keyStrokeManager = ServiceManager.GetInstance().QueryService(KeyStrokeManagerService.GUID) as IKeyStrokeManager;
            keyStrokeManager.UnRegisterKeyStroke(this);
        }
        #endregion Overridden Methods
        #region Fire Raw Events
        //-----------------------------------------------------------------
        /// <summary>
        /// Call this method to signal that the DocumentWindow was activated
        /// </summary>
        //-----------------------------------------------------------------
        public void FireDocumentWindowActivated()
        {
            // DFLDocumentWindowEvents.OnActiveDocumentWindowChanged calls this after the
            // manager-level activation event, so listeners on the window hear of activation last.
            OnDocumentWindowActivated();
        }

        //-----------------------------------------------------------------
        /// <summary>
        /// Call this method to signal that the DocumentWindow was deactivated
        /// </summary>
        //-----------------------------------------------------------------
        public void FireDocumentWindowDeactivated()
        {
            // DFLDocumentWindowEvents.OnActiveDocumentWindowChanged calls this before the
            // manager-level deactivation event, so listeners on the window hear of deactivation
            // first.
            OnDocumentWindowDeactivated();
        }
        #endregion Fire Raw Events
    }
    #endregion DFLDocumentWindow
    #region DFLDocumentWindowCollection

    //-----------------------------------------------------------------
    /// <summary>
    /// This implements the list of DocumentWindows.
    /// It is derived from NameObjectCollectionBase 
    /// providing a simple name value list.
    /// New entries are added with a both a key and a value.
    /// To get a value the key is used.
    /// </summary>
    //-----------------------------------------------------------------
    public class DFLDocumentWindowCollection : NameObjectCollectionBase, IDocumentWindowList
    {
        #region Internal List management
        //-----------------------------------------------------------------
        /// <summary>
        /// Adds a DocumentWindow using its GUID as the key
        /// </summary>
        /// <param name="newWindow">The window to add</param>
        //-----------------------------------------------------------------
        public void Add(DocumentWindow newWindow)
        {
            // The key is the window GUID. With its default constructor, NameObjectCollectionBase
            // compares keys without regard to case and keeps duplicates, so adding a window twice
            // stores two entries. A null window throws here.
            BaseAdd(newWindow.GUID, newWindow);
        }

        #endregion Internal List management

        #region IDocumentWindowList Interface
        //-----------------------------------------------------------------
        /// <summary>
        /// Count
        /// </summary>
        //-----------------------------------------------------------------
        int IDocumentWindowList.Count
        {
            get { return Count; }
        }

        //-----------------------------------------------------------------
        /// <summary>
        /// GetAt
        /// </summary>
        /// <param name="index">The index of the window</param>
        /// <returns>The DocumentWindow at the index</returns>
        //-----------------------------------------------------------------
        DocumentWindow IDocumentWindowList.GetAt(int index)
        {
            // The index follows insertion order. An index outside 0 to Count-1 makes BaseGet throw
            // ArgumentOutOfRangeException.
            return (DocumentWindow)BaseGet(index);
        }

        //-----------------------------------------------------------------
        /// <summary>
        /// GetByGUID
        /// </summary>
        /// <param name="guid">The GUID of the window</param>
        /// <returns>The DocumentWindow with the GUID</returns>
        //-----------------------------------------------------------------
        DocumentWindow IDocumentWindowList.GetByGUID(string guid)
        {
            // Returns null when no entry has this key. With duplicate keys, the entry added first
            // is returned.
            return (DocumentWindow)BaseGet(guid);
        }


        #endregion IDocumentWindowList Interface
    }
    #endregion DFLDocumentWindowCollection
    #region DFLDocumentWindowEvents

    //-----------------------------------------------------------------------
    /// <summary>
    /// Implements the Event Raising for the Window System
    /// </summary>
    //-----------------------------------------------------------------------
    public class DFLDocumentWindowEvents : DocumentWindowManagerEvents
    {
        //--------------------------------------------------------------------
        // Class Member
        //--------------------------------------------------------------------
        #region private Member
        private DocumentWindowManagerEventHandler _documentWindowOpened;
        private DocumentWindowManagerEventHandler _documentWindowClosed;
        private DocumentWindowManagerQueryCloseEventHandler _documentWindowCloseQueried;
        private DocumentWindowManagerActiveDocumentWindowChangedEventHandler _activeDocumentWindowChanged;
        private DocumentWindowManagerEventHandler _documentWindowDeactivated;
        private DocumentWindowManagerEventHandler _documentWindowActivated;
        private DocumentWindowManagerActiveWindowChangedEventHandler _activeWindowChanged;
        private DocumentWindowManagerEventHandler _windowActiveStateChanged;
        private EventHandler _mdiStyleChanged;
        private DocumentWindowManagerFreezeEventHandler _freezeChanged;
        private EventHandler _clientSizeChanged;

        /// <summary>
        /// The last window passed to OnActiveDocumentWindowChanged. It suppresses repeated
        /// notifications for the same window and becomes PreviousWindow in the next change.
        /// </summary>
        private Window _previousActiveDocWindow;
        /// <summary>
        /// The last window passed to OnWindowActivated. A further activation of the same window
        /// raises nothing.
        /// </summary>
        private Window _previousActiveWindow;
        #endregion private Member
        //--------------------------------------------------------------------
        // Class Methods
        //--------------------------------------------------------------------
        #region public Class Methods
        //--------------------------------------------------------------------
        /// <summary>
        /// Fired when a document window is opened
        /// </summary>
        //--------------------------------------------------------------------
        public override event DocumentWindowManagerEventHandler DocumentWindowOpened
        {
            // Synchronized locks this instance, so adding and removing handlers on all of these
            // events is serialized across threads.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _documentWindowOpened += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _documentWindowOpened -= value; }
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Fired when the window is closed
        /// </summary>
        //--------------------------------------------------------------------
        public override event DocumentWindowManagerEventHandler DocumentWindowClosed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _documentWindowClosed += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _documentWindowClosed -= value; }
        }
        //--------------------------------------------------------------------
        /// <summary>
        /// Fired to query whether the window may be closed
        /// </summary>
        //--------------------------------------------------------------------
        public override event DocumentWindowManagerQueryCloseEventHandler DocumentWindowQueryClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _documentWindowCloseQueried += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _documentWindowCloseQueried -= value; }
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Fired when the WindowManager receives the message that the ActiveDocumentWindow has changed.
        /// upstream
        /// </summary>
        //--------------------------------------------------------------------
        public override event DocumentWindowManagerActiveDocumentWindowChangedEventHandler ActiveDocumentWindowChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _activeDocumentWindowChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _activeDocumentWindowChanged -= value; }
        }
        //--------------------------------------------------------------------
        /// <summary>
        /// Fired when by DefaultActivation when the ActiveDocumentWindow is deactivated    
        /// </summary>
        //--------------------------------------------------------------------
        public override event DocumentWindowManagerEventHandler DocumentWindowDeactivated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _documentWindowDeactivated += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _documentWindowDeactivated -= value; }

        }
        //--------------------------------------------------------------------
        /// <summary>
        /// Fired when by DefaultActivation when the ActiveDocumentWindow is activated    
        /// </summary>
        //--------------------------------------------------------------------
        public override event DocumentWindowManagerEventHandler DocumentWindowActivated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _documentWindowActivated += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _documentWindowActivated -= value; }

        }
        //-------------------------------------------------------------------
        /// <summary>
        /// Fired when a  window is activated
        /// </summary>
        //--------------------------------------------------------------------
        public override event DocumentWindowManagerActiveWindowChangedEventHandler WindowActivated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _activeWindowChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _activeWindowChanged -= value; }
        }
        //--------------------------------------------------------------------
        /// <summary>
        /// Fired when the active state of a window changes
        /// </summary>
        //--------------------------------------------------------------------
        public override event DocumentWindowManagerEventHandler WindowActiveStateChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _windowActiveStateChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _windowActiveStateChanged -= value; }
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Fired  when the Mdi style is changed
        /// </summary>
        //--------------------------------------------------------------------
        public override event EventHandler MDIStyleChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _mdiStyleChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _mdiStyleChanged -= value; }
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Fired when window Freeze value is changed
        /// </summary>
        //--------------------------------------------------------------------
        public override event DocumentWindowManagerFreezeEventHandler FreezeChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _freezeChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _freezeChanged -= value; }
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Fired to indicate that the Client Size of the MDI Container has changed. Upstream
        /// </summary>
        //--------------------------------------------------------------------
        public override event EventHandler MDIContainerSizeChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _clientSizeChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _clientSizeChanged -= value; }
        }
        //--------------------------------------------------------------------
        /// <summary>
        /// Raises the MDIContainerSizeChanged event
        /// </summary>
        //--------------------------------------------------------------------
        public void OnMDIContainerSizeChanged(object sender)
        {
            // Handlers receive this object as sender, not the sender that was passed in.
            if (_clientSizeChanged != null)
            {
                _clientSizeChanged(this, EventArgs.Empty);
            }
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Raises the DocumentWindowOpened event
        /// </summary>
        //--------------------------------------------------------------------
        public void OnDocumentWindowOpened(object sender, DocumentWindowManagerEventArgs args)
        {
            if (_documentWindowOpened != null)
            {
                _documentWindowOpened(sender, args);
            }
        }
        //--------------------------------------------------------------------
        /// <summary>
        /// Raises the DocumentWindowClosed event
        /// </summary>
        //--------------------------------------------------------------------
        public void OnDocumentWindowClosed(object sender, DocumentWindowManagerEventArgs args)
        {
            // Handlers still see the closed window before the stored active references are cleared
            // below.
            if (_documentWindowClosed != null)
            {
                _documentWindowClosed(sender, args);
            }
            // Catch wrong pre-Activation events
            if (_previousActiveWindow == args.Source)
            {
                // Forgetting the closed window keeps it from being passed on as PreviousWindow. A
                // later activation of the same object then raises its events again.
                _previousActiveWindow = null;
            }
            if (_previousActiveDocWindow == args.Source)
            {
                _previousActiveDocWindow = null;
            }
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Raises the WindowActivated event when the active window changes
        /// </summary>
        /// <param name="window">The activated window</param>
        //--------------------------------------------------------------------
        public void OnWindowActivated(object sender, Window window)
        {
            // Raises only on an actual change, so activating the same window twice gives one
            // event. Passing null after a window counts as a change.
            if (_previousActiveWindow != window)
            {
                // This is stored before handlers run. A handler that activates the same window
                // again therefore re-enters and returns without raising anything.
                _previousActiveWindow = window;
                if (_activeWindowChanged != null)
                {
                    _activeWindowChanged(sender, new DocumentWindowManagerActiveWindowChangedEventArgs(window));
                }
            }
        }
        //--------------------------------------------------------------------
        /// <summary>
        /// Forgets a closed tool window as the previously active window
        /// </summary>
        /// <param name="window">The closed tool window</param>
        //--------------------------------------------------------------------
        public void OnToolWindowClosed(object sender, ToolWindow window)
        {
            // Catch wrong pre-Activation events
            if (_previousActiveWindow == window)
            {
                // For tool windows, only the active-window reference is checked. The
                // document-window reference is left as it is.
                _previousActiveWindow = null;
            }
        }
        //--------------------------------------------------------------------
        /// <summary>
        /// Queries all handlers whether the document window may be closed
        /// </summary>
        //--------------------------------------------------------------------
        public void OnDocumentWindowQueryClose(object sender, DocumentWindowManagerQueryCloseEventArgs args)
        {
            // With no handlers subscribed, args.Close keeps whatever value the caller set.
            if (_documentWindowCloseQueried != null)
            {
                // The result starts at Cancel. It becomes Ok only when a handler finishes with
                // args.Close at Ok after the last handler that threw.
                CloseDocumentWindow nextQueryResult = CloseDocumentWindow.Cancel;
                // Get the List of Handled in Manager
                Delegate[] InvokeList = _documentWindowCloseQueried.GetInvocationList();
                DocumentWindowManagerQueryCloseEventHandler queryCloseHandler;
                // Handlers are called one at a time from the invocation list. This lets each
                // answer be checked, and a handler that throws does not skip the rest.
                foreach (Delegate queryClose in InvokeList)
                {
                    queryCloseHandler = (DocumentWindowManagerQueryCloseEventHandler)queryClose;
                    // Invoke
                    try
                    {
                        // All handlers share args, so the args.Close left by one handler is what
                        // the next one sees and what is tested after it.
                        queryCloseHandler(sender, args);
                        // Abort?
                        if (args.Close == CloseDocumentWindow.No)
                        {
                            // No ends the query at once. args.Close stays No and the remaining
                            // handlers are not asked.
                            return;
                        }
                        if (args.Close == CloseDocumentWindow.Ok)
                        {
                            nextQueryResult = CloseDocumentWindow.Ok;
                        }
                    }
                    // One of the invocations threw an exception
                    catch (Exception exception)
                    {
                        // The exception is reported, not rethrown, and the query goes on with the
                        // next handler.
                        BaseConfigLoader.BaseConfigLoader.DoReport(new DocumentWindowOpenCloseException(exception));
                        // A throw discards any Ok gathered so far, but a later handler finishing
                        // with Ok restores it. Example: A answers Ok and B throws, giving Cancel.
                        // A throws and B answers Ok, giving Ok.
                        nextQueryResult = CloseDocumentWindow.Cancel;
                    }
                }
                // Reached only when no handler answered No.
                args.Close = nextQueryResult;
            }
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Raises the deactivation, change and activation events for a new active document window
        /// </summary>
        /// <param name="newWindow">The new active window</param>
        //--------------------------------------------------------------------
        public void OnActiveDocumentWindowChanged(object sender, Window newWindow)
        {
            // Nothing is raised when the same window is reported again.
            if (_previousActiveDocWindow != newWindow)
            {
                // Compose Event Args
                DocumentWindowManagerActiveDocumentChangedEventArgs args = new DocumentWindowManagerActiveDocumentChangedEventArgs(_previousActiveDocWindow, newWindow);
                // Remember this is an Indicator for Pre-Activation Branching
                _previousActiveDocWindow = newWindow;
                // The args were built before _previousActiveDocWindow was overwritten, so
                // PreviousWindow is the window being left. It is null on first activation or after
                // that window closed. A window that is not a DFLDocumentWindow gets no
                // deactivation calls.
                DFLDocumentWindow previous = args.PreviousWindow as DFLDocumentWindow;
                // Deactivate previous Doc in all Series
                if (previous != null)
                {
                    // The order is: the window's own deactivation, manager deactivation, the
                    // change event, manager activation, then the window's own activation.
                    previous.FireDocumentWindowDeactivated();
                    if (_documentWindowDeactivated != null)
                    {
                        _documentWindowDeactivated(sender, new DocumentWindowManagerEventArgs(previous));
                    }
                }
                // First Delegate WindowManager Action
                if (_activeDocumentWindowChanged != null)
                {
                    // Raised on every change, even when neither window is a DFLDocumentWindow.
                    _activeDocumentWindowChanged(sender, args);
                }
                DFLDocumentWindow newActiveWindow = args.NewWindow as DFLDocumentWindow;
                // Continue only for DFL
                if (newActiveWindow != null)
                {
                    if (_documentWindowActivated != null)
                    {
                        _documentWindowActivated(sender, new DocumentWindowManagerEventArgs(newActiveWindow));
                    }
                    newActiveWindow.FireDocumentWindowActivated();
                }
            }
        }
        //--------------------------------------------------------------------
        /// <summary>
        /// Raises the WindowActiveStateChanged event
        /// </summary>
        //--------------------------------------------------------------------
        public void OnWindowActiveStateChanged(object sender, DocumentWindowManagerEventArgs args)
        {
            if (_windowActiveStateChanged != null)
            {
                _windowActiveStateChanged(sender, args);
            }
        }
        //--------------------------------------------------------------------
        /// <summary>
        /// Raises the MDIStyleChanged event
        /// </summary>
        //--------------------------------------------------------------------
        public void OnMDIStyleChanged(object sender, EventArgs args)
        {
            if (_mdiStyleChanged != null)
            {
                _mdiStyleChanged(sender, args);
            }
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Raises the FreezeChanged event
        /// </summary>
        /// <param name="freezeArgs">The freeze event arguments</param>
        //--------------------------------------------------------------------
        public void OnFreezeChanged(object sender, DocumentWindowManagerFreezeEventArgs freezeArgs)
        {
            if (_freezeChanged != null)
            {
                _freezeChanged(sender, freezeArgs);
            }
        }
        #endregion  public Class Methods
    }

    #endregion DFLDocumentWindowEvents
}
