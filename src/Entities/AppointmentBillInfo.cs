/*
 * Keyless, read-only row for billing an appointment. It carries the patient, physician and
 * hospital ids alongside their display names and the cost. EF Core can fill it from a query but
 * will not track or save it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORNEVIO.Entities;
[Keyless]
public partial class AppointmentBillInfo
{
    public int? AppointmentId { get; set; }
    public string AppointmentName { get; set; } = null!;
    public string? Status { get; set; }
    public string? StartTime { get; set; }
    public string? EndTime { get; set; }
    public int? PatientId { get; set; }
    public int? PhysicianId { get; set; }   
    public int? HospitalId { get; set; }
    public decimal? AppointmentCost { get; set; }
    public string? PatientName { get; set; }
    public string? ReferralPhysicianName { get; set; }
    public string? HospitalName { get; set; }

}
