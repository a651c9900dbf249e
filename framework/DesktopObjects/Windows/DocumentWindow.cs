/*
 * A window that holds a document. It has an opened state, a keep-alive flag for its hosted
 * control, and a "Menu" ActionGroup that the constructor creates through the factory and parents
 * to the window. Open, Close and InternalGetIsActiveDocumentWindow are hooks that derived classes
 * override; the Opened setter calls Open and Close only when State is Created, and otherwise just
 * records the flag. OnQueryCloseDocumentWindow polls subscribers one by one and stops at the first
 * one that cancels. Opened and KeepHostedControlAlive round-trip through XML.
 */
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.FoundationObjects.Exceptions;
using System;
using System.Xml;

namespace Callalor.DDP.DesktopObjects.Windows
{
  public class DocumentWindow : Window
  {

    #region Events

    public event DocumentWindowOpenedEventHandler DocumentWindowOpened;

    public event DocumentWindowClosedEventHandler DocumentWindowClosed;

    public event QueryCloseDocumentWindowEventHandler QueryCloseDocument;

    public event DocumentWindowActivatedEventHandler DocumentWindowActivated;

    public event DocumentWindowDeactivatedEventHandler DocumentWindowDeactivated;

    #endregion

    #region Member Fields

    /// <summary>
    /// In this class the flag is only stored, announced through KeepHostedControlAliveChanged and
    /// serialized.
    /// </summary>
    private bool _keepHostedControlAlive;
    private ActionGroup _menu;
    private bool _opened;

    protected internal DocumentWindow()
    {
      CreateFields();
    }

    private void CreateFields()
    {
      _menu = (ActionGroup)DesktopObjectFactory.CreateInstance(typeof(ActionGroup));
      _menu.Name = "Menu";
      _menu.SetParent(this);
    }

    #endregion

    #region Properties

    public bool Opened
    {
      get { return _opened; }
      // If State is Created, setting true calls Open and then always records opened. Setting false
      // records closed only when Close returns true, so a refused close leaves Opened true. In any
      // other state the value is just stored; no hook runs and no event is raised.
      set
      {
        if (State == DesktopObjectState.Created)
        {
          if (value)
          {
            // No check is made against the current state, so setting true twice calls Open twice.
            Open();
            SetOpen(true);
          }
          else
          {
            bool closed = Close();
            if (closed)
              SetOpen(false);
          }
        }
        else
          SetOpen(value);
      }
    }

    public bool KeepHostedControlAlive
    {
      get { return _keepHostedControlAlive; }
      set
      {
        _keepHostedControlAlive = value;
        OnKeepHostedControlAliveChanged();
        NotifyParent(this);
      }
    }

    /// <summary>
    /// This value is computed by the virtual hook rather than stored, and it is left out of
    /// serialization.
    /// </summary>
    [NotSerializable]
    public bool IsActiveDocumentWindow
    {
      get { return InternalGetIsActiveDocumentWindow(); }
    }

    /// <summary>
    ///  Documentwindow menu
    /// </summary>
    public ActionGroup Menu
    {
      get { return _menu; }
    }

    #endregion

    #region virtual functions - media specific

    public virtual void Open()
    {
    }

    /// <summary>
    /// The base implementation always agrees to close.
    /// </summary>
    public virtual bool Close()
    {
      return true;
    }

    #endregion

    #region Information called by derived classes

    /// <summary>
    /// Virtual, so a derived class can react when the recorded state changes; the Opened setter and
    /// deserialization both pass through here.
    /// </summary>
    protected virtual void SetOpen(bool opened)
    {
      _opened = opened;
    }

    protected virtual bool InternalGetIsActiveDocumentWindow()
    {
      return false;
    }

    #endregion

    #region OnEvents

    protected virtual void OnDocumentWindowClosed()
    {
      DocumentWindowClosedEventHandler handler = DocumentWindowClosed;
      if (handler != null)
        handler(this, EventArgs.Empty);
    }

    protected virtual void OnDocumentWindowOpened()
    {
      DocumentWindowOpenedEventHandler handler = DocumentWindowOpened;
      if (handler != null)
        handler(this, EventArgs.Empty);
    }

    /// <summary>
    /// Returns true when a subscriber cancels the close and false otherwise, including when there
    /// are no subscribers. Every handler gets the same arguments object carrying the shutdown flag.
    /// For example, with handlers A (no cancel) and B (cancel), A runs, B runs, true is returned,
    /// and any handler after B is never called.
    /// </summary>
    protected virtual bool OnQueryCloseDocumentWindow(bool shutdown)
    {
      QueryCloseDocumentWindowEventHandler handler = QueryCloseDocument;
      if (handler != null)
      {
        QueryCloseDocumentWindowEventArgs args = new QueryCloseDocumentWindowEventArgs(shutdown);
        // Walking the invocation list calls each subscriber separately, so one cancel can stop the
        // loop and one exception does not skip the rest.
        Delegate[] invocationList = handler.GetInvocationList();
        foreach (Delegate d in invocationList)
        {
          try
          {
            // Resetting before each call makes the result depend only on the current handler, not
            // on a value left by a handler that set it and then threw.
            args.CancelClose = false;
            object[] handlerArgs = { this, args };
            // A reflection call wraps a handler's exception in TargetInvocationException, so the
            // wrapper is what gets reported.
            d.Method.Invoke(d.Target, handlerArgs);
            if (args.CancelClose)
              return args.CancelClose;
          }
          catch (Exception e)
          {
            // A failing handler is reported and counts as no cancel; the handlers after it are
            // still asked.
            ExceptionReport.DoReport(e);
            continue;
          }
        }
      }
      return false;
    }

    protected virtual void OnDocumentWindowActivated()
    {
      DocumentWindowActivatedEventHandler handler = DocumentWindowActivated;
      if (handler != null)
        handler(this, EventArgs.Empty);
    }

    protected virtual void OnDocumentWindowDeactivated()
    {
      DocumentWindowDeactivatedEventHandler handler = DocumentWindowDeactivated;
      if (handler != null)
        handler(this, EventArgs.Empty);
    }

    protected virtual void OnKeepHostedControlAliveChanged()
    {
      EventHandler handler = KeepHostedControlAliveChanged;
      if (handler != null)
        handler(this, EventArgs.Empty);
    }

    #endregion

    #region XMLSerializer

    /// <summary>
    /// The as-cast means a destination of another Window type skips these two fields but still
    /// receives the base copy. Fields are set directly, so no Open, Close or change event runs; the
    /// Menu is not copied here.
    /// </summary>
    protected internal override void CopyTo(DesktopObject destination)
    {
      DocumentWindow destinationWindow = destination as DocumentWindow;
      if (destinationWindow != null)
      {
        destinationWindow._opened = _opened;
        destinationWindow._keepHostedControlAlive = _keepHostedControlAlive;
      }
      base.CopyTo(destination);
    }

    /// <summary>
    /// Opened goes through its setter, so when State is already Created a stored true calls Open
    /// and a stored false calls Close. The current value is the fallback when an attribute is
    /// absent.
    /// </summary>
    protected internal override void Deserialize(XmlReader reader)
    {
      Opened = _xmlHelper.ReadBooleanAttribute("Opened", reader, Opened);
      KeepHostedControlAlive = _xmlHelper.ReadBooleanAttribute("KeepHostedControlAlive", reader, KeepHostedControlAlive);
      base.Deserialize(reader);
    }

    /// <summary>
    /// Opened is written from the recorded flag, not by asking the derived window.
    /// </summary>
    protected internal override void WriteProperties(XmlWriter xmlWriter)
    {
      _xmlHelper.WriteBooleanAttribute("Opened", xmlWriter, Opened);
      _xmlHelper.WriteBooleanAttribute("KeepHostedControlAlive", xmlWriter, KeepHostedControlAlive);
      base.WriteProperties(xmlWriter);
    }

    protected internal override string GetXmlElement()
    {
      return "DocumentWindow";
    }

    #endregion

    #region Events

    public event EventHandler KeepHostedControlAliveChanged;

    #endregion

  }
}
