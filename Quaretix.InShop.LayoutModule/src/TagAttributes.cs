/*
 * A tag's stored fields, keyed by IDTag. IDTagGroups links the tag to its group, and the text
 * fields start as empty strings rather than null.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// Stored fields of a tag.
    /// </summary>
    public class TagAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDTag;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDTag = Value;
        }

        public int IDTag = int.MinValue;
        public int IDTagGroups = int.MinValue;
        public string Name = string.Empty;
        public string Description = string.Empty;
    }
}
