// Stands in for the Dordevel backend token service: starts it on the port given as the first argument.
using System;
using System.Threading;

namespace BackendServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            using ManualResetEventSlim stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            using (TokenService.Start(port))
            {
                Console.WriteLine($"Backend stand-in listening on http://127.0.0.1:{port}/");
                stop.Wait();
            }
        }
    }
}
