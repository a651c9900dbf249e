/*
 * Implements IExtraInfo by showing the localized ExtraInfo string in a message box.
 */
namespace Callalor.DDP.AboutBoxManager
{
    using Callalor.DDP.DesktopServices.AboutBoxManager;
    using System.Resources;
    using System.Windows.Forms;

    public class DDPExtraInfo : IExtraInfo
    {
        public void DoExtraInfo()
        {
            MessageBox.Show(AboutBoxManager.LoadString("ExtraInfo"));
        }
    }
}
