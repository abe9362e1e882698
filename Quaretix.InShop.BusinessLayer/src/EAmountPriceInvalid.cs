/*
 * Exception type that carries only a caller-supplied message to Exception.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
   public class EAmountPriceInvalid : Exception
   {
      public EAmountPriceInvalid(string message)
         : base(message)
      {
      }
   }
}
