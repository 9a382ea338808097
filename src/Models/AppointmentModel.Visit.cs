/*
 * Updates one existing Appointments row as a visit goes through allocation, travel and the visit
 * itself. Each method finds the row by AppointmentId and returns the no-data message when there is
 * none. It then sets its fields, stamps UpdatedDate and saves once; any exception is logged and
 * returned as a failed save. AddAppointmentResources and SchedulaAppointmentreason overwrite every
 * field they handle, even with null. The timing methods change a field only when a value is sent,
 * so they can be called again as times become known. Any of them can change Status.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers.JWT;
using Serilog;
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace DORNEVIO.Models
{
    public partial class AppointmentModel
    {
        /// <summary>
        /// Allocates the appointment: its times, driver, status and additional charges, and one
        /// AppointmentResources row a clinician in Resources (they replace the clinicians allocated
        /// before; with no Resources sent, the clinicians stay as they are).
        /// </summary>
        public Ret AddAppointmentResources(AppointmentResourceInfo entity, JwtStatus jwData)
        {
            try
            {
                var appointment = db.Appointments.Where(x => x.AppointmentId == entity.AppointmentId).FirstOrDefault();
                if (appointment == null)
                {
                    return new Ret() { status = false, message = NoDataMessage() };
                }

                // These are copied as sent, with no null check. A null StartTime, DriverId or
                // Status clears what was stored, so a caller must send the full allocation each
                // time.
                appointment.StartTime = entity.StartTime;
                appointment.EndTime = entity.EndTime;
                appointment.DriverId = entity.DriverId;
                appointment.Status = entity.Status;
                appointment.AdditionalCharges = entity.AdditionalCharges;
                appointment.AdditionalChargesReason = entity.AdditionalChargesReason;
                appointment.UpdatedDate = DateTime.Now;

                // Only a null Resources keeps the clinicians; an empty list removes all of them
                // and adds none.
                if (entity.Resources != null)
                {
                    // This replaces all providers as SaveScheduleServices does, but with any
                    // number of clinicians. A service can therefore get several provider rows and
                    // appear once per clinician in the service lists.
                    db.AppointmentResources.RemoveRange(db.AppointmentResources.Where(x => x.AppointmentId == entity.AppointmentId));
                    foreach (var resource in entity.Resources)
                    {
                        db.AppointmentResources.Add(new AppointmentResourcesEntity() { AppointmentId = entity.AppointmentId, ClinicianId = resource.ClinicianId });
                    }
                }
                // One save writes the field changes and the resource rows together.
                db.SaveChanges();
                return new Ret() { status = true, message = SaveSuccessMessage(0, "Appointment resources") };
            }
            catch (Exception ex)
            {
                Log.Information("AddAppointmentResources at " + DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret() { status = false, message = FailedSaveMessage() };
            }
        }

        /// <summary>
        /// Records the visit's start and end times (each only when sent), and its status when one is sent.
        /// </summary>
        public Ret UpdateTiming(updateTimingEntity entity, JwtStatus jwData)
        {
            try
            {
                var appointment = db.Appointments.Where(x => x.AppointmentId == entity.AppointmentId).FirstOrDefault();
                if (appointment == null)
                {
                    return new Ret() { status = false, message = NoDataMessage() };
                }

                // ?? keeps the stored value when the request leaves a time null, so a call that
                // sends only endTime completes a start recorded earlier. A time can't be cleared
                // this way.
                appointment.StartTime = entity.startTime ?? appointment.StartTime;
                appointment.EndTime = entity.endTime ?? appointment.EndTime;
                // An empty Status counts as a missing one, so this method can't blank the status.
                if (!string.IsNullOrEmpty(entity.Status))
                {
                    appointment.Status = entity.Status;
                }
                appointment.UpdatedDate = DateTime.Now;
                db.SaveChanges();
                return new Ret() { status = true, message = "Appointment timing updated successfully" };
            }
            catch (Exception ex)
            {
                Log.Information("UpdateTiming at " + DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret() { status = false, message = FailedSaveMessage() };
            }
        }

        /// <summary>
        /// Records the clinician's in and out times (each only when sent, so checking in and checking
        /// out can be two calls), and the status when one is sent.
        /// </summary>
        public Ret UpdateInOutTiming(updateTimingEntity entity)
        {
            try
            {
                var appointment = db.Appointments.Where(x => x.AppointmentId == entity.AppointmentId).FirstOrDefault();
                if (appointment == null)
                {
                    return new Ret() { status = false, message = NoDataMessage() };
                }

                // Example: a first call with InTime set and OutTime null records the check-in. A
                // second call with only OutTime keeps that InTime and adds the check-out.
                appointment.InTime = entity.InTime ?? appointment.InTime;
                appointment.OutTime = entity.OutTime ?? appointment.OutTime;
                if (!string.IsNullOrEmpty(entity.Status))
                {
                    appointment.Status = entity.Status;
                }
                appointment.UpdatedDate = DateTime.Now;
                db.SaveChanges();
                return new Ret() { status = true, message = "In and out time updated successfully" };
            }
            catch (Exception ex)
            {
                Log.Information("UpdateInOutTiming at " + DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret() { status = false, message = FailedSaveMessage() };
            }
        }

        /// <summary>
        /// Records the driver's in and out times, from InTime and OutTime, as UpdateInOutTiming does
        /// for the clinician.
        /// </summary>
        public Ret UpdateDriverInOutTiming(updateTimingEntity entity)
        {
            try
            {
                var appointment = db.Appointments.Where(x => x.AppointmentId == entity.AppointmentId).FirstOrDefault();
                if (appointment == null)
                {
                    return new Ret() { status = false, message = NoDataMessage() };
                }

                // The request's InTime and OutTime fields are reused here and stored in the driver
                // columns, so the clinician's InTime and OutTime stay untouched.
                appointment.DriverInTime = entity.InTime ?? appointment.DriverInTime;
                appointment.DriverOutTime = entity.OutTime ?? appointment.DriverOutTime;
                if (!string.IsNullOrEmpty(entity.Status))
                {
                    appointment.Status = entity.Status;
                }
                appointment.UpdatedDate = DateTime.Now;
                db.SaveChanges();
                return new Ret() { status = true, message = "Driver in and out time updated successfully" };
            }
            catch (Exception ex)
            {
                Log.Information("UpdateDriverInOutTiming at " + DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret() { status = false, message = FailedSaveMessage() };
            }
        }

        /// <summary>
        /// Records the start (setting off) and arrival times from JSON {AppointmentId, StartedTime,
        /// ArrivalTime, Status}; each only when sent.
        /// </summary>
        public Ret UpdateStartArrivalTime(JsonEntity entity, JwtStatus jwData)
        {
            try
            {
                // AsObject throws for a JSON array or a single value, and the catch turns that
                // into a failed save. Lookups on this object are case-sensitive, unlike the reads
                // in SaveNewAppointments, so "appointmentId" is not found.
                JsonObject json = JsonObject.Parse(JsonSerializer.Serialize(entity.JsonString)).AsObject();
                // A missing AppointmentId gives a null string, which Convert.ToInt32 turns into 0,
                // so the lookup below is for Id 0. Text that is not a number throws
                // FormatException and gives the failed-save message.
                int appointmentId = Convert.ToInt32(json["AppointmentId"]?.ToString());

                var appointment = db.Appointments.Where(x => x.AppointmentId == appointmentId).FirstOrDefault();
                if (appointment == null)
                {
                    return new Ret() { status = false, message = NoDataMessage() };
                }

                // A missing or JSON-null property gives null and keeps the stored value. Any other
                // value is stored as its text, so a JSON number 930 is stored as "930".
                appointment.StartedTime = json["StartedTime"]?.ToString() ?? appointment.StartedTime;
                appointment.ArrivalTime = json["ArrivalTime"]?.ToString() ?? appointment.ArrivalTime;
                // The first read only guards against a missing or empty Status; the second one
                // stores it.
                if (!string.IsNullOrEmpty(json["Status"]?.ToString()))
                {
                    appointment.Status = json["Status"].ToString();
                }
                appointment.UpdatedDate = DateTime.Now;
                db.SaveChanges();
                return new Ret() { status = true, message = "Start and arrival time updated successfully" };
            }
            catch (Exception ex)
            {
                Log.Information("UpdateStartArrivalTime at " + DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret() { status = false, message = FailedSaveMessage() };
            }
        }

        /// <summary>
        /// Stores the reschedule reason (and the reschedule text) on the appointment Id.
        /// </summary>
        public Ret SchedulaAppointmentreason(ScheduleReason entity)
        {
            try
            {
                // The Id of ScheduleReason is the AppointmentId.
                var appointment = db.Appointments.Where(x => x.AppointmentId == entity.Id).FirstOrDefault();
                if (appointment == null)
                {
                    return new Ret() { status = false, message = NoDataMessage() };
                }

                // Both values are copied as sent, so leaving either out clears it. This method
                // changes no times.
                appointment.RescheduleReason = entity.reasonToReschedule;
                appointment.Reschedule = entity.reschedule;
                appointment.UpdatedDate = DateTime.Now;
                db.SaveChanges();
                return new Ret() { status = true, message = SaveSuccessMessage(0, "Reschedule reason") };
            }
            catch (Exception ex)
            {
                Log.Information("SchedulaAppointmentreason at " + DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret() { status = false, message = FailedSaveMessage() };
            }
        }
    }
}
