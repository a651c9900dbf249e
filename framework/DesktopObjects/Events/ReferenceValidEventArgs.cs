/*
 * Event data carrying the DesktopObject that a reference resolved to.
 */
using System;

namespace Callalor.DDP.DesktopObjects.Events
{

  public class ReferenceValidEventArgs : EventArgs
  {

    #region Constructors

    protected internal ReferenceValidEventArgs(DesktopObject resolvedReference)
    {
      this.resolvedReference = resolvedReference;
    }

    #endregion

    #region Properties

    public DesktopObject ResolvedReference
    {
      get { return resolvedReference; }
    }

    #endregion


    #region Member Fields
    
    /// <summary>
    /// The field is protected and not readonly, so a subclass can replace the resolved object after
    /// construction.
    /// </summary>
    protected DesktopObject resolvedReference;

    #endregion

  }
}
