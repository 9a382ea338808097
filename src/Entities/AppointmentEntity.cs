using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class AppointmentEntity
    {
        [Key]
        public int AppointmentId { get; set; }
        public int PatientId { get; set; }
        public int? DriverId { get; set; }
        public string? Status { get; set; }
        public string? PaymentStatus { get; set; }
        public string? PaymentType { get; set; }
        public decimal? PaidAmount { get; set; }
        public bool? IsConsentSend { get; set; }
        public string? InTime { get; set; }
        public string? OutTime { get; set; }
        public string? IsMarkAsCompleted { get; set; }
    }
}
