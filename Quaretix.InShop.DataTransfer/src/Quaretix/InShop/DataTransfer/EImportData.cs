/*
 * Exception type with default, message and wrapping constructors; the wrapping form copies the
 * inner message.
 */
using System;

namespace Quaretix.InShop.DataTransfer
{
  public class EImportData : Exception
  {
    public EImportData()
      : base()
    {
    }
    public EImportData(Exception e)
      : base(e.Message, e)
    {
    }
    public EImportData(string message)
      : base(message)
    {
    }
  }
}
