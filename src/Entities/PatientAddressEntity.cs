/*
 * One address of a patient, keyed by PatientAddressId, with its type, coordinates, area fields,
 * pin code and city. Lat and Lng are strings, so they are not checked as numbers.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class PatientAddressEntity
    {
        [Key]
        public int PatientAddressId { get; set; }
        public int PatientId { get; set; }
        public string? Address { get; set; }
        public string? AddressType { get; set; }
        public string? Lat { get; set; }
        public string? Lng { get; set; }
        public string? Cluster { get; set; }
        public string? NeighbourhoodDistrict { get; set; }
        public string? NationalAddress { get; set; }
        public string? PinCode { get; set; }
        public string? City { get; set; }
    }
}
