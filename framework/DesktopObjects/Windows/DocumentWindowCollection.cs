/*
 * A DesktopObjectCollection narrowed to DocumentWindow. The indexers cast what the base collection
 * returns, and Add accepts only DocumentWindow. GetChildType returns DocumentWindow for any
 * element name, so every child read from XML is created as that type.
 */
using System;
using Callalor.DDP.DesktopObjects.Collections;

namespace Callalor.DDP.DesktopObjects.Windows
{
    public class DocumentWindowCollection : DesktopObjectCollection
    {
        #region Constructors

        protected internal DocumentWindowCollection(
            DesktopObject parent)
            : base(parent)
        {
        }

        protected internal DocumentWindowCollection(
            DesktopObject parent,
            string name)
            : base(parent, name)
        {
        }

        #endregion

        #region Indexer

        /// <summary>
        /// The cast throws InvalidCastException if the base collection returns an object that is
        /// not a DocumentWindow.
        /// </summary>
        public new DocumentWindow this[int index]
        {
            get { return (DocumentWindow)base[index]; }
        }

        public new DocumentWindow this[string key]
        {
            get { return (DocumentWindow)base[key]; }
        }

        #endregion

        #region Public operations

        public void Add(DocumentWindow newObject)
        {
            AddObject(newObject);
        }

        #endregion

        #region XMLSerializer

        /// <summary>
        /// The element name is ignored; every child element maps to DocumentWindow.
        /// </summary>
        protected internal override Type GetChildType(
            string elementName)
        {
            return typeof(DocumentWindow);
        }

        protected internal override string GetXmlElement()
        {
            return "DocumentWindowCollection";
        }

        #endregion
    }
}
