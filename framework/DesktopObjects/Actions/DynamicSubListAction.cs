/*
 * An action whose sub-item list is rebuilt each time it expands. The constructor creates a
 * ResourceStringList through the factory, names it "SubItemsList" and parents it to the action.
 * OnBeforeExpand empties that list before raising BeforeExpand, so subscribers refill it from
 * scratch. OnSubItemClicked passes the clicked position to subscribers.
 */
using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.DesktopObjects.Resources;
using System;

namespace Callalor.DDP.DesktopObjects.Actions
{
    public class DynamicSubListAction : Action
    {
        #region Events

        public event EventHandler BeforeExpand;

        public event SubItemClicked SubItemClicked;

        #endregion

        #region Constructor

        public DynamicSubListAction()
        {
            _internalStringList = (ResourceStringList)DesktopObjectFactory.CreateInstance(typeof(ResourceStringList));
            _internalStringList.Name = "SubItemsList";
            _internalStringList.SetParent(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The list is left out of serialization; OnBeforeExpand clears it before every expand, so
        /// stored entries would not survive anyway.
        /// </summary>
        [NotSerializable]
        public ResourceStringList SubItemsList
        {
            get { return _internalStringList; }
        }

        #endregion

        #region OnEvents

        protected void OnBeforeExpand()
        {
            // Clearing happens before handlers run, so each BeforeExpand handler sees an empty
            // list and entries from the previous expand never remain.
            _internalStringList.Clear();
            EventHandler handler = BeforeExpand;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected void OnSubItemClicked(int index)
        {
            if (SubItemClicked != null)
                SubItemClicked(this, index);
        }

        #endregion

        protected ResourceStringList _internalStringList;

        protected internal override string GetXmlElement()
        {
            return "DynamicSubListAction";
        }
    }
}
