/*
 * Base collection for property values, with one operation of its own: copying product counts from
 * a filtered collection onto the matching values here.
 */
using System.Collections.Generic;
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore.Catalogue.Properties;

namespace Quaretix.InShop.BusinessLayer
{
    public class PropertyValueCollection : BasicCollection
    {
        public PropertyValueCollection(BusinessCore inpBussinessCore, String Name) : base(inpBussinessCore, Name)
		{
		}

        public PropertyValueCollection(BusinessCore inpBussinessCore, String Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner)
		{
		}

        public PropertyValueCollection(BasicCollection ParentCollection) : base(ParentCollection)
		{
		}

        public void UpdateProductCounts(PropertyValueCollection filteredValueCollection)
        {
            // Keys are the boxed numeric value or the string, so a number and a string never
            // match, and string keys match case-sensitively.
            Dictionary<object, int> valueDict = new Dictionary<object, int>();

            for (int i = 0; i != filteredValueCollection.Count; ++i)
            {
                BaseBusinessObject bbo = filteredValueCollection[i] as BaseBusinessObject;
                object key = null;
                int currentProductCount = 0;
                if (bbo is PropertyNumericValue)
                {
                    key = ((PropertyNumericValue)bbo).NumericValue;
                    currentProductCount = ((PropertyNumericValue)bbo).ProductCount;
                }
                else if (bbo is PropertyStringValue)
                {
                    key = ((PropertyStringValue)bbo).StringValue;
                    currentProductCount = ((PropertyStringValue)bbo).ProductCount;
                }
                if (key != null)
                {
                    // When a value appears twice in the filtered collection, the first count seen
                    // wins.
                    if (!valueDict.ContainsKey(key))
                        valueDict.Add(key, currentProductCount);
                }
            }

            // Each value here gets the filtered count for the same value, or 0 when the value is
            // absent or its key is null. For example, filtered red=4 and blue=2 applied to own red
            // and green gives red 4 and green 0. Items of other types are left unchanged.
            for (int i = 0; i != this.Count; ++i)
            {
                BaseBusinessObject bbo = this[i] as BaseBusinessObject;
                object key = null;
                int currentProductCount = 0;
                if (bbo is PropertyNumericValue)
                {
                    key = ((PropertyNumericValue)bbo).NumericValue;
                }
                else if (bbo is PropertyStringValue)
                {
                    key = ((PropertyStringValue)bbo).StringValue;
                }
                if (key != null)
                {
                    if (valueDict.ContainsKey(key))
                    {
                        currentProductCount = valueDict[key];
                    }
                }


                if (bbo is PropertyNumericValue)
                {
                    ((PropertyNumericValue)bbo).ProductCount = currentProductCount;
                }
                else if (bbo is PropertyStringValue)
                {
                    ((PropertyStringValue)bbo).ProductCount = currentProductCount;
                }
            }

        }
    }
}
