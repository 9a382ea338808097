/*
 * Keyed manufacturer record with optional contact details. A new instance starts with Status
 * "Active" and a CreatedDate from the local clock, while UpdatedDate keeps DateTime's default
 * until it is set.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class ManufacturerEntity
    {
		[Key]
        public int ManufacturerId { get; set; }
        public string? ManufacturerName { get; set; }
        public string? Address { get; set; }
        public string? Mobile { get; set; }
        public string? Details { get; set; }
        public string Status { get; set; } = "Active";
        public int AddedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.Now;
        public DateTime UpdatedDate { get; set; }

    }
}
