/*
 * Links clinicians to appointments. AppointmentResourcesEntity is the keyed row and
 * AppointmentResourcesList carries only a clinician id. AppointmentResourceInfo groups an
 * appointment's times, driver, status and extra charges with a list of those ids.
 */
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities;

public partial class AppointmentResourcesEntity
{
    [Key]
    public int Id { get; set; }

    public int AppointmentId { get; set; }

    public int ClinicianId { get; set; }
}

[Keyless]
public partial class AppointmentResourcesList
{ 
    public int ClinicianId { get; set; }
}

[Keyless]
public partial class AppointmentResourceInfo
{     

    public int AppointmentId { get; set; }

    public string? StartTime { get; set; }

    public string? EndTime { get; set; }
    public int? DriverId { get; set; }
    public string? Status { get; set; }
  
    public decimal? AdditionalCharges { get; set; }
    public string? AdditionalChargesReason { get; set; }
    /// <summary>
    /// Not initialised, so it is null until a list is assigned.
    /// </summary>
    public List<AppointmentResourcesList> Resources { get; set; }
}
