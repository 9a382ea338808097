/*
 * Keyed promotional offer record, plus a one-field OnlyId holder for passing a bare integer id.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class OfferEntity
    {
		[Key]
        public int OfferId { get; set; }
        public string? OfferName { get; set; }
        public int? AddedBy { get; set; }
        public string Status { get; set; } = "Active";
        /// <summary>
        /// Both dates are nullable but default to the local time at construction, so a new offer
        /// has them set unless they are cleared.
        /// </summary>
        public DateTime? CreatedDate { get; set; } = DateTime.Now;
        public DateTime? UpdatedDate { get; set; } = DateTime.Now;
        public string? OfferDescrption { get; set; }
        public string? OfferFrom { get; set; }
        public string? OfferTo { get; set; }
        public string? Image { get; set; }

    }

    public class OnlyId
    {
        public int Id { get; set; }
    }
}
