/*
 * A service sub-level under one portfolio, with a code and English and Arabic names. PortfolioId
 * is non-nullable and reads 0 when not set. A new object starts Active, with CreatedDate set to
 * local construction time.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class SubServiceLevelEntity
    {
        [Key]
        public int SubServiceLevelId { get; set; }
        public string? ServiceSubLevelCode { get; set; }
        public string? ServiceSubLevelName { get; set; }
        public string? ServiceSubLevelArabicName { get; set; }
        public int PortfolioId { get; set; }
        public string Status { get; set; } = "Active";
        public int AddedBy { get; set; }
        public DateTime? CreatedDate { get; set; } = DateTime.Now;
        public DateTime? UpdatedDate { get; set; }
    }
}
