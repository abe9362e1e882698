/*
 * Holds the stored fields of a coupled product. The row identifier doubles as the primary key that
 * the base attributes API reads and writes.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    [Serializable]
    public class CoupledProductAttributes : BaseAttributes
    {
        public override void SetPrimaryKey(int Value)
        {
            this.IDRow = Value;
        }

        public override int GetPrimaryKey()
        {
            return this.IDRow;
        }

        /// <summary>
        /// int.MinValue marks an ID that has not been assigned. Significance and Ordering start at
        /// 0, which is not a defined enum member.
        /// </summary>
        public int IDRow = int.MinValue;
        public Int16 Significance = 0;
        public int IDProduct = int.MinValue;    
        public int IDCoupledProduct = int.MinValue;
        public Int16 Ordering = 0;
        public bool Autocreated = false;
        public CoupledProductAttributes() {}
    }
}
