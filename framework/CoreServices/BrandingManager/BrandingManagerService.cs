using System.Drawing;
using System.Resources;

namespace Callalor.DDP.CoreServices.BrandingManager
{
    /// <summary>
    /// Core service {77DCA585-42A4-43be-937D-2659B66C7F11}: the product's branding strings and
    /// images (product name, about box legal statement and main image, exception dialog image,
    /// frame window icon), read from this class's resources. This is the default branding.
    /// </summary>
    public class BrandingManagerService : IBrandingManagerService
    {
        #region member data

        private readonly ResourceManager _resources = new ResourceManager(typeof(BrandingManagerService));

        #endregion

        #region IBrandingManagerService

        /// <summary>
        /// Gets whether the default branding is used; always true for this service.
        /// </summary>
        public bool UsesDefaultBranding
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the branding string of a key, or null for an unknown key.
        /// </summary>
        public string GetString(string key)
        {
            return _resources.GetString(key);
        }

        /// <summary>
        /// Returns the branding bitmap of a key, or null for an unknown key.
        /// </summary>
        public Bitmap GetBitmap(string key)
        {
            // A copy: on Mono a bitmap read from resources is not always drawn on screen.
            Bitmap bitmap = _resources.GetObject(key) as Bitmap;
            return bitmap == null ? null : new Bitmap(bitmap);
        }

        /// <summary>
        /// Returns the branding icon of a key, or null for an unknown key.
        /// </summary>
        public Icon GetIcon(string key)
        {
            return _resources.GetObject(key) as Icon;
        }

        #endregion
    }
}
