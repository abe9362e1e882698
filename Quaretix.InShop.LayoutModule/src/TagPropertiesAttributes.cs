using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// Stored fields of a tag property: its name, the .NET type of its value and its default value.
    /// </summary>
    public class TagPropertiesAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDTagProperties;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDTagProperties = Value;
        }

        public int IDTagProperties = int.MinValue;
        public int IDTag = int.MinValue;
        public string Name = string.Empty;
        public string Type = "System.String";
        public string TextID = string.Empty;
        public string Description = string.Empty;
        public string DefaultValue = string.Empty;
    }
}
