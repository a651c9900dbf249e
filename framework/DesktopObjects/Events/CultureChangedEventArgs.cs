/*
 * Event data carrying the culture that became current. The readonly field holds whatever
 * CultureInfo was passed, including null.
 */
namespace Callalor.DDP.DesktopObjects.Events
{
  using System;
  using System.Globalization;

  public class CultureChangedEventArgs : EventArgs
  {

    #region Constructors

    protected internal CultureChangedEventArgs(
      CultureInfo newCulture)
    {
      _currentCulture = newCulture;
    }

    #endregion

    #region Properties

    public CultureInfo CurrentCulture
    {
      get { return _currentCulture; }
    }

    #endregion

    #region Member Fields

    private readonly CultureInfo _currentCulture;

    #endregion

  }
}
