/*
 * Exception type with default, message and wrapping constructors; the wrapping form copies the
 * inner message.
 */
using System;

namespace Quaretix.InShop.DataTransfer
{
  public class EInitImport : Exception
  {
    public EInitImport()
      : base()
    {
    }
    public EInitImport(Exception e)
      : base(e.Message, e)
    {
    }
    public EInitImport(string message)
      : base(message)
    {
    }
  }
}
