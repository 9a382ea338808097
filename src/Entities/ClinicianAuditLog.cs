/*
 * One audit entry about a clinician. It records who acted (ActionBy) and is stamped with the local
 * time at construction, and both text fields are optional.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class ClinicianAuditLog
    {
        [Key]
        public int Id { get; set; }
        public string? Log { get; set; }
        public string? Message { get; set; }
        public int ClinicianId { get; set; }
        public int ActionBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.Now;
    }
}
