/*
 * Collection of a property's text values that opts into the combined property key and, when it has
 * an owner, orders rows by the PropertyTextValue constraint. Its override of
 * getFirstPartOfCombinedPropertyKey inserts the owning property's ID into the comma-separated ID
 * list the base produces. The inserted ID goes where it keeps the list in ascending order.
 */
using System;
using Quaretix.InShop.MicroCore;
using System.Collections.Generic;
using Quaretix.InShop.MicroCore.Catalogue.Products;
using System.Linq;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer
{
    public class PropertyStringValueCollection : PropertyValueCollection
    {
        public PropertyStringValueCollection(BusinessCore inpBussinessCore, String Name)
            : base(inpBussinessCore, Name)
        {
        }

        public PropertyStringValueCollection(BusinessCore inpBussinessCore, String Name, BaseBusinessObject Owner)
            : base(inpBussinessCore, Name, Owner)
        {
            // Only this owner constructor adds ordering, with separate Ordering objects for the
            // view filter and the dynamic SQL.
            Ordering order = new Ordering(_BusinessCore.Config.GetConstraint("PropertyTextValue"));
            ViewFilter.Ordering.Add(order);

            order = new Ordering(_BusinessCore.Config.GetConstraint("PropertyTextValue"));
            DynamicSql.Ordering.Add(order);
        }

        public PropertyStringValueCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        protected override bool IsCombinedPropertyKeySupported()
        {
            return true;
        }

        protected override bool getCanUseCombinedPropertyKey()
        {
            // Adds a ceiling: once CombinedPropertyCount reaches
            // getMaxCombinedPropertiesCounted(), the combined key is not used even if the base
            // allows it.
            return base.getCanUseCombinedPropertyKey() && CombinedPropertyCount < getMaxCombinedPropertiesCounted();
        }

        public override bool IsCombinedPropertyKeyQueryEnabled
        {
            get
            {
                return base.IsCombinedPropertyKeyQueryEnabled;
            }
        }

        protected override bool IsFirstPartOfCombinedPropertyKeyConditionNeeded()
        {
            return true;
        }

        protected override string getFirstPartOfCombinedPropertyKey(string combinedKey)
        {
            string SqlCondition = base.getFirstPartOfCombinedPropertyKey(combinedKey);
            // Without a Property owner, the base key is returned unchanged.
            if (ParentObject == null || !(ParentObject is Property))
                return SqlCondition;

            int idProperty = ParentObject.PrimaryKey;

            // The trailing colon is removed so the last ID parses, and it is added back after
            // joining.
            if (SqlCondition.EndsWith(":"))
                SqlCondition = SqlCondition.Substring(0, SqlCondition.Length - 1);


            var parts = SqlCondition.Split(new char[] { ',' });
            List<string> newParts = new List<string>();
            // Example with owner ID 5 and base key "3,7:": 3 is copied first. Then 7 exceeds 5
            // while newParts.Count equals i, so 5 goes in ahead of it, giving "3,5,7:". After one
            // insertion the count runs ahead of i, which prevents a second insert.
            for (int i = 0; i != parts.Length; ++i)
            {
                int property = int.Parse(parts[i]);
                if (property > idProperty && newParts.Count == i) newParts.Add(idProperty.ToString()); //pøedøadí parametr na správné místo dle ID
                newParts.Add(parts[i]);
            }

            // Equal lengths mean no ID was larger than the owner's, so the owner's ID is appended;
            // "3,4:" with owner 5 gives "3,4,5:".
            if (newParts.Count == parts.Length)
            {
                newParts.Add(idProperty.ToString());
            }

            string newKey = String.Join(",", newParts);
            newKey += ":";

            return newKey;
        }
    }
}
