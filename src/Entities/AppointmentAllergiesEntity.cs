/*
 * Stores one allergy and its reaction as a keyed row, linked to an appointment by AppointmentId.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities;
public class AppointmentAllergiesEntity
{
    [Key]
    public int Id { get; set; }
    public int AppointmentId { get; set; }
    public string? Allergy { get; set; }
    public string? Reaction { get; set; }
    
}
