/*
 * Keyed vital-signs row for an appointment.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities;
public class AppointmentVitalsEntity
{
    [Key]
    public int Id { get; set; }

    public int AppointmentId { get; set; }
    /// <summary>
    /// Blood pressure is kept both as text here and as an integer in BPValue; BMI holds whole
    /// numbers only.
    /// </summary>
    public string? BP { get; set; }
    public string? Height { get; set; }
    public int? BPValue { get; set; }
    public int? BMI { get; set; }
    public string? Weight { get; set; }
    public string? Temperature { get; set; }
    public string? Respiratory { get; set; }
    public string? Pulse { get; set; }

}
