using System;
using System.Collections.Generic;
using System.Reflection;

namespace Callalor.DDP.DesktopObjects.Factory
{
    /// <summary>
    /// Creates every desktop object of the model. The desktop installs its own factory through
    /// <see cref="Instance"/> (e.g. the engineering desktop's factory), which may hand out a derived
    /// live type for a model type (DocumentWindow -> the desktop's document window).
    /// The factory also knows which model type an XML element name stands for.
    /// </summary>
    public class DesktopObjectFactory
    {
        #region Members

        private static DesktopObjectFactory _instance = new DesktopObjectFactory();

        private static readonly Dictionary<string, Type> _xmlElementTypes = new Dictionary<string, Type>();

        private static readonly object _lock = new object();

        #endregion

        #region Lifecycle

        public DesktopObjectFactory()
        {
        }

        #endregion

        #region Static Access

        /// <summary>
        /// The factory in use; setting null restores the default factory.
        /// </summary>
        public static DesktopObjectFactory Instance
        {
            get { return _instance; }
            set { _instance = value ?? new DesktopObjectFactory(); }
        }

        /// <summary>
        /// Creates an instance of the given model type (or of what the installed factory substitutes
        /// for it) through its parameterless constructor, which may be protected internal.
        /// </summary>
        public static DesktopObject CreateInstance(Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");
            return _instance.CreateDesktopObject(type);
        }

        /// <summary>
        /// Returns the model type written as this XML element (see GetXmlElement of the model
        /// types), or null when the element name is unknown.
        /// </summary>
        public static Type GetTypeForXmlElement(string elementName)
        {
            if (string.IsNullOrEmpty(elementName))
                return null;
            lock (_lock)
            {
                if (_xmlElementTypes.Count == 0)
                    FillXmlElementTypes();
                Type type;
                return _xmlElementTypes.TryGetValue(elementName, out type) ? type : null;
            }
        }

        #endregion

        #region Overridables

        /// <summary>
        /// Creates the object; a derived factory overrides this to substitute a live type and calls
        /// the base with it.
        /// </summary>
        protected internal virtual DesktopObject CreateDesktopObject(Type type)
        {
            if (!typeof(DesktopObject).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("The type " + type + " is no creatable desktop object type.", "type");

            ConstructorInfo ctor = type.GetConstructor(
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor == null)
                throw new ArgumentException("The type " + type + " has no parameterless constructor.", "type");
            try
            {
                return (DesktopObject)ctor.Invoke(null);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The element names are the GetXmlElement values of the model types of this assembly:
        /// each concrete desktop object type of the DesktopObjects namespaces is asked once.
        /// </summary>
        private static void FillXmlElementTypes()
        {
            Type[] types;
            try
            {
                types = typeof(DesktopObject).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types;
            }
            foreach (Type type in types)
            {
                if (type == null || type.IsAbstract || !typeof(DesktopObject).IsAssignableFrom(type)
                    || type.Namespace == null || !type.Namespace.StartsWith("Callalor.DDP.DesktopObjects"))
                    continue;
                if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null, Type.EmptyTypes, null) == null)
                    continue;
                try
                {
                    DesktopObject sample = (DesktopObject)Activator.CreateInstance(type, true);
                    string element = sample.GetXmlElement();
                    // The most basic type wins for an element name that several types share.
                    if (!string.IsNullOrEmpty(element)
                        && (!_xmlElementTypes.ContainsKey(element) || _xmlElementTypes[element].IsSubclassOf(type)))
                        _xmlElementTypes[element] = type;
                }
                catch (Exception)
                {
                    // A type that cannot be built without its context is not readable by element name.
                }
            }
        }

        #endregion
    }
}
