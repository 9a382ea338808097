/*
 * A link from a family head to a member by their ids, with the relation name. It also records who
 * added and last updated the link and when, and CreatedDate has no default.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class UserFamilyMembersEntity
    {
        [Key]
        public int Id { get; set; }
        public int FamilyHeadId { get; set; }
        public int MemberId { get; set; }
        public string? Relation { get; set; }
        public int AddedBy { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }
}
