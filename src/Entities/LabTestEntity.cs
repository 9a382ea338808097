/*
 * Plain data record for one lab test, keyed by LabTestId, with optional cost, reference range and
 * owning lab.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class LabTestEntity
    {
        [Key]
        public int LabTestId { get; set; }
        public string LabTestName { get; set; }
        public decimal? Cost { get; set; }
        public string SampleRequired { get; set; }
        /// <summary>
        /// Both range bounds are stored as text, so nothing here checks that they are numeric or
        /// ordered.
        /// </summary>
        public string? MinValueRange { get; set; }
        public string? MaxValueRange { get; set; }
        public string? Comments { get; set; }
        public int? LabId { get; set; }
        public int? AddedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }
        public string Status { get; set; }
    }
}
