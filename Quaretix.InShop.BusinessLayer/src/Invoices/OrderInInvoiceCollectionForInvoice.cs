using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer.Invoices;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer.Invoices
{
    /// <summary>
    /// Kolekce používaná Invoice objektem pro čtení zboží objednaného v dané faktuře
    /// </summary>
   public class OrderInInvoiceCollectionForInvoice:OrderInInvoiceCollection
    {
        #region Constructors
        
       /// <summary>
       /// Vytvoří prázdnou instanci kolekce pro Invoice objekt, který není součástí kolekce
       /// </summary>
       /// <param name="core">BusinessCore</param>
       /// <param name="name">Název kolekce</param>
       /// <param name="owner">Vlastník kolekce</param>
       public OrderInInvoiceCollectionForInvoice(BusinessCore core, string name, Invoice owner)
            : base(core, name, owner)
        {
         }

       /// <summary>
       /// Vytvoří prázdnou instanci kolekce pro Invoice objekt, který je součástí kolekce
       /// </summary>
       /// <param name="parentCollection">Kolekce Invoice objektů</param>
       public OrderInInvoiceCollectionForInvoice(BasicCollection parentCollection)
            : base(parentCollection)
        {
         }
        #endregion

    }
}
