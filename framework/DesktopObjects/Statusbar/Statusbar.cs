using System;

using Callalor.DDP.DesktopObjects.Collections;

namespace Callalor.DDP.DesktopObjects.Statusbar
{
    /// <summary>
    /// Where a status bar panel sits (XML attribute Alignment).
    /// </summary>
    public enum StatusbarPanelAlignment
    {
        left,
        center,
        right
    }

    /// <summary>
    /// A status bar (element <c>Statusbar</c>): its panels, in order. The status bar manager shows
    /// it.
    /// </summary>
    public class Statusbar : DesktopObjectCollection
    {
        #region Constructors

        protected internal Statusbar()
        {
        }

        #endregion

        #region XMLSerializer

        /// <summary>
        /// Only panels are read.
        /// </summary>
        protected internal override Type GetChildType(string elementName)
        {
            Type type = base.GetChildType(elementName);
            return (type != null && typeof(StatusbarPanel).IsAssignableFrom(type)) ? type : null;
        }

        protected internal override string GetXmlElement()
        {
            return "Statusbar";
        }

        #endregion
    }
}
