/*
 * Audit row that ties an appointment to the user who added it.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities;

public partial class AppointmentAuditEntity
{
    [Key]
    public int AppointmentAuditId { get; set; }

    public int AppointmentId { get; set; }
    public int AddedBy { get; set; }
    /// <summary>
    /// Set from local time when the object is constructed, not when it is saved.
    /// </summary>
    public DateTime? CreatedDate { get; set; } = DateTime.Now;
}
