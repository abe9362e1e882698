using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Products.Components;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Collection of ComponentInComponentGroup rows for one group; it adds no members and only
    /// passes its arguments to the base collection constructors.
    /// </summary>
    public class ComponentInComponentGroupForGroupCollection : ComponentInComponentGroupCollection
    {
        /// <summary>
        /// definiční konstruktor, tato třida nemůže byt vlastníkem, je to POSTCOllection tvořená jen z jedné komponenty v productGroup - protože kazdý komponent může být
        /// jen v jednom productGroupu i productu
        /// </summary>
        /// <param name="inpBussinessCore"></param>
        /// <param name="inpName"></param>
        /// <param name="Owner"></param>
        public ComponentInComponentGroupForGroupCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        /// <summary>
        /// definiční konstruktor, tato třida nemůže byt vlastníkem, je to POSTCOllection tvořená jen z jedné komponenty v productGroup - protože kazdý komponent může být
        /// jen v jednom productGroupu i productu
        /// </summary>
        /// <param name="parentCollection"></param>
        public ComponentInComponentGroupForGroupCollection(BasicCollection parentCollection)
            : base(parentCollection)
        {
        }
    }
}
