/*
 * Serializable attribute holder for a selected product that adds nothing to
 * SelectedProductPartAttributes beyond a parameterless constructor.
 */
using System;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    [Serializable]
    public class SelectedProductAttributes : SelectedProductPartAttributes
    {
        public SelectedProductAttributes() { }
    }
}
