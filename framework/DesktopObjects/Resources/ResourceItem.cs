using System;
using System.Xml;

using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.References;

namespace Callalor.DDP.DesktopObjects.Resources
{
    public delegate void ResourceItemChangedEventHandler(ResourceItem sender, EventArgs e);

    /// <summary>
    /// Base of the localisable resources of a desktop object (texts, icons). An item takes its
    /// value from the resources named by its <see cref="ResourceDescription"/> under its
    /// <see cref="ID"/>, or from a literal value. ResourceItemChanged tells that the value may
    /// have changed: new ID or literal, the description (re)solved, or a culture change.
    /// </summary>
    public abstract class ResourceItem : DesktopObject
    {
        #region Members

        private string _id = string.Empty;

        private ResourceDescriptionReference _resourceDescription;

        #endregion

        #region Events

        public event ResourceItemChangedEventHandler ResourceItemChanged;

        #endregion

        #region Constructors

        protected internal ResourceItem()
        {
            CreateFields();
        }

        protected internal ResourceItem(DesktopObject parent, string name)
            : base(parent, name)
        {
            CreateFields();
        }

        private void CreateFields()
        {
            _resourceDescription = new ResourceDescriptionReference(this, "ResourceDescription");
            _resourceDescription.ReferenceValid += new ReferenceValidEventHandler(DescriptionChanged);
            _resourceDescription.ReferenceInvalid += new ReferenceInvalidEventHandler(DescriptionChanged);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The key of the item in the resources of the description.
        /// </summary>
        public string ID
        {
            get { return _id; }
            set
            {
                if (value == null)
                    value = string.Empty;
                if (_id == value)
                    return;
                _id = value;
                OnResourceItemChanged();
            }
        }

        /// <summary>
        /// The reference to the AssemblyResourceDescription whose resources hold the item.
        /// </summary>
        public ResourceDescriptionReference ResourceDescription
        {
            get { return _resourceDescription; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The object stored under ID in the described resources, or null.
        /// </summary>
        protected object GetResourceObject()
        {
            if (_id == string.Empty)
                return null;
            AssemblyResourceDescription description = _resourceDescription.Reference;
            return (description != null) ? description.GetObject(_id) : null;
        }

        protected virtual void OnResourceItemChanged()
        {
            ResourceItemChangedEventHandler handler = ResourceItemChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
            NotifyParent(this);
        }

        private void DescriptionChanged(object sender, EventArgs e)
        {
            OnResourceItemChanged();
        }

        /// <summary>
        /// The value of a described item may differ in the new culture.
        /// </summary>
        protected internal override void ChangeCulture()
        {
            base.ChangeCulture();
            if (_id != string.Empty)
                OnResourceItemChanged();
        }

        #endregion

        #region XMLSerializer

        protected internal override void CopyTo(DesktopObject destination)
        {
            ((ResourceItem)destination)._id = _id;
            base.CopyTo(destination);
        }

        protected internal override void Deserialize(XmlReader reader)
        {
            ID = _xmlHelper.ReadStringAttribute("ID", reader, ID);
            base.Deserialize(reader);
        }

        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            base.WriteProperties(xmlWriter);
            _xmlHelper.WriteAttribute("ID", xmlWriter, _id, string.Empty);
        }

        /// <summary>
        /// Written only in WriteProperties of the derived items, after their own attributes.
        /// </summary>
        protected void WriteDescription(XmlWriter xmlWriter)
        {
            WriteChildListProperties(xmlWriter);
        }

        #endregion
    }
}
