/*
 * A clinician's profile row, keyed by its own Id and tied to a user by UserId. The speciality,
 * sub-speciality, employment type and location links are nullable ids, and ClinicianId is text.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class ClinicianDetails
    {
        [Key]
        public int Id { get; set; }
        public int UserId { get; set; }
        public string? ClinicianId { get; set; }
        public int? SpecialityId { get; set; }
        public int? SubSpecialityId { get; set; }
        public int? EmploymentTypeId { get; set; }
        public int? LocationId { get; set; }
        public string? PtType { get; set; }
        public string? Description { get; set; }
    }
}
