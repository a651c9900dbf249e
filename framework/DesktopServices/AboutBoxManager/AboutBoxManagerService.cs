using System;
using System.Windows.Forms;

using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.GlobalObjects;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.AboutBoxManager
{
    /// <summary>
    /// Desktop application of the about box, created from the loading sequence: it connects the
    /// about action of the desktop configuration (the CommandAction with GUID ActionGUID, the
    /// Help > About menu entry) to the about box, shown modal to the frame window.
    /// </summary>
    public class AboutBoxManagerService : IDisposable
    {
        #region member data

        /// <summary>
        /// The GUID of the about action in the desktop configuration.
        /// </summary>
        public static readonly string ActionGUID = "{25FE0CB4-F93D-4DA5-94C7-CF5D2153DFE4}";

        private readonly CommandAction _aboutAction;

        #endregion

        #region constructor

        /// <summary>
        /// Connects the about action; without it in the configuration nothing is connected.
        /// </summary>
        public AboutBoxManagerService()
        {
            _aboutAction = GlobalObjectManager.GetInstance().Get(ActionGUID) as CommandAction;
            if (_aboutAction != null)
            {
                _aboutAction.Click += new EventHandler(AboutAction_Click);
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Disconnects the about action when the desktop application is unloaded.
        /// </summary>
        public void Dispose()
        {
            if (_aboutAction != null)
            {
                _aboutAction.Click -= new EventHandler(AboutAction_Click);
            }
        }

        #endregion

        #region private methods

        private void AboutAction_Click(object sender, EventArgs e)
        {
            IDesktopFrameManager frameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
            IWin32Window owner = (frameManager != null) ? Control.FromHandle(frameManager.Hwnd) : null;
            new global::Callalor.DDP.AboutBoxManager.AboutBoxManager().ShowAboutBox(owner);
        }

        #endregion
    }
}
