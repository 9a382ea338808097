/*
 * A relation name in a lookup list. A new object starts Active, with CreatedDate set to the local
 * time of its construction.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class RelationEntity
    {
        [Key]
        public int Id { get; set; }
        public string? RelationName { get; set; }
        public string Status { get; set; } = "Active";
        public int AddedBy { get; set; }
        public DateTime? CreatedDate { get; set; } = DateTime.Now;
        public DateTime? UpdatedDate { get; set; }
    }
}
