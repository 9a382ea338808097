/*
 * A keyless query row for one appointment. It lists the names of the patient, service, portfolio,
 * clinician and driver beside their ids, with the patient's mobile, the address, payment status
 * and status. All times and dates are text, and EF Core reads the row without tracking it.
 */
using Microsoft.EntityFrameworkCore;

namespace DORNEVIO.Entities;

[Keyless]
public partial class TodayAppointmentEntity
{
    public int AppointmentId { get; set; }
    public string? StartTime { get; set; }
    public string? EndTime { get; set; }
    public string? PreferredDate { get; set; }
    public string? PreferredTime { get; set; }
    public int? PatientId { get; set; }
    public string? PatientName { get; set; }
    public string? PatientMobile { get; set; }
    public int? ServiceId { get; set; }
    public string? ServiceName { get; set; }
    public string? PortfolioName { get; set; }
    /// <summary>
    /// This is an int, while ClinicianDetails.ClinicianId is text, so the two fields do not hold
    /// the same kind of value.
    /// </summary>
    public int? ClinicianId { get; set; }
    public string? ClinicianName { get; set; }
    public int? DriverId { get; set; }
    public string? DriverName { get; set; }
    public string? Address { get; set; }
    public string? PaymentStatus { get; set; }
    public string? Status { get; set; }
}
