/*
 * Exception type with default, message and wrapping constructors; the wrapping form copies the
 * inner message.
 */
using System;

namespace Quaretix.InShop.DataTransfer
{
  public class ELoginRequest : Exception
  {
    public ELoginRequest()
      : base()
    {
    }
    public ELoginRequest(Exception e)
      : base(e.Message, e)
    {
    }
    public ELoginRequest(string message)
      : base(message)
    {
    }
  }
}
