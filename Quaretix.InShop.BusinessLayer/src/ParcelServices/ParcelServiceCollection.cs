/*
 * Keeps a typed list of ParcelService objects on BasicCollection, reports the account module as
 * its module, and finds a service by code.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.ParcelServices
{
    public class ParcelServiceCollection : BasicCollection
    {
        public ParcelServiceCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public ParcelServiceCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        protected override void AddBasicConditions()
        {
            base.AddBasicConditions();
        }

        internal override BaseModule Get_Module()
        {
            // Returns the Account module reached through MicroCore.Users.Accounts, not a
            // parcel-service module.
            return this._BusinessCore.MicroCore.Users.Accounts.Account;
        }
        public new ParcelService this[int index] { get { return (ParcelService)GetObject(index); } }

        /// <summary>
        /// Scans in index order and returns the first code matching without regard to case, or
        /// null.
        /// </summary>
        public ParcelService FindByCode(string serviceCode)
        {
            for (int i = 0; i < this.Count; i++)
            {
                ParcelService item = this[i];
                if (String.Compare(item.Code, serviceCode, true) == 0) return item;
            }
            return null;
        }
    }
}
