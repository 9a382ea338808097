namespace DORNEVIO.Entities
{
    /// <summary>
    /// A patient registering themself (no token): the Users row and the PatientDetails row.
    /// Email and Mobile arrive as plain text; they are stored encrypted, as is the password.
    /// </summary>
    public class RegisterPatientEntity
    {
        public string? UserName { get; set; }
        public string? UserArabicName { get; set; }
        public string? Email { get; set; }
        public string? Mobile { get; set; }
        public string? alternateMobileNumber { get; set; }
        public string? Password { get; set; }
        public string? DOB { get; set; }
        public string? Gender { get; set; }
        public string? NationalId { get; set; }
        public string? PatientType { get; set; }
        public string? MaritalStatus { get; set; }
        public string? City { get; set; }
        public string? Country { get; set; }
        public string? Age { get; set; }
    }
}
