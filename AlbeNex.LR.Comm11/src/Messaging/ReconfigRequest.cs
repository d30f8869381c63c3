/*
 * Base for every outgoing command: it holds the command name and serializes the whole derived
 * object to JSON.
 */
using Newtonsoft.Json;

namespace AlbeNex.LR.Comm11.Messaging
{
#nullable enable

    internal abstract class ReconfigRequest
    {
        internal ReconfigRequest(string command)
        {
            Command = command;
        }

        public string Command { get; set; }

        public string ToJson()
        {
            // Serializes the runtime type, so subclass properties such as HomeCommand go out
            // beside Command. Null properties are omitted.
            return JsonConvert.SerializeObject(this, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }
    }
}
