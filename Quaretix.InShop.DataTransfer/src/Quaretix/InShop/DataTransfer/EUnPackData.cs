/*
 * Exception type thrown when unpacking meets an entry name that is not a relative path.
 */
using System;

namespace Quaretix.InShop.DataTransfer
{
  public class EUnPackData : Exception
  {
    public EUnPackData()
      : base()
    {
    }
    public EUnPackData(Exception e)
      : base(e.Message, e)
    {
    }
    public EUnPackData(string message)
      : base(message)
    {
    }
  }
}
