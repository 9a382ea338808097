/*
 * A keyless query row with a user's id, name, contact fields, birth date, gender, MRN and national
 * id. EF Core reads it without tracking it.
 */
using Microsoft.EntityFrameworkCore;

namespace DORNEVIO.Entities;

[Keyless]
public partial class PatientDetailsInfo
{
    public int UserId { get; set; }
    public string? UserName { get; set; }
    public string? Email { get; set; }
    public string? Mobile { get; set; }
    public string? DOB { get; set; }
    public string? Gender { get; set; }
    public string? PatientMRN { get; set; }
    public string? NationalId { get; set; }
}
