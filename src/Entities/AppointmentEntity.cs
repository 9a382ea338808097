/*
 * One appointment row keyed by AppointmentId. It ties a patient to an optional service, portfolio
 * or package and carries the scheduling, driver, visit-progress, status, payment and invoice
 * fields. PatientId and AddedBy are the only non-nullable columns besides the key. Every time
 * value and the preferred date are kept as text, while CreatedDate and InvoiceDate are DateTime
 * values.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class AppointmentEntity
    {
        [Key]
        public int AppointmentId { get; set; }
        /// <summary>
        /// This is the one required link, and it is 0 when not set because int cannot be null.
        /// </summary>
        public int PatientId { get; set; }
        public int? ServiceId { get; set; }
        public int? PortfolioId { get; set; }
        public int? PackageId { get; set; }
        /// <summary>
        /// The services booked together by SaveNewAppointments are one Appointments row each, and
        /// all share this id: the AppointmentId of the first of them. Null for other bookings.
        /// </summary>
        public int? BookingId { get; set; }
        public string? Type { get; set; }
        /// <summary>
        /// These are plain strings, so the entity neither parses nor checks their format. Any
        /// ordering or overlap test has to convert them first.
        /// </summary>
        public string? StartTime { get; set; }
        public string? EndTime { get; set; }
        public string? PreferredDate { get; set; }
        public string? PreferredTime { get; set; }
        public string? PreferredGender { get; set; }
        public string? TeleConsultation { get; set; }
        public string? Address { get; set; }
        public string? Lat { get; set; }
        public string? Lng { get; set; }
        public string? Comments { get; set; }
        public bool? IsFirstAppointment { get; set; }
        public decimal? AppointmentCost { get; set; }
        public decimal? TotalAppointmentCost { get; set; }
        /// <summary>
        /// Its reason is kept as free text beside it, and both stay null when there is nothing
        /// extra to charge.
        /// </summary>
        public decimal? AdditionalCharges { get; set; }
        public string? AdditionalChargesReason { get; set; }
        public int? DriverId { get; set; }
        public string? DriverInTime { get; set; }
        public string? DriverOutTime { get; set; }
        public string? InTime { get; set; }
        public string? OutTime { get; set; }
        public string? StartedTime { get; set; }
        public string? ArrivalTime { get; set; }
        public string? Status { get; set; }
        public string? CancelationReason { get; set; }
        public string? RescheduleReason { get; set; }
        public string? Reschedule { get; set; }
        public string? PaymentStatus { get; set; }
        public string? PaymentType { get; set; }
        public decimal? PaidAmount { get; set; }
        public bool? IsConsentSend { get; set; }
        public string? IsMarkAsCompleted { get; set; }
        public string? InvoiceNumber { get; set; }
        public DateTime? InvoiceDate { get; set; }
        public int AddedBy { get; set; }
        /// <summary>
        /// The default is taken when the object is constructed, in the server's local time, not
        /// when it is saved. Rows read back from the database overwrite it with the stored value.
        /// </summary>
        public DateTime? CreatedDate { get; set; } = DateTime.Now;
        public DateTime? UpdatedDate { get; set; }
    }
}
