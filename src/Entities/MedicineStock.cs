/*
 * Keyless row describing a medicine's stock position: purchased, sold and balance quantities
 * alongside price, expiry and reorder data.
 */
using Microsoft.EntityFrameworkCore;

namespace DORNEVIO.Entities
{
    [Keyless]
    public class MedicineStock
    {
        public string? MedicineName { get; set; }
        public string? MedicineDetail { get; set; }
        public int? PurchaseQty { get; set; }
        public int? SaleQty { get; set; }
        public int? BalanceQty { get; set; }
        /// <summary>
        /// Dates and the expiry and reorder flags arrive as strings, so they are held as given and
        /// are not parsed into DateTime or bool here.
        /// </summary>
        public string? ExpiryDate { get; set; }
        public int? ReOrderLevel { get; set; }
        public decimal? SalePrice { get; set; }
        public string? CategoryName { get; set; }
        public string? ManufacturerName { get; set; }
        public string? MfgDate { get; set; }
        public string? IsExpired { get; set; }
        public string? IsReorderLevel { get; set; }
        public string? PurchaseDate { get; set; }
        public string? PurchaseNumber { get; set; }

    }
}
