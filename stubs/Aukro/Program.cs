// Stand-in for the auction portal's web service (see AukroPortal.cs): its start.
using System;
using System.Threading;

namespace AukroPortal
{
    /// <summary>
    /// AukroPortal.exe --port &lt;port&gt; serves http://127.0.0.1:&lt;port&gt;/ until it is stopped; it writes
    /// "Listening on &lt;address&gt;" when ready.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int i = Array.IndexOf(args, "--port");
            if (i < 0 || i + 1 >= args.Length)
            {
                Console.Error.WriteLine("usage: AukroPortal.exe --port <port>");
                return 2;
            }
            AukroPortal portal = new AukroPortal("http://127.0.0.1:" + args[i + 1] + "/");
            portal.Start();
            Console.WriteLine("Listening on " + portal.Prefix);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
