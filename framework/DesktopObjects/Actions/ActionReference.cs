using System.Xml;

using Callalor.DDP.DesktopObjects.References;

namespace Callalor.DDP.DesktopObjects.Actions
{
    /// <summary>
    /// An entry of an ActionGroup that shows an action defined elsewhere in the pool (element
    /// <c>ActionReference</c>, attributes Reference = the action's GUID, BeginGroup), so one
    /// action can be in a menu and a toolbar.
    /// </summary>
    public class ActionReference : DesktopObjectReference
    {
        #region Members

        private bool _beginGroup;

        #endregion

        #region Constructors

        protected internal ActionReference()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The referenced action, or null.
        /// </summary>
        [NotSerializable]
        public Action Reference
        {
            get { return ReferencedObject as Action; }
        }

        /// <summary>
        /// A separator is shown before this entry.
        /// </summary>
        public bool BeginGroup
        {
            get { return _beginGroup; }
            set { _beginGroup = value; }
        }

        #endregion

        #region XMLSerializer

        protected internal override void CopyTo(DesktopObject destination)
        {
            ((ActionReference)destination)._beginGroup = _beginGroup;
            base.CopyTo(destination);
        }

        protected internal override void Deserialize(XmlReader reader)
        {
            BeginGroup = _xmlHelper.ReadBooleanAttribute("BeginGroup", reader, BeginGroup);
            base.Deserialize(reader);
        }

        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            base.WriteProperties(xmlWriter);
            if (_beginGroup)
                _xmlHelper.WriteBooleanAttribute("BeginGroup", xmlWriter, _beginGroup);
        }

        protected internal override string GetXmlElement()
        {
            return "ActionReference";
        }

        #endregion
    }
}
