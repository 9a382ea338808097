/*
 * FavouriteMedicineEntity links a medicine to the user in AddedBy, and both links are nullable.
 * FavouriteMedicineInfo is a keyless shape that returns the ids as one string, MedicineIds.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class FavouriteMedicineEntity
    {
        [Key]
        public int Id { get; set; }
        public int? MedicineId { get; set; }
        public DateTime? CreatedDate { get; set; } = DateTime.Now;
        public int? AddedBy { get; set; }
    }
    [Keyless]
    public class FavouriteMedicineInfo
    {
        public string MedicineIds { get; set; }
    }
}
