using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;

using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.GlobalObjects;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.FoundationObjects.Misc;
using Callalor.DDP.DesktopObjects.Visitors;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.DesktopObjects.Exceptions;
using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.DesktopObjects.Contexts;
using Callalor.DDP.DesktopObjects.UnitTest;


namespace Callalor.DDP.DesktopObjects
{
	public abstract class DesktopObject : ICloneable, IDesktopObjectInternal, IUnitTestDesktopObject
	{
		#region Members

		protected static IDesktopObjectXmlHelper _xmlHelper = DesktopObjectXmlHelper.Instance;

        private Hashtable _customProperties;

        private PropertyToContextBinderCollection _boundProperties;

		private readonly ChildList _childList;

		private bool _nameProvided;
		private bool _activeState = true;

		private string _cachedAccessPath = string.Empty;
		private string _guid = string.Empty;
		private string _name = string.Empty;

		private DesktopObject _parent;

		private DesktopObjectState _state;

		private UserObjectCollection _userObjects;

		protected DesktopObjectPool _failureHandler;


		public event EventHandler	GUIDChanged;

        #endregion Members

		#region		Lifecycle

		protected DesktopObject()
			: this(null)
		{
		}


		protected DesktopObject(DesktopObject parent)
		{
			_childList = new ChildList();

			// A new object starts as Constructed; SetParent below makes it Owned when it has a
			// parent.
			_state = DesktopObjectState.Constructed;

			// Overrides of SetParent may use this object's own child list, so it must exist before
			// SetParent runs.
			SetParent(parent);

			// inherit the pool from the parent so that we don't have to set it manually
			if (parent != null)
			{
				// The pool is copied once, at construction. Later changes to the parent's
				// FailureHandler do not reach this object, and OnFailureHandlerSet is not called
				// here.
				_failureHandler = parent.FailureHandler;
			}
		}


		protected DesktopObject(DesktopObject parent, string name)
			: this(parent)
		{
			_name          = name;
			_nameProvided  = true;
		}

		#endregion Lifecycle
		#region    Properties

		protected internal DesktopObjectState State
		{
			get					
			{
				return _state;
			}
			set					
			{
				// The value is stored first, and then Owned fires whenever the new state is Owned.
				// There is no equality check, so setting Owned again raises the event again.
				if ((_state = value) == DesktopObjectState.Owned)
				{
					// signal ownership event.
					OnOwned();
				}
			}
		}

		protected virtual void OnFailureHandlerSet()
		{ 
			// virtual hook-method
		}

		[NotSerializable]
		public DesktopObjectPool FailureHandler 
		{ 
			get
			{
				return _failureHandler;
			}
			set						
			{ 
				_failureHandler = value;
				OnFailureHandlerSet(); // hook method.
			} 
		}

		public bool ActiveState 
		{ 
			get
			{
				return _activeState;
			}
		}


		protected bool NameProvided
		{
			get 
			{ 
				return _nameProvided;
			}
		}

		#endregion  Properties

		#region		Internal Helpers


		protected internal void VerifyNotCreated()
		{
			if (IsCreated)
				throw new DesktopObjectAlreadyCreatedException(null);
		}

		protected internal void VerifyCreated()
		{
			if (!IsCreated)
				throw new DesktopObjectNotCreatedException(null);
		}

		protected internal void VerifyNotOwned()
		{
			if (_parent != null)
				throw new DesktopObjectAlreadyOwnedException(null);
		}

		protected internal void VerifyOwned()
		{
			if (_parent == null)
				throw new DesktopObjectNotOwnedException(null);
		}


		protected virtual void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}


		/// <summary>
		/// This method fires a <see cref="PropertyChanged"/> event whereby the specified parameter
		/// will be taken as a part of this event. External event handlers may use it to recognize 
		/// a specified property.
		/// </summary>
		/// <param name="propertyName">Name of the property to be provided within the event.</param>
		protected void FirePropertyChangedEvent(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion		Internal Helpers
		#region		Virtuals

		internal void OnCreating()
		{
		    Creating?.Invoke(this, EventArgs.Empty);
		}


        protected void OnOwned()
		{
		    Owned?.Invoke(this, EventArgs.Empty);
		}


        internal void OnCreated()
		{
		    Created?.Invoke(this, EventArgs.Empty);

			// Call hook-method for derived classes.
			OnObjectCreated();
		}


		protected virtual void OnObjectCreated()
		{
			// virtual hook
		}


		internal void OnDestroying()
		{
		    Destroying?.Invoke(this, EventArgs.Empty);
		}


        internal void OnDestroyed()
		{
		    Destroyed?.Invoke(this, EventArgs.Empty);
		}


		protected void OnActiveStateChanged()
		{
		}


		internal void Create()
		{
			CreateVisitor creator = new CreateVisitor(_failureHandler);
			creator.Visit(this);
		}


		internal void Destroy()
		{
			DestroyVisitor destroyer = new DestroyVisitor();
			destroyer.Visit(this);
		}

		/// <summary>
		/// Performs a shutdown of the desktopobject and all its child desktop objects
		/// </summary>
		internal void Shutdown()
		{
			ShutdownVisitor shutdownVisitor = new ShutdownVisitor();
			shutdownVisitor.Visit(this);
		}

		/// <summary>
		/// Create a copy of a desktop object.
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			return DoClone();
		}


		#endregion		Virtuals



		/// <summary>
		/// Verify string guid is suitable as a guid/GUID.
		/// </summary>
		/// <param name="guid"></param>
		public static Guid VerifyGuidString(string guid)
		{
			try
			{
				// Any parse failure, including a null string, becomes InvalidGUIDException
				// carrying the input.
				return new System.Guid(guid);
			}
			catch (System.Exception e)
			{
				throw new InvalidGUIDException(guid, e);
			}
		}

		#region		IXmlSerializable Members

        /// <summary>
        /// Called by the Unit test (IXmlUnitTest) to check if the object is serializable.
        /// </summary>
        bool IUnitTestDesktopObject.IsSerializable()
        {
            return HasPropertiesToWrite();
        }

		protected internal virtual void Deserialize(XmlReader reader, bool deserializeChildren)
		{
			try
			{
				// The reader must be positioned on this type's own start element. The XmlException
				// thrown here is wrapped by the catch below.
				if (!reader.Name.Equals(GetXmlElement()))
				{
					ThrowDeserializationError(reader);
				}

				// get all attribute values
				this._name = _xmlHelper.ReadStringAttribute("Name", reader, string.Empty);
				// A missing Name attribute yields an empty name and marks the name as not
				// provided.
				_nameProvided = !string.IsNullOrEmpty(_name);

				string guidString = _xmlHelper.ReadStringAttribute("GUID", reader, null);
				if (guidString != null)
				{
					// A missing GUID attribute keeps the current GUID. A present one is stored in
					// the normalised form the GUID setter and the GlobalObjectManager keys use, and
					// a malformed one throws FormatException, which is then wrapped.
					this._guid = GuidHelper.NormalizeGUID(new Guid(guidString).ToString("B"));
				}

				// activate the desktop object
				bool newActiveState = _xmlHelper.ReadBooleanAttribute("ActiveState", reader, this.ActiveState);
				// A missing ActiveState attribute keeps the current state, so SetActiveState does
				// nothing.
				this.SetActiveState(newActiveState);

				// check if there are any child elements at all
				if (!reader.IsEmptyElement)
				{
					// if so - deserialize child elements as well
					if (_childList.Count > 0)
					{
						// Children are read only when the element has content and this object
						// already has children. Otherwise the reader stays on the start element.
						if (deserializeChildren)
						{
							DeserializeChildren(reader);
						}
					}
				}
			}
			catch (Exception e)
			{
				// Every failure, including those from child elements, surfaces as
				// DeserializeDesktopObjectException.
				throw new DeserializeDesktopObjectException(e, _name, ToString(), GUID, Name);
			}
		}

		protected internal void ThrowDeserializationError(XmlReader reader)
		{
			if (reader is XmlTextReader && reader != null)
			{
				throw new XmlException("An error occurred while deserializing XML:\n "
					+ reader.BaseURI
					+ "\n Line: "
					+ ((XmlTextReader)reader).LineNumber
					+ "\n Position: "
					+ ((XmlTextReader)reader).LinePosition
					+ "\n Current element: <"
					+ reader.Name
					+ ">"
					+ "\n Expected element: <"
					+ GetXmlElement()
					+ ">");
			}
			throw new XmlException("An error occurred while deserializing XML:\n "
				+ GetXmlElement());
		}

		protected internal virtual void Deserialize(XmlReader reader)
		{
			this.Deserialize(reader, true);
		}

		/// <summary>
		/// This deserializes all child elements from XML data
		/// </summary>
		/// <param name="reader">XML Data</param>
		protected internal void DeserializeChildren(XmlReader reader)
		{
			// check if this element is ours to deserialize
			// (our desktop object element calls this method)
			while (reader.Read() 
				&& (reader.IsStartElement() || (!reader.Name.Equals(GetXmlElement()))))
			{
				// first try to deserialze special children (this virtual
				// call is implemented in ContentObject which is the base
				// class of variable collections):
				if (DeserializeSpecialChildren(reader) == false)
				{
					// no special children found
					// find the desktop object which we have to fill
					if (_childList.Count > 0)
					{
						// try to find a child with the specified name
						//   note: reader.GetAttribute returns null when there
						//         is no name attribute specified.
						DesktopObject desktopObject = _childList.FindByName(reader.GetAttribute("Name"));

						// deserialize it
						if (desktopObject != null)
						{
							// Elements whose Name matches no child are passed over element by
							// element. Their nested elements are then matched against this list as
							// well.
							desktopObject.Deserialize(reader);
						}
					}
				}
			}
		}

		/// <summary>
		/// Deserializes the special child elements (user objects, property bindings and
		/// custom properties) which cannot be found by name in the child list.
		/// </summary>
		/// <returns><c>true</c> if the element has been handled here or is to be skipped.</returns>
		protected internal bool DeserializeSpecialChildren(XmlReader reader)
		{
			string name = reader.GetAttribute("Name");
			if (name == null)
			{
				// An element without a Name attribute is reported as handled so that it is
				// skipped, unless it is CustomProperties.
				if (reader.Name.Equals("CustomProperties") == false)
				{
					return true;
				}
			}
			
			// variable collection
			if (reader.Name.Equals("UserObjectCollection"))
			{
				UserObjects.Deserialize(reader);
				return true;
			}
			else
			// is PropertyToContextBinderCollection?
			if (reader.Name.Equals("PropertyToContextBinderCollection") && _boundProperties == null)
			{
				// guess so?
				// call the property to create it
				_boundProperties = new PropertyToContextBinderCollection(this, "BoundProperties"); 
				// the object might be created, it is deserialised after the desktopobject is created
				// so create it if needed
				if (this.State == DesktopObjectState.Created)
				{
					// create it
					CreateVisitor visitor = new CreateVisitor(this._failureHandler);
					// An object that is already created gets its new binder collection created at
					// once, with the same failure handler.
					visitor.Visit(_boundProperties);
				}
			}
			// A PropertyToContextBinderCollection element is not returned here, so the caller
			// still looks it up by its Name attribute.
			if (reader.Name.Equals("CustomProperties"))
			{
				while (reader.Read()
					&& (reader.IsStartElement() || (!reader.Name.Equals("CustomProperties"))))
				{
					// Each entry is read until </CustomProperties>, and missing Key or Value
					// become empty strings. The base SetCustomProperty throws, so only overriding
					// types can load this element.
					SetCustomProperty(_xmlHelper.ReadStringAttribute("Key", reader, string.Empty), 
						_xmlHelper.ReadStringAttribute("Value", reader, string.Empty));
				}
				return true;
			}

			// nope - this was no special child
			return false;
		}




		protected internal virtual void SetParent(DesktopObject desktopObject)
		{
			// The object leaves its old parent's child list before joining the new one, so it is
			// never listed under two parents.
			if (_parent != null)
				_parent.RemoveChild(this);

			_parent = desktopObject;

			if (_parent != null)
			{
				_parent.AddChild(this);
				// Owned is raised only after the object is in the parent's child list, so handlers
				// already see it there.
				State = DesktopObjectState.Owned;
			}
			else
			{
				State = DesktopObjectState.Constructed;
			}
		}


		protected internal virtual void ChangeCulture()
		{
		}

		#endregion	

		#region		Action Helpers



		/// <summary>
		/// Do the iteration based on <paramref name="reverse"/> flag
		/// </summary>
		/// <param name="visitor">the visitor to pass to each child</param>
		/// <param name="reverse">traverse foreward (from index 0 to index Count) when set to <c>false</c> 
		/// or traverse backawrds (from index Count to index 0) when set to <c>true</c></param>
		protected internal virtual void Iterate(IDesktopObjectVisitor visitor, bool reverse)
		{
			_childList.Iterate(visitor, reverse);
		}


        #endregion
		#region	Serialization

		protected internal virtual void WriteChildListProperties(XmlWriter xmlWriter)
		{
			// Write out all destination objects with interesting properties to save.
			for (int i = 0; i < _childList.Count; i++)
			{
				// A child is skipped when its element name is null or empty, or when
				// HasPropertiesToWrite returns false.
				string xmlElement = _childList[i].GetXmlElement();
				if ((xmlElement != null)
					&& (xmlElement.Length != 0)
					&& _childList[i].HasPropertiesToWrite())
				{
					xmlWriter.WriteStartElement(xmlElement);
					_childList[i].WriteProperties(xmlWriter);
					xmlWriter.WriteEndElement();
				}
			}

			if (_customProperties != null && _customProperties.Count > 0)
			{
				// here we store also all key-value items as userobject
				// this is needed due to binary identity between loaded and saved config bindings
				xmlWriter.WriteStartElement("CustomProperties");
				// Hashtable order is unspecified, so the Property elements may come out in a
				// different order on each save.
				IDictionaryEnumerator enumerator = _customProperties.GetEnumerator();
				while(enumerator.MoveNext())
				{
					xmlWriter.WriteStartElement ("Property");
					_xmlHelper.WriteAttribute("Key", xmlWriter, enumerator.Key as string, string.Empty);
					_xmlHelper.WriteAttribute("Value", xmlWriter, enumerator.Value as string, string.Empty);
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
			}
		}

		protected internal virtual void WriteProperties(XmlWriter xmlWriter)
		{
			_xmlHelper.WriteAttribute("Name", xmlWriter, this._name, string.Empty);
			_xmlHelper.WriteAttribute("GUID", xmlWriter, this._guid, string.Empty);
			_xmlHelper.WriteBooleanAttribute("ActiveState", xmlWriter, this.ActiveState);
		}

        
        protected internal virtual bool HasPropertiesToWrite()
		{
			return true;
		}

		#endregion			

		#region		Default Actions for Derived Classes

		protected internal virtual void PreCreate()
		{
			// Clearing the cache makes AccessPath reflect the tree as it is at creation.
			_cachedAccessPath = string.Empty;
		}


		protected internal virtual void PostCreate()
		{
			// A GUID already registered by another object throws before this one is registered.
			// Only non-empty GUIDs are registered.
			Object existent = GlobalObjectManager.GetInstance().Get(_guid);

			if (existent != null)
				throw new DuplicateGUIDException(null, _guid, existent, this);

			if (_guid != string.Empty)
				GlobalObjectManager.GetInstance().Add(_guid, this);
		}


		protected internal virtual void PreDestroy()
		{
			// A destroyed object has no failure handler until one is set again.
			_failureHandler = null;
			_cachedAccessPath = string.Empty;

			// This unregisters the GUID that PostCreate registered.
			if (_guid != string.Empty)
				GlobalObjectManager.GetInstance().Remove(_guid);
		}

		protected internal virtual void PostDestroy()
		{ }

        protected internal virtual void ShortShutdown()
		{ }

		protected object DoClone()
		{
			try
			{
				// An instance of the runtime type is created. Any failure, including one from
				// CopyTo, becomes InvalidOperationException.
				DesktopObject clone = DesktopObjectFactory.CreateInstance(this.GetType());

				this.CopyTo(clone);
				return clone;
			}
			catch (Exception e)
			{
				throw new InvalidOperationException("IClonable.Clone() is not supported for the type: " 
					+ this.GetType() + ".", e);
			}
		}


		protected internal virtual void CopyTo(DesktopObject destination)
		{
			// Both objects must have the same runtime type, and the destination must not be
			// created yet.
			if (this.GetType() != destination.GetType())
				throw new InvalidOperationException("The two objects do not have the same type");

			destination.VerifyNotCreated();

			destination._name = _name;
			destination._guid = _guid;

            // Children are paired by index, so the destination needs at least as many children, in
            // the same order. The base copy does not include ActiveState, custom properties or
            // user objects.
            for (int i = 0; i < _childList.Count; i++)
			{
				DesktopObject source = _childList[i];
				DesktopObject dest = destination._childList[i];
				source.CopyTo(dest);
			}
		}

		/// <summary>
		/// Copies this DON to a destination object, and having the possibility to specify whether to copy
		/// the identiy (the <see cref="Name"/> and <see cref="GUID"/> (only at top-level)) or not.
		/// <para>
		/// This is used for cloning eg. a function block from a library. The clone should be
		/// a copy of the 'original', and might optionally get the same name and GUID, or not.
		/// </para>
		/// </summary>
		/// <param name="destination">The DON to clone into.</param>
		/// <param name="copyIdentity">When <c>true</c>, a copy of the <see cref="Name"/> and <see cref="GUID"/> will be given.
		/// When <c>false</c> the destination <paramref name="destination"/> will keep its own identity.</param>
		protected internal void CopyTo(DesktopObject destination, bool copyIdentity)
		{
			// store the identity of the destination node
			string name = destination._name;
			string guid = destination._guid;
			// Copy this to the destination, including the identity of this to the destination.
			this.CopyTo(destination);
			// Check for another choice...
			if (!copyIdentity)
			{
				// Reset the identity of the clone to the destination.
				destination._name = name;
				// Only the top-level identity is restored. Copied children keep the source's names
				// and GUIDs.
				destination._guid = guid;
			}
		}


		#endregion		Default Actions for Derived Classes

		protected internal virtual void AddChild(DesktopObject add)
		{
			_childList.Add(add);
		}


		protected internal virtual void RemoveChild(DesktopObject remove)
		{
			_childList.Remove(remove);
		}


		internal void CheckForName()
		{
			// An empty name becomes the GUID or, failing that, a new braced GUID. NameProvided
			// stays unchanged.
			if (_name == String.Empty)
			{
				// name our self NOW
				_name = (_guid == String.Empty ? Guid.NewGuid().ToString("B") : _guid);
			}
		}



		#region Actions

		/// <summary>
		/// The flag changes in any state. The activate and deactivate hooks run only while Created.
		/// </summary>
		protected internal void SetActiveState(bool active)
		{
			// if the new active state is equal to the old state
			// then do nothing at all
			if (active == _activeState)
			{
				return;
			}

			// now state is the new state
			_activeState = active;

            // if we are created ...
			if (State == DesktopObjectState.Created)
			{

                // we need to do something:
				if (active == true)
				{
                    // activate this desktop object
					ActivateDesktopObject();
				}
				else
				{
                    // deactivate this desktop object
					DeactivateDesktopObject();
				}
			}

			// notify about the changed state
			OnActiveStateChanged();
		}


		/// <summary>
		/// This function will be called by <see cref="SetActiveState"/> if its current state
		/// is ACTIVE. Default behavior is to do nothing at all, however derived classes
		/// may override this method, and will allow asserting for libraries.
		/// </summary>
		protected virtual void ActivateDesktopObject()
		{
			// this is done except for a virtual, this function is executed if
			// the state changes (State == Created)
		}


		/// <summary>
		/// This function will be called by <see cref="SetActiveState"/> if its current state
		/// is INACTIVE. Default behavior is to do nothing at all, however derived classes
		/// may override this method, and will allow asserting for libraries.
		/// </summary>
		protected virtual void DeactivateDesktopObject()
		{
			// this is done except for a virtual, this function is executed if
			// the state changes (State == Created)
		}
		#endregion		

		#region		Signal Object Changes

		protected virtual void ChildObjectChanged(DesktopObject child)
		{
			// tell our parent what happened.
			if (_parent != null)
				_parent.GrandChildObjectChanged(child);
		}


		/// <summary>
		/// The original descendant is passed unchanged all the way up to the root.
		/// </summary>
		protected virtual void GrandChildObjectChanged(DesktopObject grandChild)
		{
			// tell our parent what happened.
			if (_parent != null)
				_parent.GrandChildObjectChanged(grandChild);
		}


		protected void NotifyParent(DesktopObject child)
		{
			// tell our parent what happened.
			if (_parent != null)
				_parent.ChildObjectChanged(child);
		}

		/// <summary>
		/// Return the name of the specified child.
		/// This function will be called by <seealso cref="AccessPath"/> 
		/// to determine the name of the child object.
		/// This name will be used for variable object acccess.
		/// All names which are encapsulated in square brackets 
		/// will be assumed for use by desktop objects.
		/// </summary>
		/// <param name="child">the child for which the name is asked.</param>
		/// <returns>Return the name of the specified child.</returns>
		protected internal virtual string GetChildName(DesktopObject child)
		{
			if (_childList.Contains(child))
				return child.Name;
			// A non-child gets "#fault", and that value then appears in the access path.
			return "#fault";
		}

		#endregion

		#region		XML Element Name

		protected internal virtual string GetXmlElement()
		{
			return string.Empty;
		}
		#endregion		

		#region		IDesktopObjectInternal Implementation

		// explicit interface implementation

		DesktopObject IDesktopObjectInternal.Parent 
		{
			// Unlike SetParent, this accessor never touches either parent's child list.
			get 
			{
				return this._parent;
			}		
			set 
			{
				// Clearing the owner or setting a first owner is allowed. Switching directly from
				// one owner to another is refused.
				if (_parent != null && value != null)
					throw new InvalidOperationException("Desktop object already has an owner");

				this._parent = value;

				if (_parent == null)
				{
					// This writes the field directly, so clearing the owner raises no event.
					_state = DesktopObjectState.Constructed;
				}
				else
				{
					State = DesktopObjectState.Owned;
				}
			}
		}


		bool IDesktopObjectInternal.NameProvided
		{
			get 
			{ 
				return _nameProvided; 
			}
		}

		#endregion		IDesktopObjectInternal Implementation

		#region		Properties

        [NotSerializable]
        public IDesktopObjectXmlHelper XmlHelperForTesting
        {
            // The helper is static, so this replaces it for every instance.
            set { _xmlHelper = value; }
        }
        
        [NotSerializable]
		public UserObjectCollection UserObjects
		{
			get
			{
				if (_userObjects == null)
					_userObjects = new UserObjectCollection(this, "UserObjects");
				return _userObjects;
			}
		}

		[NotSerializable]
		public DesktopObject Parent
		{
			get
			{
				return _parent;
			}
		}


		/// <summary>
		/// Gets or sets the desktop object's name.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// Do not allow changes to owned objects.
				VerifyNotOwned();
				_name = value;
				// A null or empty name counts as not provided.
				_nameProvided = !string.IsNullOrEmpty(_name);
			}
		}


		[NotSerializable]
		public bool IsCreated
		{
			get
			{
				return _state == DesktopObjectState.Created;
			}
		}

		/// <summary>
		/// Gets or sets the desktop object's GUID (in ISO 11404-5 conform format).
		/// </summary>
		public string GUID
		{
			get
			{
				return _guid;
			}
			set
			{
				// A GUID can only be changed before creation, because PostCreate registers it.
				VerifyNotCreated();
				_guid = GuidHelper.NormalizeGUID(value);
				// Setting a GUID marks the name as provided even though the name itself is
				// unchanged.
				_nameProvided = true;
				GUIDChanged?.Invoke(this, new EventArgs());
			}
		}
        /// <summary>
        /// The contextargbindings functionblock properties that are bound to the context of the object
        /// </summary>
        public PropertyToContextBinderCollection BoundProperties
        {
            get
            {
                if (_boundProperties == null)
                    {
                        _boundProperties = new PropertyToContextBinderCollection(this, "BoundProperties");
                        // An object that is already created creates the lazily made collection
                        // immediately, so it matches this object's state.
                        if (State == DesktopObjectState.Created)
                        {
							CreateVisitor creator = new CreateVisitor(_failureHandler);
                            creator.Visit(_boundProperties);
                        }
                    }
                return _boundProperties;
            }
        }

		#endregion

		#region		Virtual Properties

		[NotSerializable]
		public virtual DesktopObjectPool AttachedDesktopObjectPool
		{
			get				
			{ 
				// This walks up to the root. The result is null unless some override in the chain
				// supplies a pool.
				return (_parent != null) ? _parent.AttachedDesktopObjectPool : null;
			}
		}

		/// <summary>
		/// Returns the access-path of this desktop object within the component tree.
		/// The access-path is the '.'-containing path to the object.
		/// </summary>
		[NotSerializable]
		public virtual string AccessPath
		{
			get					
			{
				// The cached path is only reset by PreCreate and PreDestroy. A rename or
				// reparenting after the first call does not refresh it.
				if (_cachedAccessPath != string.Empty)
					return _cachedAccessPath;
				
				// The path is only built while the object is Creating, Created or Destroying. In
				// any other state this throws, even when the object is owned.
				if (!IsCreated && State != DesktopObjectState.Creating && State != DesktopObjectState.Destroying)
					throw new DesktopObjectNotOwnedException(null);

				// The recursion ends only at a cached value or at an override that does not get
				// here. A parentless object using this base getter throws at this point.
				VerifyOwned();

				// get our parent's name
				string accessPath = _parent.AccessPath;

				// get our child name
				string childName = _parent.GetChildName(this);

				// if our parent says that the child name is not relative to our 
				// name (e.g. eg. for library methods which have a '[SYSTEM]' name, 
				// instead of something else (e.g. object name) we
				// concatenate the names using a '.'
				if (accessPath != string.Empty && childName.StartsWith("[") == false)
				{
					// For example, parent path "A" with child name "B" gives "A.B". Child name
					// "[SYSTEM]" gives "A[SYSTEM]", and a parent with an empty path gives just
					// "B".
					accessPath += ".";
				}
                    
				// add our own name
				accessPath += childName;

				// remember the access path because creating the accesspath is 
				// searching the whole tree up to the root - not very fast
				_cachedAccessPath = accessPath;

				return accessPath;
			}
		}

		#endregion		Virtual Properties
        #region IUnitTestDesktopObject Members

        bool IUnitTestDesktopObject.IsInChildList(string name)
        {
            return (_childList.FindByName(name) != null);
        }

        #endregion


        public Hashtable customProperties
        {
            get
            {
                if (this._customProperties == null)
                    this._customProperties = new Hashtable();
                return this._customProperties;
			}
			set
			{
				// Null is accepted here, and the getter then creates a new, empty table.
				_customProperties = value;
			}
        }

        public virtual DesktopObject FindChild(string childAccessPath)
		{
			// An empty path returns this object. A null path throws at IndexOfAny.
			if (childAccessPath == String.Empty)
				return this;

			char[] splitup = new char[] {'.', '['};
			// For example, "A.B[0]" splits into "A" and ".B[0]". The leading dot is dropped, and
			// "B[0]" is passed on to A's own FindChild. A '[' stays on the remainder, so the
			// child's FindChild sees it.
			int pos = childAccessPath.IndexOfAny(splitup);
			string myAccessPath;
			string childAccess;
			if (pos != -1)
			{
				myAccessPath = childAccessPath.Substring(0, pos);
				childAccess = childAccessPath.Substring(pos);
			}
			else
			{
				myAccessPath = childAccessPath;
				childAccess = String.Empty;
			}

			// A trailing dot, as in "A.", leaves an empty remainder, so A itself is returned.
			if (childAccess.StartsWith("."))
				childAccess = childAccess.Substring(1);

			// Only direct children are searched by name. If a segment does not match, the result
			// is null.
			DesktopObject myObject = _childList.FindByName(myAccessPath);
			if (myObject != null)
				return myObject.FindChild(childAccess);

			return null;
		}

        public virtual void SetCustomProperty(string propertyname, string val)
        {
            // The base type supports no custom properties, so any custom property throws.
            throw new ApplicationException("The implementation of this class does not support the custom property " + propertyname);
        }

        public virtual string GetCustomProperty(string propertyname)
        {
            throw new ApplicationException("The implementation of this class does not support the custom property " + propertyname);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        
        public event EventHandler Creating;

		
        public event EventHandler Created;

        
        public event EventHandler Destroying;

        
        public event EventHandler Destroyed;

        
        public event EventHandler Owned;
    }
}
