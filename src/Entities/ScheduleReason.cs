/*
 * Reschedule reason data.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities;
public class ScheduleReason
{
    /// <summary>
    /// The key is this nullable string, not Id.
    /// </summary>
    [Key]
    public string? reasonToReschedule { get; set; }
    public string? reschedule { get; set; }
    public int Id { get; set; }
}
