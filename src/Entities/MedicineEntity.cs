/*
 * Keyed medicine record that refers to its category and manufacturer by integer id and holds a
 * reorder threshold.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class MedicineEntity
    {
		[Key]
        public int MedicineId { get; set; }
        public string? MedicineName { get; set; }
        public int MedicineCategoryId { get; set; }
        public int ManufacturerId { get; set; }
        /// <summary>
        /// ReOrderLevel is a plain int, so an unset value reads as 0 rather than as absent.
        /// </summary>
        public int ReOrderLevel { get; set; }
        public string? Status { get; set; } = "Active";
        public int AddedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.Now;
        public DateTime UpdatedDate { get; set; }
        public string GenericName { get; set; }

    }
}
