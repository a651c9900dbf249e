using System.Collections.Generic;

using Callalor.DDP.DesktopObjects.Visitors;

namespace Callalor.DDP.DesktopObjects
{
    /// <summary>
    /// The ordered list of the children of one desktop object.
    /// </summary>
    internal class ChildList
    {
        #region Members

        private readonly List<DesktopObject> _children = new List<DesktopObject>();

        #endregion

        #region Properties

        public int Count
        {
            get { return _children.Count; }
        }

        public DesktopObject this[int index]
        {
            get { return _children[index]; }
        }

        #endregion

        #region Methods

        public void Add(DesktopObject child)
        {
            if (!_children.Contains(child))
                _children.Add(child);
        }

        public void Remove(DesktopObject child)
        {
            _children.Remove(child);
        }

        public bool Contains(DesktopObject child)
        {
            return _children.Contains(child);
        }

        /// <summary>
        /// Returns the first child with this name (ordinal comparison), or null; a null name finds
        /// nothing.
        /// </summary>
        public DesktopObject FindByName(string name)
        {
            if (name == null)
                return null;
            foreach (DesktopObject child in _children)
            {
                if (child.Name == name)
                    return child;
            }
            return null;
        }

        /// <summary>
        /// Lets the visitor visit every child. A copy of the list is walked, so a visitor may add
        /// or remove children.
        /// </summary>
        public void Iterate(IDesktopObjectVisitor visitor, bool reverse)
        {
            DesktopObject[] copy = _children.ToArray();
            if (reverse)
            {
                for (int i = copy.Length - 1; i >= 0; i--)
                    visitor.Visit(copy[i]);
            }
            else
            {
                for (int i = 0; i < copy.Length; i++)
                    visitor.Visit(copy[i]);
            }
        }

        #endregion
    }
}
