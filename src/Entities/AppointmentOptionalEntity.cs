/*
 * Keyed optional data for an appointment, such as a cancellation reason. CreatedDate defaults to
 * local time, and UpdatedDate stays null until it is set.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities;
public class AppointmentOptionalEntity
{
    [Key]
    public int AppointmentOptionalId { get; set; }
    public int AppointmentId { get; set; }
    public string? CancelationReason { get; set; }
    public DateTime? CreatedDate { get; set; } = DateTime.Now;
    public int? AddedBy { get; set; }
    public DateTime? UpdatedDate { get; set; }
}
