/*
 * Option node that groups child nodes in an OptionNodeList and shows an OptionDescription as its
 * own content. Save, language change and control disposal each act on the folder and then pass
 * through the child list, which calls the same method on each child. One call on a root folder
 * therefore reaches the whole subtree.
 */
using System;
using System.Resources;
using System.Windows.Forms;

using Callalor.DDP.OptionDialogService;
using Callalor.DDP.OptionDialogService.Exceptions;
using Callalor.DDP.FoundationObjects.Localization;


namespace Callalor.DDP.OptionDialogManager
{
    #region OptionFolder
    internal class OptionFolder : OptionNode
    {
        #region Properties

        public OptionFolder()
        {
            _optionList = new OptionNodeList();
        }

        public OptionNodeList OptionList
        {
            get { return _optionList; }
        }
        #endregion       

        #region Methods

        /// <summary>
        /// Disposes this folder's description control, then the controls of all children, recursing
        /// through nested folders.
        /// </summary>
        public override void DisposeControl()
        {
            // this = Navigation Pane: It is not a control any more, it is a UserControl (up to now)
            // but here we have a OptionDescription which is a user control too
            if (EmbeddedControl != null)
            {
                Control c = (Control)EmbeddedControl;
                c.Dispose();
                EmbeddedControl = null;
            }

            this.OptionList.DoDispose();
        }

        internal override void Save()
        {
            try
            {
                SaveAllSubNodes();
            }
            catch (Exception ex)
            {
                // Any child failure is wrapped with this folder's name. Nested folders wrap again,
                // so an error from a deep page arrives inside one OptionNodeSaveException per
                // enclosing folder.
                throw new OptionNodeSaveException(this._name, ex);
            }
        }

        internal override void DoLanguageChange()
        {
            try
            {
                // Without a resource manager the name and description stay as they are, but the
                // children are still processed.
                if (_resManager != null)
                {
                    _name = _resManager.GetString(_nameToken);
                    _description = _resManager.GetString(_descriptionToken);
                    // Only if there are OptionPages there can be valid Controls
                    if (EmbeddedControl != null)
                    {
                        IOptionControl ioc = EmbeddedControl;
                        ioc.FetchOptionNodeInfo(this);
                        ioc.DoLanguageChange();
                    }
                }

                ChangeSubNodesLanguage();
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
                    // Created on first request. If construction or FetchOptionNodeInfo fails, null
                    // is returned and the next call tries again.
                    EmbeddedControl = new OptionDescription();
                    EmbeddedControl.FetchOptionNodeInfo(this);
                }
                catch
                {
                    EmbeddedControl = null;
                    return null;
                }
                EmbeddedControl.Load();
            }
            return EmbeddedControl;
        }

        private void SaveAllSubNodes()
        {
            _optionList.Save();
        }

        private void ChangeSubNodesLanguage()
        {
            _optionList.DoLanguageChange();
        }
        private readonly OptionNodeList _optionList;

        #endregion
    }
    #endregion
}
