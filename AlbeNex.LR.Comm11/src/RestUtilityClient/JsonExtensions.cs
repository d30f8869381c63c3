/*
 * Helpers over Newtonsoft JObject for replies that hold an optional error entry and a data entry.
 * They test for either entry, read strings at error.message or data.<item>, and overwrite existing
 * data items in place.
 */
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.Comm11.RestUtilityClient
{
    internal static class JsonExtensions
    {
        public static bool HasError(this JObject jObject)
        {
            return jObject != null && jObject.ContainsKey("error");
        }

        private static bool HasData(this JObject jObject)
        {
            return jObject != null && jObject.ContainsKey("data");
        }
        public static bool HasDataItem(this JObject jObject, string item)
        {
            // The item is placed into a SelectToken path, so a dotted item such as a.b reaches a
            // nested value.
            return HasData(jObject) && jObject.SelectToken($"data.{item}") != null;
        }

        public static string GetDataItem(this JObject jObject, string item)
        {
            return !HasData(jObject) ? string.Empty : GetEntry(jObject, $"data.{item}");
        }

        private static string GetEntry(this JObject jObject, string path)
        {
            var o = jObject?.SelectToken(path);
            // Throws a plain Exception with an empty message when the path is missing or its value
            // reads as a null string, so callers check HasDataItem or HasError first.
            return o != null ? o.Value<string>() ?? throw new System.Exception("") : throw new System.Exception("");
        }

        public static string ErrorMessage(this JObject jObject)
        {
            return !HasError(jObject) ? string.Empty : GetEntry(jObject, "error.message");
        }

        public static void SetDataItem<T>(this JObject jObject, string item, T value)
        {
            if (!HasData(jObject))
            {
                return;
            }
            var o = jObject.SelectToken($"data.{item}");
            if (value != null)
            {
                // Only an existing token is replaced; a missing item or a null value changes
                // nothing.
                o?.Replace(JToken.FromObject(value));
            }
        }
    }

}
