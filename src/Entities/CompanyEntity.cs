/*
 * A company lookup row whose names and status are all nullable strings. Status still starts as
 * "Active" and CreatedDate as the local time when the object is created.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class CompanyEntity
    {
        [Key]
        public int Id { get; set; }
        public string? CompanyName { get; set; }
        public string? ArabicName { get; set; }
        public int AddedBy { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public DateTime? CreatedDate { get; set; } = DateTime.Now;
        public string? Status { get; set; } = "Active";
    }
}
