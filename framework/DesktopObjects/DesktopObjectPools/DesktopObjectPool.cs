using System;
using System.Xml;

using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Visitors;
using Callalor.DDP.FoundationObjects.Localization;

namespace Callalor.DDP.DesktopObjects.DesktopObjectPools
{
    /// <summary>
    /// The root of a tree of desktop objects (element <c>DesktopObjectPool</c>): its resource
    /// descriptions and any actions, action groups, windows, status bars ... read from a pool
    /// file. The pool manager creates it (<see cref="CreatePool"/>): every object of the tree is
    /// created and registers its GUID; a failure destroys what was created. The pool is the
    /// failure handler of all its objects and the start of their access paths.
    /// </summary>
    public class DesktopObjectPool : DesktopObjectCollection
    {
        #region Members

        private readonly AssemblyResourceDescriptionCollection _resourceDescriptions;

        #endregion

        #region Constructors

        protected internal DesktopObjectPool()
        {
            _failureHandler = this;
            _resourceDescriptions = new AssemblyResourceDescriptionCollection(this, "ResourceDescriptions");
        }

        /// <summary>
        /// A new, empty pool of the type the installed factory makes for pools.
        /// </summary>
        public static DesktopObjectPool NewDesktopObjectPool()
        {
            return (DesktopObjectPool)DesktopObjectFactory.CreateInstance(typeof(DesktopObjectPool));
        }

        #endregion

        #region Properties

        public AssemblyResourceDescriptionCollection ResourceDescriptions
        {
            get { return _resourceDescriptions; }
        }

        /// <summary>
        /// The pool is the root: access paths of its objects start below it.
        /// </summary>
        [NotSerializable]
        public override string AccessPath
        {
            get { return string.Empty; }
        }

        [NotSerializable]
        public override DesktopObjectPool AttachedDesktopObjectPool
        {
            get { return this; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// A new resource description for this pool (add it to ResourceDescriptions).
        /// </summary>
        public AssemblyResourceDescription NewAssemblyResourceDescription()
        {
            return (AssemblyResourceDescription)DesktopObjectFactory.CreateInstance(typeof(AssemblyResourceDescription));
        }

        /// <summary>
        /// Creates the pool and all its objects. When one of them fails (e.g. a duplicate GUID),
        /// the objects created so far are destroyed again and the exception is passed on.
        /// </summary>
        public void CreatePool()
        {
            try
            {
                Create();
            }
            catch (Exception)
            {
                Destroy();
                throw;
            }
        }

        /// <summary>
        /// Destroys the pool and all its objects (their GUIDs are unregistered).
        /// </summary>
        public void DestroyPool()
        {
            Destroy();
        }

        /// <summary>
        /// The short shutdown at the end of the process.
        /// </summary>
        public void ShutdownPool()
        {
            Shutdown();
        }

        /// <summary>
        /// Reads the pool from the <c>DesktopObjectPool</c> element the reader is on (or the first
        /// element after its position); the pool must not be created yet.
        /// </summary>
        public void Load(XmlReader reader)
        {
            VerifyNotCreated();
            reader.MoveToContent();
            Deserialize(reader);
        }

        /// <summary>
        /// Lets every object of the tree react to a new UI culture (resource items raise
        /// ResourceItemChanged).
        /// </summary>
        protected internal override void ChangeCulture()
        {
            new CultureVisitor().Visit(this);
        }

        private void UICultureChanged(object sender, UICultureChangedEventArgs args)
        {
            if (IsCreated)
                ChangeCulture();
        }

        #endregion

        #region Life cycle

        protected internal override void PostCreate()
        {
            base.PostCreate();
            GlobalResourceManager.GetInstance().UICultureChanged += new UICultureChangedHandler(UICultureChanged);
        }

        protected internal override void PreDestroy()
        {
            GlobalResourceManager.GetInstance().UICultureChanged -= new UICultureChangedHandler(UICultureChanged);
            base.PreDestroy();
            // The pool stays the failure handler of its objects for a later creation.
            _failureHandler = this;
        }

        #endregion

        #region XMLSerializer

        protected internal override string GetXmlElement()
        {
            return "DesktopObjectPool";
        }

        #endregion

        #region CultureVisitor

        /// <summary>
        /// Calls ChangeCulture of every object below the pool.
        /// </summary>
        private class CultureVisitor : IDesktopObjectVisitor
        {
            public void Visit(DesktopObject desktopObject)
            {
                if (!(desktopObject is DesktopObjectPool))
                    desktopObject.ChangeCulture();
                desktopObject.Iterate(this, false);
            }
        }

        #endregion
    }
}
