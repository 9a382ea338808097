/*
 * A brand lookup row with an Arabic name. New objects get the local time as CreatedDate and
 * "Active" as Status, while UpdatedDate remains null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class BrandEntity
    {
        [Key]
        public int Id { get; set; }
        public string Brand { get; set; }
        public string ArabicName { get; set; }
        public int AddedBy { get; set; }
        public DateTime? CreatedDate { get; set; } = DateTime.Now;
        
        public DateTime? UpdatedDate { get; set; }
        public string Status { get; set; } = "Active";
    }
}
