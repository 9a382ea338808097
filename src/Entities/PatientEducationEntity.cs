/*
 * Keyed record tying a description and a stored file name to an appointment id, with CreatedDate
 * defaulting to local time.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class PatientEducationEntity
    {
		[Key]
        public int Id { get; set; }
        public int AppointmentId { get; set; }
        public string? Description { get; set; }
        public string? FileName { get; set; }
        public int? AddedBy { get; set; }
        public DateTime? CreatedDate { get; set; } = DateTime.Now;

    }
}
