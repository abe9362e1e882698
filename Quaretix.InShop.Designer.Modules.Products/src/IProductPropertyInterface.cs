/*
 * Declares contracts for product property editors: each exposes a settable ProductsCodebookEdit, a
 * read-only EnumPropertyType, a ShowData method and an OnDataChanged event.
 */
using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules
{
    public interface IProductPropertyInterface
    {
        event EventHandler OnDataChanged;
        ProductsCodebookEdit CodebookEdit { get; set; }
        void Focus();
        void ShowData();
        EnumPropertyType PropertyType { get; }
    }

    /// <summary>
    /// Same members as IProductPropertyInterface except Focus.
    /// </summary>
    public interface IProductSelectablePropertyInterface
    {
        event EventHandler OnDataChanged;
        ProductsCodebookEdit CodebookEdit { get; set; }
        void ShowData();
        EnumPropertyType PropertyType { get; }
    }
}
