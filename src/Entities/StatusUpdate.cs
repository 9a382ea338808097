/*
 * Small request and result shapes for status changes, task completion, bed and ambulance
 * assignment, id-based filters, salary periods, date ranges, cancellations and invoice dates. Most
 * are plain classes; CommoneRes, ConcentFormEntity and DateWise are marked [Keyless], so Entity
 * Framework Core can read them as query results without tracking.
 */
namespace DORNEVIO.Entities
{
    public class StatusUpdate
    {
        public int Id { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// PaymentStatus and BillRejectReason start as empty strings, so an update that never sets
        /// them holds "" rather than null.
        /// </summary>
        public string PaymentStatus { get; set; } = string.Empty;
        public string BillRejectReason { get; set; } = string.Empty;
        public bool? IsConsentSend { get; set; }
        public string PaymentType { get; set; }
        public int? PhysicianId { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public decimal? PaidAmount { get; set; }
    }
    public class TaskStatusUpdate
    {
        public int TaskId { get; set; }
        public string CompletedMessage { get; set; } = string.Empty;
        /// <summary>
        /// ToUser is nullable but defaults to 0, so a fresh instance reads 0 until it is explicitly
        /// set to null.
        /// </summary>
        public int? ToUser { get; set; } = 0;
        public string Response { get; set; } = string.Empty;
    }
    public class AssignBed
    {
        public int AppointmentId { get; set; }
        public int BedId { get; set; }
    }
    public class AssignAmbulanceDriver
    {
        public int AppointmentId { get; set; }
        public int? AmbulanceId { get; set; }
        public int? DriverId { get; set; }
    }
    [Microsoft.EntityFrameworkCore.Keyless]
    public class CommoneRes
    {
        public string Status { get; set; }
    }


    public class IdClass
    {
        /// <summary>
        /// Every id below defaults to 0 instead of null; only LabTestIds, a string, starts unset.
        /// </summary>
        public string LabTestIds { get; set; }
        public int? UserId { get; set; } = 0;
        public int? RoleId { get; set; } = 0;
        public int? HospitalId { get; set; } = 0;
        public int? PhysicianId { get; set; } = 0;
        public int? PatientId { get; set; } = 0;
        public int? PackageId { get; set; } = 0;
        public int? OrganizationId { get; set; } = 0;
        public int? SpecialityId { get; set; } = 0;
        public int? DriverId { get; set; } = 0;
        public int? AppointmentId { get; set; } = 0;
    }
    public class SalaryParam
    {
        public int Id { get; set; }
        /// <summary>
        /// Month and Year are separate ints with no range check in this class.
        /// </summary>
        public int Month { get; set; }
        public int Year { get; set; }
    }
    public class KeyWise
    {
        public int Id { get; set; }
        public string Key { get; set; }
    }
    [Microsoft.EntityFrameworkCore.Keyless]
    public class ConcentFormEntity
    {
        public int Id { get; set; }
        public string ConcentForm { get; set; }
    }
    [Microsoft.EntityFrameworkCore.Keyless]
    public class DateWise
    {
        public int? Id { get; set; }
        /// <summary>
        /// All three dates are strings, so their format is whatever the caller supplies.
        /// </summary>
        public string Date { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
    }
    public class cancelation
    {
        public int AppointmentId { get; set; }
        public string CancelationReason { get; set; }
    }
    public class InvoiceEntity
    {
        public int Id { get; set; }
        public DateTime? InvoiceDate { get; set; }
    }
}
