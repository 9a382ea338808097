/*
 * A request body with a user's id, name, date of birth and gender.
 */
namespace DORNEVIO.Entities
{
    public class UserProfileEntity
    {
        public int UserId { get; set; }
        public string? UserName { get; set; }
        public string? DOB { get; set; }
        public string? Gender { get; set; }
    }
}
