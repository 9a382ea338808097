/*
 * Keyless read model that joins an appointment with its prescription, follow-up and admission
 * fields. EF Core fills it from a query and never tracks or saves it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORNEVIO.Entities;
[Keyless]
public partial class AppointmentPrescClass
{    
    public int AppointmentId { get; set; }
    public string AppointmentName { get; set; } = null!;
    public string? StartTime { get; set; }
    public string? EndTime { get; set; }
    public int PatientId { get; set; }
    public int? PhysicianId { get; set; }
  
    /// <summary>
    /// Unlike PhysicianId, HospitalId is non-nullable, so every row read must supply a hospital id.
    /// </summary>
    public int HospitalId { get; set; }
    public string Status { get; set; } = null!;
    public string? Prescription { get; set; }
    public string? FollowUpdate { get; set; }
    public string? AdmissionRequired { get; set; }

}
