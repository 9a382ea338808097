/*
 * A service carrying the same descriptive, coding and price fields as ServiceEntity, plus the
 * PackageServices rows that make up a package. It has no [Key] attribute. Some nullabilities
 * differ from ServiceEntity, so copying between the two types needs care with nulls.
 */
using System.Collections.Generic;

namespace DORNEVIO.Entities
{
    public class PackageServiceEntity
    {
        public int ServiceId { get; set; }
        public string? ServiceName { get; set; }
        public string? ArabicServiceName { get; set; }
        public string? Description { get; set; }
        public decimal? Charge { get; set; }
        public decimal? VAT { get; set; }
        public decimal? Total { get; set; }
        public string? ConsultationType { get; set; }
        public string? ServiceTime { get; set; }
        public int PortfolioId { get; set; }
        public int? OrderBy { get; set; }
        public bool? IsPackage { get; set; }
        /// <summary>
        /// This is non-nullable here, unlike ServiceEntity.Visits, so a service without a visit
        /// count reads as 0.
        /// </summary>
        public int Visits { get; set; }
        public string? Type { get; set; }
        public string? UOM { get; set; }
        public string? UnifiedCode { get; set; }
        public string? ServiceTypeCode { get; set; }
        public int? SubServiceId { get; set; }
        public int? SubSpecialityId { get; set; }
        public int? ProviderId { get; set; }
        public decimal CorporatePrice { get; set; }
        public decimal NonCorporatePrice { get; set; }
        public decimal? CorporatePricePerVisit { get; set; }
        /// <summary>
        /// This is a whole number, while CorporatePricePerVisit is decimal. A fractional
        /// non-corporate price per visit cannot be held here.
        /// </summary>
        public int NonCorporatePricePerVisit { get; set; }
        public string? Insurance { get; set; }
        public string? IntervalVisit { get; set; }
        public decimal? FinanceLevelRevenue { get; set; }
        public string? Status { get; set; }
        /// <summary>
        /// There is no initializer, so the list is null until it is assigned, and code that loops
        /// over it has to check for that first.
        /// </summary>
        public List<PackageServices> PackageServices { get; set; }
    }
}
