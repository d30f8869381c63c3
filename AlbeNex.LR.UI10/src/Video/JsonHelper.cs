using Newtonsoft.Json;

namespace AlbeNex.LR.UI10.Video
{
    /// <summary>
    /// JSON text of the camera-control transactions (G4VideoTxn) that travel over the controller's
    /// camera channel, in both directions.
    /// </summary>
    internal static class JsonHelper
    {
        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
