/*
 * A keyless query row: one member of a family head, with the member's name and relation. EF Core
 * reads it without tracking it.
 */
using Microsoft.EntityFrameworkCore;

namespace DORNEVIO.Entities;

[Keyless]
public partial class GetFamilyMembersEntity
{
    public int? FamilyHeadId { get; set; }
    public int MemberId { get; set; }
    public string? UserName { get; set; }
    public string? Relation { get; set; }
}
