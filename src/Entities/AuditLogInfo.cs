/*
 * Holds one row of an audit-log query that pairs each entry with patient, driver and clinician
 * names. [Keyless] means EF Core can read these rows but SaveChanges never writes them.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    [Keyless]
    public class AuditLogInfo
    {
        public int? AuditLogId { get; set; }
        public string Log { get; set; }
        /// <summary>
        /// This is an integer id here, whereas AuditLogEntity stores ActionBy as a string.
        /// </summary>
        public int? ActionBy { get; set; }
        public int? PatientId { get; set; }
        public string PatientName { get; set; }
        public int? DriverId { get; set; }
        public string DriverName { get; set; }
        public string ClinicianNames { get; set; }
        public string PreferredGender { get; set; }
        public DateTime? CreatedDate { get; set; }
    }
}
