/*
 * Option node whose content is a control loaded by reflection from its assembly and control names.
 * The control is created on first request, then loaded, and saved only when it reports changes.
 */
using Callalor.DDP.OptionDialogService;
using System;
using System.Windows.Forms;
using Callalor.DDP.OptionDialogService.Exceptions;

namespace Callalor.DDP.OptionDialogManager
{
    internal class OptionPage : OptionNode
    {
        internal override void Save()
        {
            try
            {
                // A page whose control was never created has nothing to save.
                if (EmbeddedControl != null) // Not every Option Page has a control!
                {
                    if (EmbeddedControl.IsDirty)
                        EmbeddedControl.Save();
                }
            }
            catch (Exception ex)
            {
                // Wraps the failure with this page's name; an enclosing folder wraps it again.
                throw new OptionNodeSaveException(_name, ex);
            }
        }

        internal override void DoLanguageChange()
        {
            try
            {
                if (_resManager != null)
                {
                    _name = _resManager.GetString(_nameToken);
                    _description = _resManager.GetString(_descriptionToken);
                }
                if (EmbeddedControl != null)
                {
                    EmbeddedControl.FetchOptionNodeInfo(this);
                    EmbeddedControl.DoLanguageChange();
                }
            }
            catch (Exception ex)
            {
                string msg = "An error occured changing language in Option Node " + _name;
                throw new OptionsDialogCultureChangeException(msg, ex);
            }
        }

        internal override IOptionControl CheckControl()
        {
            if (EmbeddedControl == null)
            {
                try
                {
                    CreateControl(_assemblyName, _controlName);
                }
                catch (Exception)
                {
                    EmbeddedControl = null;
                    return null;
                }
                // CreateControl leaves EmbeddedControl null when the instance is not a Control.
                // Null is then returned, and creation is tried again on the next call.
                if (EmbeddedControl != null)
                {
                    // The page gets its node (name, description) as the folder's description does.
                    EmbeddedControl.FetchOptionNodeInfo(this);
                    EmbeddedControl.Load();
                }
            }
            return EmbeddedControl;
        }

        /// <summary>
        /// A control that is not a Control is neither disposed nor released, so the reference
        /// stays.
        /// </summary>
        public override void DisposeControl()
        {
            Control c = EmbeddedControl as Control;
            if (c == null)
                return;
            c.Dispose();
            EmbeddedControl = null;
        }
    }
}
