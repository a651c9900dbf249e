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
    /// Controller of the host form of a docking manager. While the host form moves or resizes
    /// (between WindowPosChangedStart and WindowPosChangedFinish) the floating windows are not
    /// rearranged.
    /// </summary>
    public class MainFormController
    {
        private int _positionChanging;

        /// <summary>True between WindowPosChangedStart and the matching WindowPosChangedFinish.</summary>
        public bool IsPositionChanging
        {
            get { return _positionChanging > 0; }
        }

        public void WindowPosChangedStart()
        {
            _positionChanging++;
        }

        public void WindowPosChangedFinish()
        {
            if (_positionChanging > 0)
            {
                _positionChanging--;
            }
        }
    }
}
