/*
 * Keyless set of appointment counts for a dashboard, read from a query and never saved.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORNEVIO.Entities;
[Keyless]
public class AppointmentDashboard
{
    /// <summary>
    /// Non-nullable, unlike the other counts, so the query has to return a number for it.
    /// </summary>
    public int TotalAppointments { get; set; }
    public int? TotalPatients { get; set; }
    public int? Confirmed { get; set; }
    public int? Completed { get; set; }
    public int? WaitList { get; set; }
    public int? Cancelled { get; set; }

}
