/*
 * Keyless upload shape: appointment id, description and an IFormFile where the stored education
 * record keeps only a file name.
 */
using Microsoft.EntityFrameworkCore;

namespace DORNEVIO.Entities
{
    [Keyless]
    public class PatientEducationForm
    {
        public int Id { get; set; }
        public int AppointmentId { get; set; }
        public string? Description { get; set; }
        public IFormFile? UploadFile { get; set; }
    }
}
