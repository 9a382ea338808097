/*
 * A request body assigning a user to a group; a null GroupId names no group.
 */
namespace DORNEVIO.Entities
{
    public class GroupAssign
    {
        public int UserId { get; set; }
        public int? GroupId { get; set; }
    }
}
