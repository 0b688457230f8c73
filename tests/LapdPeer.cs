/*
 * Plays the far end of a CPALAPDProtocol link in memory. The protocol's outgoing bytes arrive in
 * Wire, which unescapes them, strips the two FCS bytes and stamps them with the stopwatch time.
 * Wire then answers link setup, I-frames and polls by injecting frames back through
 * ReceiveTransparency. Received packets and state events are captured through the constructor's
 * delegates. Every list is written from the protocol's callbacks and read by tests as a copy taken
 * under its lock. Tests may flip the bAnswer flags mid-run to make the peer fall silent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PADeviceServiceCommon;
using PALAPDProtocol;

namespace Tests
{
    /// <summary>
    /// A scripted LAPD peer on the wire of one CPALAPDProtocol, joined as CCommunicationSelective
    /// joins it (stream delegate out, ReceiveTransparency in). It answers SABME and DISC with
    /// UA(F), I-frames and RR polls with RR(F), unless told to keep silent, and records the wire.
    /// </summary>
    sealed class LapdPeer : IDisposable
    {
        public readonly CPALAPDProtocol cProtocol;
        public volatile bool bAnswerLink = true;
        public volatile bool bAnswerIFrames = true;
        readonly Stopwatch swClock = Stopwatch.StartNew();
        /// <summary>
        /// Each entry holds the milliseconds since construction, the raw escaped wire bytes and the
        /// decoded frame without its FCS.
        /// </summary>
        readonly List<Tuple<long, byte[], byte[]>> lstWire = new List<Tuple<long, byte[], byte[]>>();
        /// <summary>
        /// Only the name, type and FCS-detection flag of each state event are kept, so HasState can
        /// match a whole tuple by value.
        /// </summary>
        readonly List<Tuple<PrimitiveName, PrimitiveType, bool>> lstStates = new List<Tuple<PrimitiveName, PrimitiveType, bool>>();
        readonly List<byte[]> lstPackets = new List<byte[]>();
        /// <summary>
        /// Counts in-sequence I-frames received, modulo 128, and is sent back as N(R). A SABME or
        /// DISC resets it only while bAnswerLink is set.
        /// </summary>
        int nV_R;

        public LapdPeer()
        {
            cProtocol = new CPALAPDProtocol(new TransceiverStreamDelegate(Wire), new PacketTransceiverEventDelegate(Packet));
            // Subscribed before the layers start, so state events raised once they run are all
            // recorded.
            cProtocol.DataLinkLayerCurrentStateEvent += State;
            cProtocol.StartTransparency();
            cProtocol.StartDataLinkLayer();
        }

        public void Dispose()
        {
            // Stopped in the reverse of the order the constructor started them.
            cProtocol.StopDataLinkLayer();
            cProtocol.StopTransparency();
        }

        /// <summary>Wire frames as sent (7E..81) with their time in ms and their content without FCS.</summary>
        public List<Tuple<long, byte[], byte[]>> Wires { get { lock (lstWire) return lstWire.ToList(); } }
        public List<byte[]> Frames { get { return Wires.Select(t => t.Item3).ToList(); } }
        public List<byte[]> Packets { get { lock (lstPackets) return lstPackets.ToList(); } }
        public List<Tuple<PrimitiveName, PrimitiveType, bool>> States { get { lock (lstStates) return lstStates.ToList(); } }

        public bool HasState(PrimitiveName enName, PrimitiveType enType, bool bFCSDetectionFailed = false)
        {
            lock (lstStates) return lstStates.Contains(Tuple.Create(enName, enType, bFCSDetectionFailed));
        }

        /// <summary>
        /// The 0x10 bit is masked out, so 0x7F and 0x6F both count as SABME, and 0x53 and 0x43 both
        /// count as DISC.
        /// </summary>
        public static bool IsSABME(byte[] by) { return by.Length == 2 && (by[1] & 0xEF) == 0x6F; }
        public static bool IsDISC(byte[] by) { return by.Length == 2 && (by[1] & 0xEF) == 0x43; }
        public static bool IsIFrame(byte[] by) { return by.Length >= 3 && (by[1] & 0x01) == 0; }

        /// <summary>
        /// XORs the even-indexed bytes into the first result byte and the odd-indexed ones into the
        /// second. For example, {01 02 03} gives 01^03=02 and 02, so the FCS is 02 02, and {01 7F}
        /// gives 01 7F.
        /// </summary>
        public static byte[] FCS(byte[] by)
        {
            byte by0 = 0, by1 = 0;
            for (int i = 0; i < by.Length; i++)
            {
                if (i % 2 == 0) by0 ^= by[i]; else by1 ^= by[i];
            }
            return new byte[] { by0, by1 };
        }

        /// <summary>0x7E, the bytes with 0x00 before each 0x7E, 0x81 and 0x00, then 0x81.</summary>
        public static byte[] Escape(byte[] by)
        {
            List<byte> lst = new List<byte> { 0x7E };
            foreach (byte b in by)
            {
                if (b == 0x7E || b == 0x81 || b == 0x00) lst.Add(0x00);
                lst.Add(b);
            }
            lst.Add(0x81);
            return lst.ToArray();
        }

        /// <summary>Sends a frame to the protocol with its FCS, framed and escaped.</summary>
        public void Inject(byte[] byFrame)
        {
            cProtocol.ReceiveTransparency(Escape(byFrame.Concat(FCS(byFrame)).ToArray()));
        }

        public bool Open()
        {
            cProtocol.EstablishConnection();
            return Wait.Until(() => HasState(PrimitiveName.DL_CONNECT, PrimitiveType.Confirm));
        }

        /// <summary>
        /// Skips the first and last byte and, on 0x00, takes the byte after it literally. For
        /// example, 7E 01 7F 01 7F 81 gives 01 7F 01 7F, and dropping the FCS leaves 01 7F, a SABME
        /// with P set.
        /// </summary>
        private void Wire(byte[] byWire)
        {
            List<byte> lst = new List<byte>();
            for (int i = 1; i < byWire.Length - 1; i++)
            {
                if (byWire[i] == 0x00) i++;
                lst.Add(byWire[i]);
            }
            // Math.Max keeps a wire with fewer than two content bytes from producing a negative
            // count.
            byte[] byFrame = lst.Take(Math.Max(0, lst.Count - 2)).ToArray();
            lock (lstWire) lstWire.Add(Tuple.Create(swClock.ElapsedMilliseconds, byWire, byFrame));
            if ((IsSABME(byFrame) || IsDISC(byFrame)) && bAnswerLink)
            {
                nV_R = 0;
                // The answer is fed into the protocol from inside its own send callback.
                Inject(new byte[] { 0x01, 0x73 });
            }
            else if (IsIFrame(byFrame) && bAnswerIFrames)
            {
                // Only an I-frame whose N(S) equals the expected value advances N(R); a repeated
                // frame is acknowledged with the unchanged value. While bAnswerIFrames is false
                // nothing is counted, so a later resend of that frame is taken as new.
                if (byFrame[1] >> 1 == nV_R) nV_R = (nV_R + 1) % 128;
                Inject(new byte[] { 0x03, 0x01, (byte)(nV_R << 1 | 1) });
            }
            else if (byFrame.Length == 3 && byFrame[0] == 0x01 && byFrame[1] == 0x01 && (byFrame[2] & 0x01) == 0x01 && bAnswerLink)
            {
                // Only polls with address 0x01 are answered, and only while bAnswerLink is set.
                // The protocol's own RR responses begin with 0x03, fall through every branch and
                // so get no reply.
                Inject(new byte[] { 0x03, 0x01, (byte)(nV_R << 1 | 1) });
            }
        }

        private void Packet(CCalviTroPacket cPacket)
        {
            lock (lstPackets) lstPackets.Add(cPacket.byPacket.ReadAllToByte());
        }

        private void State(PrimitiveName Name, PrimitiveType Type, bool bFrameReceptionTimeout, bool bFCSGenerationFailed, bool bFCSDetectionFailed)
        {
            lock (lstStates) lstStates.Add(Tuple.Create(Name, Type, bFCSDetectionFailed));
        }
    }
}
