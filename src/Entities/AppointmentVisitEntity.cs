/*
 * Keyed encounter details for an appointment: service start and end, place and type of service,
 * encounter type and notes. The service dates are stored as strings.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities;
public class AppointmentVisitEntity
{
    [Key]
    public int Id { get; set; }
    public int AppointmentId { get; set; }
    public string? ServiceStartDate { get; set; }
    public string? ServiceEndDate { get; set; }
    public string? PlaceOfService { get; set; }
    public string? TypeOfService { get; set; }
    public string? EncounterType { get; set; }
    public string? EncounterNotes { get; set; }
}
