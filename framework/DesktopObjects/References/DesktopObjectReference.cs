using System;
using System.Xml;

using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.FoundationObjects.GlobalObjects;
using Callalor.DDP.FoundationObjects.Misc;

namespace Callalor.DDP.DesktopObjects.References
{
    public delegate void ReferenceValidEventHandler(object sender, ReferenceValidEventArgs e);

    public delegate void ReferenceInvalidEventHandler(object sender, ReferenceInvalidEventArgs e);

    /// <summary>
    /// Refers to another desktop object by its GUID (XML attribute <c>Reference</c>). The object is
    /// looked up in the GlobalObjectManager, where created objects register their GUIDs. When the
    /// reference is created it resolves (at the latest when its pool has been created) and raises
    /// ReferenceValid; when the target is destroyed or the reference is cleared it raises
    /// ReferenceInvalid. The sender of both events is the reference.
    /// </summary>
    public class DesktopObjectReference : DesktopObject
    {
        #region Members

        private string _referenceGUID = string.Empty;

        private DesktopObject _target;

        #endregion

        #region Events

        public event ReferenceValidEventHandler ReferenceValid;

        public event ReferenceInvalidEventHandler ReferenceInvalid;

        #endregion

        #region Constructors

        protected internal DesktopObjectReference()
        {
        }

        protected internal DesktopObjectReference(DesktopObject parent, string name)
            : base(parent, name)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The GUID of the referenced object; String.Empty when the reference is not set.
        /// </summary>
        public string ReferenceGUID
        {
            get { return _referenceGUID; }
            set
            {
                string guid = string.IsNullOrEmpty(value) ? string.Empty : GuidHelper.NormalizeGUID(value);
                if (guid == _referenceGUID)
                    return;
                _referenceGUID = guid;
                SetTarget(null);
                if (IsCreated)
                    Resolve();
                NotifyParent(this);
            }
        }

        /// <summary>
        /// The referenced object, or null while it cannot be found.
        /// </summary>
        [NotSerializable]
        public DesktopObject ReferencedObject
        {
            get
            {
                if (_target == null && IsCreated)
                    Resolve();
                return _target;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Refers to this object: its GUID is stored (an object without GUID gets a new one while
        /// it is not created) and the object is used at once.
        /// </summary>
        public void SetByObject(DesktopObject desktopObject)
        {
            if (desktopObject == null)
            {
                ReferenceGUID = string.Empty;
                return;
            }
            if (desktopObject.GUID == string.Empty && !desktopObject.IsCreated)
                desktopObject.GUID = Guid.NewGuid().ToString("B");
            _referenceGUID = desktopObject.GUID;
            SetTarget(desktopObject);
            NotifyParent(this);
        }

        /// <summary>
        /// Looks the GUID up; true when the target is known.
        /// </summary>
        protected bool Resolve()
        {
            if (_target != null)
                return true;
            if (_referenceGUID == string.Empty)
                return false;
            DesktopObject found = GlobalObjectManager.GetInstance().Get(_referenceGUID) as DesktopObject;
            if (found != null)
                SetTarget(found);
            return _target != null;
        }

        private void SetTarget(DesktopObject target)
        {
            if (_target == target)
                return;
            DesktopObject old = _target;
            if (old != null)
                old.Destroying -= new EventHandler(TargetDestroying);
            _target = target;
            if (_target != null)
            {
                _target.Destroying += new EventHandler(TargetDestroying);
                OnReferenceValid();
            }
            else if (old != null)
            {
                OnReferenceInvalid();
            }
        }

        private void TargetDestroying(object sender, EventArgs e)
        {
            SetTarget(null);
        }

        private void PoolCreated(object sender, EventArgs e)
        {
            ((DesktopObject)sender).Created -= new EventHandler(PoolCreated);
            if (IsCreated)
                Resolve();
        }

        protected virtual void OnReferenceValid()
        {
            ReferenceValidEventHandler handler = ReferenceValid;
            if (handler != null)
                handler(this, new ReferenceValidEventArgs(_target));
        }

        protected virtual void OnReferenceInvalid()
        {
            ReferenceInvalidEventHandler handler = ReferenceInvalid;
            if (handler != null)
                handler(this, new ReferenceInvalidEventArgs());
        }

        #endregion

        #region Life cycle

        protected override void OnObjectCreated()
        {
            base.OnObjectCreated();
            // The target may come later in the tree: then it is looked up once the pool is created.
            if (!Resolve() && FailureHandler != null && !FailureHandler.IsCreated && (object)FailureHandler != this)
                FailureHandler.Created += new EventHandler(PoolCreated);
        }

        /// <summary>
        /// The reference itself goes: it lets go of its target without raising ReferenceInvalid.
        /// </summary>
        protected internal override void PreDestroy()
        {
            if (_target != null)
                _target.Destroying -= new EventHandler(TargetDestroying);
            _target = null;
            base.PreDestroy();
        }

        #endregion

        #region XMLSerializer

        protected internal override void CopyTo(DesktopObject destination)
        {
            ((DesktopObjectReference)destination)._referenceGUID = _referenceGUID;
            base.CopyTo(destination);
        }

        protected internal override void Deserialize(XmlReader reader)
        {
            ReferenceGUID = _xmlHelper.ReadStringAttribute("Reference", reader, ReferenceGUID);
            base.Deserialize(reader);
        }

        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            base.WriteProperties(xmlWriter);
            _xmlHelper.WriteAttribute("Reference", xmlWriter, _referenceGUID, string.Empty);
        }

        /// <summary>
        /// A reference that is not set is not written.
        /// </summary>
        protected internal override bool HasPropertiesToWrite()
        {
            return _referenceGUID != string.Empty;
        }

        protected internal override string GetXmlElement()
        {
            return "DesktopObjectReference";
        }

        #endregion
    }
}
