/*
 * Event data with no fields; the event's sender carries all the information.
 */
using System;

namespace Callalor.DDP.DesktopObjects.Events
{

  public class PropertyNameInvalidEventArgs : EventArgs
  {

    #region Constructors

    protected internal PropertyNameInvalidEventArgs()
    {
    }

    #endregion

  }
}
