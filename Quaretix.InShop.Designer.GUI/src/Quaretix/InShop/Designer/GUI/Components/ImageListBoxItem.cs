using Quaretix.InShop.Designer.SQLFS;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// One row of an ImageListBox: a thumbnail and its big picture (either may be a file without
    /// data, DataAssigned false).
    /// </summary>
    public class ImageListBoxItem
    {
        public ImageListBoxItem(SQLFile thumbnail, SQLFile picture)
        {
            Thumbnail = thumbnail;
            Picture = picture;
        }

        public SQLFile Thumbnail { get; private set; }

        public SQLFile Picture { get; private set; }
    }
}
