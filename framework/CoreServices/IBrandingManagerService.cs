using System.Drawing;

namespace Callalor.DDP.CoreServices
{
    /// <summary>
    /// The branding core service ({77DCA585-42A4-43be-937D-2659B66C7F11}): product dependent
    /// strings, bitmaps and icons looked up by key.
    /// </summary>
    public interface IBrandingManagerService
    {
        /// <summary>
        /// Gets whether the default (product's own) branding is used.
        /// </summary>
        bool UsesDefaultBranding { get; }

        /// <summary>
        /// Returns the branding string of a key, or null for an unknown key.
        /// </summary>
        string GetString(string key);

        /// <summary>
        /// Returns the branding bitmap of a key, or null for an unknown key.
        /// </summary>
        Bitmap GetBitmap(string key);

        /// <summary>
        /// Returns the branding icon of a key, or null for an unknown key.
        /// </summary>
        Icon GetIcon(string key);
    }
}
