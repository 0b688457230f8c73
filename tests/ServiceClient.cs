/*
 * Test-side TCP peer for the devices service. The constructor connects on loopback, writes a
 * greeting carrying the tag, then starts a background reader thread. Send escapes one packet into
 * one frame. The reader turns each decoded frame into a Packet and appends it to a list it shares
 * with Take under a lock. Closed turns true once reading ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests
{
    /// <summary>One application packet: receiver, transmitter, response code and data.</summary>
    sealed class Packet
    {
        /// <summary>
        /// Rx and Tx travel little-endian in the first four frame bytes, Code in the fifth and Data
        /// in the rest.
        /// </summary>
        public ushort Rx, Tx;
        public byte Code;
        public byte[] Data;
    }

    /// <summary>
    /// A TCP program as the devices service sees it: it opens with FF FF, its tag in UTF-16LE and
    /// FF FF, then exchanges packets framed as 7E, data with 00 before 7E/81/00, 81.
    /// </summary>
    sealed class ServiceClient : IDisposable
    {
        readonly TcpClient tcp = new TcpClient();
        readonly List<Packet> packets = new List<Packet>();
        public volatile bool Closed;

        public ServiceClient(ushort port, string tag)
        {
            tcp.Connect(IPAddress.Loopback, port);
            var hello = new List<byte> { 0xFF, 0xFF };
            hello.AddRange(Encoding.Unicode.GetBytes(tag));
            hello.AddRange(new byte[] { 0xFF, 0xFF });
            tcp.GetStream().Write(hello.ToArray(), 0, hello.Count);
            new Thread(Read) { IsBackground = true }.Start();
        }

        public void Send(ushort rx, ushort tx, params byte[] data)
        {
            // The fifth byte, the code, is 0 on every sent packet, so every frame carries at least
            // one escape. Example: Send(1, 2, 0x7E) writes 7E 01 00 00 02 00 00 00 00 00 7E 81.
            var packet = new List<byte> { (byte)rx, (byte)(rx >> 8), (byte)tx, (byte)(tx >> 8), 0 };
            packet.AddRange(data);
            var frame = new List<byte> { 0x7E };
            foreach (byte b in packet)
            {
                if (b == 0x7E || b == 0x81 || b == 0x00)
                    frame.Add(0x00);
                frame.Add(b);
            }
            frame.Add(0x81);
            tcp.GetStream().Write(frame.ToArray(), 0, frame.Count);
        }

        /// <summary>Waits for the first packet received that matches and takes it from the list.</summary>
        public Packet Take(Func<Packet, bool> match, int milliseconds = 10000)
        {
            Packet found = null;
            Wait.Until(() =>
            {
                lock (packets)
                {
                    // Find scans in arrival order, so the oldest matching packet is taken;
                    // removing a null result removes nothing.
                    found = packets.Find(p => match(p));
                    packets.Remove(found);
                }
                return found != null;
            }, milliseconds);
            return found;
        }

        void Read()
        {
            // The frame list is reused and cleared after each callback, so its bytes are copied
            // into the Packet here.
            ReadFrames(tcp, frame =>
            {
                lock (packets)
                    packets.Add(new Packet
                    {
                        Rx = (ushort)(frame[0] | frame[1] << 8),
                        Tx = (ushort)(frame[2] | frame[3] << 8),
                        Code = frame[4],
                        Data = frame.GetRange(5, frame.Count - 5).ToArray()
                    });
            });
            // Reached when ReadFrames returns, whether the peer closed the stream or Dispose
            // closed the socket.
            Closed = true;
        }

        /// <summary>Hands on each 7E…81 frame (00 escapes removed) read from the socket until it closes.</summary>
        internal static void ReadFrames(TcpClient tcp, Action<List<byte>> onFrame)
        {
            // State spans reads, so a frame split across reads is joined. Bytes before a 7E are
            // dropped, and a 00 makes the next byte literal. An unescaped 7E inside a frame
            // discards what was gathered, and 81 ends the frame. Example: 7E 41 00 81 42 81 hands
            // on 41 81 42.
            var frame = new List<byte>();
            bool inFrame = false, escaped = false;
            var buffer = new byte[1024];
            try
            {
                int n;
                while ((n = tcp.GetStream().Read(buffer, 0, buffer.Length)) > 0)
                {
                    for (int i = 0; i < n; i++)
                    {
                        byte b = buffer[i];
                        if (!inFrame)
                            inFrame = b == 0x7E;
                        else if (escaped)
                        {
                            frame.Add(b);
                            escaped = false;
                        }
                        else if (b == 0x00)
                            escaped = true;
                        else if (b == 0x81)
                        {
                            // The handler gets the live list, which is cleared right after, so it
                            // must copy anything it keeps.
                            onFrame(frame);
                            frame.Clear();
                            inFrame = false;
                        }
                        else if (b == 0x7E)
                            frame.Clear();
                        else
                            frame.Add(b);
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        public void Dispose()
        {
            tcp.Close();
        }
    }
}
