/*
 * An attribute carrying one flag, IsClassParam, which is set through its only constructor.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
    public class SaveAttribute: System.Attribute
    {
        public bool IsClassParam = false;
        
        public SaveAttribute(bool isClassParam)
        {
            IsClassParam = isClassParam;
        }
    }
}
