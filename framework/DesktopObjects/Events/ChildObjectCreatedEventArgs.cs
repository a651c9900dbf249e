/*
 * Event data for a newly created child DesktopObject. Type and GUID are read from that object on
 * each access, so they throw NullReferenceException when it was constructed with null.
 */
namespace Callalor.DDP.DesktopObjects.Events
{
  using System;

  public class ChildObjectCreatedEventArgs : EventArgs
  {

    #region Constructors

    protected internal ChildObjectCreatedEventArgs(DesktopObject obj)
    {
      _newObject = obj;
    }

    #endregion

    #region Properties

    public DesktopObject Object
    {
      get { return _newObject; }
    }

    public Type Type
    {
      get { return _newObject.GetType(); }
    }

    public string GUID
    {
      get { return _newObject.GUID; }
    }

    #endregion

    #region Member Fields

    private readonly DesktopObject _newObject;

    #endregion
  }
}
