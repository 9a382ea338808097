/*
 * Keyless row for a physician available in a given time range, with contact, role, status and
 * credential fields. EF Core reads it but never saves it.
 */
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;

namespace DORNEVIO.Entities;

[Keyless]
public partial class AvlPhysiciansBetweenGivenSlots
{
    public int UserId { get; set; }

    public string UserName { get; set; } = null!;

    public string Email { get; set; } = null!;

    public string Mobile { get; set; } = null!;

    public string DOB { get; set; } = null!;
  
    public int RoleId { get; set; }

    public int? AddedBy { get; set; }  

    public string Status { get; set; } = null!;

	public string TermsCondStatus { get; set; } = null!;

	public int? CredStatus { get; set; }
    /// <summary>
    /// Neither initialised nor nullable, so it is null until set.
    /// </summary>
    public string Image { get; set; } 

    public string Gender { get; set; } = null!;

    public bool? IsPasswordChange { get; set; }


    /// <summary>
    /// A nullable list; null means no list was assigned.
    /// </summary>
    public List<ClinicianVacation>? clinicianVacations { get; set; }

    public int? SpecialityId { get; set; }
    /// <summary>
    /// A string, unlike the integer UserId.
    /// </summary>
    public string ClinicianId { get; set; } = null!;

}
