using System;
using Quaretix.InShop.Classes;
using System.Data.SqlClient;
using Quaretix.InShop.Lib;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules.ProductModule;
using Quaretix.InShop.Database.LinqDataBinding;
using Quaretix.InShop.Caching;
using Quaretix.InShop.Database;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Serializable so that selected-product attributes can be stored, for example in a session.
    /// </summary>
    [Serializable]
    public class SelectedProductAttributes : SelectedProductPartAttributes
    {
        public SelectedProductAttributes() { }
    }
}
