using System.Collections.Generic;

namespace DORNEVIO.Entities
{
    /// <summary>
    /// A user or clinician as the admin saves it: the Users row, the ClinicianDetails row and the
    /// portfolios the clinician serves. UserId 0 creates the user. Email and Mobile arrive as plain
    /// text; they are stored encrypted.
    /// </summary>
    public class UserCollection
    {
        public int UserId { get; set; }
        public string? UserName { get; set; }
        public string? UserArabicName { get; set; }
        public string? Email { get; set; }
        public string? Mobile { get; set; }
        public string? alternateMobileNumber { get; set; }
        public string? DOB { get; set; }
        public string? Gender { get; set; }
        public int RoleId { get; set; }
        public int? GroupId { get; set; }
        public string? ClinicianId { get; set; }
        public int? SpecialityId { get; set; }
        public int? SubSpecialityId { get; set; }
        public int? EmploymentTypeId { get; set; }
        public int? LocationId { get; set; }
        public string? PtType { get; set; }
        public string? Description { get; set; }
        public List<int>? PortfolioIds { get; set; }
    }
}
