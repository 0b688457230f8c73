namespace PADeviceServiceCommon
{
    /// <summary>
    /// Primitives passed between the layers of the LAPD protocol and reported to the service.
    /// VO_ID (0) stands for "no primitive".
    /// </summary>
    public enum PrimitiveName
    {
        VO_ID = 0,
        DL_CONNECT,
        DL_DISCONNECT,
        DL_DATA,
        PH_DATA,
        MPH_ACTIVATE
    };

    /// <summary>
    /// VO_ID (0) stands for "no type"; Request must not be the default value.
    /// </summary>
    public enum PrimitiveType
    {
        VO_ID = 0,
        Request,
        Indication,
        Confirm
    };

    public enum FCSType
    {
        FCSDetectSucceccful,
        FCSDetectFailed,
        FCSGenerateSucceccful,
        FCSGenerateFailed
    };

    public enum EntityState
    {
        TEIAssigned,
        AwaitingEstablishment,
        MultipleFrameEstablished,
        AwaitingRelease
    };

    public delegate void TransceiverDataDelegate(FCSType Type, byte[] byData);
    public delegate void TransceiverStreamDelegate(byte[] byData);
    public delegate void PacketTransceiverEventDelegate(CCalviTroPacket cCalviTroPacket);
    public delegate void DataLinkLayerCurrentStateEventDelegate(PrimitiveName Name, PrimitiveType Type, bool bFrameReceptionTimeout, bool bFCSGenerationFailed, bool bFCSDetectionFailed);
    public delegate void L3L2MessageTransceiverEventDelegate(PrimitiveName Name, PrimitiveType Type, byte[] byData);
}
