/*
 * Drives a controller's REST service over HTTP on port 8080 under /pilot/v1: reading status,
 * starting and stopping the sensor, reading and writing network settings, installing firmware and
 * configuration, and downloading configuration and support packages. Each public method first
 * checks the IP string, then sends its request through one shared HttpClient. It parses the reply
 * as JSON and checks it with the JsonExtensions helpers before reading data items. Commands that
 * change device state end in a WaitForStatus overload, which reads the status endpoint through
 * StatusInternal once a second for up to 75 seconds. Long jobs return an id that is polled through
 * Poll until finished, and failures surface either as a StatusReply with Success false or as
 * exceptions, depending on the method.
 */
using AlbeNex.LR.Common11;
using Force.Crc32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace AlbeNex.LR.Comm11.RestUtilityClient
{
    /// <summary>
    /// Only static members are declared, so the class is used through its type name rather than
    /// through an instance.
    /// </summary>
    internal abstract class RestUtilityClient
    {
        /// <summary>
        /// One HttpClient serves every request in the class, so any change to its settings or
        /// default headers affects all endpoints at once; no timeout is set here, so its default
        /// applies.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        #region Private Methods

        /// <summary>
        /// Status exposes only the first tuple item; the state string is there so the WaitForStatus
        /// overloads can compare the raw device state. A non-success HTTP code, an error object, or
        /// a missing or empty data.status each give Success false with state UNKNOWN.
        /// HttpRequestException and malformed JSON are not caught here and reach the caller.
        /// </summary>
        [SuppressMessage("ReSharper", "InvalidXmlDocComment")]
        ///<summary>
        /// Calls the status endpoint and parses the expected output format.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <returns>A tuple containing the StatusReply and the underlying state string</returns>
        private static async Task<(StatusReply, string)> StatusInternal(string ipAddress)
        {
            var response = await Client.GetAsync($"http://{ipAddress}:8080/pilot/v1/sensor/status");
            if (!response.IsSuccessStatusCode)
            {
                return (new StatusReply(false, "Did not get response from system."), "UNKNOWN");
            }
            var jObject = JObject.Parse(await response.Content.ReadAsStringAsync());
            if (jObject.HasError())
            {
                return (new StatusReply(false, $"Received error: {jObject.ErrorMessage()}."), "UNKNOWN");
            }
            if (!jObject.HasDataItem("status"))
            {
                return (new StatusReply(false, "Reply did not contain a status message."), "UNKNOWN");
            }
            // HasDataItem above guarantees the token exists, but a JSON null value still makes
            // GetDataItem throw.
            var state = jObject.GetDataItem("status");
            // On success the state is embedded in the message, e.g. state on gives "Device at <ip>
            // is on", and is also returned raw as the second item.
            return string.IsNullOrEmpty(state) ? (new StatusReply(false, "Reply did not contain a status message."), "UNKNOWN") : (new StatusReply(true, $"Device at {ipAddress} is {state}"), state);
        }

        /// <summary>
        /// The first status is read before the clock is checked, and each later round waits 1 s and
        /// reads again. A failed read ends the wait at once with that failure rather than retrying.
        /// The comparison ignores case, so ON matches on. With timeoutSec 75 there are at most
        /// about 75 rounds, fewer as each HTTP call adds its own time. With timeoutSec at or below
        /// zero the loop is skipped and failure is reported even if the first read matched.
        /// </summary>
        [SuppressMessage("ReSharper", "InvalidXmlDocComment")]
        ///<summary>
        /// Loops waiting for a certain status, until a timeout expires.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="timeoutSec"></param>
        /// <param name="expectedState"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>A StatusReply containing the final status of the device.</returns>
        private static async Task<StatusReply> WaitForStatus(string ipAddress, double timeoutSec, string expectedState, CancellationToken cancellationToken = default)
        {
            var now = DateTime.Now;
            var (reply, status) = await StatusInternal(ipAddress);
            while ((DateTime.Now - now).TotalSeconds < timeoutSec)
            {
                // The second half of this test covers the successful read; a failed read already
                // returned through the first half.
                if (!reply.Success || (reply.Success && string.Equals(status, expectedState, StringComparison.InvariantCultureIgnoreCase)))
                {
                    return reply;
                }
                // Cancelling the token makes this delay throw a cancellation exception, so the
                // wait ends with an exception rather than a StatusReply.
                await Task.Delay(1000, cancellationToken);
                (reply, status) = await StatusInternal(ipAddress);
            }
            // Reached only when time runs out; the message carries the last state read so the
            // caller sees where the device stopped.
            return new StatusReply(false, $"Status never changed to '{expectedState}', final status was: {status}");
        }

        /// <summary>
        /// Waits while the device reports starting (any case) and returns the first successful
        /// reply with any other state, so on and off both end the wait as success. Timing,
        /// cancellation and failure rules match the overload above. It follows the
        /// network-settings, firmware and configuration changes, where the state to reach is not
        /// fixed.
        /// </summary>
        [SuppressMessage("ReSharper", "InvalidXmlDocComment")]
        ///<summary>
        /// Loops waiting for a status to change, until a timeout expires.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="timeoutSec"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private static async Task<StatusReply> WaitForStatus(string ipAddress, double timeoutSec, CancellationToken cancellationToken = default)
        {
            var now = DateTime.Now;
            var (reply, status) = await StatusInternal(ipAddress);
            while ((DateTime.Now - now).TotalSeconds < timeoutSec)
            {
                if (!reply.Success || (reply.Success && !string.Equals(status, "starting", StringComparison.InvariantCultureIgnoreCase)))
                {
                    return reply;
                }
                await Task.Delay(1000, cancellationToken);
                (reply, status) = await StatusInternal(ipAddress);
            }
            return new StatusReply(false, "Status never changed from 'starting'");
        }

        /// <summary>
        /// Any completed status call counts as a reply, even one with a non-success HTTP code or an
        /// error object. Only HttpRequestException is retried. Attempts follow each other with no
        /// pause, so their number within the limit depends on how fast each request fails. Other
        /// exceptions, such as a JSON parse error, propagate, and false is returned only when the
        /// limit passes with every attempt throwing HttpRequestException.
        /// </summary>
        [SuppressMessage("ReSharper", "InvalidXmlDocComment")]
        ///<summary>
        /// Loops waiting for a reply from the server or until a timeout occurs.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="timeoutSec"></param>
        /// <returns></returns>
        private static async Task<bool> WaitForReply(string ipAddress, double timeoutSec)
        {
            var now = DateTime.Now;
            while ((DateTime.Now - now).TotalSeconds < timeoutSec)
            {
                try
                {
                    var _ = await StatusInternal(ipAddress);
                    return true;
                }
                catch (HttpRequestException)
                {
                }
            }
            return false;
        }

        ///<summary>
        /// Polls the progress endpoint and parses the output.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="id"></param>
        /// <param name="start"></param>
        /// <returns></returns>
        private static async Task<(bool, bool, string, string)> Poll(string ipAddress, string id, DateTime start)
        {
            // Returns (finished, failed, message, downloadPath). An HTTP error code or an error
            // object is reported as finished and failed, so callers stop polling and return the
            // message. An HttpRequestException is reported as finished but not failed, with
            // message DISCONNECTED, so a dropped connection ends polling as if the job had
            // completed.
            try
            {
                var response = await Client.GetAsync($"http://{ipAddress}:8080/pilot/v1/progress/{id}");
                if (!response.IsSuccessStatusCode)
                {
                    return (true, true, $"Received error response from system: {response.StatusCode}", string.Empty);
                }

                var o = JObject.Parse(await response.Content.ReadAsStringAsync());
                if (o.HasError())
                {
                    return (true, true, $"Received error: {o.ErrorMessage()}.", string.Empty);
                }

                // A missing finished or failed item makes GetDataItem throw, and a reply with no
                // data object gives an empty string that Convert.ToBoolean rejects with
                // FormatException; neither is caught here, and JSON true or false read as a string
                // converts normally.
                var finished = Convert.ToBoolean(o.GetDataItem("finished"));
                var failed = Convert.ToBoolean(o.GetDataItem("failed"));
                var message = o.GetDataItem("message");
                // downloadPath is optional, so replies without it yield an empty string instead of
                // the exception GetDataItem would raise.
                var downloadPath = o.HasDataItem("downloadPath") ? o.GetDataItem("downloadPath") : string.Empty;
                return (finished, failed, message, downloadPath);
            }
            catch (HttpRequestException)
            {
                // With finished true and failed false, InstallFirmware goes on to WaitForReply,
                // and GetSupportPackage tries a download with an empty path.
                return (true, false, "DISCONNECTED", "");
            }
        }

        #endregion
        #region Public Methods
        ///<summary>
        /// Calls the status endpoint and parses the expected output format.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <returns>The StatusReply from the StatusInternal method.</returns>
        [SuppressMessage("ReSharper", "InvalidXmlDocComment")]
        public static async Task<StatusReply> Status(string ipAddress)
        {
            // Status never throws: an invalid IP string, a network error or any other exception
            // all come back as Success false with a message.
            if (!IPAddress.TryParse(ipAddress, out _))
            {
                return new StatusReply(false, "Invalid IP Address.");
            }
            try
            {
                var (reply, _) = await StatusInternal(ipAddress);
                return reply;
            }
            catch (HttpRequestException e)
            {
                return new StatusReply(false, $"Unable to get status: {e.Message}");
            }
            catch (Exception e)
            {
                return new StatusReply(false, $"Encountered an exception processing the status request: {e.Message}");
            }
        }

        /// <summary>
        /// Sends the start command and, unless the reply carries an error object, waits up to 75 s
        /// for state on. An invalid IP and every exception, including cancellation of the token,
        /// are returned as Success false rather than thrown.
        /// </summary>
        [SuppressMessage("ReSharper", "InvalidXmlDocComment")]
        ///<summary>
        /// Starts the sensor and waits a maximum of 75 seconds for it to be started.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>A StatusReply indicating if the command succeeded, and the final status of the sensor.</returns>
        public static async Task<StatusReply> Start(string ipAddress, CancellationToken cancellationToken = default)
        {
            if (!IPAddress.TryParse(ipAddress, out _))
            {
                return new StatusReply(false, "Invalid IP Address.");
            }
            try
            {
                var response = await Client.PutAsync($"http://{ipAddress}:8080/pilot/v1/sensor/start", new StringContent(JsonConvert.SerializeObject("{}"), Encoding.UTF8, "application/json"), cancellationToken);
                if (!response.IsSuccessStatusCode)
                {
                    return new StatusReply(false, "Did not get response from system.");
                }
                var o = JObject.Parse(await response.Content.ReadAsStringAsync(cancellationToken));
                // The error check applies to the command reply; a reply without an error only
                // means the command was accepted, and the 75 s wait decides the final result.
                return o.HasError() ? new StatusReply(false, $"Received error: {o.ErrorMessage()}.") : await WaitForStatus(ipAddress, 75.0, "on", cancellationToken);
            }
            catch (HttpRequestException e)
            {
                return new StatusReply(false, $"Unable to get status: {e.Message}");
            }
            catch (Exception e)
            {
                return new StatusReply(false, $"Encountered an exception processing the status request: {e.Message}");
            }
        }

        /// <summary>
        /// Mirrors Start but waits for state off. Unlike Start, an invalid IP string throws
        /// RestUtilityException, because that check sits outside the try block. Failures inside the
        /// try still become a Success false reply.
        /// </summary>
        [SuppressMessage("ReSharper", "InvalidXmlDocComment")]
        ///<summary>
        /// Stops the sensor
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>A StatusReply indicating if the command succeeded, and the final status of the sensor.</returns>
        public static async Task<StatusReply> Stop(string ipAddress, CancellationToken cancellationToken = default)
        {
            if (!IPAddress.TryParse(ipAddress, out _))
            {
                throw new RestUtilityException("Invalid IP address.");
            }
            try
            {
                var response = await Client.PutAsync($"http://{ipAddress}:8080/pilot/v1/sensor/stop", new StringContent(JsonConvert.SerializeObject("{}"), Encoding.UTF8, "application/json"), cancellationToken);
                if (!response.IsSuccessStatusCode)
                {
                    return new StatusReply(false, "Did not get response from system.");
                }
                var o = JObject.Parse(await response.Content.ReadAsStringAsync(cancellationToken));
                return o.HasError() ? new StatusReply(false, $"Received error: {o.ErrorMessage()}.") : await WaitForStatus(ipAddress, 75.0, "off", cancellationToken);
            }
            catch (HttpRequestException e)
            {
                return new StatusReply(false, $"Unable to get status: {e.Message}");
            }
            catch (Exception e)
            {
                return new StatusReply(false, $"Encountered an exception processing the status request: {e.Message}");
            }
        }

        /// <summary>
        /// A non-success HTTP code is not an exception here; it yields a NetworkSettings built from
        /// null. InvalidOperationException and HttpRequestException pass through unchanged.
        /// Anything else, such as a JSON parse error or cancellation of the token, is replaced by
        /// an InvalidOperationException with a fixed message, and the original detail is not
        /// carried over.
        /// </summary>
        [SuppressMessage("ReSharper", "InvalidXmlDocComment")]
        ///<summary>
        /// Requests the currently applied network settings from the controller.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>A NetworkSettings object containing IP Address, Gateway, Subnet Mask, time protocol and backup time host settings.</returns>
        /// <exception cref="InvalidOperationException">When there is a problem contacting the server.</exception>
        /// <exception cref="HttpRequestException">Normally unused.</exception>
        public static async Task<NetworkSettings> GetNetworkSettings(string ipAddress, CancellationToken cancellationToken = default)
        {
            if (!IPAddress.TryParse(ipAddress, out _))
            {
                throw new RestUtilityException("Invalid IP address.");
            }
            try
            {
                var response = await Client.GetAsync($"http://{ipAddress}:8080/pilot/v1/network/settings", cancellationToken);
                return !response.IsSuccessStatusCode ? new NetworkSettings(null) : new NetworkSettings(JObject.Parse(await response.Content.ReadAsStringAsync(cancellationToken)));
            }
            catch (InvalidOperationException)
            {
                throw;
            }
            catch (HttpRequestException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new InvalidOperationException("Unable to contact the REST server.");
            }
        }

        /// <summary>
        /// Works as read-modify-write: it fetches the current settings object, overwrites the
        /// listed fields under data and posts the whole object back, so fields not touched keep the
        /// device's values. After an accepted post it waits up to 75 s for the device to leave
        /// starting. A bad IP throws RestUtilityException before the try. HttpRequestException is
        /// rethrown, and any other failure, including cancellation, becomes
        /// InvalidOperationException.
        /// </summary>
        [SuppressMessage("ReSharper", "InvalidXmlDocComment")]
        ///<summary>
        /// Sends new network settings to the controller.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>A StatusReply indicating if the command succeeded, and the resulting status.</returns>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="HttpRequestException">Thrown by HttpClient.GetAsync() on IO error.</exception>
        ///
        public static async Task<StatusReply> SetNetworkSettings(string ipAddress, NetworkSettings request, CancellationToken cancellationToken = default)
        {
            if (!IPAddress.TryParse(ipAddress, out _))
            {
                throw new RestUtilityException("Invalid IP address.");
            }
            try
            {
                var response = await Client.GetAsync($"http://{ipAddress}:8080/pilot/v1/network/settings", cancellationToken);
                if (!response.IsSuccessStatusCode)
                {
                    return new StatusReply(false, "Did not get response from system.");
                }
                var o = JObject.Parse(await response.Content.ReadAsStringAsync(cancellationToken));
                if (o.HasError())
                {
                    return new StatusReply(false, $"Received error: {o.ErrorMessage()}.");
                }
                // SetDataItem only replaces keys already present under data and skips null values.
                // A null property in request leaves the fetched value in place, and a key the
                // device did not send is never added.
                o.SetDataItem("ipMain", request.IpAddress);
                o.SetDataItem("defaultGatewayMain", request.DefaultGateway);
                o.SetDataItem("subnetMaskMain", request.SubnetMask);
                o.SetDataItem("timeProtocol", request.TimeProtocol);
                o.SetDataItem("timeProtocolHost", request.TimeHostIp);
                o.SetDataItem("timeProtocolHostBackup0", request.BackupTimeHost0);
                o.SetDataItem("timeProtocolHostBackup1", request.BackupTimeHost1);
                o.SetDataItem("timeProtocolHostBackup2", request.BackupTimeHost2);
                o.SetDataItem("phyThousandMbps", request.PhyThousandMbps);
                // The whole modified object, including any other top-level keys from the GET
                // reply, is serialized as the POST body.
                response = await Client.PostAsync($"http://{ipAddress}:8080/pilot/v1/network/settings", new StringContent(JsonConvert.SerializeObject(o), Encoding.UTF8, "application/json"), cancellationToken);
                if (!response.IsSuccessStatusCode)
                {
                    return new StatusReply(false, "Did not get response from system.");
                }
                o = JObject.Parse(await response.Content.ReadAsStringAsync(cancellationToken));
                return o.HasError() ? new StatusReply(false, $"Received error: {o.ErrorMessage()}.") : await WaitForStatus(ipAddress, 75.0, cancellationToken);
            }
            catch (HttpRequestException)
            {
                throw;
            }
            catch
            {
                throw new InvalidOperationException("Unable to contact the REST server.");
            }
        }

        /// <summary>
        /// Uploads the stream as the firmware image and reads the job id from the reply. It polls
        /// the progress endpoint until Poll reports finished, then waits up to 75 s for the device
        /// to answer again and up to 75 s more for it to leave starting. Polling has no time limit
        /// of its own; it ends when Poll reports finished or when cancellation makes the delay
        /// throw.
        /// </summary>
        [SuppressMessage("ReSharper", "InvalidXmlDocComment")]
        ///<summary>
        /// Installs supplied firmware file on the controller.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="stream"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>A StatusReply indicating if the command succeeded, and the final status of the device.</returns>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="HttpRequestException">Thrown by HttpClient.PutAsync() on IO error.</exception>
        ///
        public static async Task<StatusReply> InstallFirmware(string ipAddress, Stream stream, CancellationToken cancellationToken = default)
        {
            if (!IPAddress.TryParse(ipAddress, out _))
            {
                throw new ArgumentException("Not a valid IP address");
            }
            try
            {
                // Disposing the content when the method ends also disposes the caller's stream, so
                // the stream cannot be reused afterwards.
                using var content = new StreamContent(stream);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                var response = await Client.PutAsync($"http://{ipAddress}:8080/pilot/v1/firmware/update", content, cancellationToken);
                if (!response.IsSuccessStatusCode)
                {
                    return new StatusReply(false, $"Received error response from system: {response.StatusCode}");
                }

                var o = JObject.Parse(await response.Content.ReadAsStringAsync(cancellationToken));
                if (o.HasError())
                {
                    return new StatusReply(false, $"Received error: {o.ErrorMessage()}.");
                }

                // If the reply has data but no id, GetDataItem throws; with no data at all it
                // returns an empty string, which is still passed to Poll.
                var id = o.GetDataItem("id");
                var start = DateTime.Now;
                var res = await Poll(ipAddress, id, start);
                // Each pass polls and then sleeps 1 s, so the loop exits one delay after the
                // finished reply; a job finished on the first poll skips the loop entirely.
                while (res.Item1 == false)
                {
                    res = await Poll(ipAddress, id, start);
                    await Task.Delay(1000, cancellationToken);
                }

                // Item2 is the failed flag, and Item3 carries the device's message or the error
                // text built by Poll.
                if (res.Item2)
                {
                    return new StatusReply(false, res.Item3);
                }

                // A DISCONNECTED result from Poll also arrives here as not failed. WaitForReply
                // takes no cancellation token, so this step cannot be cancelled.
                var connected = await WaitForReply(ipAddress, 75.0);
                return connected ? await WaitForStatus(ipAddress, 75.0, cancellationToken) : new StatusReply(false, "Unable able to get a reply from system.");
            }
            catch (Exception e)
            {
                // Each exception from the try block is passed to ExceptionHelper.Dismiss and then
                // rethrown unchanged, so callers still receive it; the invalid-IP
                // ArgumentException is thrown before the try and skips this.
                ExceptionHelper.Dismiss(e);
                throw;
            }
        }

        /// <summary>
        /// Follows the same flow as the stream overload, but reads the whole file into memory
        /// first. A missing or unreadable file throws from ReadAllBytesAsync and goes through the
        /// same Dismiss-and-rethrow path.
        /// </summary>
        [SuppressMessage("ReSharper", "InvalidXmlDocComment")]
        ///<summary>
        /// Installs supplied firmware file on the controller.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="filePath"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>A StatusReply indicating if the command succeeded, and the final status of the device.</returns>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="HttpRequestException">Thrown by HttpClient.PutAsync() on IO error.</exception>
        ///
        public static async Task<StatusReply> InstallFirmware(string ipAddress, string filePath, CancellationToken cancellationToken = default)
        {
            if (!IPAddress.TryParse(ipAddress, out _))
            {
                throw new ArgumentException("Not a valid IP address");
            }
            try
            {
                var bytes = await File.ReadAllBytesAsync(filePath, cancellationToken);
                using var content = new ByteArrayContent(bytes);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                var response = await Client.PutAsync($"http://{ipAddress}:8080/pilot/v1/firmware/update", content, cancellationToken);
                if (!response.IsSuccessStatusCode)
                {
                    return new StatusReply(false, $"Received error response from system: {response.StatusCode}");
                }

                var o = JObject.Parse(await response.Content.ReadAsStringAsync(cancellationToken));
                if (o.HasError())
                {
                    return new StatusReply(false, $"Received error: {o.ErrorMessage()}.");
                }

                var id = o.GetDataItem("id");
                var start = DateTime.Now;
                var res = await Poll(ipAddress, id, start);
                // Polling again has no time limit and stops only on a finished result or a
                // cancelled delay.
                while (res.Item1 == false)
                {
                    res = await Poll(ipAddress, id, start);
                    await Task.Delay(1000, cancellationToken);
                }

                if (res.Item2)
                {
                    return new StatusReply(false, res.Item3);
                }

                var connected = await WaitForReply(ipAddress, 75.0);
                return connected ? await WaitForStatus(ipAddress, 75.0, cancellationToken) : new StatusReply(false, "Unable able to get a reply from system.");
            }
            catch (Exception e)
            {
                ExceptionHelper.Dismiss(e);
                throw;
            }
        }

        /// <summary>
        /// Downloads the configuration package as base64 text in data.fileData, decodes it and
        /// writes it to a new timestamped .lcp file in folder. Both success and a reply without
        /// fileData return an empty message, so the written file name is not reported.
        /// HttpRequestException is rethrown; everything else, including bad base64 text, a missing
        /// folder or cancellation, becomes InvalidOperationException.
        /// </summary>
        [SuppressMessage("ReSharper", "InvalidXmlDocComment")]
        ///<summary>
        /// Fetches configurations from device and saves it to the specified folder.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="folder"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>A StatusReply indicating if the command succeeded, and the final status of the device.</returns>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="HttpRequestException">Thrown by HttpClient.GetAsync() on IO error.</exception>
        /// <exception cref="InvalidOperationException">Thrown by when the response cannot be parsed or if the call to GetAsync() does not raise an exception.</exception>
        ///
        public static async Task<StatusReply> GetConfig(string ipAddress, string folder, CancellationToken cancellationToken = default)
        {
            if (!IPAddress.TryParse(ipAddress, out _))
            {
                throw new ArgumentException("Not a valid IP address");
            }
            try
            {
                var response = await Client.GetAsync($"http://{ipAddress}:8080/pilot/v1/config-package", cancellationToken);
                if (!response.IsSuccessStatusCode)
                {
                    return new StatusReply(false, "Did not get response from system.");
                }

                var o = JObject.Parse(await response.Content.ReadAsStringAsync(cancellationToken));
                if (o.HasError())
                {
                    return new StatusReply(false, $"Received error: {o.ErrorMessage()}.");
                }

                if (!o.HasDataItem("fileData"))
                {
                    return new StatusReply(false, "");
                }
                // The name has one-second resolution (config_yyyyMMdd_HHmmss.lcp), so two
                // downloads into the same folder within one second use the same path, and the
                // second write overwrites the first.
                var fileName = Path.Combine(folder, $"config_{DateTime.Now:yyyyMMdd_HHmmss}.lcp");
                await File.WriteAllBytesAsync(fileName, Convert.FromBase64String(o.GetDataItem("fileData")), cancellationToken);
                return new StatusReply(true, "");
            }
            catch (HttpRequestException)
            {
                throw;
            }
            catch
            {
                throw new InvalidOperationException("Unable to contact the REST server.");
            }
        }

        /// <summary>
        /// Reads the whole file, wraps its CRC-32 and base64 text in a FilePayload, sends that as
        /// JSON with PUT, checks the reply for an error object and then waits up to 75 s for the
        /// state to leave starting. A bad IP throws ArgumentException before the try.
        /// HttpRequestException is rethrown, while file errors, cancellation and parse failures
        /// become InvalidOperationException.
        /// </summary>
        [SuppressMessage("ReSharper", "InvalidXmlDocComment")]
        ///<summary>
        /// Installs the provided configuration onto the controller.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="filePath"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>A StatusReply indicating if the command succeeded, and the final status of the device.</returns>
        /// <exception cref="HttpRequestException">Thrown by HttpClient.PutAsync() on IO error.</exception>
        /// <exception cref="InvalidOperationException">Thrown by when the request cannot be parsed or if the call to PutAsync() does not raise an exception.</exception>
        ///
        public static async Task<StatusReply> InstallConfig(string ipAddress, string filePath, CancellationToken cancellationToken = default)
        {
            if (!IPAddress.TryParse(ipAddress, out _))
            {
                throw new ArgumentException("Not a valid IP address");
            }
            try
            {
                var bytes = await File.ReadAllBytesAsync(filePath, cancellationToken);
                // The checksum covers the raw file bytes before base64 encoding.
                var response = await Client.PutAsync($"http://{ipAddress}:8080/pilot/v1/config-package", new StringContent(JsonConvert.SerializeObject(new FilePayload(Crc32Algorithm.Compute(bytes), Convert.ToBase64String(bytes)))), cancellationToken);

                if (!response.IsSuccessStatusCode)
                {
                    return new StatusReply(false, "Did not get response from system.");
                }

                var o = JObject.Parse(await response.Content.ReadAsStringAsync(cancellationToken));
                return o.HasError() ? new StatusReply(false, $"Received error: {o.ErrorMessage()}.") : await WaitForStatus(ipAddress, 75.0, cancellationToken);
            }
            catch (HttpRequestException)
            {
                throw;
            }
            catch
            {
                throw new InvalidOperationException("Unable to contact the REST server.");
            }
        }

        /// <summary>
        /// Requests a support package job and polls it until finished, as the firmware install
        /// does. It then downloads the file from the downloadPath returned by the last poll,
        /// relative to the server root on port 8080. On success Message holds the local path
        /// written. HttpRequestException passes through; other exceptions become
        /// InvalidOperationException with the original message appended.
        /// </summary>
        [SuppressMessage("ReSharper", "InvalidXmlDocComment")]
        /// <summary>
        /// Retrieves a support package from the device and saves it to disk.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="folder"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>A StatusReply indicating if the request was successful (Success property), and the path to the file that was written to (Message member).</returns>
        ///
        public static async Task<StatusReply> GetSupportPackage(string ipAddress, string folder, CancellationToken cancellationToken = default)
        {
            if (!IPAddress.TryParse(ipAddress, out _))
            {
                throw new ArgumentException("Not a valid IP address");
            }
            try
            {
                var response = await Client.GetAsync($"http://{ipAddress}:8080/pilot/v1/support-package", cancellationToken);
                if (!response.IsSuccessStatusCode)
                {
                    return new StatusReply(false, $"Received error response from system: {response.StatusCode}");
                }

                var o = JObject.Parse(await response.Content.ReadAsStringAsync(cancellationToken));
                if (o.HasError())
                {
                    return new StatusReply(false, $"Received error: {o.ErrorMessage()}.");
                }

                var id = o.GetDataItem("id");
                var start = DateTime.Now;
                var res = await Poll(ipAddress, id, start);
                while (res.Item1 == false)
                {
                    res = await Poll(ipAddress, id, start);
                    await Task.Delay(1000, cancellationToken);
                }

                // Returns Poll's message when the job failed, which includes an error reply from
                // the progress endpoint.
                if (!res.Item1 || res.Item2)
                {
                    return new StatusReply(false, res.Item3);
                }
                // The name uses yyyyMMdd-HHmmss, so downloads within the same second reuse one
                // path.
                var filePath = Path.Combine(folder, $"support_package_{DateTime.Now:yyyyMMdd-HHmmss}.tar");
                // Item4 is appended right after the port and a slash: a downloadPath of
                // files/sp.tar is fetched at /files/sp.tar, one already starting with a slash
                // gives a double slash, and an empty path targets the root.
                return await DownloadSupportPackage($"http://{ipAddress}:8080/{res.Item4}", filePath, cancellationToken) ? new StatusReply(true, filePath) : new StatusReply(false, "unable to download support package from url provided");
            }
            catch (HttpRequestException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Unable to contact the REST server. " + e.Message);
            }
        }

        /// <summary>
        /// Fetches the support package download.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="filePath"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>Returns true on success, false otherwise.</returns>
        /// <exception cref="HttpRequestException"></exception>
        /// <exception cref="IOException"></exception>
        private static async Task<bool> DownloadSupportPackage(string url, string filePath, CancellationToken cancellationToken = default)
        {
            // With its default completion option, GetAsync reads the whole body into memory before
            // returning, so the package is fully buffered and then copied to disk.
            using var response = await Client.GetAsync(url, cancellationToken);
            // A non-success code returns false before the file is opened, so no empty file is
            // created.
            if (!response.IsSuccessStatusCode)
            {
                return false;
            }
            // FileMode.Create overwrites an existing file, and FileShare.None keeps others out
            // until the copy ends. A missing folder or denied access throws here, and
            // GetSupportPackage turns that into InvalidOperationException.
            await using var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None);
            await response.Content.CopyToAsync(fs, cancellationToken);
            return true;
        }

        #endregion
    }
}
