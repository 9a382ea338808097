using System.Text.Json;

namespace DORNEVIO.Tests
{
    /// <summary>Reads replies whose property names differ in case from controller to controller.</summary>
    public static class Json
    {
        public static JsonElement Get(this JsonElement e, string name)
        {
            foreach (var p in e.EnumerateObject())
                if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) return p.Value;
            throw new KeyNotFoundException(name + " in " + e);
        }

        public static string Str(this JsonElement e, string name) => e.Get(name).ValueKind == JsonValueKind.Null ? null : e.Get(name).ToString();

        /// <summary>The data of a reply (Data or data).</summary>
        public static JsonElement Data(this JsonElement reply) => reply.Get("data");

        /// <summary>Whether the reply says it succeeded (status, Success or IsSuccess).</summary>
        public static bool Ok(this JsonElement reply)
        {
            foreach (var name in new[] { "status", "Success", "IsSuccess", "res" })
                foreach (var p in reply.EnumerateObject())
                    if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                        return p.Value.ValueKind == JsonValueKind.True;
            throw new KeyNotFoundException("status in " + reply);
        }

        /// <summary>The element of an array whose property has the value.</summary>
        public static JsonElement Find(this JsonElement array, string name, string value) =>
            array.EnumerateArray().Single(x => x.Str(name) == value);
    }
}
