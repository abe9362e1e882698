/*
 * Level-owned property collection that only forwards its constructor arguments to
 * PropertyCollection and adds no members of its own.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer
{
    public class ParamCollectionInLevel : PropertyCollection
    {
        public ParamCollectionInLevel(BusinessCore inpBussinessCore, String Name, Level Owner) : base(inpBussinessCore, Name, Owner)
        {
        }

        /// <summary>
        /// Builds from a parent collection and leaves all setup to the base constructor.
        /// </summary>
        public ParamCollectionInLevel(BasicCollection parentCollection) : base(parentCollection)
        {
        }
    }
}
