/*
 * Saved record of a clinical photograph for an appointment that stores only the file name,
 * description and who added it. CreatedDate defaults to local time.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities;
public class ClinicalPhotographyEntity
{
    [Key]
    public int Id { get; set; }
    public int AppointmentId { get; set; }
    public string? Description { get; set; }
    public string? FileName { get; set; }
    public int? AddedBy { get; set; }
    public DateTime? CreatedDate { get; set; } = DateTime.Now;
}
