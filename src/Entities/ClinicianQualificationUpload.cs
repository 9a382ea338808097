/*
 * A form upload of one qualification: the user, the qualification id, a description and the posted
 * file.
 */
using Microsoft.AspNetCore.Http;

namespace DORNEVIO.Entities
{
    public class ClinicianQualificationUpload
    {
        public int UserId { get; set; }
        public int QualificationId { get; set; }
        public string? Description { get; set; }
        public IFormFile? File { get; set; }
    }
}
