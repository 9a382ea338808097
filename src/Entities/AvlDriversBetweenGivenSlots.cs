/*
 * Keyless row for a driver available in a given time range, with licence details and an optional
 * ambulance id. EF Core reads it but never saves it.
 */
using Microsoft.EntityFrameworkCore;

namespace DORNEVIO.Entities;

[Keyless]
public partial class AvlDriversBetweenGivenSlots
{
    public int UserId { get; set; }

    public string UserName { get; set; } = null!;

    public string Mobile { get; set; } = null!;

    public string DrivingLicenceNumber { get; set; } = null!;

    public string LiecenceType { get; set; } = null!;

    public string ValidityDate { get; set; } = null!;

    public string Status { get; set; } = null!;

    public int? AmbulanceId { get; set; }

}
