/*
 * Keyed prescription record for an appointment that also carries doctor notes, an ICD code, lab
 * test suggestions and sale details.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities;
public class AppointmentPrescriptionEntity
{
    [Key]
    public int Id { get; set; }

    public string? Prescription { get; set; }
    public string? Description { get; set; }
    public int AppointmentId { get; set; }
    public string? FollowUpdate { get; set; }
    public string? AdmissionRequired { get; set; }
    public int? AddedBy { get; set; }
    public DateTime CreatedDate { get; set; } = DateTime.Now;
    /// <summary>
    /// Has no default, so it stays DateTime.MinValue until assigned, unlike CreatedDate.
    /// </summary>
    public DateTime UpdatedDate { get; set; }
    /// <summary>
    /// Starts at 0 unless set.
    /// </summary>
    public int? SaleStatus { get; set; } = 0;
    public int? SaleBy { get; set; }
    public DateTime? SaleDate { get; set; }
    public string? DoctorNotes { get; set; }
    public string? ICDCode { get; set; }
    public string? LabTestSuggestion { get; set; }


}
