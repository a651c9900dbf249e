// Stand-in for Syncfusion.Windows.Forms.Tools.IDockingManagerDesignerInvoke and MainFormController
// (Syncfusion Essential Tools, not available here).
namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// Gives the host form access to the controller the docking manager keeps for it.
    /// </summary>
    public interface IDockingManagerDesignerInvoke
    {
        MainFormController GetHostFormController();
    }

    /// <summary>
    /// Controller of the host form of a docking manager. The frame tells it when the host form
    /// starts and finishes moving or resizing; the floating windows of this docking manager do not
    /// follow the host form, so there is nothing to hold back meanwhile.
    /// </summary>
    public class MainFormController
    {
        public void WindowPosChangedStart()
        {
        }

        public void WindowPosChangedFinish()
        {
        }
    }
}
