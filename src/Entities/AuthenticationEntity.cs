/*
 * Holds request shapes for signing in, changing a password, and setting a password with a token.
 * The classes carry data only and call nothing.
 */
namespace DORNEVIO.Entities
{
    public class AuthenticationEntity
    {
    }
    public class LoginEntity
    {
        /// <summary>
        /// These three identifiers start as empty strings rather than null when a caller leaves
        /// them unset.
        /// </summary>
        public string Email { get; set; } = "";
        public string Mobile { get; set; } = "";
        public string ClinicianId { get; set; } = "";
        public bool? IsPatient { get; set; }
        public string Password { get; set; }
    }

    public class UpdatePasswordEntity
    {
        public string CurrentPassword { get; set; }
        public string NewPassword { get; set; }
    }

    public class ServerClass
    {
        public string ServerName { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string ClinicianId { get; set; }
        /// <summary>
        /// This is a plain bool, so it reads false when unset, unlike the nullable IsPatient on
        /// LoginEntity.
        /// </summary>
        public bool IsPatient { get; set; }
    }


    public class PasswordClass
    {
        public string Token { get; set; }
        public string Password { get; set; }
    }
}
