/*
 * Deserialize parses the text with System.Text.Json and passes the root element to ToObject.
 * ToObject walks the tree recursively and copies each node into a plain .NET value. Only a
 * JsonException is turned into null. Other exceptions pass through to the caller.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace Dordevel.Ads
{
    /// <summary>
    /// Reads JSON into plain objects: Dictionary&lt;string, object&gt;, List&lt;object&gt;, string,
    /// long, double, bool and null.
    /// </summary>
    public static class Json
    {
        /// <summary>
        /// Returns null for malformed input.
        /// </summary>
        public static object Deserialize(string json)
        {
            try
            {
                // The document is disposed when this block ends, so ToObject must copy every value
                // out; no JsonElement is returned.
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    return ToObject(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> values = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        // With a repeated key, the indexer keeps the last value.
                        values[property.Name] = ToObject(property.Value);
                    }
                    return values;
                case JsonValueKind.Array:
                    List<object> items = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        items.Add(ToObject(item));
                    }
                    return items;
                case JsonValueKind.String:
                    return element.GetString();
                // Example: 42 gives long 42, and 4.5 gives double 4.5. A whole number too big for
                // long, such as 9223372036854775808, fails TryGetInt64 and comes back as a double.
                case JsonValueKind.Number:
                    // Whole numbers come back as long, the rest as double.
                    if (element.TryGetInt64(out long number))
                    {
                        return number;
                    }
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                // A JSON null lands here.
                default:
                    return null;
            }
        }
    }
}
