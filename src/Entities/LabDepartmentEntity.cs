/*
 * A lab department row with a name and a head. Both dates are non-nullable, so an UpdatedDate that
 * is never assigned reads DateTime.MinValue, and Status starts as "Active".
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class LabDepartmentEntity
    {
        [Key]
        public int LabDeptId { get; set; }
        public string LabDeptName { get; set; }
        public string LabDeptHead { get; set; }
        public int? AddedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.Now;
        public DateTime UpdatedDate { get; set; }
        public string Status { get; set; } = "Active";
    }
}
