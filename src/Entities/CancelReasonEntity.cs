/*
 * A cancellation-reason lookup row in English and Arabic. Both dates are non-nullable, so an
 * UpdatedDate that is never assigned holds DateTime.MinValue rather than null.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class CancelReasonEntity
    {
        [Key]
        public int Id { get; set; }
        public string Reason { get; set; }
        public string ArabicReason { get; set; }
        public int AddedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.Now;
        public DateTime UpdatedDate { get; set; }
        public string Status { get; set; } = "Active";
    }
}
