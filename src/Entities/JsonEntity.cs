/*
 * JsonString is typed object, so it accepts any value; it starts as an empty string.
 */
namespace DORNEVIO.Entities
{
    public class JsonEntity
    {
        public object JsonString { get; set; } = "";
    }
}
