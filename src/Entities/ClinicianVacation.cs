/*
 * A clinician's vacation over the range FromDate to ToDate, tied to UserId. The status is free
 * text and may be null, and CreatedDate defaults to the local time.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class ClinicianVacation
    {
        [Key]
        public int Id { get; set; }
        public int UserId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string? status { get; set; }
        public int AddedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.Now;
    }
}
