using System.Windows.Forms;

namespace Callalor.DDP.DesktopObjects.Windows
{
    /// <summary>
    /// How a user button of a modal form behaves (see Window.AddUserButton).
    /// </summary>
    public class ButtonSettings
    {
        #region Member Fields

        private DialogResult _dialogResult = DialogResult.None;
        private bool _enabled = true;

        #endregion

        #region Properties

        /// <summary>
        /// The result the form gets when the button is clicked (None: the form stays open).
        /// </summary>
        public DialogResult DialogResult
        {
            get { return _dialogResult; }
            set { _dialogResult = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        #endregion
    }
}
