/*
 * Holds the data shared by DTM context entries of either kind. It keeps the source element's
 * OuterXml text, an optional FDT node id, help text and a function type, and it builds a
 * DtmStatusHelper from the element when the object is constructed. Subclasses supply SetData, and
 * SetIDs forwards to it so callers receive the application id, function id and help through ref
 * parameters.
 */
using System;
using System.Xml;
using System.Resources;

namespace OEMFDTContainer.Controls
{
    //A DTM context instance can be either device oriented or port oriented.
    //The data format of the two DTM instance types is different
    //This class abstracts out the common data items
    abstract class DtmAbstractHelper
    {
        #region Protected data
        /// <summary>
        /// Nothing in this class assigns this field, so FunctionType returns whatever a subclass
        /// stores here.
        /// </summary>
        protected DTMFunctionType m_type;
        protected string m_help = String.Empty;
        protected string m_fdtNodeId;
        internal DtmStatusHelper m_status = null;
        protected string m_xmlData = String.Empty;    //Original XML element's string form
        #endregion

        #region Abstract methods (may be implemented differently for different 
        //devices interfaces)
        protected abstract void SetData(ref string applId, ref string functionId, ref string help);
        #endregion

        #region Constructor
        /// <summary>
        /// This overload leaves m_fdtNodeId null until FdtNodeId is set; status parsing uses the
        /// caller's namespace manager.
        /// </summary>
        public DtmAbstractHelper(XmlElement xmlData, XmlNamespaceManager namespaceManager) {            
            m_xmlData = xmlData.OuterXml;
            m_status = new DtmStatusHelper();
            m_status.GenerateStatusData(xmlData, namespaceManager);
        }

        public DtmAbstractHelper(XmlElement xmlData, XmlNamespaceManager namespaceManager, string id) {
            m_xmlData = xmlData.OuterXml;
            m_fdtNodeId = id;
            m_status = new DtmStatusHelper();
            m_status.GenerateStatusData(xmlData, namespaceManager);
        }
        #endregion

        #region internal properties
        internal string FdtNodeId {
            get { return m_fdtNodeId; }
            set { m_fdtNodeId = value; }
        }

        internal string Help {
            get { return m_help; }
            set { m_help = value; }
        }

        internal DtmStatusHelper Status {
            get { return m_status; }
        }

        internal DTMFunctionType FunctionType {
            get { return m_type; }
        }

        internal string XmlData {
            get { return m_xmlData; }
            set { m_xmlData = value; }
        }
        #endregion

        #region internal methods
        /// <summary>
        /// Public entry to the subclass's SetData; the three ref arguments come back as that
        /// implementation writes them.
        /// </summary>
        internal void SetIDs(ref string applId, ref string functionId, ref string help) {
            SetData(ref applId, ref functionId, ref help);
        }
        #endregion
    }
}
