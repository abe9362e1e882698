/*
 * Holds the codebook records picked for an exchange condition and turns them into the text a
 * condition shows. DisplayText calls the virtual getDisplayText. That method joins the "Name"
 * value of each held record with ", ", or returns the subclass's getEmptyText when nothing is
 * selected. The two-type variant does the same over two lists, listing all T records before all U
 * records. MultipleConditions groups several conditions into one list that is itself a condition,
 * with a fixed caption.
 */
using System.Collections.Generic;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.DataExchange;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    //==============================================
    ///<summary>
    ///abtraktni? trida pro conditions pro ciselniky?
    ///jaky uchovaji k sobe
    /// - jejich SQL definiceni retezec
    /// - list recordsu ktere vybrali z SQL combo boxu
    /// Zatim takhle, to se asteji ukaze jestli to vyhovuje.
    ///</summary>
    public abstract class CodebookCondition<T>: IConditions
        where T : ISObjectBase
    {
        string _keys;
        List<T> _mainItems;

        #region IConditions Members
        protected CodebookCondition(string keys, List<T> mainItems)
        {
            _keys = keys;
            _mainItems = mainItems;
        }

        public string DisplayText
        {
            get 
            {
                return getDisplayText();
            }
        }
        #endregion

        protected virtual string getDisplayText()
        {
            // A null list and an empty list are treated alike. For example, records named "A" and
            // "B" give "A, B". A "Name" value that is not a string becomes null, which string.Join
            // writes as an empty entry.
            if (_mainItems == null || _mainItems.Count == 0)
            {
                return getEmptyText();
            }

            List<string> names = new List<string>();
            foreach (T item in _mainItems)
                names.Add(item.GetValue("Name") as string);
            return string.Join (", ", names.ToArray());

        }

        /// <summary>
        /// Each subclass supplies the placeholder shown when no record is selected.
        /// </summary>
        protected abstract string getEmptyText();

        /// <summary>
        /// Returns the list passed to the constructor itself, so changes made through it change
        /// what DisplayText shows.
        /// </summary>
        public List<T> MainItems
        {
            get { return _mainItems; }
        }


    }

    //==============================================
    //abtraktni? trida pro conditions pro ciselniky s vice typy, jako napiklad pro sklady => produkty/zoznam skupin
    public abstract class CodebookCondition<T,U> : IConditions
        where T : ISObjectBase
        where U : ISObjectBase
    {
        string _keys;
        List<T> _mainItems1;
        List<U> _mainItems2;

   

        #region IConditions Members
        protected CodebookCondition(string keys, List<T> mainItems1, List<U> mainItems2)
        {
            _keys = keys;
            _mainItems1 = mainItems1;
            _mainItems2 = mainItems2;                      
        }

        public string DisplayText
        {
            get
            {
                return getDisplayText();
            }
        }
        #endregion

        protected virtual string getDisplayText()
        {         


            // The empty text is used only when both lists are null or empty. Otherwise a null list
            // is simply skipped. For example, T records "X" and U records "Y" and "Z" give "X, Y,
            // Z".
            if ((_mainItems1 == null || _mainItems1.Count == 0) && (_mainItems2 == null  || _mainItems2.Count == 0))
            {
                return getEmptyText();
            }

            List<string> names = new List<string>();
            if (_mainItems1 != null)
                foreach (T item in _mainItems1)
                    names.Add(item.GetValue("Name") as string);
            if (_mainItems2 != null)
                foreach (U item in _mainItems2)
                    names.Add(item.GetValue("Name") as string);
            return string.Join(", ", names.ToArray());
        }

        protected abstract string getEmptyText();

        public List<T> MainItems1
        {
            get { return _mainItems1; }
        }

        public List<U> MainItems2
        {
            get { return _mainItems2; }
        }
    }
    
    public class MultipleConditions : List<IConditions>, IConditions
    {
        /// <summary>
        /// AddRange copies the given conditions into this list, so later changes to the passed list
        /// are not seen here. A null argument makes AddRange throw ArgumentNullException.
        /// </summary>
        public MultipleConditions(List<IConditions> conditions) : base()
        {
            AddRange(conditions);
        }

        #region IConditions Members

        public string DisplayText
        {
            // The caption is fixed and does not depend on which conditions the list holds.
            get { return "Možnosti..."; }
        }

        #endregion
    }

}
