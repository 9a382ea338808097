/*
 * Two keyless row shapes for medicine listings, each pairing a medicine's ids with its category
 * and manufacturer names. Because both carry [Keyless], Entity Framework Core can read them as
 * query results but will not track or update them by key.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    [Keyless]
    public class AvailableMedicine
    {
		
        public int MedicineId { get; set; }
        public string MedicineName { get; set; }
        public int MedicineCategoryId { get; set; }
        public int ManufacturerId { get; set; }
        public int ReOrderLevel { get; set; }
        public string CategoryName { get; set; }
        public string ManufacturerName { get; set; }
        public int Quantity { get; set; }
        public string Status { get; set; }
    }

	[Keyless]
	public class AllMedicine
	{

		/// <summary>
		/// MedicineId is the only non-nullable number in this shape, so every other id or level may
		/// be absent for a row.
		/// </summary>
		public int MedicineId { get; set; }
		public string? MedicineName { get; set; }
		public string? Status { get; set; }
		public int? ReOrderLevel { get; set; }
		public string? GenericName { get; set; }
		public int? MedicineCategoryId { get; set; }
		public string? CategoryName { get; set; }
		public int? ManufacturerId { get; set; }
		public string? ManufacturerName { get; set; }
        public string favoriteStatus { get; set; }
	}
}
