using System.Windows.Forms;

using Callalor.DDP.DesktopServices.AboutBoxManager;

namespace Callalor.DDP.AboutBoxManager
{
    /// <summary>
    /// Base for about box entries; IsValid starts true, and invalid entries are drawn in red and
    /// listed under their file name.
    /// </summary>
    public abstract class DDPComponentInfo
    {
        protected bool   isValidComponent = true;

        /// <summary>
        /// Initializes a new instance of the DDPComponentInfo class.
        /// </summary>
        /// 

        protected DDPComponentInfo()
        {
        }

        /// <summary>
        /// Reads or writes, if the component is valid
        /// </summary>
        public bool IsValid
        {
            get
            {
               return isValidComponent;
            }
            set
            {
                isValidComponent = value;
            }
        }
        public abstract string   GetFormattedInfo(bool reduced);

    }
}
