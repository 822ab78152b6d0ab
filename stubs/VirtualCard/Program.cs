// The stand-in card's command line (a device stand-in, not the card's software):
//     VirtualCard.exe <card file> [port [host]]
// inserts the card the card file describes into vpcd's reader on port (35963, "Virtual PCD 00 00",
// by default) and keeps it there until Enter is pressed or the process ends.
using System;
using System.Threading;

namespace VirtualCard
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: VirtualCard.exe <card file> [port [host]]");
                return 2;
            }
            int port = args.Length > 1 ? int.Parse(args[1]) : Vpcd.FirstReaderPort;
            using (Vpcd.Insert(Card.Load(args[0]), port, args.Length > 2 ? args[2] : "localhost"))
            {
                Console.WriteLine("Card inserted in the reader on port {0}. Press Enter to remove it.", port);
                if (Console.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
