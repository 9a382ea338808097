/*
 * A request body carrying a user id and the text for that user's TermsCondStatus.
 */
namespace DORNEVIO.Entities
{
    public class TermsConditionStatus
    {
        public int UserId { get; set; }
        public string? TermsCondStatus { get; set; }
    }
}
