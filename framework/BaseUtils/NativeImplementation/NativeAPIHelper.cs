using System;
using System.Drawing;
using System.Windows.Forms;

namespace Callalor.DDP.BaseUtils.NativeImplementation
{
    /// <summary>
    /// Higher level window helpers built on the process's own controls.
    /// </summary>
    public static class NativeAPIHelper
    {
        /// <summary>
        /// Stops a window from laying out and repainting until <see cref="ResumeWindowDrawing"/>.
        /// </summary>
        /// <param name="hWnd">The handle of one of the process's controls; others are ignored.</param>
        public static void SuspendWindowDrawing(IntPtr hWnd)
        {
            Control control = hWnd == IntPtr.Zero ? null : Control.FromHandle(hWnd);
            if (control != null)
            {
                control.SuspendLayout();
            }
        }

        /// <summary>
        /// Lets a window lay out and repaint again after <see cref="SuspendWindowDrawing"/>, and
        /// repaints it with its children.
        /// </summary>
        /// <param name="hWnd">The handle of one of the process's controls; others are ignored.</param>
        public static void ResumeWindowDrawing(IntPtr hWnd)
        {
            Control control = hWnd == IntPtr.Zero ? null : Control.FromHandle(hWnd);
            if (control != null)
            {
                control.ResumeLayout(true);
                control.Invalidate(true);
            }
        }

        /// <summary>
        /// Returns the horizontal resolution of the screen in dots per inch (96 when it cannot be
        /// read).
        /// </summary>
        public static int GetMonitorDPI()
        {
            try
            {
                using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    return (int)Math.Round(graphics.DpiX);
                }
            }
            catch (Exception)
            {
                return 96;
            }
        }

        /// <summary>
        /// Returns a picture of the client area of a form as it is drawn now.
        /// </summary>
        /// <param name="form">The form.</param>
        /// <returns>A bitmap of the size of the client area.</returns>
        public static Image CopyClientAreaToBitmap(Form form)
        {
            Size clientSize = form.ClientSize;
            Bitmap clientBitmap = new Bitmap(Math.Max(1, clientSize.Width), Math.Max(1, clientSize.Height));
            using (Bitmap windowBitmap = new Bitmap(Math.Max(1, form.Width), Math.Max(1, form.Height)))
            {
                form.DrawToBitmap(windowBitmap, new Rectangle(Point.Empty, form.Size));
                // The client area starts where the border and caption end.
                Point clientOrigin = form.PointToScreen(Point.Empty);
                Point offset = new Point(clientOrigin.X - form.Bounds.X, clientOrigin.Y - form.Bounds.Y);
                if (form.Parent != null || offset.X < 0 || offset.Y < 0)
                {
                    offset = Point.Empty;
                }
                using (Graphics graphics = Graphics.FromImage(clientBitmap))
                {
                    graphics.DrawImage(windowBitmap, new Rectangle(Point.Empty, clientBitmap.Size),
                        new Rectangle(offset, clientBitmap.Size), GraphicsUnit.Pixel);
                }
            }
            return clientBitmap;
        }
    }
}
