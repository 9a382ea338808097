/*
 * Holds one flattened appointment row that brings scheduling, patient, driver, clinician, service,
 * portfolio, payment and cost fields together as a single read model. Because it is keyless, EF
 * Core can fill it from a query but never tracks or saves it, so changing these properties writes
 * nothing back. Most dates and times are stored as strings, so comparing or sorting them follows
 * text order, not time order.
 */
using Microsoft.EntityFrameworkCore;
using System;

namespace DORNEVIO.Entities;

[Keyless]
public partial class AllAppointmentInfo
{
    public int AppointmentId { get; set; }
    public string? StartTime { get; set; }

    public string? EndTime { get; set; }

    public int PatientId { get; set; }

    public int? AddedBy { get; set; }

    /// <summary>
    /// The null! initializer only silences the nullable warning; the property holds no value until
    /// one is assigned or read in.
    /// </summary>
    public string Status { get; set; } = null!;

    public DateTime? CreatedDate { get; set; }

    public DateTime? UpdatedDate { get; set; }

    public string? TeleConsultation { get; set; }

    public string? PaymentType { get; set; }

    public string? PaymentStatus { get; set; }

    public int? ServiceId { get; set; }

    public string? PreferredDate { get; set; }

    public string? PreferredTime { get; set; }

    public string? InTime { get; set; }

    public string? OutTime { get; set; }

    /// <summary>
    /// Coordinates are text, so any distance or map calculation has to parse them first.
    /// </summary>
    public string? Lat { get; set; }
    public string? Lng { get; set; }
    public int? DriverId { get; set; }
    public bool? IsConsentSend { get; set; }
    public string? Address { get; set; }
    public string? PreferredGender { get; set; }
    public string? ServiceName { get; set; }

    public string? PortfolioName { get; set; }

    public string? PatientName { get; set; }

    public string? DriverName { get; set; }

    public string? PatientMobile { get; set; }

    public string? DriverMobile { get; set; }

    /// <summary>
    /// Raw JSON kept as a string; nothing here parses or validates it.
    /// </summary>
    public string? JsonContent { get; set; }
    public int? PortfolioId { get; set; }

	public decimal? AppointmentCost { get; set; }
	public decimal? TotalAppointmentCost { get; set; }
	public int? ClinicianId { get; set; }
	public string? ClinicianName { get; set; }
	public string? ArabicServiceName { get; set; }
	public string? PatientGender { get; set; }
	public string? PatientDob { get; set; }
	public decimal? PaidAmount { get; set; }
	public decimal? AdditionalCharges { get; set; }
    public string? AdditionalChargesReason { get; set; }
    public string? NationalId { get; set; }
    public string? PatientMRN { get; set; }
    public string? RemainingClinician { get; set; }
    public string? DriverInTime { get; set; }
    public string? DriverOutTime { get; set; }
    public string? Height { get; set; }
    public string? Weight { get; set; }
    public string? Country { get; set; }
    public string? NationalAddress { get; set; }
    public string? MaritalStatus { get; set; }
    public bool? IsFirstAppointment { get; set; }
    public string? CancelationReason { get; set; }
    public int? PackageId { get; set; }
    /// <summary>
    /// Held as a string rather than a bool, unlike IsConsentSend and IsFirstAppointment.
    /// </summary>
    public string? IsMarkAsCompleted { get; set; }
    public string? Type { get; set; }

}
