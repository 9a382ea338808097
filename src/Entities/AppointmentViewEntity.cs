/*
 * Keyless appointment summary for display that combines speciality, physician, service, cost, paid
 * amount, feedback, transaction and comments. Every property is nullable, so any column may come
 * back null. Date and time are kept as strings.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORNEVIO.Entities;
[Keyless]
public partial class AppointmentViewEntity
{    
    public int? AppointmentId { get; set; }
    public int? HospitalId { get; set; }
    public int? SpecialityId { get; set; }
    public string? SpecialityName { get; set; }
    public string? AppointmentDate { get; set; }
    public string? AppointmentTime { get; set; }
    public decimal? AppointmentCost { get; set; }
    public string? PhysicianName { get; set; }
    public string? ServiceName { get; set; }
    public string? AppointmentFeedBack { get; set; }
    public string? TransactionId { get; set; }
    public string? Comments { get; set; }
    public string? PatientName { get; set; } 
    public decimal? PaidAmount { get; set; }


}
