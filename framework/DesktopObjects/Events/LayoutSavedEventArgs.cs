/*
 * Event data carrying the GUID string of a saved layout.
 */
namespace Callalor.DDP.DesktopObjects.Events
{
  using System;

  public class LayoutSavedEventArgs : EventArgs
  {

    #region Constructors

    public LayoutSavedEventArgs(
      string layoutGuid)
    {
      _guid = layoutGuid;
    }

    #endregion

    #region Properties

    public string Guid
    {
      get { return _guid; }
    }

    #endregion

    #region Member Fields

    /// <summary>
    /// The field is protected and not readonly, so a subclass can change what Guid returns after
    /// construction.
    /// </summary>
    protected string _guid;

    #endregion

  }
}
