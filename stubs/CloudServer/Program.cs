// Stand-in for the shop's cloud server, for running and testing the client: the command line.
using System;
using System.IO;
using System.Threading;

namespace CloudServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18720;
            string seed = args.Length > 1 ? args[1]
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json");
            var server = new ShopServer(seed);
            server.Start(port);
            Console.WriteLine("Serving on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
