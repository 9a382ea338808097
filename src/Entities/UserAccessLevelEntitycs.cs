/*
 * Access links for a user group, keyed by UserAccessLevelId, with all links of a row in one
 * string.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class UserAccessLevelEntitycs
    {
        [Key]
        public int UserAccessLevelId { get; set; }
        public string? AccessLinks { get; set; }
        public int? GroupId { get; set; }
    }
}
