/*
 * Computes and checks a two-byte frame check sequence. One byte is the XOR of the bytes at even
 * positions and the other is the XOR of the bytes at odd positions. GenerateFCS appends both bytes
 * to a copy of the input. DetectFCS removes the last two bytes, recomputes them over the rest and
 * compares. Both methods report through the event's handler with an FCSType and the resulting
 * array, then process pending window messages.
 */
namespace PALAPDProtocol
{
    using PADeviceServiceCommon;
    using System;
    using System.Threading;
    using System.Windows.Forms;

    public class CFCSGenerationDetection
    {
        private TransceiverDataDelegate fcsOperationCompleteHandler;

        public event TransceiverDataDelegate FCSOperationCompleteEvent {
            // A compare-and-swap loop combines the delegate from a snapshot of the field and
            // retries if another thread changed the field in between, so concurrent subscriptions
            // are not lost.
            add
            {
                TransceiverDataDelegate fCSOperationCompleteEvent = this.fcsOperationCompleteHandler;
                TransceiverDataDelegate original;
                do
                {
                    original = fCSOperationCompleteEvent;
                    TransceiverDataDelegate combined = (TransceiverDataDelegate) Delegate.Combine(original, value);
                    fCSOperationCompleteEvent = Interlocked.CompareExchange<TransceiverDataDelegate>(ref this.fcsOperationCompleteHandler, combined, original);
                }
                while (fCSOperationCompleteEvent != original);
            }
            remove
            {
                TransceiverDataDelegate fCSOperationCompleteEvent = this.fcsOperationCompleteHandler;
                TransceiverDataDelegate source;
                do
                {
                    source = fCSOperationCompleteEvent;
                    TransceiverDataDelegate remaining = (TransceiverDataDelegate) Delegate.Remove(source, value);
                    fCSOperationCompleteEvent = Interlocked.CompareExchange<TransceiverDataDelegate>(ref this.fcsOperationCompleteHandler, remaining, source);
                }
                while (fCSOperationCompleteEvent != source);
            }
        }

        public CFCSGenerationDetection()
        {
            // This self-subscription keeps fcsOperationCompleteHandler non-null, since the later
            // invocations do not check for null.
            this.FCSOperationCompleteEvent += new TransceiverDataDelegate(this.CFCSGenerationDetection_FCSOperationCompleteEvent);
        }

        private void CFCSGenerationDetection_FCSOperationCompleteEvent(FCSType Type, byte[] byData)
        {
        }

        public void DetectFCS(byte[] byData)
        {
            // A frame of two bytes or fewer holds no payload beyond the checksum, so no event is
            // raised.
            if (byData.Length > 2)
            {
                byte[] destinationArray = new byte[byData.Length - 2];
                Array.Copy(byData, destinationArray, byData.Length - 2);
                byte byEvenFCS = 0;
                byte byOddFCS = 0;
                // Example: for the frame {1,2,3,2,2} the payload is {1,2,3}. The even checksum is
                // 1^3=2 and the odd checksum is 2, both match the last two bytes, and success is
                // reported.
                for (int i = 0; i < destinationArray.Length; i += 2)
                {
                    byEvenFCS = (byte) (byEvenFCS ^ destinationArray[i]);
                    // With an odd payload length the final byte has no partner, so only the even
                    // checksum includes it.
                    if ((i + 1) < destinationArray.Length)
                    {
                        byOddFCS = (byte) (byOddFCS ^ destinationArray[i + 1]);
                    }
                }
                // A matching checksum reports FCSDetectSucceccful. Any mismatch reports
                // FCSDetectFailed.
                if ((byEvenFCS == byData[byData.Length - 2]) && (byOddFCS == byData[byData.Length - 1]))
                {
                    // Success and failure both pass the payload without its checksum bytes.
                    this.fcsOperationCompleteHandler(FCSType.FCSDetectSucceccful, destinationArray);
                }
                else
                {
                    this.fcsOperationCompleteHandler(FCSType.FCSDetectFailed, destinationArray);
                }
            }
            // This runs even when no event was raised.
            Application.DoEvents();
        }

        public void GenerateFCS(byte[] byData)
        {
            // Empty input raises no event.
            if (byData.Length > 0)
            {
                byte[] mergeArray = new byte[byData.Length + 2];
                Array.Copy(byData, mergeArray, byData.Length);
                byte byEvenFCS = 0;
                byte byOddFCS = 0;
                for (int i = 0; i < byData.Length; i += 2)
                {
                    byEvenFCS = (byte) (byEvenFCS ^ byData[i]);
                    if ((i + 1) < byData.Length)
                    {
                        byOddFCS = (byte) (byOddFCS ^ byData[i + 1]);
                    }
                }
                // Example: {0x10,0x20,0x30} gives an even checksum of 0x10^0x30=0x20 and an odd
                // checksum of 0x20, so the output is {0x10,0x20,0x30,0x20,0x20}.
                mergeArray[mergeArray.Length - 2] = byEvenFCS;
                mergeArray[mergeArray.Length - 1] = byOddFCS;
                this.fcsOperationCompleteHandler(FCSType.FCSGenerateSucceccful, mergeArray);
            }
            Application.DoEvents();
        }
    }
}
