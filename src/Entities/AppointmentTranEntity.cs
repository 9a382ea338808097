/*
 * Keyed row that stores raw JSON content for an appointment, with who added it and when; both
 * dates stay null unless set.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities;
public class AppointmentTranEntity
{
    [Key]
    public int Id { get; set; }
    public int AppointmentId { get; set; }
    public string? JsonContent { get; set; }
    public int? AddedBy { get; set; }
    public DateTime? CreatedDate { get; set; }
    public DateTime? UpdatedDate { get; set; }
   
}
