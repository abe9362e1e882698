/*
 * Maps a product's stock state onto a business object built from ObjectData. That state covers the
 * amount in store, the hidden and forbidden flags, and the next supply date.
 * StoreStateProductPatch itself only supplies the attribute holder: CreateAttributes makes a fresh
 * StoreStateProductAttributes on each call and Attributes returns it.
 */
namespace Quaretix.InShop.BusinessLayer {
    using System;
    using MicroCore;
    using Quaretix.InShop.DatabaseLayer;

    internal class StoreStateProductAttributes : BaseAttributes {
        public int IDProduct = int.MinValue;
        public double AmountInStore = int.MinValue;
        public bool Hidden = false;
        public bool SaleForbidden = false;
        public bool Forbidden = false;
        public bool XMLForbidden = false;
        public DateTime NextSupply = DBEngine.DATETIME_NULL_VALUE;
    }

    public class StoreStateProductPatch : BaseBusinessObject {
        private StoreStateProductAttributes _Attributes;

        protected StoreStateProductPatch( BusinessCore inBusinessCore, ObjectData Data, string PropertyName )
            : base( inBusinessCore, Data, PropertyName ) {
			// Nic jiného není třeba konstruovat - vše už se stalo v rodiči
        }

        protected override void CreateAttributes() {
            this._Attributes = new StoreStateProductAttributes();
        }

        protected override BaseAttributes Attributes {
            get {
                return this._Attributes;
            }
        }
    }
}
