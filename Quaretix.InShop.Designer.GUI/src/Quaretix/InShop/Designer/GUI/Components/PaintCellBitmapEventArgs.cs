using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Asks the owner of an AVDataGrid for the image to draw in a cell: an index into ImageList,
    /// drawn at ImageXPos, ImageYPos from the cell's top left corner (-1 = no image).
    /// </summary>
    public class PaintCellBitmapEventArgs : EventArgs
    {
        public PaintCellBitmapEventArgs(DataGridViewCellPaintingEventArgs cellPaintingEventArgs, ImageList imageList)
        {
            GridViewCellPaintingEventArgs = cellPaintingEventArgs;
            ImageList = imageList;
            ImageIndex = -1;
            ImageXPos = 2;
            ImageYPos = 2;
        }

        public DataGridViewCellPaintingEventArgs GridViewCellPaintingEventArgs { get; private set; }

        public ImageList ImageList { get; set; }

        public int ImageIndex { get; set; }

        public int ImageXPos { get; set; }

        public int ImageYPos { get; set; }
    }
}
