/*
 * Exercises CPALAPDProtocol end to end through a LapdPeer. The tests cover link setup and release,
 * the exact escaped wire form of I-frames, delivery and acknowledgement of received packets, FCS
 * checks, sequence-number wrap, and the T200/T203 timing seen in the peer's timestamps. Separate
 * tests drive CFCSGenerationDetection and CTransparency directly, the latter with a send delegate
 * that either loops back into its own receiver or blocks on events. Tests that need a connected
 * link call Open first, then flip the peer's bAnswer flags to simulate loss.
 */
using System.Collections.Generic;
using System.Linq;
using PADeviceServiceCommon;
using PALAPDProtocol;
using Xunit;

namespace Tests
{
    public class LapdProtocolTests
    {
        [Fact]
        public void OpenLink_SendsSABME_AndConfirmsOnUA()
        {
            using (LapdPeer cPeer = new LapdPeer())
            {
                Assert.True(cPeer.Open());
                // SABME with P is 01 7F, and its FCS is again 01 7F because there is one even and
                // one odd byte. None of these bytes needs a 0x00 escape, so the wire is six bytes.
                Assert.Equal(new byte[] { 0x7E, 0x01, 0x7F, 0x01, 0x7F, 0x81 }, cPeer.Wires[0].Item2);
            }
        }

        [Fact]
        public void CloseLink_SendsDISC_AndConfirmsOnUA()
        {
            using (LapdPeer cPeer = new LapdPeer())
            {
                Assert.True(cPeer.Open());
                cPeer.cProtocol.ReleaseConnection();
                // The confirm follows the peer's UA(F) answer to the DISC.
                Assert.True(Wait.Until(() => cPeer.HasState(PrimitiveName.DL_DISCONNECT, PrimitiveType.Confirm)));
                // 0x53 is DISC with P set; IsDISC masks it down to 0x43.
                Assert.Contains(cPeer.Frames, f => f.SequenceEqual(new byte[] { 0x01, 0x53 }));
            }
        }

        [Fact]
        public void SendPacket_GoesOutAsIFrameWithFCS_FramedAndEscaped()
        {
            using (LapdPeer cPeer = new LapdPeer())
            {
                Assert.True(cPeer.Open());
                CCalviTroPacket cPacket = new CCalviTroPacket();
                cPacket.usReceiverID = 1;
                cPacket.usTransmitterID = 2;
                cPacket.byData = new CARRAYLIST(new byte[] { 0x7E, 0x81, 0x00 });
                cPacket.CompositePacket();
                cPeer.cProtocol.SendPalizAfzarPacket(cPacket);

                // I-frame N(S)=0, N(R)=0, P: 01 00 01, packet 01 00 02 00 00 7E 81 00, FCS 7E 82.
                byte[] byExpected = { 0x7E, 0x01, 0x00, 0x00, 0x01, 0x01, 0x00, 0x00, 0x02, 0x00, 0x00, 0x00, 0x00,
                    0x00, 0x7E, 0x00, 0x81, 0x00, 0x00, 0x00, 0x7E, 0x82, 0x81 };
                // The content is 01 00 01 01 00 02 00 00 7E 81 00. Its even-indexed bytes give
                // 01^01^00^00^7E^00 = 7E and its odd ones give 00^01^02^00^81 = 82. Then every
                // 0x00, 0x7E and 0x81 in the content and FCS gets a 0x00 before it.
                Assert.True(Wait.Until(() => cPeer.Wires.Any(w => w.Item2.SequenceEqual(byExpected))));
                // The peer's RR acknowledges it: no resend within T200 (1 s).
                System.Threading.Thread.Sleep(1500);
                // Assert.Single counts every recorded I-frame, so a retransmission during the
                // sleep would fail here.
                Assert.Single(cPeer.Frames, LapdPeer.IsIFrame);
            }
        }

        [Fact]
        public void ReceivePacket_ReachesPacketDelegate_AndIsAcknowledged()
        {
            using (LapdPeer cPeer = new LapdPeer())
            {
                Assert.True(cPeer.Open());
                // Control byte 00 makes this an I-frame with N(S)=0, and 01 is the N(R) byte.
                // Inject appends the FCS and escapes the 00, 7E and 81 bytes.
                cPeer.Inject(new byte[] { 0x01, 0x00, 0x01, 0xAA, 0x00, 0x7E, 0x81 });
                Assert.True(Wait.Until(() => cPeer.Packets.Count == 1));
                // Only the bytes after the three header bytes reach the packet delegate,
                // unescaped.
                Assert.Equal(new byte[] { 0xAA, 0x00, 0x7E, 0x81 }, cPeer.Packets[0]);
                // RR(F) with N(R)=1 goes back.
                Assert.True(Wait.Until(() => cPeer.Frames.Any(f => f.SequenceEqual(new byte[] { 0x03, 0x01, 0x03 }))));
            }
        }

        [Fact]
        public void OpenLink_NoAnswer_RetriesSABME_ThenIndicatesDisconnect()
        {
            using (LapdPeer cPeer = new LapdPeer())
            {
                // With no UA coming back, the protocol has to retry SABME on its own and finally
                // give up.
                cPeer.bAnswerLink = false;
                cPeer.cProtocol.EstablishConnection();
                Assert.True(Wait.Until(() => cPeer.HasState(PrimitiveName.DL_DISCONNECT, PrimitiveType.Indication), 15000));
                // At least two SABMEs shows a retry happened, without fixing the exact retry
                // count.
                Assert.True(cPeer.Frames.Count(LapdPeer.IsSABME) >= 2);
                // The link must never have been confirmed along the way.
                Assert.False(cPeer.HasState(PrimitiveName.DL_CONNECT, PrimitiveType.Confirm));
            }
        }

        [Fact]
        public void FrameWithBadFCS_IsReported()
        {
            using (LapdPeer cPeer = new LapdPeer())
            {
                // UA(F) 01 73 carries FCS 01 73; 01 74 is wrong.
                cPeer.cProtocol.ReceiveTransparency(new byte[] { 0x7E, 0x01, 0x73, 0x01, 0x74, 0x81 });
                // The bad FCS is expected to surface as a VO_ID state with bFCSDetectionFailed
                // set, the third item LapdPeer keeps.
                Assert.True(Wait.Until(() => cPeer.HasState(PrimitiveName.VO_ID, PrimitiveType.VO_ID, true)));
            }
        }

        [Fact]
        public void FCS_XorsEvenAndOddBytes_AndDetectionStripsIt()
        {
            // The results are read right after the calls with no wait, so the test relies on
            // FCSOperationCompleteEvent being raised before each call returns.
            CFCSGenerationDetection cFCS = new CFCSGenerationDetection();
            List<KeyValuePair<FCSType, byte[]>> lstResults = new List<KeyValuePair<FCSType, byte[]>>();
            cFCS.FCSOperationCompleteEvent += (t, by) => lstResults.Add(new KeyValuePair<FCSType, byte[]>(t, by));
            // Generation appends the FCS: 01^03 = 02 and 02, giving 01 02 03 02 02.
            cFCS.GenerateFCS(new byte[] { 0x01, 0x02, 0x03 });
            // Detection checks the last two bytes and hands back the content without them.
            cFCS.DetectFCS(new byte[] { 0x01, 0x02, 0x03, 0x02, 0x02 });
            // Same content with FCS 02 03: the odd byte does not match, so detection fails.
            cFCS.DetectFCS(new byte[] { 0x01, 0x02, 0x03, 0x02, 0x03 });

            Assert.Equal(3, lstResults.Count);
            Assert.Equal(FCSType.FCSGenerateSucceccful, lstResults[0].Key);
            Assert.Equal(new byte[] { 0x01, 0x02, 0x03, 0x02, 0x02 }, lstResults[0].Value);
            Assert.Equal(FCSType.FCSDetectSucceccful, lstResults[1].Key);
            Assert.Equal(new byte[] { 0x01, 0x02, 0x03 }, lstResults[1].Value);
            Assert.Equal(FCSType.FCSDetectFailed, lstResults[2].Key);
        }

        [Fact]
        public void Transparency_EscapesFlagBytes_AndRestoresThemEvenAsFirstByte()
        {
            CTransparency cTransparency = null;
            List<byte[]> lstWire = new List<byte[]>();
            List<byte[]> lstReceived = new List<byte[]>();
            // The variable is set to null first so the lambda can call ReceiveTransparency on the
            // instance it belongs to. Every sent frame is both recorded and looped back into the
            // receiver.
            cTransparency = new CTransparency(by => { lock (lstWire) lstWire.Add(by); cTransparency.ReceiveTransparency(by); });
            cTransparency.FrameTransceiverEvent += d => { if (d.bFrameReceived) lock (lstReceived) lstReceived.Add(d.byFrame.ReadAllToByte()); };
            // Both sides are started before any frame is sent, and the finally block stops them so
            // their threads do not outlive the test.
            cTransparency.StartReceivingFrame();
            cTransparency.StartTransmitingFrame();
            try
            {
                // A leading 0x7E checks that a flag byte as the first content byte is escaped and
                // restored.
                cTransparency.SendFrame(new byte[] { 0x7E, 0x05, 0x00 });
                Assert.True(Wait.Until(() => { lock (lstReceived) return lstReceived.Count == 1; }));
                cTransparency.SendFrame(new byte[] { 0x01, 0x81, 0x00, 0x7E });
                Assert.True(Wait.Until(() => { lock (lstReceived) return lstReceived.Count == 2; }));
                // Noise before the start byte and a repeated start byte are dropped.
                cTransparency.ReceiveTransparency(new byte[] { 0x55, 0x7E, 0x7E, 0x09, 0x00, 0x00, 0x81 });
                Assert.True(Wait.Until(() => { lock (lstReceived) return lstReceived.Count == 3; }));

                // Framing at this layer adds no FCS: 7E, then 00 7E, 05, 00 00, then 81.
                Assert.Equal(new byte[] { 0x7E, 0x00, 0x7E, 0x05, 0x00, 0x00, 0x81 }, lstWire[0]);
                Assert.Equal(new byte[] { 0x7E, 0x05, 0x00 }, lstReceived[0]);
                Assert.Equal(new byte[] { 0x01, 0x81, 0x00, 0x7E }, lstReceived[1]);
                // From 55 7E 7E 09 00 00 81, the 55 before the start and the second 7E are dropped
                // and 00 00 becomes 00, leaving 09 00.
                Assert.Equal(new byte[] { 0x09, 0x00 }, lstReceived[2]);
            }
            finally
            {
                cTransparency.StopReceivingFrame();
                cTransparency.StopTransmitingFrame();
            }
        }

        [Fact]
        public void SequenceNumbers_WrapAt128_WithoutReestablishing()
        {
            using (LapdPeer cPeer = new LapdPeer())
            {
                Assert.True(cPeer.Open());
                // 130 packets run past 127, so the last two go out under N(S) 0 and 1 again. Each
                // packet waits for its own I-frame before the next is sent.
                for (int i = 0; i < 130; i++)
                {
                    CCalviTroPacket cPacket = new CCalviTroPacket();
                    // byPacket is set directly, so f[3], the first byte after the address and two
                    // control bytes, holds the loop counter i.
                    cPacket.byPacket = new CARRAYLIST(new byte[] { (byte)i });
                    cPeer.cProtocol.SendPalizAfzarPacket(cPacket);
                    Assert.True(Wait.Until(() => cPeer.Frames.Any(f => LapdPeer.IsIFrame(f) && f[3] == (byte)i)), "packet " + i);
                }
                List<byte[]> lstI = cPeer.Frames.Where(LapdPeer.IsIFrame).ToList();
                // Retransmits may repeat a frame; each packet goes out under N(S) = its number modulo 128.
                Assert.All(lstI, f => Assert.Equal(f[3] % 128, f[1] >> 1));
                // Distinct keeps first occurrences in order, so this also shows the packets left
                // in order despite any repeats.
                Assert.Equal(Enumerable.Range(0, 130).Select(i => (byte)i), lstI.Select(f => f[3]).Distinct());
                // A single SABME shows the wrap did not cause re-establishment.
                Assert.Single(cPeer.Frames, LapdPeer.IsSABME);
            }
        }

        [Fact]
        public void FirstIFrameAfterEstablishment_IsSupervisedByT200()
        {
            using (LapdPeer cPeer = new LapdPeer())
            {
                Assert.True(cPeer.Open());
                // From here the peer records I-frames but neither counts nor acknowledges them.
                cPeer.bAnswerIFrames = false;
                CCalviTroPacket cPacket = new CCalviTroPacket();
                cPacket.byPacket = new CARRAYLIST(new byte[] { 0x10, 0x20, 0x30 });
                cPeer.cProtocol.SendPalizAfzarPacket(cPacket);
                // Only one packet was sent, so a second I-frame can only be a retransmission.
                Assert.True(Wait.Until(() => cPeer.Wires.Count(w => LapdPeer.IsIFrame(w.Item3)) >= 2));
                // T200 (1 s) resends the unacknowledged frame; T203 (3 s) would come later.
                List<long> lstTimes = cPeer.Wires.Where(w => LapdPeer.IsIFrame(w.Item3)).Select(w => w.Item1).ToList();
                // The gap is measured on the peer's stopwatch. Staying under 2.5 s tells a T200
                // resend from a T203 one.
                Assert.True(lstTimes[1] - lstTimes[0] < 2500, "resent after " + (lstTimes[1] - lstTimes[0]) + " ms");
            }
        }

        [Fact]
        public void T200Retries_StayWithinN200_AndARecoveredLinkStaysQuietUntilT203()
        {
            using (LapdPeer cPeer = new LapdPeer())
            {
                Assert.True(cPeer.Open());
                // The first of two I-frames is lost (as with a bad FCS); T200 resends it and the peer acknowledges both.
                cPeer.bAnswerIFrames = false;
                CCalviTroPacket cPacket = new CCalviTroPacket();
                cPacket.byPacket = new CARRAYLIST(new byte[] { 0x10 });
                // The same packet object is sent twice, yet only one I-frame may appear before the
                // wait below succeeds.
                cPeer.cProtocol.SendPalizAfzarPacket(cPacket);
                cPeer.cProtocol.SendPalizAfzarPacket(cPacket);
                Assert.True(Wait.Until(() => cPeer.Frames.Count(LapdPeer.IsIFrame) == 1));
                System.Threading.Thread.Sleep(500); // the peer has passed it over; T200 resends it 1 s after it was sent
                // Acknowledgements resume before T200 fires, so the resend and the second frame
                // are both answered.
                cPeer.bAnswerIFrames = true;
                // SABME, I, I again, I: the next frame is T203's RR poll, 3 s after the last acknowledgement.
                Assert.True(Wait.Until(() => cPeer.Wires.Count >= 5));
                List<System.Tuple<long, byte[], byte[]>> lstWires = cPeer.Wires;
                // 01 01 01 is address 01, RR control 01 and N(R)=0 with P, the poll LapdPeer
                // answers.
                Assert.Equal(new byte[] { 0x01, 0x01, 0x01 }, lstWires[4].Item3);
                // Measured from the last I-frame, the poll must come near T203's 3 s, allowing 100
                // ms early and 1 s late.
                Assert.InRange(lstWires[4].Item1 - lstWires[3].Item1, 2900, 4000);

                // The peer goes silent: the I-frame goes out at 0, 1, 2 and 3 s, then the SABMEs, then the link is down.
                cPeer.bAnswerIFrames = false;
                // A third packet goes to a peer that no longer acknowledges I-frames.
                cPeer.cProtocol.SendPalizAfzarPacket(cPacket);
                Assert.True(Wait.Until(() => cPeer.Wires.Count >= 6));
                // This also silences UA and RR answers, so the SABMEs after the retries go
                // unanswered.
                cPeer.bAnswerLink = false;
                Assert.True(Wait.Until(() => cPeer.HasState(PrimitiveName.DL_DISCONNECT, PrimitiveType.Indication), 10000));
                // Skip(5) drops the SABME, the three earlier I-frames and the poll, leaving only
                // the failure sequence.
                lstWires = cPeer.Wires.Skip(5).ToList();
                // Any other frame in the sequence, such as another poll, maps to '?' and fails the
                // match.
                Assert.Equal("IIIISSSS", string.Concat(lstWires.Select(w => LapdPeer.IsIFrame(w.Item3) ? "I" : LapdPeer.IsSABME(w.Item3) ? "S" : "?")));
                // Resends 1, 2 and 3 must come about 1, 2 and 3 s after the first, within
                // -100/+400 ms.
                for (int i = 1; i < 4; i++) Assert.InRange(lstWires[i].Item1 - lstWires[0].Item1, 1000 * i - 100, 1000 * i + 400);
                // Only one disconnect state in the whole test, so the earlier loss was recovered
                // without dropping the link.
                Assert.Single(cPeer.States, s => s.Item1 == PrimitiveName.DL_DISCONNECT);
            }
        }

        [Fact]
        public void StreamPacket_GoesOutWithFCS_WithoutLinkHeader()
        {
            using (LapdPeer cPeer = new LapdPeer())
            {
                CCalviTroPacket cPacket = new CCalviTroPacket();
                cPacket.byPacket = new CARRAYLIST(new byte[] { 0x10, 0x20, 0x30 });
                // Sent without Open. The expected wire carries the bytes with only an FCS: 10^30 =
                // 20 and 20.
                cPeer.cProtocol.SendPalizAfzarStreamPacket(cPacket);
                Assert.True(Wait.Until(() => cPeer.Wires.Any(w => w.Item2.SequenceEqual(new byte[] { 0x7E, 0x10, 0x20, 0x30, 0x20, 0x20, 0x81 }))));
            }
        }

        [Fact]
        public void TruncatedIFrame_IsDropped()
        {
            using (LapdPeer cPeer = new LapdPeer())
            {
                Assert.True(cPeer.Open());
                // Address and an I control byte without N(R), then a whole I-frame N(S)=0.
                cPeer.Inject(new byte[] { 0x01, 0x00 });
                cPeer.Inject(new byte[] { 0x01, 0x00, 0x01, 0xAA });
                Assert.True(Wait.Until(() => cPeer.Packets.Count > 0));
                // The pause gives any packet from the truncated frame time to arrive before the
                // exact check.
                System.Threading.Thread.Sleep(300);
                Assert.Equal(new[] { new byte[] { 0xAA } }, cPeer.Packets);
            }
        }

        [Fact]
        public void TransmitThread_StoppedWhileSending_EndsAfterARestart()
        {
            CTransparency cTransparency = null;
            List<byte[]> lstWire = new List<byte[]>();
            System.Threading.ManualResetEvent evSending = new System.Threading.ManualResetEvent(false);
            System.Threading.ManualResetEvent evGo = new System.Threading.ManualResetEvent(false);
            // The send delegate signals evSending, then blocks on evGo, holding the first transmit
            // thread inside a send.
            cTransparency = new CTransparency(by => { evSending.Set(); evGo.WaitOne(); lock (lstWire) lstWire.Add(by); });
            cTransparency.StartTransmitingFrame();
            try
            {
                cTransparency.SendFrame(new byte[] { 0x01 });
                Assert.True(evSending.WaitOne(5000));
                // Stopped and started again while the first thread is still sending.
                cTransparency.StopTransmitingFrame();
                cTransparency.StartTransmitingFrame();
                evGo.Set();
                // Exactly one frame shows the released send completed once.
                Assert.True(Wait.Until(() => { lock (lstWire) return lstWire.Count == 1; }));
                cTransparency.StopTransmitingFrame();
                System.Threading.Thread.Sleep(300);
                // Both threads have ended: nothing sends this frame.
                cTransparency.SendFrame(new byte[] { 0x02 });
                System.Threading.Thread.Sleep(500);
                // Still a single frame 500 ms after the second send, so neither the old nor the
                // restarted thread took it.
                lock (lstWire) Assert.Single(lstWire);
            }
            finally
            {
                // Stopping again here also covers an assertion failing between a start and a stop.
                cTransparency.StopTransmitingFrame();
            }
        }
    }
}
