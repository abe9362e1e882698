/*
 * Exception type with default, message and wrapping constructors; the wrapping form copies the
 * inner message.
 */
using System;

namespace Quaretix.InShop.DataTransfer
{
  public class EWebRequest : Exception
  {
    public EWebRequest()
      : base()
    {
    }
    public EWebRequest(Exception e)
      : base(e.Message, e)
    {
    }
    public EWebRequest(string message)
      : base(message)
    {
    }
  }
}
