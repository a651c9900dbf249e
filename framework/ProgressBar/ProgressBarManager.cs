using System.Collections.Generic;

namespace Callalor.DDP.ProgressBar
{
    /// <summary>
    /// Keeps the progress controls by name.
    /// </summary>
    public class ProgressBarManager : IProgressBarManager
    {
        private readonly Dictionary<string, ProgressBarControl> _controls = new Dictionary<string, ProgressBarControl>();

        /// <summary>
        /// Creates a progress control; a control of the same name is destroyed first.
        /// </summary>
        public IProgressBar CreateProgressControl(ProgressBarControlProperties properties, string name)
        {
            DestroyProgressControl(name);
            ProgressBarControl control = new ProgressBarControl(properties ?? new ProgressBarControlProperties());
            control.Name = name;
            _controls[name] = control;
            return control;
        }

        /// <summary>
        /// Cancels the job of the control and disposes it.
        /// </summary>
        public void DestroyProgressControl(string name)
        {
            ProgressBarControl control;
            if (name != null && _controls.TryGetValue(name, out control))
            {
                _controls.Remove(name);
                control.Close();
                control.Dispose();
            }
        }
    }
}
