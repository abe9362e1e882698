using System;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// Top group of a filter tree; tells its owner (Changed) when anything below it changes.
    /// </summary>
    public class FilterRoot : FilterBindOperator
    {
        /// <summary>
        /// Raised on every change of the conditions below the root.
        /// </summary>
        public event Action Changed;

        /// <summary>
        /// Free parameters of the filter; not part of the SQL.
        /// </summary>
        public object Parametres { get; set; }

        /// <summary>
        /// Phrase of a fulltext search.
        /// </summary>
        public string SearchPhrase { get; set; }

        public FilterRoot Copy()
        {
            FilterRoot copy = new FilterRoot();
            CopyTo(copy);
            return copy;
        }

        /// <summary>
        /// Replaces the target's conditions with copies of these.
        /// </summary>
        public void CopyTo(FilterRoot target)
        {
            target.ChildItems.Clear();
            CopyChildrenTo(target);
            target.Parametres = Parametres;
            target.SearchPhrase = SearchPhrase;
            target.OnChanged();
        }

        internal override void OnChanged()
        {
            if (Changed != null)
                Changed();
        }
    }
}
