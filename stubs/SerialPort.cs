// Stand-in for System.IO.Ports.SerialPort where Mono's own one would run (not Windows): Mono's throws on
// ReceivedBytesThreshold, never raises DataReceived and cannot open a pty. Compiled into SoltaBex only
// (SoltaBex.csproj, define SERIALPORT_STANDIN); declared in namespace SoltaBex, so it is picked before
// `using System.IO.Ports;`. The port name is opened as a file, relative to the working directory as Mono
// does (e.g. ./COM7 linked to a pty's slave), set raw at the given speed, data bits, parity and stop bits,
// and DataReceived is raised from a reader thread.
#if SERIALPORT_STANDIN
using System;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace SoltaBex
{
    public delegate void SerialDataReceivedEventHandler(object sender, SerialDataReceivedEventArgs e);

    public class SerialDataReceivedEventArgs : EventArgs
    {
        public SerialDataReceivedEventArgs(SerialData enEventType)
        {
            EventType = enEventType;
        }

        public SerialData EventType { get; private set; }
    }

    public class SerialPort
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int open(string sPath, int nFlags);
        [DllImport("libc", SetLastError = true)]
        private static extern int close(int nFd);
        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr read(int nFd, byte[] byBuffer, IntPtr nCount);
        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr write(int nFd, byte[] byBuffer, IntPtr nCount);
        [DllImport("libc", SetLastError = true)]
        private static extern int poll(ref PollFd stFd, uint nFds, int nTimeout);
        [DllImport("libc", SetLastError = true)]
        private static extern int tcgetattr(int nFd, byte[] byTermios);
        [DllImport("libc")]
        private static extern void cfmakeraw(byte[] byTermios);
        [DllImport("libc", SetLastError = true)]
        private static extern int cfsetspeed(byte[] byTermios, uint nSpeed);
        [DllImport("libc", SetLastError = true)]
        private static extern int tcsetattr(int nFd, int nWhen, byte[] byTermios);

        private const int O_RDWR = 2, O_NOCTTY = 0x100;
        // struct termios of glibc on x86_64 and aarch64: c_cflag at byte 8, and its bits.
        private const uint CSIZE = 0x30, CSTOPB = 0x40, PARENB = 0x100, PARODD = 0x200, CMSPAR = 0x40000000;

        private int nFd = -1;
        private volatile bool bOpen;
        private Thread tReader;
        private MemoryStream msReceived = new MemoryStream();
        private int nReadPosition;

        public event SerialDataReceivedEventHandler DataReceived;
        public event SerialPinChangedEventHandler PinChanged;
        public event SerialErrorReceivedEventHandler ErrorReceived;

        public string PortName { get; set; }
        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public bool DiscardNull { get; set; }
        public bool DtrEnable { get; set; }
        public bool RtsEnable { get; set; }
        public StopBits StopBits { get; set; }
        public int ReceivedBytesThreshold { get; set; } = 1;
        public Encoding Encoding { get; set; }
        public Handshake Handshake { get; set; }
        public Parity Parity { get; set; }

        public bool IsOpen
        {
            get { return bOpen; }
        }

        public int BytesToRead
        {
            get { lock (msReceived) return (int)msReceived.Length - nReadPosition; }
        }

        public void Open()
        {
            if (bOpen)
                throw new InvalidOperationException("The port is already open.");
            nFd = open(PortName, O_RDWR | O_NOCTTY);
            if (nFd < 0)
                throw new IOException("Cannot open " + PortName + " (errno " + Marshal.GetLastWin32Error() + ").");
            // Raw (no echo, no line editing, no translation) at the link's speed, data bits, parity and stop bits.
            byte[] byTermios = new byte[256];
            bool bSet = tcgetattr(nFd, byTermios) == 0;
            cfmakeraw(byTermios);
            uint nCflag = BitConverter.ToUInt32(byTermios, 8) & ~(CSIZE | CSTOPB | PARENB | PARODD | CMSPAR);
            nCflag |= (uint)(DataBits - 5) << 4 | (StopBits == StopBits.One ? 0 : CSTOPB)
                | (Parity == Parity.None ? 0 : PARENB) | (Parity == Parity.Odd || Parity == Parity.Mark ? PARODD : 0)
                | (Parity == Parity.Mark || Parity == Parity.Space ? CMSPAR : 0);
            Buffer.BlockCopy(BitConverter.GetBytes(nCflag), 0, byTermios, 8, 4);
            if (!bSet || cfsetspeed(byTermios, (uint)BaudRate) != 0 || tcsetattr(nFd, 0, byTermios) != 0)
            {
                int nError = Marshal.GetLastWin32Error();
                close(nFd);
                nFd = -1;
                throw new IOException("Cannot set up " + PortName + " (errno " + nError + ").");
            }
            bOpen = true;
            tReader = new Thread(ReadLoop);
            tReader.IsBackground = true;
            tReader.Start();
        }

        public void Close()
        {
            if (!bOpen)
                return;
            bOpen = false;
            if (Thread.CurrentThread != tReader)
                tReader.Join();
            close(nFd);
            nFd = -1;
        }

        /// <summary>Takes up to nCount of the bytes received so far; does not wait for more.</summary>
        public int Read(byte[] byBuffer, int nOffset, int nCount)
        {
            lock (msReceived)
            {
                int nTaken = Math.Min(nCount, (int)msReceived.Length - nReadPosition);
                Buffer.BlockCopy(msReceived.GetBuffer(), nReadPosition, byBuffer, nOffset, nTaken);
                nReadPosition += nTaken;
                if (nReadPosition == msReceived.Length)
                {
                    msReceived.SetLength(0);
                    nReadPosition = 0;
                }
                return nTaken;
            }
        }

        public void Write(byte[] byBuffer, int nOffset, int nCount)
        {
            if (!bOpen)
                throw new InvalidOperationException("The port is closed.");
            byte[] byChunk = new byte[nCount];
            Buffer.BlockCopy(byBuffer, nOffset, byChunk, 0, nCount);
            while (byChunk.Length > 0)
            {
                int nWritten = (int)write(nFd, byChunk, (IntPtr)byChunk.Length);
                if (nWritten < 0)
                    throw new IOException("Cannot write " + PortName + " (errno " + Marshal.GetLastWin32Error() + ").");
                byte[] byRest = new byte[byChunk.Length - nWritten];
                Buffer.BlockCopy(byChunk, nWritten, byRest, 0, byRest.Length);
                byChunk = byRest;
            }
        }

        /// <summary>Waits for input in short polls so Close can stop it, and raises DataReceived per chunk.</summary>
        private void ReadLoop()
        {
            byte[] byBuffer = new byte[4096];
            PollFd stFd = new PollFd { fd = nFd, events = 1 };
            while (bOpen)
            {
                if (poll(ref stFd, 1, 100) <= 0)
                    continue;
                int nRead = (int)read(nFd, byBuffer, (IntPtr)byBuffer.Length);
                if (nRead <= 0)
                    break;
                int nBuffered;
                lock (msReceived)
                {
                    msReceived.Write(byBuffer, 0, nRead);
                    nBuffered = (int)msReceived.Length - nReadPosition;
                }
                SerialDataReceivedEventHandler handler = DataReceived;
                if (handler != null && nBuffered >= ReceivedBytesThreshold)
                    handler(this, new SerialDataReceivedEventArgs(SerialData.Chars));
            }
        }
    }
}
#endif
