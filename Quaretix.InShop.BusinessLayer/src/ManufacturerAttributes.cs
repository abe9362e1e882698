/*
 * Attribute record for a manufacturer. IDManufacturer serves as the primary key through the base
 * get/set overrides, and the four string fields start as empty strings.
 */
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    internal class ManufacturerAttributes : LangISObjectBaseAttributes
    {
        public int IDManufacturer;

        public override int GetPrimaryKey() { return IDManufacturer; }
        public override void SetPrimaryKey(int Value) { IDManufacturer = Value; }

        public string Name = string.Empty;
        public string Logo = string.Empty;
        public string IDLogo = string.Empty;
        public string Link = string.Empty;

    }
}
