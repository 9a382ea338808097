/*
 * Keyed care-plan text for an appointment.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities;
public class AppointmentCarePlanEntity
{
    [Key]
    public int AppointmentCarePlanId { get; set; }
    public int AppointmentId { get; set; }
    public string? CarePlanContent { get; set; }
    /// <summary>
    /// Both dates start at local time when the object is constructed, so an update has to set
    /// UpdatedDate itself to move it forward.
    /// </summary>
    public DateTime CreatedDate { get; set; } = DateTime.Now;
    public int? AddedBy { get; set; }
    public DateTime UpdatedDate { get; set; } = DateTime.Now;


}
