/*
 * Tests serial and modem links of the communication control against a simulated device on a
 * pseudo-terminal. Each PtyDevice opens a pty pair and points ./COMn in the working directory at
 * the slave. A reader thread on the master echoes bytes back; as a modem it first collects AT
 * command lines and answers them in numeric form. Tests open a port by number and assert the exact
 * channel states reported, plus, for modems, the command lines the device saw. Hanging up the
 * device makes it vanish mid-session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using SoltaBex;
using Xunit;

namespace Tests
{
    public class SoltaBexSerialTests
    {
        // High numbers, so ./COMn in the working directory is unlikely to name anything else.
        const byte ComPort = 231, ModemPort = 232, AbsentPort = 233;

        readonly List<CommunicationCurrentState> states = new List<CommunicationCurrentState>();
        readonly List<byte> received = new List<byte>();

        global::SoltaBex.SoltaBex NewControl()
        {
            var control = new global::SoltaBex.SoltaBex();
            control.ChannelStateChanged += d => { lock (states) states.Add(d.enCurrentState); };
            control.DataReceivedEvent += d => { lock (received) received.AddRange(d.byData); };
            return control;
        }

        /// <summary>
        /// The whole history is compared, so missing, extra or reordered states all fail.
        /// </summary>
        void AssertStates(params CommunicationCurrentState[] expected)
        {
            lock (states) Assert.Equal(expected, states.ToArray());
        }

        void AssertReceived(string text)
        {
            Assert.True(Wait.Until(() => { lock (received) return received.Count >= text.Length; }), "no data");
            lock (received) Assert.Equal(text, Encoding.ASCII.GetString(received.ToArray()));
        }

        [Fact]
        public void ComLinkCarriesDataBothWaysAndCloses()
        {
            using (var device = new PtyDevice(ComPort, false, null))
            {
                var control = NewControl();
                // States are asserted straight after OpenConnection, so the open reaches Connected
                // before the call returns.
                control.OpenConnection(ConnectionType.COM, ComPort);
                AssertStates(CommunicationCurrentState.Connecting, CommunicationCurrentState.Connected);
                // Line ends and an unterminated tail pass unchanged, though nobody but the link set the pty raw.
                control.SendData(ConnectionType.COM, ComPort, Encoding.ASCII.GetBytes("ping\r\npong"));
                Assert.True(Wait.Until(() => device.Received == "ping\r\npong"), device.Received);
                // The device echoes what it gets, so the control receives the same text back.
                AssertReceived("ping\r\npong");
                control.CloseConnection(ConnectionType.COM, ComPort);
                AssertStates(CommunicationCurrentState.Connecting, CommunicationCurrentState.Connected,
                             CommunicationCurrentState.Disconnecting, CommunicationCurrentState.Disconnected);
            }
        }

        [Fact]
        public void ModemLinkSetsUpDialsCarriesDataAndCloses()
        {
            using (var modem = new PtyDevice(ModemPort, true, "12")) // 12 = CONNECT 9600
            {
                var control = NewControl();
                control.SetPortBaudrate(ConnectionType.MODEM, ModemPort, 9600);
                control.SetModemProperty(ModemPort, "5551234", ModemDialMode.Pulse, ModemVolume.Medium);
                control.OpenConnection(ConnectionType.MODEM, ModemPort);
                AssertStates(CommunicationCurrentState.Connecting, CommunicationCurrentState.Dialing, CommunicationCurrentState.Connected);
                // E0 turns echo off, Q0 enables result codes and V0 selects numeric ones, matching
                // the device's "0" answers. Medium volume gives ATL2, and pulse dialing gives ATDP
                // followed by the number.
                Assert.Equal(new[] { "ATE0", "ATQ0", "ATV0", "ATM1", "ATL2", "ATX4", "ATDP5551234" }, modem.Commands);
                control.SendData(ConnectionType.MODEM, ModemPort, Encoding.ASCII.GetBytes("hello"));
                // After the dial reply the device is in data mode and echoes, so the same bytes
                // also come back.
                Assert.True(Wait.Until(() => modem.Received == "hello"), modem.Received);
                AssertReceived("hello");
                control.CloseConnection(ConnectionType.MODEM, ModemPort);
                AssertStates(CommunicationCurrentState.Connecting, CommunicationCurrentState.Dialing, CommunicationCurrentState.Connected,
                             CommunicationCurrentState.Disconnecting, CommunicationCurrentState.Disconnected);
            }
        }

        [Fact]
        public void ModemThatDoesNotAnswerTimesOut()
        {
            using (var modem = new PtyDevice(ModemPort, true, null))
            {
                var control = NewControl();
                control.SetModemOperationsWaiting(ModemPort, 300, 1000);
                control.OpenConnection(ConnectionType.MODEM, ModemPort);
                // No reply to ATE0 stops the setup at its first command and ends in Timeout.
                AssertStates(CommunicationCurrentState.Connecting, CommunicationCurrentState.Timeout);
                Assert.Equal(new[] { "ATE0" }, modem.Commands);
                // A count of 0 shows the failed open left no modem connection behind.
                Assert.Equal(0, control.TotalConnection(ConnectionType.MODEM));
            }
        }

        [Fact]
        public void DialAnsweredNoCarrierFailsAndFreesThePort()
        {
            using (var modem = new PtyDevice(ModemPort, true, "3")) // 3 = NO CARRIER
            {
                var control = NewControl();
                control.OpenConnection(ConnectionType.MODEM, ModemPort);
                // The dial reply is the one that keeps the device in command mode, so the open
                // fails after Dialing.
                AssertStates(CommunicationCurrentState.Connecting, CommunicationCurrentState.Dialing, CommunicationCurrentState.Failed);
                Assert.Equal(0, control.TotalConnection(ConnectionType.MODEM));
            }
        }

        [Fact]
        public void ComPortWithoutDeviceFails()
        {
            var control = NewControl();
            // Nothing links ./COM233 to a device, so opening the port fails.
            control.SetConnectionTimeout(ConnectionType.COM, AbsentPort, "", 100);
            control.OpenConnection(ConnectionType.COM, AbsentPort);
            AssertStates(CommunicationCurrentState.Connecting, CommunicationCurrentState.Failed);
        }

        [Fact]
        public void ChannelEventsWithoutHandlersAreDropped()
        {
            // Only data is subscribed: the COM link's state changes and the LAN server's missing address (an
            // error) have no handler.
            var connection = new CDeviceConnection();
            connection.DataReceivedEvent += d => { };
            using (new PtyDevice(ComPort, false, null))
            {
                var link = new CSendReceivedData { enConnectionType = ConnectionType.COM, usPortNumber = ComPort };
                connection.OpenConnection(link);
                Assert.Equal(CommunicationCurrentState.Connected, connection.GetPortState(ConnectionType.COM, ComPort, ""));
                connection.CloseConnection(link);
            }
            connection.SetServerProperty(false, "");
            // The test passes if the COM open and close and this LAN open all return without an
            // exception.
            connection.OpenConnection(new CSendReceivedData { enConnectionType = ConnectionType.LAN, usPortNumber = 47233 });
        }

        [Fact]
        public void ModemRepliesArrivingByteByByteConnect()
        {
            // Each reply, the setup's "0" CR and the dial's "12" CR, reaches the link one byte at a time.
            using (var modem = new PtyDevice(ModemPort, true, "12") { nReplyByteDelay = 50 })
            {
                var control = NewControl();
                control.OpenConnection(ConnectionType.MODEM, ModemPort);
                AssertStates(CommunicationCurrentState.Connecting, CommunicationCurrentState.Dialing, CommunicationCurrentState.Connected);
                // Without SetModemProperty the setup sends ATL1 and dials tone with no number.
                Assert.Equal(new[] { "ATE0", "ATQ0", "ATV0", "ATM1", "ATL1", "ATX4", "ATDT" }, modem.Commands);
                control.CloseConnection(ConnectionType.MODEM, ModemPort);
            }
        }

        [Fact]
        public void ModemThatHangsUpDuringSetupFailsAndFreesThePort()
        {
            using (var modem = new PtyDevice(ModemPort, true, "12"))
            {
                var control = NewControl();
                // The modem goes as the dial starts, so writing the dial command fails.
                control.ChannelStateChanged += d => { if (d.enCurrentState == CommunicationCurrentState.Dialing) modem.HangUp(); };
                control.OpenConnection(ConnectionType.MODEM, ModemPort);
                AssertStates(CommunicationCurrentState.Connecting, CommunicationCurrentState.Dialing, CommunicationCurrentState.Failed);
                Assert.Equal(0, control.TotalConnection(ConnectionType.MODEM));
            }
        }

        [Fact]
        public void SendFromHandlerWhileAFailedSendUnwindsReturns()
        {
            // Both link types go through the same sequence, each with its own device and control.
            foreach (var type in new[] { ConnectionType.COM, ConnectionType.MODEM })
            {
                byte port = type == ConnectionType.COM ? ComPort : ModemPort;
                // For COM the dial reply is never used, since a non-modem device only echoes.
                using (var device = new PtyDevice(port, type == ConnectionType.MODEM, "12"))
                {
                    var control = NewControl();
                    control.OpenConnection(type, port);
                    // With the device gone, the send's write fails and the control closes the
                    // link, raising Disconnecting.
                    device.HangUp();
                    // The failed send closes the link, and a handler sends again on Disconnecting.
                    control.ChannelStateChanged += d => { if (d.enCurrentState == CommunicationCurrentState.Disconnecting) control.SendData(type, port, new byte[] { 2 }); };
                    // Running the send on a background thread joined for 10 s turns a send that
                    // never returns into a failure rather than a hung run.
                    var send = new Thread(() => control.SendData(type, port, new byte[] { 1 })) { IsBackground = true };
                    send.Start();
                    Assert.True(send.Join(10000), type + ": the send never returned");
                    Assert.Equal(0, control.TotalConnection(type));
                }
            }
        }

        /// <summary>
        /// A device on a pty whose slave, left as the pty makes it, is linked as ./COMn. It returns every byte it gets; as a
        /// modem it first answers AT command lines in numeric mode ("0" CR = OK, the dial with
        /// sDialReply), and answers nothing when sDialReply is null.
        /// </summary>
        sealed class PtyDevice : IDisposable
        {
            /// <summary>
            /// posix_openpt creates the master, grantpt and unlockpt make the slave usable, and
            /// ptsname gives its path.
            /// </summary>
            [DllImport("libc")] static extern int posix_openpt(int nFlags);
            [DllImport("libc")] static extern int grantpt(int nFd);
            [DllImport("libc")] static extern int unlockpt(int nFd);
            [DllImport("libc")] static extern IntPtr ptsname(int nFd);
            [DllImport("libc")] static extern int open(string sPath, int nFlags);
            [DllImport("libc")] static extern int close(int nFd);
            [DllImport("libc")] static extern IntPtr read(int nFd, byte[] byBuffer, IntPtr nCount);
            [DllImport("libc")] static extern IntPtr write(int nFd, byte[] byBuffer, IntPtr nCount);
            [DllImport("libc")] static extern int poll(ref PollFd stFd, uint nFds, int nTimeout);
            [DllImport("libc")] static extern int symlink(string sTarget, string sLink);
            [DllImport("libc")] static extern int unlink(string sPath);

            struct PollFd { public int fd; public short events, revents; }

            /// <summary>
            /// O_NOCTTY keeps the pty from becoming the test process's controlling terminal.
            /// </summary>
            const int O_RDWR = 2, O_NOCTTY = 0x100;
            const string NoCarrier = "3";
            readonly int nMaster, nSlave;
            readonly string sLink;
            readonly bool bModem;
            readonly string sDialReply;
            readonly Thread tReader;
            volatile bool bStop;
            /// <summary>
            /// bConnected switches Take from command to data mode. bSkipLf drops one LF after a
            /// command's CR, and bHungUp makes the descriptors close once.
            /// </summary>
            bool bConnected, bSkipLf, bHungUp;
            /// <summary>When above 0, answers go out one byte at a time with this pause (ms) after each.</summary>
            public int nReplyByteDelay;
            readonly StringBuilder sbLine = new StringBuilder();
            /// <summary>
            /// Both lists, and Take's parsing state, change only while Run holds the lstData lock.
            /// </summary>
            readonly List<string> lstCommands = new List<string>();
            readonly List<byte> lstData = new List<byte>();

            public PtyDevice(byte byPort, bool bModemValue, string sDialReplyValue)
            {
                bModem = bModemValue;
                sDialReply = sDialReplyValue;
                nMaster = posix_openpt(O_RDWR | O_NOCTTY);
                // Each setup call returns 0 on success, and the && chain stops at the first
                // failure.
                Assert.True(nMaster >= 0 && grantpt(nMaster) == 0 && unlockpt(nMaster) == 0, "no pty");
                string sSlave = Marshal.PtrToStringAnsi(ptsname(nMaster));
                // Held open, so the master does not read EIO while the port is closed.
                nSlave = open(sSlave, O_RDWR | O_NOCTTY);
                Assert.True(nSlave >= 0, "no pty slave");
                sLink = Path.Combine(Environment.CurrentDirectory, "COM" + byPort);
                // A leftover link would make symlink fail, so it is removed first.
                unlink(sLink);
                Assert.Equal(0, symlink(sSlave, sLink));
                tReader = new Thread(Run) { IsBackground = true };
                tReader.Start();
            }

            public string Received
            {
                get { lock (lstData) return Encoding.ASCII.GetString(lstData.ToArray()); }
            }

            public string[] Commands
            {
                get { lock (lstData) return lstCommands.ToArray(); }
            }

            void Run()
            {
                var byBuffer = new byte[4096];
                // Events 1 is POLLIN. The 100 ms poll timeout bounds how long HangUp waits for
                // this loop to see bStop.
                var stFd = new PollFd { fd = nMaster, events = 1 };
                while (!bStop)
                {
                    if (poll(ref stFd, 1, 100) <= 0)
                        continue;
                    // A failed read returns a negative count, which leaves the loop below nothing
                    // to do.
                    int nRead = (int)read(nMaster, byBuffer, (IntPtr)byBuffer.Length);
                    var lstAnswer = new List<byte>();
                    // Answers are gathered under the lock but written outside it, so Received and
                    // Commands stay readable during slow byte-by-byte replies.
                    lock (lstData)
                        for (int i = 0; i < nRead; i++)
                            Take(byBuffer[i], lstAnswer);
                    if (nReplyByteDelay > 0)
                        foreach (byte byChar in lstAnswer)
                        {
                            // One write per reply byte makes the link see each reply split over
                            // several reads.
                            write(nMaster, new[] { byChar }, (IntPtr)1);
                            Thread.Sleep(nReplyByteDelay);
                        }
                    else if (lstAnswer.Count > 0)
                        write(nMaster, lstAnswer.ToArray(), (IntPtr)lstAnswer.Count);
                }
            }

            /// <summary>
            /// Example, as a modem with sDialReply "12": "ATE0" CR records ATE0 and answers "0" CR.
            /// "ATDT" CR LF records ATDT, answers "12" CR and switches to data mode, dropping the
            /// LF. After that every byte is stored and echoed.
            /// </summary>
            void Take(byte byChar, List<byte> lstAnswer)
            {
                // The LF after a command's CR belongs to the command.
                if (bSkipLf && byChar == 10)
                {
                    bSkipLf = false;
                    return;
                }
                bSkipLf = false;
                // Plain serial devices, and modems after a successful dial, store and echo every
                // byte.
                if (!bModem || bConnected)
                {
                    lstData.Add(byChar);
                    lstAnswer.Add(byChar);
                    return;
                }
                if (byChar != 13)
                {
                    sbLine.Append((char)byChar);
                    return;
                }
                string sCommand = sbLine.ToString();
                sbLine.Clear();
                bSkipLf = true;
                lstCommands.Add(sCommand);
                // With no dial reply the device stays silent even to setup commands, which is what
                // makes an open time out.
                if (sDialReply == null)
                    return;
                bool bDial = sCommand.StartsWith("ATD");
                // A dial answered with NoCarrier keeps the device in command mode.
                bConnected = bDial && sDialReply != NoCarrier;
                lstAnswer.AddRange(Encoding.ASCII.GetBytes((bDial ? sDialReply : "0") + "\r"));
            }

            /// <summary>The device goes away: both ends are closed, so the link's writes fail.</summary>
            public void HangUp()
            {
                bStop = true;
                // Joining first ensures the reader no longer uses the descriptors when they are
                // closed.
                tReader.Join();
                // HangUp can run twice, from a test and again from Dispose; the flag stops a
                // second close.
                if (!bHungUp)
                {
                    close(nSlave);
                    close(nMaster);
                }
                bHungUp = true;
            }

            public void Dispose()
            {
                HangUp();
                // Removing the link lets the next device on the same port create it again.
                unlink(sLink);
            }
        }
    }
}
