/*
 * Books appointments and lists them as one row per service. SaveNewAppointments turns one request
 * into one Appointments row per requested service and links them by BookingId;
 * SaveScheduleServices later sets times, a provider and Confirmed on those rows. Each read method
 * builds a filter on db.Appointments and passes it to ServiceList, which runs ServiceRows and
 * wraps the result in a Ret. AppointmentsSeenBy can narrow the filter to the token user's own
 * rows, and Scheduled can narrow it to rows with a start time. The queries stay IQueryable until
 * ServiceList or GetAppointmentServiceById materializes them, so each whole filter runs as one
 * database query.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace DORNEVIO.Models
{
    public partial class AppointmentModel : MasterModel
    {
        // JsonString is read as the controllers read their bodies: property names in any case.
        private static readonly JsonSerializerOptions jsonStringOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web);

        /// <summary>
        /// Books an appointment with its services. JsonString: {PatientId, Address, Lat, Lng, PreferredGender,
        /// TeleConsultation, Comments, PaymentType, Services: [{ServiceId, PreferredDate, PreferredTime}]}.
        /// Each service becomes a Pending Appointments row priced from Service, and all of them share the
        /// BookingId of the first. A JsonString that is not such an object throws to the controller.
        /// </summary>
        public Ret SaveNewAppointments(JsonEntity entity, JwtStatus jwData)
        {
            // JsonString is turned back into JSON text so it can be read twice: once as a whole
            // for the shared booking fields, and once for the Services array.
            string json = JsonSerializer.Serialize(entity.JsonString);
            // The Web defaults also accept numbers written as JSON strings, so "PatientId": "12"
            // reads as 12.
            AppointmentEntity booking = JsonSerializer.Deserialize<AppointmentEntity>(json, jsonStringOptions);
            // The Services lookup ignores case, as the top-level read does. Each array element
            // gives only ServiceId, PreferredDate and PreferredTime to the rows built below.
            List<AppointmentEntity> services = JsonNode.Parse(json, new JsonNodeOptions { PropertyNameCaseInsensitive = true })["Services"]
                .Deserialize<List<AppointmentEntity>>(jsonStringOptions);
            try
            {
                List<AppointmentEntity> rows = new List<AppointmentEntity>();
                // An empty Services array builds no rows. The save then writes nothing and rows[0]
                // below throws, so the call returns the failed-save message.
                foreach (AppointmentEntity item in services)
                {
                    // First throws for a ServiceId that is not in Service. This happens before
                    // AddRange, so one unknown service fails the whole booking and nothing is
                    // written.
                    ServiceEntity service = db.Service.First(x => x.ServiceId == item.ServiceId);
                    // The price comes from the Service row at booking time (Charge and Total), not
                    // from the request. The shared fields are copied from the top-level object
                    // into every row.
                    rows.Add(new AppointmentEntity
                    {
                        PatientId = booking.PatientId,
                        ServiceId = service.ServiceId,
                        PortfolioId = service.PortfolioId,
                        PreferredDate = item.PreferredDate,
                        PreferredTime = item.PreferredTime,
                        PreferredGender = booking.PreferredGender,
                        TeleConsultation = booking.TeleConsultation,
                        Address = booking.Address,
                        Lat = booking.Lat,
                        Lng = booking.Lng,
                        Comments = booking.Comments,
                        PaymentType = booking.PaymentType,
                        AppointmentCost = service.Charge,
                        TotalAppointmentCost = service.Total,
                        Status = "Pending",
                        AddedBy = jwData.UserId,
                        CreatedDate = DateTime.Now
                    });
                }
                // The first save gives each row its AppointmentId, which the BookingId step needs.
                db.Appointments.AddRange(rows);
                db.SaveChanges();
                // Every row, the first included, points at the first row's id. If three services
                // are saved with ids 41, 42 and 43, all of them get BookingId 41, and the reply
                // carries BookingId 41 and AppointmentIds [41, 42, 43]; NewGetById(41) then
                // returns those three.
                rows.ForEach(x => x.BookingId = rows[0].AppointmentId);
                db.SaveChanges();
                return new Ret { status = true, message = SaveSuccessMessage(0, "Appointment"), data = new { BookingId = rows[0].AppointmentId, AppointmentIds = rows.Select(x => x.AppointmentId).ToList() } };
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the caller gets the generic failed-save
                // text.
                Log.Information("SaveNewAppointments at " + DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }

        /// <summary>
        /// Schedules booked services. JsonString: [{AppointmentId, StartTime, EndTime, ClinicianId}]; each service
        /// gets its times, the provider as its only AppointmentResources row, and the status Confirmed.
        /// </summary>
        public Ret SaveScheduleServices(JsonEntity entity, JwtStatus jwData)
        {
            // Each element names an existing Appointments row. ClinicianId is read with .Value
            // below, so an element without a ClinicianId throws and comes back as a failed save.
            List<AllAppointmentInfo> items = JsonSerializer.Deserialize<List<AllAppointmentInfo>>(JsonSerializer.Serialize(entity.JsonString), jsonStringOptions);
            try
            {
                foreach (AllAppointmentInfo item in items)
                {
                    // An unknown AppointmentId throws here and is caught. The only SaveChanges
                    // comes after the loop, so in that case none of the list's changes is written.
                    AppointmentEntity row = db.Appointments.First(x => x.AppointmentId == item.AppointmentId);
                    row.StartTime = item.StartTime;
                    row.EndTime = item.EndTime;
                    row.Status = "Confirmed";
                    row.UpdatedDate = DateTime.Now;
                    // Removing the earlier resources first makes the new clinician the service's
                    // only provider, so scheduling again with another clinician replaces the
                    // provider rather than adding one.
                    db.AppointmentResources.RemoveRange(db.AppointmentResources.Where(x => x.AppointmentId == item.AppointmentId));
                    db.AppointmentResources.Add(new AppointmentResourcesEntity { AppointmentId = item.AppointmentId, ClinicianId = item.ClinicianId.Value });
                }
                db.SaveChanges();
                return new Ret { status = true, message = SaveSuccessMessage(0, "Schedule") };
            }
            catch (Exception ex)
            {
                Log.Information("SaveScheduleServices at " + DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }

        public Ret NewGetAll(JwtStatus jwData)
        {
            // BookingId is set by SaveNewAppointments, so only services booked through it are
            // listed. The list is still limited to the caller's own rows when the caller is a
            // patient.
            return ServiceList(AppointmentsSeenBy(jwData).Where(x => x.BookingId != null));
        }

        public Ret NewGetById(int id)
        {
            // Looks up by BookingId, not AppointmentId, and makes no user check; every service of
            // the booking is returned.
            return ServiceList(db.Appointments.Where(x => x.BookingId == id));
        }

        public Ret GetAppointmentServiceById(int id)
        {
            try
            {
                // ServiceRows gives one row per provider, so a service with several
                // AppointmentResources rows yields several rows and FirstOrDefault keeps one of
                // them. data is null for an unknown id.
                var data = ServiceRows(db.Appointments.Where(x => x.AppointmentId == id)).FirstOrDefault();
                return new Ret { status = true, message = FetchMessage(data, "Appointment Service"), data = data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        public Ret GetConfirmedServices(int id, JwtStatus jwData)
        {
            // id is a BookingId here, and only Confirmed services of that booking are listed.
            return ServiceList(AppointmentsSeenBy(jwData).Where(x => x.BookingId == id && x.Status == "Confirmed"));
        }

        public Ret GetCancelledServices(JwtStatus jwData)
        {
            return ServiceList(AppointmentsSeenBy(jwData).Where(x => x.Status == "Cancelled"));
        }

        // Calendars: the services with a start time that are not cancelled.
        public Ret GetScheduledServices(JwtStatus jwData)
        {
            return ServiceList(Scheduled(AppointmentsSeenBy(jwData)));
        }

        public Ret GetMobileScheduledServices(int id)
        {
            // id is the PatientId, and no token check limits it.
            return ServiceList(Scheduled(db.Appointments.Where(x => x.PatientId == id)));
        }

        public Ret GetProviderScheduledServices(JwtStatus jwData)
        {
            // jwData.UserId is passed as clinicianId, so the caller sees only the services where
            // they are an allocated clinician, across all patients.
            return ServiceList(Scheduled(db.Appointments), jwData.UserId);
        }

        private static IQueryable<AppointmentEntity> Scheduled(IQueryable<AppointmentEntity> appointments)
        {
            // Status is matched exactly, so only the text "Cancelled" excludes a row. A Pending
            // service that has a StartTime is still included.
            return appointments.Where(x => x.StartTime != null && x.Status != "Cancelled");
        }

        // The appointments the token's user may see: a patient (RoleId 5) only their own, other roles all.
        private IQueryable<AppointmentEntity> AppointmentsSeenBy(JwtStatus jwData)
        {
            // This is evaluated once, before the query is built, and the bool enters the query as
            // a constant. For a non-patient the filter keeps every row. For a patient (RoleId 5,
            // as RegisterPatient assigns) it keeps only the rows whose PatientId is their UserId.
            bool patient = db.Users.Any(x => x.UserId == jwData.UserId && x.RoleId == 5);
            return db.Appointments.Where(x => !patient || x.PatientId == jwData.UserId);
        }

        private Ret ServiceList(IQueryable<AppointmentEntity> appointments, int? clinicianId = null)
        {
            try
            {
                // The query first runs here, inside the try, so a database error comes back as the
                // no-data message instead of throwing.
                var data = ServiceRows(appointments, clinicianId).ToList();
                return new Ret { status = true, message = FetchMessage(data, "Appointment Service"), data = data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        // One row a service (Appointments row) and provider, with the service's and the people's names; only the
        // given provider's rows when clinicianId is set. The cancel reason falls back to the last AppointmentOptional one.
        private IQueryable<object> ServiceRows(IQueryable<AppointmentEntity> appointments, int? clinicianId = null)
        {
            // All joins are left joins, so a service with no Service, patient or provider row
            // still appears, with nulls in those columns. Each AppointmentResources row repeats
            // the appointment: two clinicians give two rows with the same AppointmentId. When
            // clinicianId is set, rows without a provider drop out, because r.ClinicianId is null
            // there.
            return from a in appointments
                   join s in db.Service on a.ServiceId equals (int?)s.ServiceId into sj
                   from s in sj.DefaultIfEmpty()
                   join p in db.Users on a.PatientId equals p.UserId into pj
                   from p in pj.DefaultIfEmpty()
                   join r in db.AppointmentResources on a.AppointmentId equals r.AppointmentId into rj
                   from r in rj.DefaultIfEmpty()
                   join c in db.Users on r.ClinicianId equals c.UserId into cj
                   from c in cj.DefaultIfEmpty()
                   where clinicianId == null || r.ClinicianId == clinicianId
                   orderby a.AppointmentId
                   select new
                   {
                       // ClinicianId is nullable in the result because r is null for a service
                       // without a provider.
                       a.AppointmentId,
                       a.BookingId,
                       a.PatientId,
                       PatientName = p.UserName,
                       PatientMobile = p.Mobile,
                       a.ServiceId,
                       s.ServiceName,
                       s.ArabicServiceName,
                       a.PortfolioId,
                       a.PreferredDate,
                       a.PreferredTime,
                       a.StartTime,
                       a.EndTime,
                       a.Status,
                       ClinicianId = (int?)r.ClinicianId,
                       ClinicianName = c.UserName,
                       a.Address,
                       a.Lat,
                       a.Lng,
                       a.PreferredGender,
                       a.TeleConsultation,
                       a.Comments,
                       a.AppointmentCost,
                       a.TotalAppointmentCost,
                       a.PaymentType,
                       a.PaymentStatus,
                       CancelationReason = a.CancelationReason ?? db.AppointmentOptional.Where(o => o.AppointmentId == a.AppointmentId)
                           .OrderByDescending(o => o.AppointmentOptionalId).Select(o => o.CancelationReason).FirstOrDefault(),
                       a.CreatedDate
                   };
        }
    }
}
