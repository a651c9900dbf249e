/*
 * Extends the layout-saved event data with a parameter GUID. The layout GUID is passed to the base
 * class and exposed as Guid, the parameter GUID as ParameterGuid. Neither value is checked.
 */
namespace Callalor.DDP.DesktopObjects.Events
{
  #region Class Declarations

  public class LayoutParamSavedEventArgs : LayoutSavedEventArgs
  {

    #region Constructors

    public LayoutParamSavedEventArgs(
      string layoutGuid,
      string paramGuid)
      : base(layoutGuid)
    {
      _paramGuid = paramGuid;
    }

    #endregion

    #region Properties

    public string ParameterGuid
    {
      get { return _paramGuid; }
    }

    #endregion

    #region Member Fields

    private readonly string _paramGuid;

    #endregion

  }

  #endregion
}
