/*
 * A form upload carrying a single document file, null when none was posted.
 */
using Microsoft.AspNetCore.Http;

namespace DORNEVIO.Entities
{
    public class WhatsappDocs
    {
        public IFormFile? Document { get; set; }
    }
}
