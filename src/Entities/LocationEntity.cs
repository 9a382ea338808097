/*
 * Keyed location record whose Status defaults to "Active" and whose CreatedDate is set from the
 * local clock when the object is built, while UpdatedDate stays at DateTime's default until
 * assigned.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class LocationEntity
    {
		[Key]
        public int LocationId { get; set; }
        public string? LocationName { get; set; }
        public string Status { get; set; } = "Active";
        public int AddedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.Now;
        public DateTime UpdatedDate { get; set; }
        public string? City { get; set; }

    }
}
