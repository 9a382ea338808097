/*
 * A sub-speciality name keyed by SubSpecialityId. A new object starts Active, and the class has no
 * CreatedDate, only UpdatedDate.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class SubSpecialityEntity
    {
        [Key]
        public int SubSpecialityId { get; set; }
        public string? SubSpecialityName { get; set; }
        public string Status { get; set; } = "Active";
        public int AddedBy { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }
}
