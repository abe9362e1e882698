using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// Stored fields of a tag property's value in one shop profile.
    /// </summary>
    public class TagPropertiesValuesAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDTagPropertiesValues;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDTagPropertiesValues = Value;
        }

        public int IDTagPropertiesValues = int.MinValue;
        public int IDTagProperties = int.MinValue;
        public int IDProfile = int.MinValue;
        public string Value = string.Empty;
    }
}
