/*
 * Holds one payment record for an appointment; apart from Id and AppointmentId, every field is
 * nullable and may be left unset.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class AppointmentPaymentEntity
    {
       /// <summary>
       /// The Key attribute marks Id as the record's primary key.
       /// </summary>
       [Key]
       public int Id { get; set; }
        public int AppointmentId { get; set; }
        public string? PaymentDetails { get; set; }
        public string? Bank { get; set; }
        public int? UserId { get; set; }
        public decimal? Amount { get; set; }
        public string? TransactionId { get; set; }
        public string? InvoiceNumber { get; set; }
        public decimal? PaymentAmount { get; set; }
        public DateTime? Date { get; set; }
        public string? Type { get; set; }
        public string? Status { get; set; }
        public int? ServiceId { get; set; }
        public string? Response { get; set; }
        /// <summary>
        /// Defaults to local time (DateTime.Now, not UTC) when the object is constructed; assigning
        /// a value later overwrites it.
        /// </summary>
        public DateTime? CreatedDate { get; set; } = DateTime.Now;
        public string? ZohoPaymentId { get; set; }

    }
}
