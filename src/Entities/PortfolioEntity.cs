/*
 * A portfolio with English and Arabic names, a code, a description, a sort order, corporate and
 * non-corporate text, and an image.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class PortfolioEntity
    {
        [Key]
        public int PortfolioId { get; set; }
        public string? PortfolioName { get; set; }
        public string? ArabicPortfolioName { get; set; }
        public string? PortfolioCode { get; set; }
        public string? Description { get; set; }
        public int? OrderBy { get; set; }
        public string? Corporate { get; set; }
        public string? NonCorporate { get; set; }
        public string? Image { get; set; }
        /// <summary>
        /// This is non-nullable and preset, so a new object inserted without a status is stored as
        /// Active.
        /// </summary>
        public string Status { get; set; } = "Active";
        public int AddedBy { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }
}
