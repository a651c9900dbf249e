/*
 * Event data that wraps a Windows Forms Control. The reference is readonly, so HostedControl
 * always returns the control given at construction.
 */
using System;
using System.Windows.Forms;

namespace Callalor.DDP.DesktopObjects.Events
{
  /// <summary>
  /// Generic HostControlActionEventArgs class.
  /// </summary>
  public class HostControlActionEventArgs : EventArgs
  {

    #region Properties

    public Control HostedControl
    {
      get { return hostedControl; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// The constructor is protected internal, so only this assembly or subclasses create these
    /// arguments.
    /// </summary>
    protected internal HostControlActionEventArgs(Control control)
    {
      hostedControl = control;
    }

    #endregion

    #region Private Object References

    private readonly Control hostedControl;

    #endregion
  }
}
