/*
 * Declares the delegate types for the events of windows and document windows. All but the last
 * have the standard (sender, EventArgs) shape and carry no data. The query-close handler instead
 * receives QueryCloseDocumentWindowEventArgs, whose CancelClose a listener sets to keep the
 * document window open.
 */
using System;

namespace Callalor.DDP.DesktopObjects.Windows
{
    // The events of Window; each is raised with EventArgs.Empty.

    public delegate void HostedControlDestroyedEventHandler(object sender, EventArgs e);

    public delegate void BeforeHostedControlDestroyEventHandler(object sender, EventArgs e);

    public delegate void HostedControlCreatedEventHandler(object sender, EventArgs e);

    public delegate void BeforeHostedControlCreateEventHandler(object sender, EventArgs e);

    public delegate void LostFocusEventHandler(object sender, EventArgs e);

    public delegate void GotFocusEventHandler(object sender, EventArgs e);

    public delegate void ResizeEventHandler(object sender, EventArgs e);

    public delegate void LocationChangedEventHandler(object sender, EventArgs e);

    // The events of DocumentWindow.

    public delegate void DocumentWindowOpenedEventHandler(object sender, EventArgs e);

    public delegate void DocumentWindowClosedEventHandler(object sender, EventArgs e);

    public delegate void DocumentWindowActivatedEventHandler(object sender, EventArgs e);

    public delegate void DocumentWindowDeactivatedEventHandler(object sender, EventArgs e);

    public delegate void QueryCloseDocumentWindowEventHandler(object sender, QueryCloseDocumentWindowEventArgs e);
}
