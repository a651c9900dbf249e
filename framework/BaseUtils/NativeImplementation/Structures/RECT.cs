namespace Callalor.DDP.BaseUtils.NativeImplementation.Structures
{
    /// <summary>
    /// A rectangle given by its edges, as the window API describes window positions.
    /// </summary>
    public struct RECT
    {
        /// <summary>The x coordinate of the left edge.</summary>
        public int Left;
        /// <summary>The y coordinate of the top edge.</summary>
        public int Top;
        /// <summary>The x coordinate of the right edge (exclusive).</summary>
        public int Right;
        /// <summary>The y coordinate of the bottom edge (exclusive).</summary>
        public int Bottom;

        /// <summary>
        /// Gets the width (Right - Left).
        /// </summary>
        public int Width
        {
            get { return Right - Left; }
        }

        /// <summary>
        /// Gets the height (Bottom - Top).
        /// </summary>
        public int Height
        {
            get { return Bottom - Top; }
        }
    }
}
