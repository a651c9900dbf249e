/*
 * Keeps an ordered item list beside the general child list. Only Action and ActionReference
 * children reach it, through the AddChild and RemoveChild overrides, so Add fills it indirectly
 * via SetParent. While XML is read, DeserializeItems calls back into the IItemContainer members:
 * they look up existing items by name, admit only action types and add new ones through Add.
 * Copying and serialization extend those of Action with Style and the items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.Exceptions;
using Callalor.DDP.DesktopObjects.Visitors;

namespace Callalor.DDP.DesktopObjects.Actions
{
    /// <summary>
    /// A menu, submenu, toolbar or context menu (element <c>ActionGroup</c>, attribute Style): an
    /// action with its own Text/Icon whose items are actions, nested ActionGroups and
    /// ActionReferences, in order.
    /// </summary>
    public class ActionGroup : Action, IItemContainer, IEnumerable
    {
        #region Members

        /// <summary>
        /// Filled only in AddChild, which skips fixed children such as Text or Icon and skips
        /// duplicates; the order of additions is the order of the entries.
        /// </summary>
        private readonly List<DesktopObject> _items = new List<DesktopObject>();

        private ActionGroupStyle _style = ActionGroupStyle.Menu;

        #endregion

        #region Constructors

        protected internal ActionGroup()
        {
        }

        #endregion

        #region Properties

        public ActionGroupStyle Style
        {
            get { return _style; }
            set
            {
                _style = value;
                NotifyParent(this);
            }
        }

        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>
        /// Linear search where the first match wins; a null key matches an item whose Name is null.
        /// </summary>
        public DesktopObject this[string name]
        {
            get
            {
                foreach (DesktopObject item in _items)
                {
                    if (item.Name == name)
                        return item;
                }
                return null;
            }
        }

        #endregion

        #region Public operations

        /// <summary>
        /// Appends an Action, ActionGroup or ActionReference; it is created at once when the group
        /// is created.
        /// </summary>
        public void Add(DesktopObject item)
        {
            // ActionGroup is an Action, so nested groups pass; anything else throws before the
            // parent is changed.
            if (!(item is Action) && !(item is ActionReference))
                throw new ArgumentException("Only actions and action references can be added to an ActionGroup.", "item");
            item.SetParent(this);
            // When the group is already created, the new item is created at once with this group's
            // failure handler, so a late addition is not left uncreated.
            if (IsCreated)
                new CreateVisitor(FailureHandler).Visit(item);
            NotifyParent(item);
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates a snapshot, so items may be added or removed inside a foreach over the
            // group.
            return _items.ToArray().GetEnumerator();
        }

        #endregion

        #region Child list

        protected internal override void AddChild(DesktopObject add)
        {
            base.AddChild(add);
            if ((add is Action || add is ActionReference) && !_items.Contains(add))
                _items.Add(add);
        }

        protected internal override void RemoveChild(DesktopObject remove)
        {
            base.RemoveChild(remove);
            _items.Remove(remove);
        }

        #endregion

        #region IItemContainer Members

        DesktopObject IItemContainer.FindItem(string name)
        {
            // Items are searched before the fixed children, so an item named Text shadows the Text
            // resource. An element with Name Key and no such item fills the existing Key object
            // instead of creating a new one.
            DesktopObject item = this[name];
            if (item != null)
                return item;
            // the fixed children Text, ToolTipText, Icon and Key
            if (name == "Text") return Text;
            if (name == "ToolTipText") return ToolTipText;
            if (name == "Icon") return Icon;
            if (name == "Key") return Key;
            return null;
        }

        Type IItemContainer.GetItemType(string elementName)
        {
            Type type = Factory.DesktopObjectFactory.GetTypeForXmlElement(elementName);
            // Other element types give null, which DeserializeItems passes over, so they never
            // reach Add and its ArgumentException.
            return (type != null && (typeof(Action).IsAssignableFrom(type) || typeof(ActionReference).IsAssignableFrom(type)))
                ? type : null;
        }

        void IItemContainer.AddItem(DesktopObject item)
        {
            Add(item);
        }

        #endregion

        #region XMLSerializer

        protected internal override void CopyTo(DesktopObject destination)
        {
            ActionGroup group = (ActionGroup)destination;
            group._style = _style;
            // The destination gets a clone of each item it lacks, then the children are copied pairwise.
            for (int i = group.Count; i < _items.Count; i++)
                group.Add((DesktopObject)_items[i].Clone());
            base.CopyTo(destination);
        }

        protected internal override void Deserialize(XmlReader reader)
        {
            string style = _xmlHelper.ReadStringAttribute("Style", reader, null);
            // A missing or empty Style keeps the current one. Parsing ignores case, and an unknown
            // name throws from Enum.Parse outside the try below, so that error is not wrapped.
            if (!string.IsNullOrEmpty(style))
                Style = (ActionGroupStyle)Enum.Parse(typeof(ActionGroupStyle), style, true);
            // Enabled, Visible, BeginGroup, Name, GUID, ActiveState; then text, icon, key and items.
            Enabled = _xmlHelper.ReadBooleanAttribute("Enabled", reader, Enabled);
            Visible = _xmlHelper.ReadBooleanAttribute("Visible", reader, Visible);
            BeginGroup = _xmlHelper.ReadBooleanAttribute("BeginGroup", reader, BeginGroup);
            // The two-argument base call skips Action.Deserialize, which is why the three Action
            // flags are read just above.
            base.Deserialize(reader, false);
            try
            {
                DesktopObjectCollection.DeserializeItems(this, reader, this);
            }
            catch (DeserializeDesktopObjectException)
            {
                // Exceptions of this type pass unchanged; any other is wrapped once with this
                // group's Name and GUID.
                throw;
            }
            catch (Exception e)
            {
                throw new DeserializeDesktopObjectException(e, Name, ToString(), GUID, Name);
            }
        }

        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            // Style is written even when it is Menu, and before the base call so the attribute
            // precedes the content Action.WriteProperties adds.
            _xmlHelper.WriteAttribute("Style", xmlWriter, _style.ToString());
            base.WriteProperties(xmlWriter);
        }

        protected internal override string GetXmlElement()
        {
            return "ActionGroup";
        }

        #endregion
    }
}
