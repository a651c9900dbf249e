/*
 * Base class for option folders and pages. It holds the node's GUID, resource tokens, assembly and
 * control names, resource manager and embedded control. Setters supply the configuration, and
 * Initialize creates the resource manager from the assembly. Subclasses override DoLanguageChange,
 * Save and CheckControl, and IOptionNode.GetControl goes through CheckControl so a subclass can
 * create its control on first use.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using Callalor.DDP.OptionDialogService;
using Callalor.DDP.OptionDialogService.Exceptions;
using Callalor.DDP.FoundationObjects.Localization;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.OptionDialogManager
{
    #region OptionNode
    /// <summary>
    /// Base calss for any OptionNode object, providing the common functionality
    /// </summary>
    internal class OptionNode : IOptionNode
    {
        #region Members

        protected string _guid;
        protected string _nameToken;
        protected string _name;
        protected string _descriptionToken;
        protected string _description;
        protected string _assemblyName;
        protected string _controlName = string.Empty;
        protected string _resourceBaseName = string.Empty;
        protected IOptionControl _control = null;
        protected ResourceManager _resManager;
        protected HelpProvider _helpProvider;

        #endregion

        #region Properties

        /// <summary>
        /// Write-only configuration, read later by Initialize, CreateControl and the subclasses'
        /// overrides.
        /// </summary>
        public string NameToken
        {
            set { this._nameToken = value; }
        }

        public string ResourceBaseName
        {
            set { this._resourceBaseName = value; }
        }

        public string DescriptionToken
        {
            set { this._descriptionToken = value; }
        }

        public string Assembly
        {
            set { this._assemblyName = value; }
        }

        public string ControlName
        {
            set { this._controlName = value; }
        }

        public string Guid
        {
            set { this._guid = value; }
        }

        public HelpProvider HelpProvider
        {
            get { return _helpProvider; }
            set { _helpProvider = value; }
        }

        internal IOptionControl EmbeddedControl
        {
            get { return this._control; }
            set { this._control = value; }
        }

        #endregion

        #region Methods
        public void Initialize()
        {
            try
            {
                string restype;
                Assembly ass = System.Reflection.Assembly.Load(_assemblyName);
                // With no base name given, the first manifest resource name is cut before
                // ".resource"; for example "Demo.Strings.resources" becomes "Demo.Strings". An
                // assembly without resources, or a name without ".resource", throws here and lands
                // in the catch below.
                if (_resourceBaseName == "")
                {
                    string[] resNames = ass.GetManifestResourceNames();
                    restype = resNames[0];
                    int pos = restype.IndexOf(".resource", 0);
                    restype = restype.Substring(0, pos);
                }
                else
                {
                    restype = _resourceBaseName;
                }
                _resManager = new ResourceManager(restype, ass);
            }
            catch (Exception ex)
            {
                // The failure is reported rather than rethrown, leaving _resManager null, so the
                // DoLanguageChange overrides skip reloading name and description.
                string msg = "An error occurred creating a resource manager for assembly " + _assemblyName + " and resource type " + _resourceBaseName;
                ExceptionReport.DoReport(new OptionNodeResourceException(msg, ex));
            }
        }

        /// <summary>
        /// Call this to dispose the embedded Control object.
        /// </summary>
        /// <returns></returns>
        public virtual void DisposeControl()
        {
            // Disposal is skipped for a control that is not a Control or is already disposed, but
            // the reference is always dropped.
            if (EmbeddedControl != null)
            {
                Control c = EmbeddedControl as Control;
                if (c != null && !c.IsDisposed)
                    c.Dispose();
                EmbeddedControl = null;
            }
        }

        /// <summary>
        /// Call this to start the control, create an instance
        /// </summary>
        /// <returns></returns>
        protected virtual void CreateControl(string controlAssembly, string ctrlName)
        {
            // An unknown type name makes CreateInstance throw on the null type. An instance that
            // is not a Control leaves EmbeddedControl null, and a Control without IOptionControl
            // throws on the cast.
            Assembly ass = System.Reflection.Assembly.Load(controlAssembly);
            Type t = ass.GetType(ctrlName);
            Control control = Activator.CreateInstance(t) as Control;
            EmbeddedControl = (IOptionControl)control;
        }

        #endregion

        #region Abstract Methodes
        internal virtual void DoLanguageChange() 
        {
        }

        internal virtual void Save() 
        {
        }
        /// <summary>
        /// The base version never creates a control; it only returns the one already embedded.
        /// </summary>
        internal virtual IOptionControl CheckControl()
        {
            return EmbeddedControl;
        }

        #endregion

        #region IOptionNode interface

        string IOptionNode.GetGUID()
        {
            return _guid;
        }

        string IOptionNode.GetName()
        {
            return _name;
        }

        string IOptionNode.GetDescription()
        {
            return _description;
        }

        IOptionControl IOptionNode.GetControl()
        {
            return CheckControl();
        }

        #endregion
    }

    #endregion
}
