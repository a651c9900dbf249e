/*
 * Event data for a removed DesktopObject. Type and GUID are read from the object each time, so
 * they throw NullReferenceException when the object is null.
 */
namespace Callalor.DDP.DesktopObjects.Events
{
  using System;

  public class ObjectRemovedEventArgs : EventArgs
  {

    #region Constructors

    protected internal ObjectRemovedEventArgs(DesktopObject obj)
    {
      _removedObject = obj;
    }

    #endregion

    #region Properties

    public DesktopObject Object
    {
      get { return _removedObject; }
    }

    public Type Type
    {
      get { return _removedObject.GetType(); }
    }

    public string GUID
    {
      // The GUID is read live, so a change to the object's GUID after the event is raised shows
      // here.
      get { return _removedObject.GUID; }
    }

    #endregion

    #region Member Fields

    private readonly DesktopObject _removedObject;

    #endregion

  }
}
