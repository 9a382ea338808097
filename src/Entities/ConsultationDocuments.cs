/*
 * Keyed record of a consultation document for an appointment that holds the stored file name
 * rather than the file itself.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities;
public class ConsultationDocuments
{
    [Key]
    public int Id { get; set; }
    public int AppointmentId { get; set; }
    public string? Description { get; set; }
    public string? FileName { get; set; }
    public int? AddedBy { get; set; }
    public DateTime? CreatedDate { get; set; } = DateTime.Now;
}
