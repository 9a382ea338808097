/*
 * One audit-log row: a free-text Log entry, the actor stored as a string, and a time. Every
 * column, the key included, is nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class AuditLogEntity
    {
        [Key]
        public int? AuditLogId { get; set; }
        public string Log { get; set; }
        public string ActionBy { get; set; }
        public DateTime? CreatedDate { get; set; }

    }
}
