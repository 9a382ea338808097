/*
 * A form upload pairing an Id with one image file.
 */
using Microsoft.AspNetCore.Http;

namespace DORNEVIO.Entities
{
    public class ProfilePhoto
    {
        public int Id { get; set; }
        public IFormFile? Image { get; set; }
    }
}
