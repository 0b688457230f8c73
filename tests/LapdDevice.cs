using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// A LAPD device behind a TCP socket, scripted like LapdPeer: it answers SABME and DISC with
    /// UA(F) unless told to keep silent, I-frames and RR polls with RR(F), records the frames it
    /// gets (without FCS) and sends its own I-frames.
    /// </summary>
    sealed class LapdDevice : IDisposable
    {
        readonly TcpClient tcp;
        readonly List<byte[]> frames = new List<byte[]>();
        public volatile bool bAnswerLink = true;
        public volatile bool Closed;
        int nV_R, nV_S;

        public LapdDevice(TcpClient tcpValue)
        {
            tcp = tcpValue;
            tcp.GetStream().ReadTimeout = Timeout.Infinite;
            new Thread(Read) { IsBackground = true }.Start();
        }

        public List<byte[]> Frames { get { lock (frames) return frames.ToList(); } }

        /// <summary>Sends a packet in the next I-frame (P set), acknowledging what was received.</summary>
        public void SendPacket(params byte[] byPacket)
        {
            lock (frames)
                Send(new byte[] { 0x01, (byte)(nV_S++ << 1), (byte)(nV_R << 1 | 1) }.Concat(byPacket).ToArray());
        }

        void Send(byte[] byFrame)
        {
            byte[] byWire = LapdPeer.Escape(byFrame.Concat(LapdPeer.FCS(byFrame)).ToArray());
            tcp.GetStream().Write(byWire, 0, byWire.Length);
        }

        void Answer(byte[] byFrame)
        {
            lock (frames)
            {
                frames.Add(byFrame);
                if (LapdPeer.IsSABME(byFrame) || LapdPeer.IsDISC(byFrame))
                {
                    if (bAnswerLink)
                    {
                        nV_R = nV_S = 0;
                        Send(new byte[] { 0x01, 0x73 });
                    }
                }
                else if (LapdPeer.IsIFrame(byFrame) || (byFrame.Length == 3 && byFrame[1] == 0x01 && (byFrame[2] & 0x01) == 0x01))
                {
                    if (LapdPeer.IsIFrame(byFrame) && byFrame[1] >> 1 == nV_R)
                        nV_R = (nV_R + 1) % 128;
                    Send(new byte[] { 0x03, 0x01, (byte)(nV_R << 1 | 1) });
                }
            }
        }

        void Read()
        {
            ServiceClient.ReadFrames(tcp, frame =>
            {
                if (frame.Count > 2)
                    Answer(frame.Take(frame.Count - 2).ToArray());
            });
            Closed = true;
        }

        public void Dispose()
        {
            tcp.Close();
        }
    }
}
