/*
 * A user group by name, keyed by GroupId. A new object starts Active.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class UserGroup
    {
        [Key]
        public int GroupId { get; set; }
        public string? GroupName { get; set; }
        public string Status { get; set; } = "Active";
    }
}
