/*
 * Keyed medicine category with a name; a new instance defaults to Status "Active" and a local-time
 * CreatedDate, leaving UpdatedDate at its default.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class MedicineCategoryEntity
    {
		[Key]
        public int MedicineCategoryId { get; set; }
        public string? CategoryName { get; set; }
        public string Status { get; set; } = "Active";
        public int AddedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.Now;
        public DateTime UpdatedDate { get; set; }

    }
}
