/*
 * Keyless, wide appointment read model. It brings together scheduling, payment, referral, allergy,
 * vitals, prescription and medicine-use fields with the names of the related patient, physician,
 * hospital, organization, service and speciality. EF Core can fill it from a query but never
 * tracks or saves it. Fields such as Allergy, MedicineName and UsedQty each hold one value, not a
 * list.
 */
using Microsoft.EntityFrameworkCore;
using System;

namespace DORNEVIO.Entities;

[Keyless]
public partial class DetailAppointmentInfo
{
    public int AppointmentId { get; set; }

    public string AppointmentName { get; set; } = null!;

    public string Status { get; set; } = null!;

    public string? StartTime { get; set; }

    public string? EndTime { get; set; }
    public int? PatientId { get; set; }
    public int? PhysicianId { get; set; }

    public DateTime? CreatedDate { get; set; }

    public int? HospitalId { get; set; }

    public decimal? AppointmentCost { get; set; }
    public string? TeleConsultation { get; set; }
    public string? Comments { get; set; }
    public string? PaymentType { get; set; }
    public string? PaymentStatus { get; set; }
    public int? AppointmentReferralId { get; set; }
    public int? SpecialityId { get; set; }
    public int? RecurringAppId { get; set; }
    public int? ServiceId { get; set; }
    public string? ConcentForm { get; set; }
    public string? Allergy { get; set; }
    public string? Reaction { get; set; }
    /// <summary>
    /// Blood pressure appears both as text here and as the integer BPValue below.
    /// </summary>
    public string? BP { get; set; }
    public string? Weight { get; set; }
    public string? Temperature { get; set; }
    public string? Respiratory { get; set; }
    public string? Pulse { get; set; }
    public int? BPValue { get; set; }
    public int? BMI { get; set; }
    public string? Height { get; set; }
    public string? Description { get; set; }
    /// <summary>
    /// File fields are plain strings, not uploaded files.
    /// </summary>
    public string? PatientEducationFile { get; set; }
    public string? ClinicalPhotograph { get; set; }
   
    public string? PatientName { get; set; }

    public string? PhysicianName { get; set; }

    public string? HospitalName { get; set; }

    public string? OrganizationName { get; set; }

    public string? ServiceName { get; set; }

    public string? SpecialityName { get; set; }

    public string? Prescription { get; set; }

    public string? FollowUpdate { get; set; }

    public string? DoctorNotes { get; set; }

    public int? MedicineId { get; set; }

    public string? MedicineName { get; set; }

    public int? UsedQty { get; set; }
    public int? RefPhysicianId { get; set; }
    public string? ReferralPhysicianName { get; set; }
    public decimal? PaidAmount { get; set; }
    /// <summary>
    /// Cost, paid amount and additional charges are separate nullable decimals, and nothing here
    /// adds them up.
    /// </summary>
    public decimal? AdditionalCharges { get; set; }
    public string? AdditionalChargesReason { get; set; }
}
