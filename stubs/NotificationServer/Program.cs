// Replacement for the mod's notification web service: serves the mod's requests on loopback
// until it is stopped.
using System;
using System.Threading;

namespace NotificationServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            NotificationService service = new NotificationService(Console.Out);
            string url = service.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine("listening at " + url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
