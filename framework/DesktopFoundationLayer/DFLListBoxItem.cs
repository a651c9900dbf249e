using System;

using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Callalor.DDP.DesktopFoundationLayer
{
    /// <summary>
    /// Draw needs Rectangle and Graphics set first; DFLListBox sets them on every paint. The
    /// Graphics is only valid during that paint.
    /// </summary>
    public class DFLListBoxItem : Control, IComparable
    {
        private Image image;
        private Rectangle itemRectangle;
        private Graphics graphics;
        private bool selected;

         /// <summary>
        /// sets Rectangle
        /// </summary>
        public Rectangle Rectangle
        {
            set { itemRectangle = value; }
        }

        /// <summary>
        /// set Graphics
        /// </summary>
        public Graphics Graphics
        {
            set { graphics = value; }
        }

        /// <summary>
        /// set Selected
        /// </summary>
        public bool Selected
        {
            set { selected = value; }
        }

        /// <summary>
        /// set and gets Image
        /// </summary>
        public Image Image
        {
            get { return this.image; }
            set { this.image = value; }
        }

        /// <summary>
        /// Draw item in drop down list
        /// </summary>
        public void Draw()
        {
            // A 16x16 image 4 px below the item top; with the 3 px below it this fills the 23 px
            // item.
            Rectangle imageRectangle = new Rectangle(
                new Point(itemRectangle.X, itemRectangle.Y + 4), // +4 fuer den gap
                new Size(16, 16)
                );

            graphics.FillRectangle(SystemBrushes.Control, imageRectangle.X + 2, imageRectangle.Y, imageRectangle.Width + 4, imageRectangle.Height);

            if (!selected)
            {
                Rectangle txtRect = new Rectangle(
                    itemRectangle.X + imageRectangle.Width + 4, // +4 fuer den gap
                    itemRectangle.Top,
                    itemRectangle.Width - imageRectangle.Width,
                    itemRectangle.Height
                    );

                graphics.FillRectangle(Brushes.White, txtRect);
            }
            else
            {
                using (Brush b = new SolidBrush(GetItemHotBackGround()))
                    graphics.FillRectangle(b, itemRectangle);
                using (Pen p = new Pen(GetItemHotBorder()))
                    graphics.DrawRectangle(p, itemRectangle.X + 1, itemRectangle.Y + 1, itemRectangle.Width - 2, itemRectangle.Height - 2);
            }

            //---------------------------------------------------------
            imageRectangle.Offset(2, 0);

            if (image != null)
            {
                if (!selected)
                    graphics.DrawImage(image, imageRectangle);
                else
                {
                    // draw a half-transparent gray shadow of the image
                    ColorMatrix cx = new ColorMatrix(
                        new float[][]    
					{ 
						new float[]{0.0f, 0.0f, 0.0f, 0.0f, 0.0f},
						new float[]{0.0f, 0.0f, 0.0f, 0.0f, 0.0f},
						new float[]{0.0f, 0.0f, 0.0f, 0.0f, 0.0f},
						new float[]{0.5f, 0.5f, 0.5f, 0.5f, 0.0f},
						new float[]{0.0f, 0.0f, 0.0f, 0.0f, 0.0f}
					}
                        );

                    // associate the imageAttribute
                    ImageAttributes ia = new ImageAttributes();
                    ia.ClearColorKey();
                    ia.SetColorMatrix(cx);

                    // The shadow is drawn 1 px down-right. The image then goes 1 px up-left of its
                    // normal place, so the two sit 2 px apart and the icon looks raised.
                    imageRectangle.Offset(1, 1);
                    graphics.DrawImage(image, imageRectangle, 0, 0, imageRectangle.Width, imageRectangle.Height, GraphicsUnit.Pixel, ia);
                    ia.Dispose();

                    imageRectangle.Offset(-2, -2);

                    graphics.DrawImage(image, imageRectangle);
                }
            }

            var textBrush = SystemBrushes.ControlText;
            {
                var sf = StringFormat.GenericDefault;
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Near;

                var s = graphics.MeasureString(FormattedText(Text), Font);
                // Text starts 12 px right of the image and is centred on it vertically. When
                // selected with an image, the -1,-1 offset moves the text 1 px up-left too.
                graphics.DrawString(FormattedText(Text), Font, textBrush, imageRectangle.Left + imageRectangle.Width + 12, imageRectangle.Top + (imageRectangle.Height - s.Height) / 2, sf); // +4 fuer den gap
            }
        }

        /// <summary>
        /// Gets height from MeasureItemEventArgs
        /// </summary>
        /// <param name="args">to be measured item </param>
        /// <returns>Height of item</returns>
        public int GetHeight(MeasureItemEventArgs args)
        {
            // Must equal DFLListBox.ItemHeight (23).
            return 16 + 4 + 3;
        }

        /// <summary>
        /// measures the width of the item
        /// </summary>
        /// <param name="args">to be measured item</param>
        /// <returns>returns width of measured item</returns>
        public int GetWidth(MeasureItemEventArgs args)
        {
            var s = args.Graphics.MeasureString(FormattedText(Text), Font);
            // 16 image + 4 gap + 16 margin plus the measured text width.
            return 16 + 4 + 16 + s.ToSize().Width;
        }

        /// <summary>
        /// Prepareses a string for the draw function
        /// </summary>
        /// <param name="text">the string to be prepared</param>
        /// <returns>a texat prepared for the draw function</returns>
        private static string FormattedText(string text)
        {
            // Newlines become spaces so the text draws on one line.
            return text.Replace("\n", " ");
        }

        /// <summary>
        /// gets the background color for an item in a drop down list 
        /// </summary>
        /// <returns>a color to be used for painting the background of an item</returns>
        private static Color GetItemHotBackGround()
        {
            // Mixes 30% Highlight into Window. E.g. Window (255,255,255) and Highlight (0,120,215)
            // give (178,214,243); the casts truncate.
            return Color.FromArgb(
                (int)((SystemColors.Highlight.R - SystemColors.Window.R) * 0.3 + SystemColors.Window.R),
                (int)((SystemColors.Highlight.G - SystemColors.Window.G) * 0.3 + SystemColors.Window.G),
                (int)((SystemColors.Highlight.B - SystemColors.Window.B) * 0.3 + SystemColors.Window.B)
                );
        }

        private static Color GetItemHotBorder()
        {
            return SystemColors.Highlight;
        }

        #region IComparable Members

        /// <summary>
        /// compares two objects
        /// </summary>
        /// <param name="obj">the object to be compared</param>
        /// <returns>the sort order of the two items</returns>
        public int CompareTo(object obj)
        {
            // Orders by Text using the current culture. A null or any other type gives -1, so this
            // item sorts first.
            DFLListBoxItem other = obj as DFLListBoxItem;
            if (other != null)
            {
                return this.Text.CompareTo(other.Text);
            }
            
            // error in the request
            return -1;
        }

        #endregion
    }
}
