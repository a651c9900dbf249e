/*
 * Declares the COM-visible dual interfaces for option pages and option nodes, plus a help-request
 * object and its provider interface. A page implements IOptionControl for load, save, reset, help
 * and dirty tracking, and IOptionControl2 adds a default button and a change event for it.
 * IOptionNode exposes a node's id, name, description and control. OptionNodeHelpInfo carries a
 * node and a tag to an IOptionNodeHelpProvider, and its Handled flag is writable so the provider
 * can mark the request as dealt with.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System;

namespace Callalor.DDP.OptionDialogService 
{
	/// <summary>
	/// The fixed Guid identifies the interface to COM. Changing it, or reordering members of a dual
	/// interface, breaks COM clients bound to the existing layout.
	/// </summary>
	[Guid("15FE515E-5DC7-46bb-B916-DE059A8702C0"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    
    public interface IOptionControl	
	{
		void Load();
		void Save();
		void ResetToDefaults();
		void Help();
        void FetchOptionNodeInfo( IOptionNode on );
        void DoLanguageChange();
		
        bool IsDirty {get;}        
		event EventHandler DirtyChanged; 
	}


    /// <summary>
    /// Extends the IOptionsControl Interface to support a DefaultButtonChanged event.
    /// </summary>
    [Guid("F2FCBE10-C4F3-4016-8A8F-CFCD02B88C43"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IOptionControl2 : IOptionControl
    {
        event EventHandler DefaultButtonChanged; 
        IButtonControl DefaultButton {get;}
    }


    [Guid("a35b4cfc-c06c-4af6-8579-36632dcbcf78"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IOptionDialogManager
    {
        void ShowDialog();
    }

    [Guid("A441ABF1-D81E-4a0c-96C7-9E227A0C077C"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IOptionNode
    {
        string GetGUID();
        string GetName();
        string GetDescription(); 
        IOptionControl GetControl(); 
    }

    /// <summary>
    /// Serves o notify Applications about Option Nodes with the Tag "HelpService".
    /// </summary>  
    public class OptionNodeHelpInfo {

        private readonly IOptionNode _optionNode;
        public IOptionNode OptionNode {
            get { return _optionNode; }
        }
        private readonly string _tag = string.Empty;
        public string Tag {
            get { return _tag; }
        }
        private bool _handled;
        public bool Handled {
            get { return _handled; }
            set { _handled = value; }
        }

        public OptionNodeHelpInfo( IOptionNode optionNode, string tag ) {
            _optionNode = optionNode;
            _tag = tag;
        }
    }

    /// <summary>
    /// Client specific help lookup handling.
    /// </summary>
    public interface IOptionNodeHelpProvider {
        /// <summary>
        /// info is passed by ref, so a provider may replace the whole object as well as set
        /// Handled. Callers should read the flag from their variable after the call returns.
        /// </summary>
        void ShowHelp( ref OptionNodeHelpInfo info );
    }
}
