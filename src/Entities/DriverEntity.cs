/*
 * DriverEntity is a driver row keyed by DriverId, tied to an ambulance by a required AmbulanceId
 * and to a user by an optional UserId. DriverClass has the same fields plus ProviderId, but it is
 * keyless, so EF Core can fill it from a query and never saves it.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class DriverEntity
    {
        [Key]
        public int DriverId { get; set; }
        public string Name { get; set; }
        public string Gender { get; set; }
        public string Category { get; set; }
        public string LicenceId { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public string LicenceType { get; set; }
        public string ActiveStatus { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.Now;
        public DateTime? UpdatedDate { get; set; }
        public int? AddedBy { get; set; }
        public int AmbulanceId { get; set; }
        public int? UserId { get; set; }
    }

    [Keyless]
    public class DriverClass
    {
        /// <summary>
        /// The id is nullable here, unlike the key on DriverEntity.
        /// </summary>
        public int? DriverId { get; set; }
        public string ProviderId {  get; set; }
        public string Name { get; set; }
        public string Gender { get; set; }
        public string Category { get; set; }
        public string LicenceId { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public string LicenceType { get; set; }
        public string ActiveStatus { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.Now;
        public DateTime? UpdatedDate { get; set; }
        public int? AddedBy { get; set; }
        public int AmbulanceId { get; set; }
        /// <summary>
        /// UserId is a non-nullable int here, while DriverEntity.UserId is nullable, so a row with
        /// a null UserId cannot be read into this property.
        /// </summary>
        public int UserId { get; set; }
    }
}
