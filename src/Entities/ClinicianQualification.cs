/*
 * A qualification file of a user: the stored file name, a description, and who added it.
 * CreatedDate has no default and stays DateTime.MinValue unless it is set.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class ClinicianQualification
    {
        [Key]
        public int QualificationId { get; set; }
        public int UserId { get; set; }
        public string? FileName { get; set; }
        public string? Description { get; set; }
        public int? AddedBy { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
