namespace DORNEVIO.Entities
{
    /// <summary>
    /// An appointment's invoice: the patient, the recorded number and date, one line a service
    /// (and one for the additional charges), the sums, what was paid and what is due.
    /// </summary>
    public class InvoiceDetails
    {
        public int AppointmentId { get; set; }
        public string? InvoiceNumber { get; set; }
        public DateTime? InvoiceDate { get; set; }
        public int PatientId { get; set; }
        public string? PatientName { get; set; }
        public string? PatientMRN { get; set; }
        public string? Mobile { get; set; }
        public string? StartTime { get; set; }
        public string? EndTime { get; set; }
        public string? Status { get; set; }
        public List<InvoiceLine> Lines { get; set; } = new List<InvoiceLine>();
        public decimal SubTotal { get; set; }
        public decimal VAT { get; set; }
        public decimal Total { get; set; }
        public decimal PaidAmount { get; set; }
        public decimal DueAmount { get; set; }
    }

    public class InvoiceLine
    {
        public string? ServiceName { get; set; }
        public decimal Charge { get; set; }
        public decimal VAT { get; set; }
        public decimal Total { get; set; }
    }
}
