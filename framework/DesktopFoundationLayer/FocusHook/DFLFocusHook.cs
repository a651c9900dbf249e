/*
 * Tracks which registered window of the thread holds keyboard focus and reports changes as
 * GotFocus and LostFocus events. SetHook installs two hooks on the calling thread; HookCallWndProc
 * and HookProcRet unmarshal each message and pass it to CallWndProc or CallWndProcRet, which climb
 * the parent chain to a handle registered through AddObservedWindow. Focus changes are not raised
 * inside the hooks: they are posted through the thread-safe event manager under IDs made in the
 * constructor, and Events_MessageReceived turns them into events. Three info strings keep the
 * current, previous and captured window info, and closing dialogs sends an activation message to
 * the frame window.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using Callalor.DDP.BaseUtils.NativeImplementation;

using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopObjects.Hook.System;
using Callalor.DDP.DesktopServices.ThreadSafeEventManager;
using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.BaseUtils.Win32APIHelper;
using System.Collections.Generic;
using Callalor.DDP.BarInterface;

namespace Callalor.DDP.DesktopFoundationLayer.FocusHook
{
    public class DFLFocusHook : IDisposable
    {
        #region Field

        private const int WM_SHOWWINDOW = 0x0018;
        private const int WM_DESTROY = 0x0002;
        private const int WM_CLOSE = 0x0010;
        private const uint GW_OWNER = 4;
        /// <summary>
        /// Private message to the frame window: it is posted with wParam 1 after activation or
        /// after customize and IDialogBase dialogs close, and sent synchronously with wParam zero
        /// when another kind of dialog is destroyed.
        /// </summary>
        private const uint MESSAGE_DDP_FILE_ACTIVATION = 2024;
       
		/// <summary>
		/// Handles returned by SetWindowsHookEx; zero means no hook is installed, which UnHook
		/// relies on.
		/// </summary>
		protected int _hookID;
	    /// <summary>
	    /// The delegate is held in a field so the garbage collector keeps it alive while native
	    /// code still holds the callback.
	    /// </summary>
	    protected NativeAPI.HookProc _hookProc;
        private readonly IThreadSafeEventManager _eventManager = null;
        private DFLDesktopFrameManager _desktopFrameManager = null;
        /// <summary>
        /// IDs generated once in the constructor; Events_MessageReceived compares against them to
        /// choose what to do with a posted message.
        /// </summary>
        private readonly int EVENT_ID_GOTFOCUS;
        private readonly int EVENT_ID_LOSTFOCUS;
        private readonly int EVENT_ID_BRINGTOFRONT;
        /// <summary>
        /// Observed windows mapped to the info string reported in events; every lookup climbs from
        /// a child window upward until it meets a key here.
        /// </summary>
        protected Dictionary<IntPtr, string> _windowList = new Dictionary<IntPtr, string>();
        
        protected NativeAPI.HookProc _hookProcAfter;
        private GotFocusEventHandler GotFocusEvent;
        private LostFocusEventHandler LostFocusEvent;
        
        /// <summary>
        /// Info of the window last reported through GotFocus; a repeated GotFocus with the same
        /// info is dropped until LostFocus clears this.
        /// </summary>
        protected string lastGotFocusInfo = string.Empty;
        /// <summary>
        /// currentActiveInfo is the info of the observed window that last got WM_SETFOCUS,
        /// lastActiveInfo the one before it or the one that last lost focus, and windowActiveInfo
        /// the value captured when the application deactivates or an owned window is destroyed or
        /// closed.
        /// </summary>
        public string lastActiveInfo = string.Empty;
        public string currentActiveInfo = string.Empty;
        public string windowActiveInfo = string.Empty;
        public IntPtr frameHWND = IntPtr.Zero;
        /// <summary>
        /// True while the application is inactive; it starts true, so a WM_MOUSEACTIVATE before the
        /// first activation counts as a click.
        /// </summary>
        private bool _frameDeactivated = true;
        public int lastActiveWindow;
        public bool dialogClosed = false;
        private int _hookIDAfter;
        /// <summary>
        /// Set by WM_MOUSEACTIVATE while inactive and cleared at each WM_ACTIVATEAPP of the frame,
        /// so an activation by click skips the activation message.
        /// </summary>
        private bool _activatedByMouseClick;

        /// <summary>
        /// True from the moment a dialog is shown until one is destroyed or closed; while set,
        /// WM_SETFOCUS and WM_KILLFOCUS leave the info strings as they are.
        /// </summary>
        private bool _dialogOpened;
        private DFLFocusHookMessageSource _messageSource;
        /// <summary>
        /// Shared by all instances and guarded by its own lock object, so any thread can toggle it.
        /// </summary>
        private static bool _ignoreFocusEvents;
        private static object _synchronizeIgnoreFocusFlag = new object();
        #endregion

        #region Event
        public event GotFocusEventHandler GotFocus
        {
            // The add and remove accessors lock the instance while combining delegates, so
            // subscribers on different threads do not overwrite each other.
            add
            {
                lock (this)
                {
                    GotFocusEvent += value;
                }
            }
            remove
            {
                lock (this)
                {
                    GotFocusEvent -= value;
                }
            }
        }
        public event LostFocusEventHandler LostFocus
        {
            add
            {
                lock (this)
                {
                    LostFocusEvent += value;
                }
            }
            remove
            {
                lock (this)
                {
                    LostFocusEvent -= value;
                }
            }
        }
        #endregion

        #region Constructor And Destructor
        public DFLFocusHook(System.Windows.Forms.IWin32Window dflFrameWindow)
        {
            frameHWND = dflFrameWindow.Handle;

            // If this service is missing, _eventManager stays null and the constructor skips the
            // subscription below.
            _eventManager = ServiceManager.GetInstance().QueryService(ThreadSafeEventManagerService.GUID) as IThreadSafeEventManager;
            // Throws when the frame manager service is missing, so construction fails before the
            // IDs are generated.
            GetDesktopFrameManager();

            EVENT_ID_GOTFOCUS = _desktopFrameManager.FrameWindow.WindowsMessenger.GenerateMessageID();
            EVENT_ID_LOSTFOCUS = _desktopFrameManager.FrameWindow.WindowsMessenger.GenerateMessageID();
            EVENT_ID_BRINGTOFRONT = _desktopFrameManager.FrameWindow.WindowsMessenger.GenerateMessageID();

            if (_eventManager != null)
            {
                // Posted focus messages come back through this handler; Dispose(true) removes it.
                _eventManager.Events.MessageReceived += new MessageRecievedHandler(Events_MessageReceived);
            }
        }

        ~DFLFocusHook()
        {
            Dispose(false);
        }
        #endregion

        #region Properties

        public static bool IgnoreFocusEvents
        {
            // Read only in Events_MessageReceived: while true the hooks still update the info
            // strings, but no GotFocus or LostFocus is raised; bring-to-front requests are still
            // carried out.
            get
            {
                bool returnValue;
                lock (_synchronizeIgnoreFocusFlag)
                {
                    returnValue = _ignoreFocusEvents;
                }
                return returnValue;
            }
            set
            {
                lock (_synchronizeIgnoreFocusFlag)
                {
                    _ignoreFocusEvents = value;
                }
            }
        }
        #endregion

        #region Methods

        private void GetDesktopFrameManager()
        {
            // The frame manager is looked up once and cached; every hook path reads its frame
            // window, so a null service becomes an exception here.
            if (_desktopFrameManager == null)
            {
                _desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as DFLDesktopFrameManager;
                if (_desktopFrameManager == null)
                    throw new NullReferenceException("The Desktop frame manager service is null.");
            }
        }

        public void SetHook()
        {
            // Calling UnHook first makes SetHook repeatable without leaving older hooks installed;
            // both hooks are bound to the calling thread's ID, so only that thread's messages are
            // seen.
            UnHook();
            _hookProc = new NativeAPI.HookProc(HookCallWndProc);
            _hookID = NativeAPI.SetWindowsHookEx(4, _hookProc, IntPtr.Zero, NativeAPI.GetCurrentThreadId());

            //hook after
            _hookProcAfter = new NativeAPI.HookProc(HookProcRet);
            _hookIDAfter = NativeAPI.SetWindowsHookEx(12, _hookProcAfter, IntPtr.Zero, NativeAPI.GetCurrentThreadId());
            // Where these hooks cannot be installed, the messages are taken from the forms of the
            // thread instead.
            if (_hookID == 0)
            {
                _messageSource = new DFLFocusHookMessageSource(this);
            }
        }

        public void UnHook()
        {
            // Only nonzero handles are released and each is reset to zero, so a second call does
            // nothing.
            if (_messageSource != null)
            {
                _messageSource.Dispose();
                _messageSource = null;
            }

            //unhook before
            if (_hookIDAfter != 0)
            {
                NativeAPI.UnhookWindowsHookEx(_hookIDAfter);
                _hookIDAfter = 0;
            }

            if (_hookID != 0)
            {
                NativeAPI.UnhookWindowsHookEx(_hookID);
                _hookID = 0;
            }
        }

        public int HookProcRet(int nCode, int wParam, int lParam)
        {
            // Only HC_ACTION calls are processed; every call is passed on to CallNextHookEx so
            // later hooks in the chain still run.
            if (nCode == NativeAPI.HC_ACTION)
	        {
	            //get struct (read as a whole: copying it as ints read a 32-bit hwnd only)
	            CallWndProcRet((NativeAPI.CWPRETSTRUCT)Marshal.PtrToStructure(new IntPtr(lParam), typeof(NativeAPI.CWPRETSTRUCT)));
	        }
	        return NativeAPI.CallNextHookEx(_hookIDAfter, nCode, wParam, lParam);
        }

        /// <summary>
        /// Handles a message after its window procedure ran (WH_CALLWNDPROCRET).
        /// </summary>
        internal void CallWndProcRet(NativeAPI.CWPRETSTRUCT msg)
        {
	            if (msg.message == WM_SHOWWINDOW)
	            {
	                // Reacts only when a window other than the frame is being shown (wParam 1).
	                if (msg.hwnd != _desktopFrameManager.FrameWindow.Handle && msg.wParam == 1)
	                {
	                    //customize dialog
	                    bool ddpDialog;
	                    bool isFrmCustomize;
	                    if (IsDialog(msg.hwnd, out ddpDialog, out isFrmCustomize))
	                    {
	                        if (msg.wParam == 1)
	                        {
	                            var frameMgr = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
	                            // When a dialog appears while the facade window is shown, the
	                            // facade is hidden and ShowAllWindows is called.
	                            if (frameMgr != null && DFLDesktopFrameManager.FacadeWindowStatus)
	                            {
	                                frameMgr.ShowFacadeWindow(false);
	                                Win32APIHelper.ShowAllWindows();
	                            }

	                            // Pauses focus bookkeeping until a dialog's WM_DESTROY or WM_CLOSE
	                            // clears the flag.
	                            _dialogOpened = true;
	                        }

	                    }

	                    //modal form
	                    var frm = System.Windows.Forms.Control.FromHandle(msg.hwnd) as System.Windows.Forms.Form;
	                    if (frm != null && frm.Modal && msg.wParam == 1)
	                    {
	                        // Posted instead of acting inside the hook; Events_MessageReceived
	                        // later calls BringWindowToTop with the form's handle.
	                        _eventManager.PostWindowsMessage(EVENT_ID_BRINGTOFRONT, frm.Handle);
	                    }
	                }
	            }
        }

		public int HookCallWndProc(int nCode, int wParam, int lParam)
		{
            // Once the frame window is disposed, messages are only passed on, because CallWndProc
            // reads the frame's handle in several branches.
            if (nCode != NativeAPI.HC_ACTION || _desktopFrameManager.FrameWindow.IsDisposed)
			{
			    return NativeAPI.CallNextHookEx(_hookID, nCode, wParam, lParam);
			}
			//get struct (read as a whole: copying it as ints read a 32-bit hwnd only)
			CallWndProc((NativeAPI.CWPSTRUCT)Marshal.PtrToStructure(new IntPtr(lParam), typeof(NativeAPI.CWPSTRUCT)));
            return NativeAPI.CallNextHookEx(_hookID, nCode, wParam, lParam);
		}

        /// <summary>
        /// Handles a message before its window procedure runs (WH_CALLWNDPROC).
        /// </summary>
        internal void CallWndProc(NativeAPI.CWPSTRUCT msg)
        {

		    // Only a mouse activation while the application is inactive is remembered.
		    if (msg.message == (int)NativeAPI.MessageID.WM_MOUSEACTIVATE && _frameDeactivated)
		    {
		        _activatedByMouseClick = true;
		    }

			//deceide by the focus window
		    if (msg.message == (int) (NativeAPI.MessageID.WM_SETFOCUS))
		    {
		        //get the parent form
		        IntPtr parent = msg.hwnd;
		        //current focus handle
		        for (; parent != IntPtr.Zero; parent = NativeAPI.GetParent(parent))
		        {
		            // The loop stops at the first observed window (possibly the window itself) or
		            // at IntPtr.Zero when it has no observed ancestor; such windows are ignored.
		            if (_windowList.ContainsKey(parent))
		                break;
		        }
		        if (parent != IntPtr.Zero)
		        {
		            // While a dialog is open the info strings stay unchanged, but GOTFOCUS is
		            // still posted for the observed window.
		            if (!_dialogOpened)
		            {
		                string windowInfo = _windowList[parent];
		                lastActiveInfo = currentActiveInfo;
		                currentActiveInfo = windowInfo;
		            }
		            _eventManager.PostWindowsMessage(EVENT_ID_GOTFOCUS, parent);
		        }
		    }

			//the first activated window
			//_frameDeactivated is here to make sure this event isn't fired multiple times
			//so when _frameDeactivated it means, the previous state was deactivated
		    if (msg.message == (int) (NativeAPI.MessageID.WM_ACTIVATEAPP) && msg.hwnd == _desktopFrameManager.FrameWindow.Handle)
		    {
		        // wParam zero is deactivation: the previous info is kept in windowActiveInfo, and
		        // the next activation must come after it.
		        if (msg.wParam == 0)
		        {
                    //everytime we deactivate the last active window has be the 'focused' window
		            windowActiveInfo = lastActiveInfo;
		            _frameDeactivated = true;
		        }
		        else
		        {
		            _frameDeactivated = false;

		            // An activation not caused by a mouse click sets dialogClosed and posts the
		            // activation message with wParam 1.
		            if (!_activatedByMouseClick)
		            {
		                dialogClosed = true;
		                NativeAPI.PostMessage(frameHWND, MESSAGE_DDP_FILE_ACTIVATION, new IntPtr(0x01), IntPtr.Zero);
		            }
		        }

		        // Reset after each WM_ACTIVATEAPP of the frame, so a click affects only the
		        // activation it caused.
		        _activatedByMouseClick = false;
		    }

		    //window destroyed
		    if (msg.message == WM_DESTROY)
		    {
		        //get owner window
		        IntPtr ownerWindow = NativeAPI.GetWindow(msg.hwnd, GW_OWNER);
		        //donot consider the frm window
		        if (msg.hwnd != _desktopFrameManager.FrameWindow.Handle)
		        {
		            // Only windows tied to the frame by owner or parent are considered; the frame
		            // itself was excluded above.
		            if ((NativeAPI.GetParent(msg.hwnd) == IntPtr.Zero)//not a child window
		                && (ownerWindow == _desktopFrameManager.FrameWindow.Handle)
		                || (NativeAPI.GetParent(ownerWindow) == _desktopFrameManager.FrameWindow.Handle)//parent window of owner window is DesktopFrameManager
		                || ((NativeAPI.GetParent(msg.hwnd) == _desktopFrameManager.FrameWindow.Handle) && (ownerWindow == _desktopFrameManager.FrameWindow.Handle))
		                //this window is a child window of DesktopFrameManager and is owned by it
		                )
		            {
		                //get the parent form
		                IntPtr parent = msg.hwnd;

		                //current focus handle
		                for (; parent != IntPtr.Zero; parent = NativeAPI.GetParent(parent))
		                {
		                    if (_windowList.ContainsKey(parent))
		                        break;
		                }
		                // Example: current "B", last "A". If the destroyed window lies inside an
		                // observed form, window becomes "A", last "B" and current empty; without
		                // an observed ancestor, window and last both become "B".
		                if (parent == IntPtr.Zero)
		                {
		                    if (currentActiveInfo.CompareTo(string.Empty) != 0)
		                    {
		                        windowActiveInfo = currentActiveInfo;
		                        lastActiveInfo = currentActiveInfo;
		                    }
		                    else
		                        windowActiveInfo = lastActiveInfo;
		                }
		                else
		                {
		                    //last activeinfo
		                    windowActiveInfo = lastActiveInfo;

		                    lastActiveInfo = currentActiveInfo;
		                    //current activeinfo (cleaned wenn window can't be found)
		                    currentActiveInfo = string.Empty;
		                }

		                //if dialog
		                bool ddpDialog;
		                bool isFrmCustomize;
		                if (IsDialog(msg.hwnd, out ddpDialog, out isFrmCustomize))
		                {
		                    dialogClosed = true;
		                    _dialogOpened = false;

		                    // A destroyed dialog clears _dialogOpened; a customize dialog posts
		                    // the activation message with wParam 1, every other dialog sends it
		                    // synchronously with wParam zero.
		                    if (!isFrmCustomize)
		                    {
		                        NativeAPI.SendMessage(frameHWND, MESSAGE_DDP_FILE_ACTIVATION, IntPtr.Zero, IntPtr.Zero);
		                    }
		                    else
		                    {
		                        NativeAPI.PostMessage(frameHWND, MESSAGE_DDP_FILE_ACTIVATION, new IntPtr(0x01), IntPtr.Zero);
		                    }
		                }
		            }
		        }
		    }

		    //window closing
		    if (msg.message == WM_CLOSE)
		    {
		        //get owner window
		        IntPtr ownerWindow = NativeAPI.GetWindow(msg.hwnd, GW_OWNER);
		        // Same owner test and info bookkeeping as WM_DESTROY, with the frame handle read
		        // once.
		        IntPtr frameWindow = _desktopFrameManager.FrameWindow.Handle;
		        //donot consider the frm window
		        if (msg.hwnd != frameWindow)
		        {
		            if ((NativeAPI.GetParent(msg.hwnd) == IntPtr.Zero)//not a child window
		                && (ownerWindow == frameWindow)
		                || (NativeAPI.GetParent(ownerWindow) == frameWindow)//parent window of owner window is DesktopFrameManager
		                || ((NativeAPI.GetParent(msg.hwnd) == frameWindow) && (ownerWindow == frameWindow))
		                //this window is a child window of DesktopFrameManager and is owned by it
		                )
		            {
		                //get the parent form
		                IntPtr parent = msg.hwnd;
		                
                        //current focus handle
		                for (; parent != IntPtr.Zero; parent = NativeAPI.GetParent(parent))
		                {
		                    if (_windowList.ContainsKey(parent))
		                        break;
		                }
		                if (parent == IntPtr.Zero)
		                {
		                    //since for some modal Message box the msg.hwnd is desktop(Customize dialog in z-config)
		                    //we should make sure the last window is not always the desktop
		                    if (currentActiveInfo.CompareTo(string.Empty) != 0)
		                    {
		                        windowActiveInfo = currentActiveInfo;
		                        lastActiveInfo = currentActiveInfo;
		                    }
		                    else
		                        windowActiveInfo = lastActiveInfo;
		                }
		                else
		                {
		                    //last activeinfo
		                    windowActiveInfo = lastActiveInfo;

		                    lastActiveInfo = currentActiveInfo;
		                    //current activeinfo (cleaned wenn window can't be found)
		                    currentActiveInfo = string.Empty;
		                }
                        // Set before the dialog check, so every matching owned window that closes
                        // counts.
                        dialogClosed = true;
		                bool ddpDialog;
		                bool isFrmCustomize;

		                //if Customize desktop, DefaultWindow... dlg opened by Dfview dll dynamically
		                IsDialog(msg.hwnd, out ddpDialog, out isFrmCustomize);
		                // Plain modal forms and #32770 dialogs do not clear _dialogOpened here;
		                // for them only the WM_DESTROY branch does.
		                if (ddpDialog /*ddp dlg*/ || isFrmCustomize /*customize dlg*/)
		                {
		                    _dialogOpened = false;
		                    NativeAPI.PostMessage(frameHWND, MESSAGE_DDP_FILE_ACTIVATION, new IntPtr(0x01), IntPtr.Zero);
		                }
		            }
		        }
		    }
		    
		    //window lost focus
			if (msg.message == (int)NativeAPI.MessageID.WM_KILLFOCUS)
			{
		        bool setIntoLastActive = false;

				//get the parent form
				IntPtr parent = msg.hwnd;

				//current focus handle
			    for (; parent != IntPtr.Zero; parent = NativeAPI.GetParent(parent))
			    {
			        if (_windowList.ContainsKey(parent))
			            break;
			    }
			    if (parent != IntPtr.Zero)
			    {
			        setIntoLastActive = true;

			        // For WM_KILLFOCUS, wParam holds the window receiving focus, which may be
			        // zero.
			        IntPtr newFocus = new IntPtr(msg.wParam);
			        //don't know if the next focus window is a child
			        bool isChild = false;
			        // Climbs from the new focus window; if it reaches the losing form, focus stays
			        // inside that form and no LOSTFOCUS is posted. Example: moving between two
			        // text boxes of one observed form posts nothing.
			        for (; newFocus != IntPtr.Zero; newFocus = NativeAPI.GetParent(newFocus))
			        {
			            if (parent == newFocus)
			            {
			                isChild = true;
			                break;
			            }
			        }
			        //if it isn't a child Window
			        if (!isChild)
			        {
			            _eventManager.PostWindowsMessage(EVENT_ID_LOSTFOCUS, parent);
			        }
			    }

			    if (!_dialogOpened)
			    {
			        if (setIntoLastActive)
			        {
			            // Read only when setIntoLastActive confirms that parent is an observed
			            // key, so this lookup cannot throw.
			            lastActiveInfo = _windowList[parent];
			        }
			    }
			}	
		}

        /// <summary>
        /// to Get Focused Windows Information;
        /// if there is no Window focused, returned string is empty
        /// </summary>
        public string GetFocusedWindowInfo()
        {
            string info = string.Empty;
            // GetFocus reports the focus window of the calling thread's queue, so on a thread
            // without focus the result is empty.
            IntPtr parent = NativeAPI.GetFocus();
            for (; parent != IntPtr.Zero; parent = NativeAPI.GetParent(parent))
            {
                if (_windowList.ContainsKey(parent))
                    break;
            }
            if (parent != IntPtr.Zero)
            {
                info = _windowList[parent];
            }
            return info;
        }

        public void AddObservedWindow(IntPtr hwnd, string info)
        {
            // A handle that is already present gets its info overwritten instead of throwing.
            if (_windowList.ContainsKey(hwnd))
            {
                _windowList[hwnd] = info;
            }
            else
                _windowList.Add(hwnd, info);
        }

        public void ReplaceObservedWindow(IntPtr hwndOld, IntPtr hwndNew)
        {
            // Unknown old handles are ignored; if hwndNew is already observed, Add throws
            // ArgumentException.
            if( _windowList.ContainsKey(hwndOld) )
            {
                string info = _windowList[hwndOld];
                _windowList.Remove(hwndOld);
                _windowList.Add(hwndNew, info);
            }
        }

        public void RemoveObservedWindow(IntPtr hwnd)
        {
            // Unknown handles are ignored.
            if (_windowList.ContainsKey(hwnd))
                _windowList.Remove(hwnd);
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
			Dispose(true);
        }

        #endregion

        #region Helper
        /// <summary>
        /// not all of dialogs are form
        /// </summary>
        private bool IsDialog(IntPtr hwnd, out bool ddpDialog, out bool isFrmCustomize)
        {
            // A form implementing IDialogBase is a DDP dialog, and any other modal form a plain
            // dialog. The customize check runs for every form, so isFrmCustomize can be true while
            // the result is false. A window that is not a form counts only if its class name is
            // #32770.
            bool isDialog = false;
            ddpDialog = false;
            isFrmCustomize = false;

            var frm = System.Windows.Forms.Control.FromHandle(hwnd) as System.Windows.Forms.Form;
            if (frm != null)
            {
                var dialog = frm as Callalor.DDP.FoundationObjects.Dialogs.IDialogBase;
                if (dialog != null)
                {
                    isDialog = true;
                    ddpDialog = true;
                }
                else if (frm.Modal)
                {
                    isDialog = true;
                }

                //Customize dialog
                IBarGUIManager frameGuiBarManager = _desktopFrameManager.FrameWindow.GuiBarManager;
                if (frameGuiBarManager.IsCustomizedForm(frm))
                {
                     isFrmCustomize=true;
                }
            }
            else
            {
                // 256 is the buffer size passed to GetClassName; longer names are cut short.
                StringBuilder name = new StringBuilder(256);
                NativeAPI.GetClassName(hwnd, name, name.Capacity);
                if (name.ToString().CompareTo("#32770") == 0)
                {
                    isDialog = true;
                }
            }

            return isDialog;
        }

        #endregion

        #region OVERRIDABLE METHODS

        protected void Dispose(bool disposing)
        {
            // Dispose and the finalizer remove the hooks; Dispose also stops listening to the
            // event manager.
            UnHook();
            if (disposing && _eventManager != null)
                _eventManager.Events.MessageReceived -= new MessageRecievedHandler(Events_MessageReceived);
        }

        private void Events_MessageReceived(int id, IntPtr args)
        {
            // Bring-to-front is checked before IgnoreFocusEvents, so it is carried out even while
            // focus events are ignored.
            if (id == EVENT_ID_BRINGTOFRONT)
            {
                NativeAPI.BringWindowToTop(args);
                return;
            }

            //ignore focus events
            if (IgnoreFocusEvents)
            {
                return;
            }

            // Handles removed from the list after a message was posted are dropped silently.
            if (_windowList.ContainsKey(args))
            {
                string winInfo = _windowList[args];
                if (id == EVENT_ID_LOSTFOCUS)
                {
                    if (LostFocusEvent != null)
                    {
                        // lastGotFocusInfo is reset only when a handler is attached, so a later
                        // GotFocus for the same window can fire again.
                        LostFocusEvent(this, new LostFocusEventArgs(winInfo));
                        lastGotFocusInfo = string.Empty;
                    }
                }
                else if ((id == EVENT_ID_GOTFOCUS) && (winInfo.CompareTo(lastGotFocusInfo) != 0))
                {
                    // Repeats are suppressed: focus moving from a form's text box to its button
                    // posts GOTFOCUS twice but raises one event.
                    lastGotFocusInfo = winInfo;
                    if (GotFocusEvent != null)
                    {
                        GotFocusEvent(this, new GotFocusEventArgs(winInfo));
                    }
                }
            }
        }
        #endregion
    }
}
