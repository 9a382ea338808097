/*
 * A free-text note on a patient. CreatedDate defaults to the local time at which the object is
 * built, not the time it is saved.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class PatientNoteEntity
    {
        [Key]
        public int PatientNoteId { get; set; }
        public int PatientId { get; set; }
        public string? PatientNote { get; set; }
        public int? AddedBy { get; set; }
        public DateTime? CreatedDate { get; set; } = DateTime.Now;
        public DateTime? UpdatedDate { get; set; }
    }
}
