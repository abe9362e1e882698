/*
 * Stores a supplier's saved fields; the primary key is IDSupplier, which stays int.MinValue until
 * SetPrimaryKey assigns it.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    [Serializable]
    public class SupplierAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDSupplier;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDSupplier = Value;
        }

        public int IDSupplier = int.MinValue;
        public string Name = string.Empty;
    }
}
