// Part of the stand-in card (a device stand-in): puts a Card into a reader of pcscd's virtual
// reader driver vsmartcard-vpcd, which waits for a card on a TCP port of this machine (35963 for
// "Virtual PCD 00 00", 35964 for "Virtual PCD 00 01"). Its protocol: a 2-byte big-endian length,
// then either one control byte (0 power off, 1 power on, 2 reset, 4 send the ATR) or a command
// APDU; the ATR and each response APDU go back the same way. Closing the connection removes the card.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace VirtualCard
{
    public sealed class Vpcd : IDisposable
    {
        public const int FirstReaderPort = 35963;
        readonly TcpClient client;
        readonly Thread thread;
        readonly ManualResetEvent ready = new ManualResetEvent(false);

        Vpcd(Card card, string host, int port)
        {
            client = new TcpClient(host, port);
            thread = new Thread(() => Serve(card, client.GetStream())) { IsBackground = true };
            thread.Start();
        }

        /// <summary>
        /// Inserts the card and returns once pcscd has powered it, read its ATR and called again,
        /// so that the reader reports it. Dispose removes it.
        /// </summary>
        public static Vpcd Insert(Card card, int port = FirstReaderPort, string host = "localhost")
        {
            Vpcd vpcd = new Vpcd(card, host, port);
            if (vpcd.ready.WaitOne(TimeSpan.FromSeconds(15)))
                return vpcd;
            vpcd.Dispose();
            throw new TimeoutException("pcscd did not power the card in the reader on port " + port);
        }

        void Serve(Card card, NetworkStream stream)
        {
            bool poweredOn = false, atrSent = false;
            try
            {
                for (byte[] message = Receive(stream); message != null; message = Receive(stream))
                {
                    if (message.Length != 1)
                    {
                        Send(stream, card.Process(message));
                        continue;
                    }
                    if (atrSent)
                        ready.Set();
                    if (message[0] == 4)
                    {
                        Send(stream, card.Atr);
                        atrSent = poweredOn;
                    }
                    else
                    {
                        card.Reset();
                        poweredOn = message[0] != 0;
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        static byte[] Receive(NetworkStream stream)
        {
            byte[] length = Read(stream, 2);
            return length == null ? null : Read(stream, length[0] << 8 | length[1]);
        }

        static byte[] Read(NetworkStream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int got = 0, n; got < count; got += n)
                if ((n = stream.Read(buffer, got, count - got)) == 0)
                    return null;
            return buffer;
        }

        static void Send(NetworkStream stream, byte[] data)
        {
            stream.Write(new[] { (byte)(data.Length >> 8), (byte)data.Length }, 0, 2);
            stream.Write(data, 0, data.Length);
        }

        public void Dispose()
        {
            client.Close();
            thread.Join(5000);
        }
    }
}
