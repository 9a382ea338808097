/*
 * One cost term for a clinician over the range FromDate to ToDate. The three amounts are nullable
 * decimals, so a term may fill only the one its CostType uses; CreatedDate has no default and
 * reads DateTime.MinValue when unset.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class ClinicianCostEntity
    {
        [Key]
        public int Id { get; set; }
        public int ClinicianId { get; set; }
        public string? PaymentType { get; set; }
        public string? CostType { get; set; }
        public decimal? BaseValue { get; set; }
        public decimal? CostPerHour { get; set; }
        public decimal? Percentage { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int? AddedBy { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
