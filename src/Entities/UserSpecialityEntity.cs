/*
 * A link row keyed by its own id; each row pairs one user with one speciality.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class UserSpecialityEntity
    {
        [Key]
        public int UserSpecialityId { get; set; }
        public int UserId { get; set; }
        public int SpecialityId { get; set; }
    }
}
