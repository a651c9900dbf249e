// Stand-in for Microsoft.Samples.LocalizationFilter, a designer component of an outside sample
// library that cannot be had here. The forms only create it and keep it in a field; it does
// nothing at run time, so an empty component does the same work.
using System.ComponentModel;

namespace Microsoft.Samples
{
    /// <summary>
    /// Designer component that filters localizable properties at design time; no run-time work.
    /// </summary>
    public class LocalizationFilter : Component
    {
    }
}
