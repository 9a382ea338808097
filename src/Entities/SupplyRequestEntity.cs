/*
 * A request for a whole-number quantity of one item, with status and requester. ApprovedDate and
 * ApprovedBy are nullable and stay null until they are set. CreatedDate has no default.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class SupplyRequestEntity
    {
        [Key]
        public int SupplyRequestId { get; set; }
        public string? ItemCode { get; set; }
        public string? Description { get; set; }
        public int Quantity { get; set; }
        public string? Status { get; set; }
        public int AddedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ApprovedDate { get; set; }
        public int? ApprovedBy { get; set; }
    }
}
