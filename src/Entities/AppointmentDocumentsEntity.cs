/*
 * Saved record of an appointment document that keeps only the stored file name and a description.
 * Creation time defaults to local time at construction.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities;
public class AppointmentDocumentsEntity
{
    [Key]
    public int Id { get; set; }
    public int AppointmentId { get; set; }
    public string? Description { get; set; }
    public string? FileName { get; set; }
    public int? AddedBy { get; set; }
    public DateTime? CreatedDate { get; set; } = DateTime.Now;
}
