/*
 * A bank lookup row with English and Arabic names. CreatedDate takes the local time when the
 * object is built, Status starts as "Active", and UpdatedDate stays null until set.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class BankEntity
    {
        [Key]
        public int Id { get; set; }
        public string BankName { get; set; }
        public string ArabicName { get; set; }
        public int AddedBy { get; set; }
        public DateTime? CreatedDate { get; set; } = DateTime.Now;
        public DateTime? UpdatedDate { get; set; }
        public string Status { get; set; } = "Active";
    }
}
