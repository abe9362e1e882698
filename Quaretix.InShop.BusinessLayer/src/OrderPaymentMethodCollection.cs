/*
 * Three collections of order payments. Each reads through the order payment module and returns
 * items as OrderPaymentMethod by index. The owned collection also offers searches that skip
 * refused payments: the first or last payment in a given state, and the last one accepted but
 * still reserved.
 */
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class OrderPaymentMethodCollection : BasicCollection
	{
		public OrderPaymentMethodCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner):base(inpBussinessCore, inpName, Owner){}
		
		public OrderPaymentMethodCollection(BasicCollection inParentCollection):base(inParentCollection){}

		internal override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Orders.PaymentMethod;
		}

		public OrderPaymentMethod this[int index] { get { return (OrderPaymentMethod)GetObject(index); } }

		/// <summary>
		/// metoda vrati posledni vytvoreny platebni prostredek
		/// </summary>
		public OrderPaymentMethod FindLast(EnumPaymentState state)
		{
			// Scans from the end, so the highest-indexed match wins. Refused entries are skipped
			// even when their state matches, and null is returned if nothing matches.
			for (int i = this.Count - 1; i >= 0; i--)
			{
				OrderPaymentMethod retVal = this[i];
				if (!retVal.Refused
					&& retVal.PaymentState == (int)state)
					return retVal;
			}
			return null;
		}

        /// <summary>
        /// metoda vrati prvni vytvoreny platebni prostredek
        /// </summary>
        public OrderPaymentMethod FindFirst(EnumPaymentState state)
        {
            // Same filter as FindLast, but scanning from the start, so the lowest-indexed match is
            // returned.
            for (int i = 0; i < this.Count; i++)
            {
                OrderPaymentMethod retVal = this[i];
                if (!retVal.Refused
                    && retVal.PaymentState == (int)state)
                    return retVal;
            }
            return null;
        }

		public OrderPaymentMethod GetLastAcceptedButUnifinished()
		{
			// Scans from the end for a payment that is not refused and whose state is ACCEPTED
			// with inner state payResult_Reserved. Returns null if there is none.
			for (int i = this.Count - 1; i >= 0; i--)
			{
				OrderPaymentMethod retVal = this[i];
				if (!retVal.Refused
					&& retVal.IsPaymentAcceptedButNotFinished)
				{
					return retVal;
				}
			}
			return null; 
		}
	}

	/// <summary>
	/// Built without an owner object, unlike OrderPaymentMethodCollection, and has no search
	/// helpers.
	/// </summary>
	public class OrderPaymentMethodCollectionForExchange : BasicCollection
	{
		public OrderPaymentMethodCollectionForExchange(BusinessCore inpBussinessCore, string inpName):base(inpBussinessCore, inpName){}
		
		public OrderPaymentMethodCollectionForExchange(BasicCollection inParentCollection):base(inParentCollection){}

		internal override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Orders.PaymentMethod;
		}

		public OrderPaymentMethod this[int index] { get { return (OrderPaymentMethod)GetObject(index); } }
	}

	public class UnfinishedOrderPaymentMethodCollection : BasicCollection
	{
		public UnfinishedOrderPaymentMethodCollection(BusinessCore inpBussinessCore, string inpName):base(inpBussinessCore, inpName){}
		
		public UnfinishedOrderPaymentMethodCollection(BasicCollection inParentCollection):base(inParentCollection){}

		internal override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Orders.PaymentMethod;
		}

		public OrderPaymentMethod this[int index] { get { return (OrderPaymentMethod)GetObject(index); } }
	}
}
