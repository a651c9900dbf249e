using System;
using System.Drawing;
using System.Resources;

namespace Callalor.DDP.DesktopServices.AboutBoxManager
{
    /// <summary>
    /// Assembly attribute giving the main image of the about box: a Bitmap held under a key in
    /// the resources of a type of the same assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public class AboutMainImage : Attribute
    {
        private readonly Type _resourceType;
        private readonly string _resourceKey;

        /// <summary>
        /// Initializes a new instance of the AboutMainImage class.
        /// </summary>
        /// <param name="resourceType">The type whose resources (Type.FullName + ".resources") hold the image.</param>
        /// <param name="resourceKey">The key of the image in these resources.</param>
        public AboutMainImage(Type resourceType, string resourceKey)
        {
            _resourceType = resourceType;
            _resourceKey = resourceKey;
        }

        /// <summary>
        /// Gets the image; null when the resources or the key are missing.
        /// </summary>
        public Bitmap AttributeValue
        {
            get
            {
                if (_resourceType == null || string.IsNullOrEmpty(_resourceKey))
                {
                    return null;
                }
                try
                {
                    // A copy: on Mono the resource's own bitmap is not drawn on screen.
                    Bitmap image = new ResourceManager(_resourceType).GetObject(_resourceKey) as Bitmap;
                    return image == null ? null : new Bitmap(image);
                }
                catch (MissingManifestResourceException)
                {
                    return null;
                }
            }
        }
    }
}
