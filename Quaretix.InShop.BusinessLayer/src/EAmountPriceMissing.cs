/*
 * Exception type that carries only a caller-supplied message to Exception.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
   public class EAmountPriceMissing : Exception
   {
      public EAmountPriceMissing(string message)
         : base(message)
      {
      }
   }
}
