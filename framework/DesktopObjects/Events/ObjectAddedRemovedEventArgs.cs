/*
 * Event data for a DesktopObject being added or removed. Removed returns the flag given at
 * construction. Type and GUID are read from the object on each access, so they throw
 * NullReferenceException when the object is null.
 */
using System;

namespace Callalor.DDP.DesktopObjects.Events
{

  public class ObjectAddedRemovedEventArgs : EventArgs
  {

    #region Constructors

    protected internal ObjectAddedRemovedEventArgs(DesktopObject obj, bool objRemoved)
    {
      _desktopObject = obj;
      removed = objRemoved;
    }

    #endregion

    #region Properties

    public DesktopObject Object
    {
      get { return _desktopObject; }
    }

    /// <summary>
    /// Removed reports objRemoved exactly as passed to the constructor.
    /// </summary>
    public bool Removed
    {
      get { return removed; }
    }

    public Type Type
    {
      get { return _desktopObject.GetType(); }
    }

    public string GUID
    {
      get { return _desktopObject.GUID; }
    }

    #endregion

    #region Member Fields

    private readonly DesktopObject _desktopObject;
    private readonly bool removed;

    #endregion

  }
}
