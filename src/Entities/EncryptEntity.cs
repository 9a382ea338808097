/*
 * Keyless result shape holding three nullable contact fields, read from a query rather than
 * tracked by key.
 */
using Microsoft.EntityFrameworkCore;

namespace DORNEVIO.Entities
{
    [Keyless]
    public class EncryptEntity
    {
        public string? Email { get; set; }
        public string? Mobile { get; set; }
        public string? Address { get; set; }
    }
}
