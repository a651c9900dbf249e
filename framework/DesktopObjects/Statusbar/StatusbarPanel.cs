/*
 * Describes the panels of a status bar. An abstract base holds alignment and width, and three
 * concrete panels each add one fixed child (a text, an icon or a hosted-control reference) and
 * name their XML element. The Alignment and Width setters call NotifyParent, while CopyTo assigns
 * the fields directly, so a copy notifies nobody. Deserialize sets both values through the setters
 * before the base reads the rest. WriteProperties writes the base attributes, then its own, then
 * the child list.
 */
using System;
using System.Xml;

using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DesktopObjects.Statusbar
{
    /// <summary>
    /// Base of the panels of a status bar: Alignment and Width (0: sized to the content).
    /// </summary>
    public abstract class StatusbarPanel : DesktopObject
    {
        #region Member Fields

        /// <summary>
        /// Default alignment; it stays when the XML has no Alignment attribute or an empty one.
        /// </summary>
        private StatusbarPanelAlignment _alignment = StatusbarPanelAlignment.left;
        private int _width;

        #endregion

        #region Constructors

        protected internal StatusbarPanel()
        {
        }

        #endregion

        #region Properties

        public StatusbarPanelAlignment Alignment
        {
            get { return _alignment; }
            // No equality check, so every assignment notifies the parent, even one that repeats
            // the current value.
            set { _alignment = value; NotifyParent(this); }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; NotifyParent(this); }
        }

        #endregion

        #region XMLSerializer

        protected internal override void CopyTo(DesktopObject destination)
        {
            // Throws InvalidCastException unless the destination is a StatusbarPanel; writing the
            // fields bypasses the setters, so the destination's parent is not notified.
            StatusbarPanel panel = (StatusbarPanel)destination;
            panel._alignment = _alignment;
            panel._width = _width;
            base.CopyTo(destination);
        }

        protected internal override void Deserialize(XmlReader reader)
        {
            string alignment = _xmlHelper.ReadStringAttribute("Alignment", reader, null);
            // A missing or empty attribute keeps the current alignment; the parse ignores case, so
            // "LEFT" gives left, and an unknown name makes Enum.Parse throw ArgumentException.
            if (!string.IsNullOrEmpty(alignment))
                Alignment = (StatusbarPanelAlignment)Enum.Parse(typeof(StatusbarPanelAlignment), alignment, true);
            // The current Width is passed as the fallback, so an absent attribute keeps it (0 on a
            // new panel).
            Width = _xmlHelper.ReadIntegerAttribute("Width", reader, Width);
            base.Deserialize(reader);
        }

        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            base.WriteProperties(xmlWriter);
            _xmlHelper.WriteAttribute("Alignment", xmlWriter, _alignment.ToString());
            _xmlHelper.WriteAttribute("Width", xmlWriter, _width.ToString());
            // Called after all attributes of this element are written.
            WriteChildListProperties(xmlWriter);
        }

        #endregion
    }

    /// <summary>
    /// A panel showing a text (element <c>StatusbarTextPanel</c>, fixed child Text).
    /// </summary>
    public class StatusbarTextPanel : StatusbarPanel
    {
        private readonly ResourceString _text;

        protected internal StatusbarTextPanel()
        {
            // Created once in the constructor and never replaced, so every text panel has exactly
            // one Text child.
            _text = new ResourceString(this, "Text");
        }

        public ResourceString Text
        {
            get { return _text; }
        }

        protected internal override string GetXmlElement()
        {
            return "StatusbarTextPanel";
        }
    }

    /// <summary>
    /// A panel showing an image (element <c>StatusbarImagePanel</c>, fixed child Image).
    /// </summary>
    public class StatusbarImagePanel : StatusbarPanel
    {
        private readonly ResourceIcon _image;

        protected internal StatusbarImagePanel()
        {
            // Created once in the constructor and never replaced, so every image panel has exactly
            // one Image child.
            _image = new ResourceIcon(this, "Image");
        }

        public ResourceIcon Image
        {
            get { return _image; }
        }

        protected internal override string GetXmlElement()
        {
            return "StatusbarImagePanel";
        }
    }

    /// <summary>
    /// A panel hosting a control (element <c>StatusbarControlPanel</c>, fixed child HostedControl).
    /// </summary>
    public class StatusbarControlPanel : StatusbarPanel
    {
        private readonly HostedControlDescriptionReference _hostedControl;

        protected internal StatusbarControlPanel()
        {
            // Created once in the constructor and never replaced, so every control panel has
            // exactly one HostedControl reference.
            _hostedControl = new HostedControlDescriptionReference(this, "HostedControl");
        }

        public HostedControlDescriptionReference HostedControl
        {
            get { return _hostedControl; }
        }

        protected internal override string GetXmlElement()
        {
            return "StatusbarControlPanel";
        }
    }
}
