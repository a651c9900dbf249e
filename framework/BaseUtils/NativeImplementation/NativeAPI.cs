using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Callalor.DDP.BaseUtils.NativeImplementation.Structures;
using Callalor.DDP.DesktopFoundationLayer.FrameWindow;

namespace Callalor.DDP.BaseUtils.NativeImplementation
{
    /// <summary>
    /// The window API functions the desktop uses, given their meaning for the windows of this
    /// process with managed Windows Forms means (the desktop runs where no native window API
    /// exists). Window handles are those of the process's own controls (Control.Handle).
    /// </summary>
    public static class NativeAPI
    {
        #region Constants
        /// <summary>Hook code: the hook procedure must process the message.</summary>
        public const int HC_ACTION = 0;
        /// <summary>Hook type: keyboard messages of a thread.</summary>
        public const int WH_KEYBOARD = 2;
        /// <summary>Message: a window is asked to close.</summary>
        public const int WM_CLOSE = 0x0010;
        /// <summary>Extended window style: a tool window (no taskbar button).</summary>
        public const int WS_EX_TOOLWINDOW = 0x00000080;

        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP = 0x0101;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_SYSKEYUP = 0x0105;
        private const uint GW_OWNER = 4;
        #endregion

        #region Types
        /// <summary>
        /// A hook procedure. For a keyboard hook wParam is the virtual key code and lParam holds the
        /// repeat count (bits 0-15) and the transition state (bit 31 set: the key is released).
        /// Returning a nonzero value swallows the key.
        /// </summary>
        public delegate int HookProc(int nCode, int wParam, int lParam);

        /// <summary>
        /// Window message identifiers.
        /// </summary>
        public enum MessageID
        {
            /// <summary>The window gets the keyboard focus.</summary>
            WM_SETFOCUS = 0x0007,
            /// <summary>The window loses the keyboard focus.</summary>
            WM_KILLFOCUS = 0x0008,
            /// <summary>The application is activated or deactivated.</summary>
            WM_ACTIVATEAPP = 0x001C,
            /// <summary>An inactive window is clicked.</summary>
            WM_MOUSEACTIVATE = 0x0021
        }

        /// <summary>
        /// A message as a call window procedure hook sees it before the window procedure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CWPSTRUCT
        {
            public int lParam;
            public int wParam;
            public int message;
            public IntPtr hwnd;
        }

        /// <summary>
        /// A message as a call window procedure hook sees it after the window procedure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CWPRETSTRUCT
        {
            public int lResult;
            public int lParam;
            public int wParam;
            public int message;
            public IntPtr hwnd;
        }

        /// <summary>
        /// The placement of a top level window.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WINDOWPLACEMENT
        {
            public int length;
            /// <summary>The bounds of the window in its normal (restored) state.</summary>
            public RECT rcNormalPosition;
        }
        #endregion

        #region Hooks
        /// <summary>
        /// A thread keyboard hook: a message filter on the hooked thread that hands each key
        /// message to the hook procedure before it is dispatched.
        /// </summary>
        private sealed class KeyboardHookFilter : IMessageFilter
        {
            private readonly HookProc _hookProc;
            private readonly Thread _thread;

            public KeyboardHookFilter(HookProc hookProc)
            {
                _hookProc = hookProc;
                _thread = Thread.CurrentThread;
            }

            public bool PreFilterMessage(ref Message m)
            {
                if (Thread.CurrentThread != _thread)
                {
                    return false;
                }
                bool released;
                switch (m.Msg)
                {
                    case WM_KEYDOWN:
                    case WM_SYSKEYDOWN:
                        released = false;
                        break;
                    case WM_KEYUP:
                    case WM_SYSKEYUP:
                        released = true;
                        break;
                    default:
                        return false;
                }
                // Repeat count 1; bits 30 and 31 (previous state, transition) set for a release.
                int lParam = released ? unchecked((int)0xC0000001) : 1;
                int virtualKey = (int)((long)m.WParam & 0xFFFF);
                return _hookProc(HC_ACTION, virtualKey, lParam) != 0;
            }
        }

        private static readonly object _hookLock = new object();
        private static readonly Dictionary<int, KeyboardHookFilter> _hooks = new Dictionary<int, KeyboardHookFilter>();
        private static int _lastHookId;

        /// <summary>
        /// Installs a hook procedure for the calling thread. Only keyboard hooks
        /// (<see cref="WH_KEYBOARD"/>) can be had: they see the key messages of the thread's message
        /// loop. Any other hook type cannot be installed and gives 0.
        /// </summary>
        /// <param name="idHook">The hook type.</param>
        /// <param name="lpfn">The hook procedure.</param>
        /// <param name="hMod">Not used.</param>
        /// <param name="dwThreadId">The thread to hook; must be the calling thread (<see cref="GetCurrentThreadId"/>).</param>
        /// <returns>The hook id, or 0 when the hook could not be installed.</returns>
        public static int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId)
        {
            if (idHook != WH_KEYBOARD || lpfn == null || dwThreadId != GetCurrentThreadId())
            {
                return 0;
            }
            KeyboardHookFilter filter = new KeyboardHookFilter(lpfn);
            Application.AddMessageFilter(filter);
            lock (_hookLock)
            {
                _lastHookId++;
                _hooks[_lastHookId] = filter;
                return _lastHookId;
            }
        }

        /// <summary>
        /// Removes a hook installed by <see cref="SetWindowsHookEx"/>.
        /// </summary>
        /// <param name="hhk">The hook id.</param>
        /// <returns>Whether the hook existed.</returns>
        public static bool UnhookWindowsHookEx(int hhk)
        {
            KeyboardHookFilter filter;
            lock (_hookLock)
            {
                if (!_hooks.TryGetValue(hhk, out filter))
                {
                    return false;
                }
                _hooks.Remove(hhk);
            }
            Application.RemoveMessageFilter(filter);
            return true;
        }

        /// <summary>
        /// Passes the hook information to the next hook procedure. The hooks here form no chain, so
        /// the message goes on to its window: the result is 0.
        /// </summary>
        public static int CallNextHookEx(int hhk, int nCode, int wParam, int lParam)
        {
            return 0;
        }

        /// <summary>
        /// Returns the id of the calling thread, as <see cref="SetWindowsHookEx"/> expects it.
        /// </summary>
        public static int GetCurrentThreadId()
        {
            return Thread.CurrentThread.ManagedThreadId;
        }
        #endregion

        #region Windows
        /// <summary>
        /// Turns off the replacing of hung windows by ghost windows; there is no such replacing
        /// here, so nothing is to be done.
        /// </summary>
        public static void DisableProcessWindowsGhosting()
        {
        }

        /// <summary>
        /// Returns the parent of a window: the control that contains it (an MDI child's parent is
        /// the MDI client), or zero for a top level window or an unknown handle.
        /// </summary>
        public static IntPtr GetParent(IntPtr hWnd)
        {
            Control control = FromHandle(hWnd);
            if (control == null || control.Parent == null)
            {
                return IntPtr.Zero;
            }
            return control.Parent.Handle;
        }

        /// <summary>
        /// Returns a window related to a window. Only GW_OWNER (4) is known: the owner form of a
        /// form; everything else gives zero.
        /// </summary>
        public static IntPtr GetWindow(IntPtr hWnd, uint uCmd)
        {
            Form form = FromHandle(hWnd) as Form;
            if (uCmd != GW_OWNER || form == null || form.Owner == null)
            {
                return IntPtr.Zero;
            }
            return form.Owner.Handle;
        }

        /// <summary>
        /// Returns the control of the calling thread that has the keyboard focus, or zero.
        /// </summary>
        public static IntPtr GetFocus()
        {
            foreach (Form form in OpenFormsOfThisThread())
            {
                if (!form.ContainsFocus)
                {
                    continue;
                }
                Control control = form;
                ContainerControl container = control as ContainerControl;
                while (container != null && container.ActiveControl != null)
                {
                    control = container.ActiveControl;
                    container = control as ContainerControl;
                }
                return control.Handle;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Returns the active form of the application (the foreground window), or zero.
        /// </summary>
        public static IntPtr GetForegroundWindow()
        {
            Form form = Form.ActiveForm;
            return form == null ? IntPtr.Zero : form.Handle;
        }

        /// <summary>
        /// Activates a form and brings it to the front.
        /// </summary>
        /// <returns>Whether the handle belongs to a form.</returns>
        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            Form form = FromHandle(hWnd) as Form;
            if (form == null)
            {
                return false;
            }
            RunOnOwnThread(form, delegate { form.Activate(); });
            return true;
        }

        /// <summary>
        /// Brings a window to the top of the z order.
        /// </summary>
        /// <returns>Whether the handle belongs to a control.</returns>
        public static bool BringWindowToTop(IntPtr hWnd)
        {
            Control control = FromHandle(hWnd);
            if (control == null)
            {
                return false;
            }
            RunOnOwnThread(control, delegate { control.BringToFront(); });
            return true;
        }

        /// <summary>
        /// Tells whether a window takes input: false for an unknown handle, a disabled control, or
        /// a window of a thread that shows a modal dialog (the dialog disables the others).
        /// </summary>
        public static bool IsWindowEnabled(IntPtr hWnd)
        {
            Control control = FromHandle(hWnd);
            if (control == null || !control.Enabled)
            {
                return false;
            }
            Form ownForm = control.FindForm();
            foreach (Form form in OpenFormsOfThisThread())
            {
                if (form != ownForm && form.Modal && form.Visible)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sets the caption of a window, bypassing any Text property a form class puts in front of
        /// it.
        /// </summary>
        /// <returns>Whether the handle belongs to a control.</returns>
        public static bool SetWindowText(HandleRef hWnd, string lpString)
        {
            Control control = FromHandle(hWnd.Handle);
            if (control == null)
            {
                return false;
            }
            control.Text = lpString;
            return true;
        }

        /// <summary>
        /// Returns the name of a window's class: here the type name of the control; zero length for
        /// an unknown handle.
        /// </summary>
        /// <returns>The number of characters copied.</returns>
        public static int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount)
        {
            lpClassName.Length = 0;
            Control control = FromHandle(hWnd);
            if (control == null || nMaxCount <= 0)
            {
                return 0;
            }
            string name = control.GetType().Name;
            if (name.Length >= nMaxCount)
            {
                name = name.Substring(0, nMaxCount - 1);
            }
            lpClassName.Append(name);
            return name.Length;
        }

        /// <summary>
        /// Returns the placement of a form: its normal (restored) bounds.
        /// </summary>
        /// <returns>Whether the handle belongs to a form.</returns>
        public static bool GetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl)
        {
            Form form = FromHandle(hWnd) as Form;
            if (form == null)
            {
                return false;
            }
            Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            // A frame in full-screen mode covers the screen in normal state: its normal bounds are
            // those it gets back when it leaves full-screen mode.
            DFLFrameWindow frame = form as DFLFrameWindow;
            if (frame != null && frame.FullScreen)
            {
                bounds = frame.FullScreenPreviousBounds;
            }
            lpwndpl.rcNormalPosition.Left = bounds.Left;
            lpwndpl.rcNormalPosition.Top = bounds.Top;
            lpwndpl.rcNormalPosition.Right = bounds.Right;
            lpwndpl.rcNormalPosition.Bottom = bounds.Bottom;
            return true;
        }
        #endregion

        #region Messages
        /// <summary>
        /// Posts a message to a window of this process: the message is handed to the window
        /// procedure of the control later, on the control's own thread. WM_CLOSE closes a form.
        /// </summary>
        /// <returns>Whether the handle belongs to a control whose window exists.</returns>
        public static bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            Control control = FromHandle(hWnd);
            if (control == null || !control.IsHandleCreated || control.IsDisposed)
            {
                return false;
            }
            try
            {
                control.BeginInvoke(new MethodInvoker(delegate { DispatchMessage(control, hWnd, msg, wParam, lParam); }));
                return true;
            }
            catch (InvalidOperationException)
            {
                // The window was destroyed in between.
                return false;
            }
        }

        /// <summary>
        /// Sends a message to a window of this process: the window procedure of the control handles
        /// it on the control's own thread before this returns.
        /// </summary>
        /// <returns>The result of the window procedure; zero for an unknown handle.</returns>
        public static IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            Control control = FromHandle(hWnd);
            if (control == null || !control.IsHandleCreated || control.IsDisposed)
            {
                return IntPtr.Zero;
            }
            if (control.InvokeRequired)
            {
                return (IntPtr)control.Invoke(new Func<IntPtr>(delegate { return DispatchMessage(control, hWnd, msg, wParam, lParam); }));
            }
            return DispatchMessage(control, hWnd, msg, wParam, lParam);
        }

        private static readonly MethodInfo _wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Hands a message to the window procedure (WndProc) of a control.
        /// </summary>
        private static IntPtr DispatchMessage(Control control, IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            if (control.IsDisposed)
            {
                return IntPtr.Zero;
            }
            Form form = control as Form;
            if (msg == WM_CLOSE && form != null)
            {
                form.Close();
                return IntPtr.Zero;
            }
            object[] args = { Message.Create(hWnd, unchecked((int)msg), wParam, lParam) };
            _wndProc.Invoke(control, args);
            return ((Message)args[0]).Result;
        }
        #endregion

        #region COM
        /// <summary>
        /// Looks up the class id of a COM ProgID. There is no COM class registry here: the result
        /// is always REGDB_E_CLASSNOTREG and an empty class id.
        /// </summary>
        /// <returns>The HRESULT.</returns>
        public static int CLSIDFromProgID(string lpszProgID, out Guid pclsid)
        {
            pclsid = Guid.Empty;
            return unchecked((int)0x80040154);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Returns the control of a handle, or null.
        /// </summary>
        private static Control FromHandle(IntPtr hWnd)
        {
            return hWnd == IntPtr.Zero ? null : Control.FromHandle(hWnd);
        }

        /// <summary>
        /// Returns the open forms that belong to the calling thread.
        /// </summary>
        private static List<Form> OpenFormsOfThisThread()
        {
            List<Form> forms = new List<Form>();
            foreach (Form form in Application.OpenForms)
            {
                if (!form.IsDisposed && form.IsHandleCreated && !form.InvokeRequired)
                {
                    forms.Add(form);
                }
            }
            return forms;
        }

        /// <summary>
        /// Runs an action on the thread of a control (synchronously).
        /// </summary>
        private static void RunOnOwnThread(Control control, MethodInvoker action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                action();
            }
        }
        #endregion
    }
}
