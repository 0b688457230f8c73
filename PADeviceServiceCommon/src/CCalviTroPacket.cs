namespace PADeviceServiceCommon
{
    /// <summary>
    /// One application packet. byPacket is its wire form: receiver ID and transmitter ID (ushort,
    /// little-endian), one byte of response code, then the data.
    /// </summary>
    public class CCalviTroPacket
    {
        public enum CalviTroResponse : byte
        {
            NoError = 0,
            ErrorTransmitterNotExist = 1,
            ErrorReceiverNotExist = 2
        };

        private const int nHeaderLength = 5;

        public ushort usReceiverID;
        public ushort usTransmitterID;
        public CalviTroResponse enResponseID = CalviTroResponse.NoError;
        public CARRAYLIST byData;
        public CARRAYLIST byPacket;

        public bool bSendPacketWithAcknowledge;
        public bool bSendPacketWithoutAcknowledge;
        public bool bEstablishDataLayer;
        public bool bReleaseDataLayer;

        /// <summary>
        /// Builds byPacket from the IDs, the response code and byData (which may be null).
        /// </summary>
        public bool CompositePacket()
        {
            CARRAYLIST cPacket = new CARRAYLIST();
            cPacket.Add((byte)(usReceiverID % 256));
            cPacket.Add((byte)(usReceiverID / 256));
            cPacket.Add((byte)(usTransmitterID % 256));
            cPacket.Add((byte)(usTransmitterID / 256));
            cPacket.Add((byte)enResponseID);
            if (byData != null)
            {
                foreach (object oByte in byData.ReadAll())
                {
                    cPacket.Add(oByte);
                }
            }
            byPacket = cPacket;
            return true;
        }

        /// <summary>
        /// Reads the IDs, the response code and byData back from byPacket; false when it is too
        /// short to hold the header.
        /// </summary>
        public bool ExtractPacket()
        {
            if (byPacket == null || byPacket.Count < nHeaderLength)
            {
                return false;
            }
            byte[] byAll = byPacket.ReadAllToByte();
            usReceiverID = (ushort)(byAll[0] + byAll[1] * 256);
            usTransmitterID = (ushort)(byAll[2] + byAll[3] * 256);
            enResponseID = (CalviTroResponse)byAll[4];
            byte[] byPayload = new byte[byAll.Length - nHeaderLength];
            System.Array.Copy(byAll, nHeaderLength, byPayload, 0, byPayload.Length);
            byData = new CARRAYLIST(byPayload);
            return true;
        }

        public void SwapTransmission()
        {
            ushort usID = usReceiverID;
            usReceiverID = usTransmitterID;
            usTransmitterID = usID;
        }
    }
}
