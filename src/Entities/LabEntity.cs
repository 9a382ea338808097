/*
 * Plain data record for one lab, keyed by LabId, with optional location, technician and creator
 * references and a status starting at "Active".
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class LabEntity
    {
        [Key]
        public int LabId { get; set; }
        public string LabName { get; set; }
        public int LabDeptId { get; set; }
        public string? Location { get; set; }
        public int? LabTechnicianId { get; set; }
        public int? AddedBy { get; set; }
        public string Status { get; set; } = "Active";
        public DateTime UpdatedDate { get; set; }
        /// <summary>
        /// CreatedDate defaults to local time at construction, while UpdatedDate has no default.
        /// </summary>
        public DateTime CreatedDate { get; set; } = DateTime.Now;
    }
}
