using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using Callalor.DDP.DesktopObjects.Contexts;
using Callalor.DDP.DesktopObjects.Exceptions;
using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.DesktopObjects.Visitors;

namespace Callalor.DDP.DesktopObjects.Collections
{
    /// <summary>
    /// A desktop object holding a variable list of desktop objects. Reading from XML creates one
    /// object per child element (its type from <see cref="GetChildType"/>), or fills the child of
    /// that Name when it exists already. Objects added to a created collection are created at once;
    /// objects removed from it are destroyed.
    /// </summary>
    public class DesktopObjectCollection : DesktopObject, IEnumerable, IItemContainer
    {
        #region Members

        private readonly List<DesktopObject> _items = new List<DesktopObject>();

        #endregion

        #region Constructors

        protected internal DesktopObjectCollection()
        {
        }

        protected internal DesktopObjectCollection(DesktopObject parent)
            : base(parent)
        {
        }

        protected internal DesktopObjectCollection(DesktopObject parent, string name)
            : base(parent, name)
        {
        }

        #endregion

        #region Indexer and Properties

        public int Count
        {
            get { return _items.Count; }
        }

        public DesktopObject this[int index]
        {
            get { return _items[index]; }
        }

        /// <summary>
        /// The item with this name, or null.
        /// </summary>
        public DesktopObject this[string key]
        {
            get
            {
                foreach (DesktopObject item in _items)
                {
                    if (item.Name == key)
                        return item;
                }
                return null;
            }
        }

        #endregion

        #region Public operations

        /// <summary>
        /// Makes this collection the owner of the object (it leaves its former owner) and, when the
        /// collection is created, creates the object.
        /// </summary>
        public void AddObject(DesktopObject newObject)
        {
            if (newObject == null)
                throw new ArgumentNullException("newObject");
            newObject.SetParent(this);
            if (IsCreated)
            {
                CreateVisitor creator = new CreateVisitor(FailureHandler);
                creator.Visit(newObject);
            }
            NotifyParent(newObject);
        }

        public IEnumerator GetEnumerator()
        {
            return _items.ToArray().GetEnumerator();
        }

        #endregion

        #region Child list

        protected internal override void AddChild(DesktopObject add)
        {
            base.AddChild(add);
            // The lazily made user objects and property bindings are children, not items.
            if (!(add is UserObjectCollection) && !(add is PropertyToContextBinderCollection) && !_items.Contains(add))
                _items.Add(add);
        }

        protected internal override void RemoveChild(DesktopObject remove)
        {
            base.RemoveChild(remove);
            _items.Remove(remove);
        }

        #endregion

        #region XMLSerializer

        /// <summary>
        /// The destination gets a clone of each item it lacks, then the children are copied pairwise.
        /// </summary>
        protected internal override void CopyTo(DesktopObject destination)
        {
            DesktopObjectCollection collection = (DesktopObjectCollection)destination;
            for (int i = collection.Count; i < _items.Count; i++)
                collection.AddObject((DesktopObject)_items[i].Clone());
            base.CopyTo(destination);
        }

        /// <summary>
        /// The type to create for a child element; by default the model type the factory knows for
        /// the element name (null: the element is passed over).
        /// </summary>
        protected internal virtual Type GetChildType(string elementName)
        {
            return DesktopObjectFactory.GetTypeForXmlElement(elementName);
        }

        protected internal override string GetXmlElement()
        {
            return "DesktopObjectCollection";
        }

        protected internal override void Deserialize(XmlReader reader)
        {
            // Name, GUID and ActiveState; the children are read here.
            base.Deserialize(reader, false);
            try
            {
                DeserializeItems(this, reader, this);
            }
            catch (DeserializeDesktopObjectException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new DeserializeDesktopObjectException(e, Name, ToString(), GUID, Name);
            }
        }

        /// <summary>
        /// Reads the child elements of the element the reader is on, up to its end element:
        /// special children (CustomProperties, UserObjectCollection, PropertyToContextBinderCollection)
        /// go to the owner; an element whose Name is a known child fills it; any other element
        /// becomes a new object of the type the container gives for the element name.
        /// </summary>
        internal static void DeserializeItems(DesktopObject owner, XmlReader reader, IItemContainer container)
        {
            if (reader.IsEmptyElement)
                return;

            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)
                    break;
                if (reader.NodeType != XmlNodeType.Element || reader.Depth != depth + 1)
                    continue;

                string elementName = reader.Name;
                if (elementName == "CustomProperties" || elementName == "UserObjectCollection")
                {
                    owner.DeserializeSpecialChildren(reader);
                }
                else
                {
                    string name = reader.GetAttribute("Name");
                    DesktopObject child = null;
                    if (elementName == "PropertyToContextBinderCollection")
                        child = owner.BoundProperties;
                    else if (name != null)
                        child = container.FindItem(name);

                    if (child == null)
                    {
                        Type childType = container.GetItemType(elementName);
                        if (childType != null)
                        {
                            child = DesktopObjectFactory.CreateInstance(childType);
                            if (name != null)
                                child.Name = name;
                            container.AddItem(child);
                        }
                    }
                    if (child != null)
                        child.Deserialize(reader);
                }
                SkipToEndElement(reader, depth + 1);
            }
        }

        /// <summary>
        /// Leaves the reader on the end of the element at this depth when a child's reader
        /// stopped on its start element.
        /// </summary>
        private static void SkipToEndElement(XmlReader reader, int depth)
        {
            if (reader.NodeType != XmlNodeType.Element || reader.Depth != depth || reader.IsEmptyElement)
                return;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)
                    return;
            }
        }

        #region IItemContainer Members

        DesktopObject IItemContainer.FindItem(string name)
        {
            return this[name];
        }

        Type IItemContainer.GetItemType(string elementName)
        {
            return GetChildType(elementName);
        }

        void IItemContainer.AddItem(DesktopObject item)
        {
            AddObject(item);
        }

        #endregion

        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            base.WriteProperties(xmlWriter);
            WriteChildListProperties(xmlWriter);
        }

        #endregion
    }
}
