/*
 * A Users row keyed by UserId, with login, profile, role and group, status flags, image and audit
 * fields. RoleId, AddedBy and CreatedDate are non-nullable, and CreatedDate has no default.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class UserEntity
    {
        [Key]
        public int UserId { get; set; }
        public string? UserName { get; set; }
        /// <summary>
        /// Like Mobile and Password, this holds the Base64 from CommonLogic.Encrypt. Because that
        /// output is the same for the same text, a stored value can be found by encrypting the
        /// input and comparing.
        /// </summary>
        public string? Email { get; set; }
        public string? Password { get; set; }
        public string? Mobile { get; set; }
        public string? DOB { get; set; }
        public int RoleId { get; set; }
        public int? GroupId { get; set; }
        public string? Status { get; set; }
        public string? TermsCondStatus { get; set; }
        public int? CredStatus { get; set; }
        public string? Image { get; set; }
        public string? Gender { get; set; }
        public bool? IsPasswordChange { get; set; }
        public string? alternateMobileNumber { get; set; }
        public string? UserArabicName { get; set; }
        public int AddedBy { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }
}
