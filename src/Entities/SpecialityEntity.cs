/*
 * A speciality name keyed by SpecialityId. A new object starts Active, and the class keeps
 * UpdatedDate but has no CreatedDate.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class SpecialityEntity
    {
        [Key]
        public int SpecialityId { get; set; }
        public string? SpecialityName { get; set; }
        public string Status { get; set; } = "Active";
        public int AddedBy { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }
}
