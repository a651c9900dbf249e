using System;
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopServices.DocumentWindowManager
{
    public delegate void DocumentWindowManagerEventHandler(object sender, DocumentWindowManagerEventArgs args);

    public delegate void DocumentWindowManagerQueryCloseEventHandler(object sender, DocumentWindowManagerQueryCloseEventArgs args);

    public delegate void DocumentWindowManagerActiveDocumentWindowChangedEventHandler(object sender, DocumentWindowManagerActiveDocumentChangedEventArgs args);

    public delegate void DocumentWindowManagerActiveWindowChangedEventHandler(object sender, DocumentWindowManagerActiveWindowChangedEventArgs args);

    public delegate void DocumentWindowManagerFreezeEventHandler(object sender, DocumentWindowManagerFreezeEventArgs args);

    /// <summary>
    /// The answer to a query whether a document window may close: Ok closes, No keeps it open
    /// and ends the query, Cancel keeps it open.
    /// </summary>
    public enum CloseDocumentWindow
    {
        Ok,
        No,
        Cancel
    }

    /// <summary>
    /// The events of the document window manager; the manager's implementation stores the
    /// handlers and raises them.
    /// </summary>
    public abstract class DocumentWindowManagerEvents
    {
        public abstract event DocumentWindowManagerEventHandler DocumentWindowOpened;

        public abstract event DocumentWindowManagerEventHandler DocumentWindowClosed;

        public abstract event DocumentWindowManagerQueryCloseEventHandler DocumentWindowQueryClose;

        public abstract event DocumentWindowManagerActiveDocumentWindowChangedEventHandler ActiveDocumentWindowChanged;

        public abstract event DocumentWindowManagerEventHandler DocumentWindowDeactivated;

        public abstract event DocumentWindowManagerEventHandler DocumentWindowActivated;

        public abstract event DocumentWindowManagerActiveWindowChangedEventHandler WindowActivated;

        public abstract event DocumentWindowManagerEventHandler WindowActiveStateChanged;

        public abstract event EventHandler MDIStyleChanged;

        public abstract event DocumentWindowManagerFreezeEventHandler FreezeChanged;

        public abstract event EventHandler MDIContainerSizeChanged;
    }

    /// <summary>
    /// The document window an event is about.
    /// </summary>
    public class DocumentWindowManagerEventArgs : EventArgs
    {
        private readonly DocumentWindow _source;

        public DocumentWindowManagerEventArgs(DocumentWindow source)
        {
            _source = source;
        }

        public DocumentWindow Source
        {
            get { return _source; }
        }
    }

    /// <summary>
    /// Asks whether a document window may close; the handlers set Close.
    /// </summary>
    public class DocumentWindowManagerQueryCloseEventArgs : DocumentWindowManagerEventArgs
    {
        private CloseDocumentWindow _close = CloseDocumentWindow.Ok;

        public DocumentWindowManagerQueryCloseEventArgs(DocumentWindow source)
            : base(source)
        {
        }

        public CloseDocumentWindow Close
        {
            get { return _close; }
            set { _close = value; }
        }
    }

    /// <summary>
    /// The active document window changed.
    /// </summary>
    public class DocumentWindowManagerActiveDocumentChangedEventArgs : EventArgs
    {
        private readonly Window _previousWindow;
        private readonly Window _newWindow;

        public DocumentWindowManagerActiveDocumentChangedEventArgs(Window previousWindow, Window newWindow)
        {
            _previousWindow = previousWindow;
            _newWindow = newWindow;
        }

        public Window PreviousWindow
        {
            get { return _previousWindow; }
        }

        public Window NewWindow
        {
            get { return _newWindow; }
        }
    }

    /// <summary>
    /// A window (document or tool window) was activated.
    /// </summary>
    public class DocumentWindowManagerActiveWindowChangedEventArgs : EventArgs
    {
        private readonly Window _window;

        public DocumentWindowManagerActiveWindowChangedEventArgs(Window window)
        {
            _window = window;
        }

        public Window Window
        {
            get { return _window; }
        }
    }

    /// <summary>
    /// The manager was frozen or thawed.
    /// </summary>
    public class DocumentWindowManagerFreezeEventArgs : EventArgs
    {
        private readonly bool _frozen;

        public DocumentWindowManagerFreezeEventArgs(bool frozen)
        {
            _frozen = frozen;
        }

        public bool Frozen
        {
            get { return _frozen; }
        }
    }
}
