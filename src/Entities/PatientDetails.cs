/*
 * A patient's detail row keyed by its own Id. It holds identity numbers, address, contacts, family
 * link, employment, insurance, body measures, referral, tax and payment fields. Nearly all of them
 * are free text, including Age, Height and Weight. Only AddedBy and CreatedDate are non-nullable
 * besides the key. It is the PatientDetails row that RegisterPatientEntity fills alongside the
 * Users row.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class PatientDetails
    {
        /// <summary>
        /// This is the row's own key. The link to the patient is the nullable PatientId, so a row
        /// may exist without that link.
        /// </summary>
        [Key]
        public int Id { get; set; }
        public int? PatientId { get; set; }
        public int? FamilyHeadId { get; set; }
        public string? PatientMRN { get; set; }
        public string? PatientFileNo { get; set; }
        public string? PatientType { get; set; }
        public string? PatientCategory { get; set; }
        public string? SSN { get; set; }
        public string? MaritalStatus { get; set; }
        public string? City { get; set; }
        public string? State { get; set; }
        public string? Zip { get; set; }
        public string? Country { get; set; }
        public string? AddressType { get; set; }
        public string? Address1 { get; set; }
        public string? Address2 { get; set; }
        public string? NationalAddress { get; set; }
        public string? Cluster { get; set; }
        /// <summary>
        /// It is spelled differently from PatientAddressEntity.NeighbourhoodDistrict. Copying
        /// between the two types has to map these names by hand.
        /// </summary>
        public string? NeighbourhodDistric { get; set; }
        public string? PHC { get; set; }
        public string? MotherName { get; set; }
        public string? EmergencyContact { get; set; }
        public string? EmergencyPhone { get; set; }
        public string? HomePhone { get; set; }
        public string? WorkPhone { get; set; }
        public string? MobilePhone { get; set; }
        public string? ContactEmail { get; set; }
        public string? ContactPersonName { get; set; }
        public string? UniqueFamilyIdentifier { get; set; }
        public string? EmployeementStatus { get; set; }
        public string? Elgibility { get; set; }
        public string? HealthInsurance { get; set; }
        public string? InsuranceCompany { get; set; }
        public string? LanguageKnown { get; set; }
        public string? Profession { get; set; }
        public string? EducationStatus { get; set; }
        /// <summary>
        /// Height, Weight and Age are text, so no unit, number or range is enforced by this type.
        /// </summary>
        public string? Height { get; set; }
        public string? Weight { get; set; }
        public string? LevelOfActivity { get; set; }
        public string? EmpType { get; set; }
        public string? NationalId { get; set; }
        public string? HealthInfo { get; set; }
        public string? Age { get; set; }
        public string? AgeCategory { get; set; }
        public string? NafeesId { get; set; }
        public string? SourceOfReferral { get; set; }
        public string? TaxID { get; set; }
        public string? Taxable { get; set; }
        public string? Grade { get; set; }
        public string? CR { get; set; }
        public string? Passport { get; set; }
        public string? PaymentType { get; set; }
        public string? Provider3PL { get; set; }
        public string? Providers { get; set; }
        public int AddedBy { get; set; }
        /// <summary>
        /// There is no default here, so CreatedDate stays 0001-01-01 unless the caller sets it.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }
}
