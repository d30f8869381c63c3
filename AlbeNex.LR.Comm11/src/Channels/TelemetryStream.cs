/*
 * Opens the "Telemetry" server stream through the control client and raises OnTelemetryData for
 * each non-null reply, catching subscriber exceptions here.
 */
using Grpc.Core;
using Grpc.Net.Client;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Grpc;
using System;
using System.Threading;

namespace AlbeNex.LR.Comm11.Channels
{
    /// <summary>Used internally to receive and forward telemetry stream data of MV-5</summary>
    internal class TelemetryStream : ServerStreamCallBase<TelemetryData>
    {
        public TelemetryStream(Session session, LrControl.LrControlClient control) : base("Telemetry", session, control, TimeSpan.FromSeconds(4))
        {
        }

        /// <summary>Will be triggered whenever a telemetry data is received</summary>
        public event EventHandler<DataEventArgs<TelemetryData>> OnTelemetryData;

        protected override AsyncServerStreamingCall<TelemetryData> InitiateStream(CancellationToken cancellationToken)
        {
            // The cancellation token from the base class is passed to the call, so cancelling it
            // ends the stream.
            return Control.StreamTelemetry(new StreamTelemetryRequest(), cancellationToken: cancellationToken);
        }

        protected override void OnServerResponse(TelemetryData currentReply)
        {
            // Null replies raise no event.
            if (currentReply == null)
            {
                return;
            }

            try
            {
                OnTelemetryData?.Invoke(this, new DataEventArgs<TelemetryData>(currentReply));
            }
            catch (Exception ex)
            {
                // A throwing subscriber's exception goes to Dismiss and is not rethrown; handlers
                // after it miss this reply.
                ex.Dismiss("Error notifying subscribers of incoming telemetry data");
                return;
            }
        }
    }
}
