using System;
using System.Drawing;
using System.Windows.Forms;

namespace Callalor.DDP.DesktopFoundationLayer
{
    /// <summary>
    /// Owner-drawn list in which DFLListBoxItem entries paint themselves; any other entry gets only
    /// its background.
    /// </summary>
    public class DFLListBox : ListBox
    {
        private int _imageHeight;

        /// <summary>
        /// Constructor
        /// </summary>
        public DFLListBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            BackColor = SystemColors.Control;
            // 23 = 16 image + 4 top gap + 3, matching DFLListBoxItem.GetHeight.
            ItemHeight = 23;
        }

        /// <summary>
        /// set image height
        /// </summary>
        public int ImageHeight { set { _imageHeight = value; } }

        /// <summary>
        /// Draws the image for a a drop down list
        /// </summary>
        /// <param name="args">The image to be drawn </param>
        protected override void OnDrawItem(DrawItemEventArgs args)
        {
            // Index -1 comes with focus drawing on an empty list; Items[-1] would throw.
            if (args.Index == -1) return;
            
            base.OnDrawItem(args);
            args.DrawBackground();

            if (DesignMode) return;

            DFLListBoxItem item = Items[args.Index] as DFLListBoxItem;

            if (item == null) return;

            item.Rectangle = args.Bounds;
            item.Selected = (args.State & DrawItemState.Selected) != 0;
            item.Graphics = args.Graphics;
            item.Draw();
        }
    }
}
