/*
 * Declares a parameterless exception type that carries only the base Exception defaults.
 */
using ParcelFilling.ParcelInterfaces;
using System;

namespace ParcelFilling.ParcelFiller
{
    public  class BoxesOverlappingException: Exception 
    {
        public BoxesOverlappingException() : base() { }
    }
}
