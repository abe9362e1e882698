/*
 * A status message with the time it was created and an optional lifetime in seconds.
 */
using System;

namespace Quaretix.InShop.Designer.Modules
{
  public class StatusItem
  {
    public string Text;
    public DateTime Inserted;
    public int Timeout;

    public StatusItem(string text)
    {
      this.Text = text;
      this.Inserted = System.DateTime.Now;
      this.Timeout = -1;
    }

    public StatusItem(string text, int timeout)
    {
      this.Text = text;
      this.Inserted = System.DateTime.Now;
      this.Timeout = timeout;
    }

    /// <summary>
    /// A Timeout of 0 or less never expires; Timeout 5 expires once more than 5 s have passed since
    /// Inserted.
    /// </summary>
    internal bool Timeouted()
    {
      if (this.Timeout > 0 && this.Inserted.AddSeconds(this.Timeout) < System.DateTime.Now)
        return true;
      else
        return false;
    }
  }
}
