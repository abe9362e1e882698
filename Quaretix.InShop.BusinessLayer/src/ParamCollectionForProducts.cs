/*
 * Product-parameter property collection that forwards its core and name to PropertyCollection and
 * adds nothing else.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ParamCollectionForProducts : PropertyCollection
	{
		public ParamCollectionForProducts(BusinessCore inpBussinessCore, String Name) : base (inpBussinessCore, Name)
		{
		}
	}
}
