/*
 * A keyless query row giving one appointment's physician, start and end times, and status, read
 * without tracking.
 */
using Microsoft.EntityFrameworkCore;

namespace DORNEVIO.Entities;

[Keyless]
public partial class PhysicianSlots
{
    public int AppointmentId { get; set; }
    public int? PhysicianId { get; set; }
    public string? StartTime { get; set; }
    public string? EndTime { get; set; }
    public string? Status { get; set; }
}
