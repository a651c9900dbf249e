/*
 * Holds the state of a text-entry action: maximum length, entered value, width and auto-size flag,
 * plus key and text-entered events. Each public setter stores its field, raises the matching
 * change event through a virtual On method, then calls NotifyParent. The protected Set properties
 * do the same but raise the event directly, so overrides of the On methods do not run on that
 * path. CopyTo, Deserialize and WriteProperties map the four fields to the XML attributes
 * MaxLength, Value, AutoSize and Width.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace Callalor.DDP.DesktopObjects.Actions
{
  public class EnterTextAction : Action
  {

    #region Constructors

    protected internal EnterTextAction()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Any int is stored as given and no range is checked here.
    /// </summary>
    public int MaxLength
    {
      get { return _maxLength; }
      set
      {
        _maxLength = value;
        OnMaxLengthChanged();
        NotifyParent(this);
      }
    }

    public string Value
    {
      get { return _enteredText; }
      set
      {
        _enteredText = value;
        OnValueChanged();
        NotifyParent(this);
      }
    }

    public int Width
    {
      get { return _width; }
      set 
      { 
        _width = value;
        OnWidthChanged();
        NotifyParent(this);
      }
    }

    public bool AutoSize
    {
      get { return _autoSize; }
      set
      {
        _autoSize = value;
        OnAutoSizeChanged();
        NotifyParent(this);
      }
    }

    #endregion

    #region Events

    public event KeyEventHandler KeyDown;

    public event KeyEventHandler KeyUp;

    public event KeyPressEventHandler KeyPressed;

    public event EventHandler TextEntered;

    public event EventHandler MaxLengthChanged;

    public event EventHandler AutoSizeChanged;

    public event EventHandler ValueChanged;

    public event EventHandler WidthChanged;

    #endregion

    #region Derived fom Adapter

    /// <summary>
    /// Raises MaxLengthChanged itself instead of calling OnMaxLengthChanged, so a subclass override
    /// of that virtual method is bypassed when this setter is used.
    /// </summary>
    protected int SetMaxLength
    {
      set
      {
        _maxLength = value;
        if (MaxLengthChanged != null)
          MaxLengthChanged(this, EventArgs.Empty);
        NotifyParent(this);
      }
    }

    /// <summary>
    /// Like the other Set properties, this raises the event directly rather than through
    /// OnValueChanged.
    /// </summary>
    protected string SetValue
    {
      set
      {
        _enteredText = value;
        if (ValueChanged != null)
          ValueChanged(this, EventArgs.Empty);
        NotifyParent(this);
      }
    }

    protected int SetWidth
    {
      set
      {
        _width = value;
        if (WidthChanged != null)
          WidthChanged(this, EventArgs.Empty);
        NotifyParent(this);
      }
    }
    // Boolean AutoSize
    protected bool SetAutosize
    {
      set
      {
        _autoSize = value;
        if (AutoSizeChanged != null)
          AutoSizeChanged(this, EventArgs.Empty);
        NotifyParent(this);
      }
    }

    #endregion

    #region XMLSerializer

    /// <summary>
    /// Fields are assigned directly, so the destination raises no change events and does not notify
    /// its parent. The cast throws InvalidCastException when the destination is not an
    /// EnterTextAction.
    /// </summary>
    protected internal override void CopyTo(DesktopObject destination)
    {
      EnterTextAction destinationAction = (EnterTextAction)destination;
      destinationAction._enteredText = _enteredText;
      destinationAction._maxLength = _maxLength;
      destinationAction._autoSize = _autoSize;
      destinationAction._width = _width;

      base.CopyTo(destination);
    }

    /// <summary>
    /// Each read passes the current value as the fallback and goes through the public setter, so
    /// every attribute read raises its change event and notifies the parent. MaxLength is applied
    /// before Value.
    /// </summary>
    protected internal override void Deserialize(XmlReader reader)
    {
      MaxLength = _xmlHelper.ReadIntegerAttribute("MaxLength", reader, MaxLength);
      Value = _xmlHelper.ReadStringAttribute("Value", reader, Value);
      AutoSize = _xmlHelper.ReadBooleanAttribute("AutoSize", reader, AutoSize);
      Width = _xmlHelper.ReadIntegerAttribute("Width", reader, Width);
      base.Deserialize(reader);
    }

    /// <summary>
    /// This class writes its own attributes first and then the base class's.
    /// </summary>
    protected internal override void WriteProperties(XmlWriter xmlWriter)
    {
      _xmlHelper.WriteAttribute("MaxLength", xmlWriter, MaxLength.ToString());
      _xmlHelper.WriteAttribute("Value", xmlWriter, Value);
      _xmlHelper.WriteBooleanAttribute("AutoSize", xmlWriter, AutoSize);
      _xmlHelper.WriteAttribute("Width", xmlWriter, Width.ToString());
      base.WriteProperties(xmlWriter);
    }

    protected internal override string GetXmlElement()
    {
      return "EnterTextAction";
    }

    #endregion

    #region OnEvents

    protected virtual void OnMaxLengthChanged()
    {
      EventHandler handler = MaxLengthChanged;
      if (handler != null)
        handler(this, EventArgs.Empty);
    }

    protected virtual void OnValueChanged()
    {
      EventHandler handler = ValueChanged;
      if (handler != null)
        handler(this, EventArgs.Empty);
    }

    protected virtual void OnWidthChanged()
    {
      EventHandler handler = WidthChanged;
      if (handler != null)
        handler(this, EventArgs.Empty);
    }

    protected virtual void OnAutoSizeChanged()
    {
      EventHandler handler = AutoSizeChanged;
      if (handler != null)
        handler(this, EventArgs.Empty);
    }

    /// <summary>
    /// The key-event raisers are not virtual and pass the Windows Forms arguments to subscribers
    /// unchanged.
    /// </summary>
    protected void OnKeyDown(KeyEventArgs args)
    {
      KeyEventHandler handler = KeyDown;
      if (handler != null)
        handler(this, args);
    }

    protected void OnKeyUp(KeyEventArgs args)
    {
      KeyEventHandler handler = KeyUp;
      if (handler != null)
        handler(this, args);
    }

    protected void OnKeyPressed(KeyPressEventArgs args)
    {
      KeyPressEventHandler handler = KeyPressed;
      if (handler != null)
        handler(this, args);
    }

    protected void OnTextEntered()
    {
      EventHandler handler = TextEntered;
      if (handler != null)
        handler(this, EventArgs.Empty);
    }

    #endregion

    #region Member Fields

    private int _maxLength;

    /// <summary>
    /// Starting at String.Empty keeps Value non-null until a caller assigns null.
    /// </summary>
    private string _enteredText = String.Empty;

    private int _width;

    private bool _autoSize;

    #endregion

  }
}
