using System.Collections.Generic;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// A group of user texts edited together (TagGroupFormHelper.ShowTextGroupForm hands it to the
    /// text form): the texts whose identifier starts with the group's ID and a dot
    /// (LayoutModule.GetTextGroup).
    /// </summary>
    public class TextGroup
    {
        public TextGroup(string id, List<UserText> texts)
        {
            ID = id;
            Texts = texts;
        }

        public string ID { get; private set; }

        public List<UserText> Texts { get; private set; }
    }
}
