/*
 * One service inside a package, keyed by PackageServiceId and tied to PackageId and ServiceId. It
 * carries the visit day, visit count, tele-consultation flag and the package's price figures.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class PackageServices
    {
        [Key]
        public int PackageServiceId { get; set; }
        public string? id { get; set; }
        public int PackageId { get; set; }
        public int ServiceId { get; set; }
        public string? ServiceName { get; set; }
        public string? VisitDay { get; set; }
        public string? TeleConsultation { get; set; }
        /// <summary>
        /// The price, discount and adjustment fields are int, except NonCorporatePrice, which is
        /// decimal. Any fraction assigned to the int fields has to be rounded first.
        /// </summary>
        public int? CorporatePricePerVisit { get; set; }
        public int? NonCorporatePricePerVisit { get; set; }
        public int? PackageVisits { get; set; }
        public decimal? NonCorporatePrice { get; set; }
        public int? NewTotal { get; set; }
        public int? FinalPrice { get; set; }
        public int? Discount { get; set; }
        public int? AdjustmentPrice { get; set; }
        public int? CorFinalPrice { get; set; }
    }
}
