/*
 * Patient profile bag with no [Key] or [Keyless] marking, grouping identity, contact, address,
 * demographic, insurance and billing details, nearly all as nullable strings. A few members carry
 * defaults: GroupId starts at 7 and Provider3PL at "No", so a new instance is not blank in those.
 * Address data appears twice, as flat fields and as an optional nested PatientAddressEntity.
 */
namespace DORNEVIO.Entities
{
    public class PatientEntity
    {
        /// <summary>
        /// UserId and RoleId are non-nullable ints, so an unset instance reports 0 for both rather
        /// than null.
        /// </summary>
        public int UserId { get; set; }
        public int? GroupId { get; set; } = 7;
        public string? UserName { get; set; }
        public string? Email { get; set; }
        public string? Mobile { get; set; }
        /// <summary>
        /// DOB is text, and Age further down is text too; this class never derives one from the
        /// other.
        /// </summary>
        public string? DOB { get; set; }
        public int RoleId { get; set; }
        public int? OrganizationId { get; set; }
        public int? HospitalId { get; set; }
        public string? Gender { get; set; }
        public string? Address { get; set; }
        public string? SSN { get; set; }
        public string? MaritalStatus { get; set; }
        public string? City { get; set; }
        public string? State { get; set; }
        public string? Zip { get; set; }
        public string? Nationality { get; set; }
        public string? AddressType { get; set; }
        public string? Address1 { get; set; }
        public string? Address2 { get; set; }
        public string? Country { get; set; }
        public string? MotherName { get; set; }
        public string? EmergencyContact { get; set; }
        public string? EmergencyPhone { get; set; }
        public string? HomePhone { get; set; }
        public string? WorkPhone { get; set; }
        public string? MobilePhone { get; set; }
        public string? ContactEmail { get; set; }
        public string? NationalAddress { get; set; }
        public string? Cluster { get; set; }
        public string? NeighbourhodDistric { get; set; }
        public string? PHC { get; set; }
        public string? UniqueFamilyIdentifier { get; set; }
        public string? EmployeementStatus { get; set; }
        public string? Elgibility { get; set; }
        public string? HealthInsurance { get; set; }
        public string? LanguageKnown { get; set; }
        public string? Profession { get; set; }
        public string? EducationStatus { get; set; }
        /// <summary>
        /// Height and Weight are strings, so any units or formatting come with the value as
        /// supplied.
        /// </summary>
        public string? Height { get; set; }
        public string? Weight { get; set; }
        public string? LevelOfActivity { get; set; }
        public string? InsuranceCompany { get; set; }
        public string? EmpType { get; set; }
        public string? NationalId { get; set; }
        public string? HealthInfo { get; set; }
        /// <summary>
        /// Nullable flag, so null, true and false are three distinct states here.
        /// </summary>
        public bool? IsPasswordChange { get; set; }
        /// <summary>
        /// The nested address object is optional and independent of the flat Address, Address1,
        /// Address2, City, State, Zip and Country fields above.
        /// </summary>
        public PatientAddressEntity? PatientAddress { get; set; }
        public string? alternateMobileNumber { get; set; }
        public string Provider3PL { get; set; } = "No";
        public string? UserArabicName { get; set; }
        public string? AgeCategory { get; set; }
        public string? PatientType { get; set; }
        public string? PatientCategory { get; set; }
        public string? NafeesId { get; set; }
        public string? SourceOfReferral { get; set; }
        public string? TaxID { get; set; }
        public string? Taxable { get; set; }
        public string? Grade { get; set; }
        public string? PatientFileNo { get; set; }
        public string? CR { get; set; }
        public string? Passport { get; set; }
        public string? ContactPersonName { get; set; }
        public string? PaymentType { get; set; }
        public string? Age { get; set; }
        public string? Providers { get; set; }

    }
}
