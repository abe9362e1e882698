/*
 * Thrown by SchemaSetuper when a marked property's type cannot be filled.
 */
using System;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig.Schemes
{
    public class UnsupportedPropertyTypeException :Exception
    {
        public UnsupportedPropertyTypeException() :base() { }
    }
}
