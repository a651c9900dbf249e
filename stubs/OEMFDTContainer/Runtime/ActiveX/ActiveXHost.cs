// Stands in for the FDT frame runtime's ActiveX host control (OEMFDTContainer.Runtime.ActiveX).
// No COM here: it never yields an ActiveX control; GetOcx returns null.
using System.ComponentModel;
using System.Windows.Forms;

namespace OEMFDTContainer.Runtime.ActiveX
{
    /// <summary>
    /// Hosts the ActiveX control of the given class id.
    /// </summary>
    public class ActiveXHost : Control, ISupportInitialize
    {
        private readonly string m_clsid;

        public ActiveXHost(string clsid)
        {
            m_clsid = clsid;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// The hosted control; null because no COM control can be created here.
        /// </summary>
        public object GetOcx()
        {
            return null;
        }
    }
}
