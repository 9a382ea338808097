/*
 * Keyed owner-type lookup with an ArabicName beside the OwnerType text; a new instance starts
 * "Active" with a local-time CreatedDate and a null UpdatedDate.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class OwnerTypeEntity
    {
        [Key]
        public int Id { get; set; }
        public string? OwnerType { get; set; }
        public string? ArabicName { get; set; }
        public string Status { get; set; } = "Active";
        public int AddedBy { get; set; }
        public DateTime? CreatedDate { get; set; } = DateTime.Now;
        public DateTime? UpdatedDate { get; set; }

    }
}
