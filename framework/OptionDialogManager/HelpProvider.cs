/*
 * Loads a help provider by reflection from an assembly name and a type name, then asks it to show
 * help for one option node and tag. The provider is created on the first InvokeHelp call and kept.
 * If loading or construction fails, it stays null and creation is tried again on the next call.
 */
using System;
using System.Reflection;
using Callalor.DDP.OptionDialogService;

namespace Callalor.DDP.OptionDialogManager
{
    #region HelpProvider

    internal class HelpProvider
    {
        #region Members

        string _assemblyname = string.Empty;
        string _typename = string.Empty;
        string _tag = string.Empty;
        IOptionNodeHelpProvider _helpProvider = null;
        IOptionNode _node;

        #endregion

        #region Properties
        public string Assemblyname
        {
            get { return _assemblyname; }

            set { _assemblyname = value; }
        }

        public string Typename
        {
            get { return _typename; }
            set { _typename = value; }
        }

        public string Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public IOptionNode Node
        {
            get { return _node; }
            set { _node = value; }
        }
        #endregion

        #region Methodes

        /// <summary>
        /// Sets handled to false unless a provider exists and reports Handled in the help info it
        /// was given.
        /// </summary>
        public void InvokeHelp(ref bool handled)
        {
            handled = false;
            if (_helpProvider == null)
                CreateObject();
            if (_helpProvider != null)
            {
                OptionNodeHelpInfo helpInfo = new OptionNodeHelpInfo(this._node, this._tag);
                _helpProvider.ShowHelp(ref helpInfo);
                handled = helpInfo.Handled;
            }
        }


        /// <summary>
        /// Every failure here is swallowed: a missing assembly or type, a throwing constructor, or
        /// a type that does not implement IOptionNodeHelpProvider all leave _helpProvider null, so
        /// InvokeHelp reports handled as false.
        /// </summary>
        void CreateObject()
        {
            Assembly assembly;
            Type type;
            try
            {
                assembly = Assembly.Load(_assemblyname);
                type = assembly.GetType(_typename);
            }
            catch
            { return; }
            if (type == null)
                return;
            object o;
            try
            {
                o = Activator.CreateInstance(type);
            }
            catch 
            { return; }
            if (o != null)
                _helpProvider = o as IOptionNodeHelpProvider;
        }
        #endregion
    }

    #endregion
}
