/*
 * An ambulance record keyed by AmbulanceId and mapped through the [Key] attribute. Most columns
 * are nullable. Only the key, Year, AddedBy and CreatedDate are non-nullable, and they fall back
 * to 0 or DateTime.MinValue when they are not set.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class AmbulanceEntity
    {
        [Key]
        public int AmbulanceId { get; set; }
        public string? Name { get; set; }
        public string? RegNumber { get; set; }
        public int? VehicleId { get; set; }
        public string? VehicleType { get; set; }
        public string? OwnerType { get; set; }
        public int? OwnerId { get; set; }
        public string? Company { get; set; }
        public string? Plate_Eng { get; set; }
        public string? Plat_Ar { get; set; }
        public string? Brand { get; set; }
        public string? Category { get; set; }
        public int Year { get; set; }
        public string? Chassis_Number { get; set; }
        public string? Insured { get; set; }
        public int? FinanceId { get; set; }
        public DateTime? FitnessValidityDate { get; set; }
        public DateTime? LeaseStartDate { get; set; }
        public DateTime? LeaseEndDate { get; set; }
        public DateTime? Vehicle_Inspection_Expiry_Date { get; set; }
        public int AddedBy { get; set; }
        /// <summary>
        /// This property has no initializer, unlike the entities that default CreatedDate to
        /// DateTime.Now. The caller must assign it, or it stays at 0001-01-01.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }
}
