/*
 * Exercises the Appointment routes end to end. Services are inserted straight into the database
 * and booked for a patient through SaveNewAppointments. They are then given a clinician and a time
 * through SaveScheduleServices, some are cancelled by editing the database, and the listing routes
 * are checked. Every test makes its own users and uniquely named services, so its rows can be
 * picked out from data left by other tests sharing the api collection fixture. Scheduling needs
 * the appointment ids that a booking returns, so each test books first, schedules second and
 * cancels last.
 */
using System.Text.Json;
using DORNEVIO.Entities;

namespace DORNEVIO.Tests
{
    /// <summary>Booking and scheduling services, and the scheduled-service calendars.</summary>
    [Collection("api")]
    public class ServiceBookingTests
    {
        private readonly Api api;
        public ServiceBookingTests(Api api) => this.api = api;

        // Services go straight into the database; the catalogue tests save them through their routes.
        private static int NewService(string name)
        {
            // Each call opens and disposes its own context. After SaveChanges the generated
            // ServiceId is set on the entity, which is what lets it be returned. The Total of 115
            // is what the tests later expect as the appointment cost.
            using var db = new DornevioDbContext();
            var service = new ServiceEntity { ServiceName = name, PortfolioId = 1, Charge = 100, Total = 115 };
            db.Service.Add(service);
            db.SaveChanges();
            return service.ServiceId;
        }

        /// <summary>
        /// Sends one booking for the patient with one entry per service id, all with the same
        /// preferred date and time. The reply is returned unchecked so callers can also assert on
        /// failures.
        /// </summary>
        private JsonElement Book(int patientId, params int[] serviceIds) => api.Post("Appointment/SaveNewAppointments", new
        {
            JsonString = new
            {
                PatientId = patientId, Address = "Olaya St", PaymentType = "Cash",
                Services = serviceIds.Select(id => new { ServiceId = id, PreferredDate = "2026-02-01", PreferredTime = "10:00" })
            }
        });

        /// <summary>
        /// Schedules a single appointment into a fixed one-hour slot with the given clinician.
        /// Every test reuses the same slot, so nothing here depends on clashes being detected.
        /// </summary>
        private JsonElement Schedule(int appointmentId, int clinicianId) => api.Post("Appointment/SaveScheduleServices", new
        {
            JsonString = new[] { new { AppointmentId = appointmentId, StartTime = "2026-02-01 10:00", EndTime = "2026-02-01 11:00", ClinicianId = clinicianId } }
        });

        /// <summary>
        /// Pulls the AppointmentId of each element of the reply's data array, keeping the route's
        /// order, so results can be compared with Assert.Equal.
        /// </summary>
        private static List<int> Ids(JsonElement reply) => reply.Data().EnumerateArray().Select(x => x.Get("AppointmentId").GetInt32()).ToList();

        private static void Cancel(int appointmentId, string reason)
        {
            using var db = new DornevioDbContext();
            // Single throws unless exactly one appointment has this id, so a bad id fails here.
            // The status change and the reason row are saved together by the one SaveChanges.
            db.Appointments.Single(x => x.AppointmentId == appointmentId).Status = "Cancelled";
            db.AppointmentOptional.Add(new AppointmentOptionalEntity { AppointmentId = appointmentId, CancelationReason = reason });
            db.SaveChanges();
        }

        [Fact]
        public void BookAndScheduleServices()
        {
            int patient = Api.NewUser(5).UserId, provider = Api.NewUser(4).UserId;
            string name = Api.Unique("nursing");
            // Role 5 is the role a self-registered patient gets in UserTests, and role 4 is the
            // clinician role used there. Two services give two appointments under one booking.
            var booked = Book(patient, NewService(name), NewService(Api.Unique("physio")));
            Assert.True(booked.Ok());
            int bookingId = booked.Data().Get("BookingId").GetInt32();
            var ids = booked.Data().Get("AppointmentIds").EnumerateArray().Select(x => x.GetInt32()).ToList();

            var byId = api.Post("Appointment/NewGetById", new { Id = bookingId });
            // The booking's appointments must come back with the same ids, in the same order, as
            // the booking reply listed them.
            Assert.Equal(ids, Ids(byId));
            // The row is found by service name rather than by position, so the check does not
            // depend on row order.
            var first = byId.Data().Find("ServiceName", name);
            Assert.Equal("Pending", first.Str("Status"));
            // An unscheduled appointment stays Pending, and the cost shown is the service Total of
            // 115 set in NewService.
            Assert.Equal("115", first.Str("TotalAppointmentCost"));
            // The test expects the booking id among the AppointmentId values that NewGetAll
            // returns.
            Assert.Contains(bookingId, Ids(api.Post("Appointment/NewGetAll")));

            Assert.True(Schedule(ids[0], provider).Ok());
            var service = api.Post("Appointment/GetAppointmentServiceById", new { Id = ids[0] }).Data();
            // Scheduling moves the appointment to Confirmed and stores the start time and
            // clinician as sent.
            Assert.Equal(("Confirmed", "2026-02-01 10:00", provider), (service.Str("Status"), service.Str("StartTime"), service.Get("ClinicianId").GetInt32()));
        }

        [Fact]
        public void CalendarsShowTheScheduledServices()
        {
            int patient = Api.NewUser(5).UserId, provider = Api.NewUser(4).UserId;
            var ids = Book(patient, NewService(Api.Unique("nursing")), NewService(Api.Unique("physio"))).Data().Get("AppointmentIds")
                .EnumerateArray().Select(x => x.GetInt32()).ToList();
            Schedule(ids[0], provider);

            Assert.Contains(ids[0], Ids(api.Post("Appointment/GetScheduledServices")));
            // Only the first service was scheduled, so the second, still Pending, is missing from
            // the patient's list and the provider's list.
            Assert.Equal(new[] { ids[0] }, Ids(api.Post("Appointment/GetMobileScheduledServices", new { Id = patient })));
            Assert.Equal(new[] { ids[0] }, Ids(api.Post("Appointment/GetProviderScheduledServices", null, Api.Token(provider))));
        }

        [Fact]
        public void ConfirmedAndCancelledServicesAreKeptApart()
        {
            int patient = Api.NewUser(5).UserId, provider = Api.NewUser(4).UserId;
            var booked = Book(patient, NewService(Api.Unique("nursing")), NewService(Api.Unique("physio"))).Data();
            var ids = booked.Get("AppointmentIds").EnumerateArray().Select(x => x.GetInt32()).ToList();
            Schedule(ids[0], provider);
            Schedule(ids[1], provider);
            // Both appointments are scheduled first, so the only difference between them is the
            // cancellation.
            Cancel(ids[1], "patient away");

            // Although both were scheduled under the same booking, the cancelled one no longer
            // counts as confirmed.
            Assert.Equal(new[] { ids[0] }, Ids(api.Post("Appointment/GetConfirmedServices", new { Id = booked.Get("BookingId").GetInt32() })));
            var cancelled = api.Post("Appointment/GetCancelledServices").Data();
            // Find is given the id as a string, and the reason read back is the one Cancel stored.
            Assert.Equal("patient away", cancelled.Find("AppointmentId", ids[1].ToString()).Str("CancelationReason"));
            Assert.DoesNotContain(ids[0], Ids(api.Post("Appointment/GetCancelledServices")));
            Assert.Equal(new[] { ids[0] }, Ids(api.Post("Appointment/GetProviderScheduledServices", null, Api.Token(provider))));
            // A cancelled service leaves both the provider's calendar and the general schedule.
            Assert.DoesNotContain(ids[1], Ids(api.Post("Appointment/GetScheduledServices")));
        }

        [Fact]
        public void ProvidersAndPatientsSeeOnlyTheirOwn()
        {
            int patient = Api.NewUser(5).UserId, otherPatient = Api.NewUser(5).UserId, provider = Api.NewUser(4).UserId, otherProvider = Api.NewUser(4).UserId;
            int service = NewService(Api.Unique("nursing"));
            int mine = Book(patient, service).Data().Get("BookingId").GetInt32();
            int theirs = Book(otherPatient, service).Data().Get("BookingId").GetInt32();
            Schedule(mine, provider);
            Schedule(theirs, otherProvider);

            // Rescheduling a service to another provider takes it out of the first one's calendar.
            Schedule(theirs, provider);
            // After the previous line the first provider held both services. Moving this one back
            // leaves that provider only their own, which holds only if rescheduling replaces the
            // clinician rather than adding another.
            Schedule(theirs, otherProvider);
            Assert.Equal(new[] { mine }, Ids(api.Post("Appointment/GetProviderScheduledServices", null, Api.Token(provider))));

            // With the patient's token, the lists are narrowed to that patient's own bookings.
            Assert.Equal(new[] { mine }, Ids(api.Post("Appointment/NewGetAll", null, Api.Token(patient))));
            Assert.Equal(new[] { mine }, Ids(api.Post("Appointment/GetScheduledServices", null, Api.Token(patient))));
            // Asking for the other patient's booking with this patient's token yields an empty
            // list rather than their data.
            Assert.Empty(Ids(api.Post("Appointment/GetConfirmedServices", new { Id = theirs }, Api.Token(patient))));
            // Without the patient token the same route still lists the other patient's service, so
            // the narrowing above comes from the token.
            Assert.Contains(theirs, Ids(api.Post("Appointment/GetScheduledServices")));
        }

        [Fact]
        public void BadInputIsRefusedAndSavesNothing()
        {
            foreach (var route in new[] { "SaveNewAppointments", "SaveScheduleServices" })
                Assert.Equal("Error", api.Post("Appointment/" + route, new { JsonString = "not an object" }).Str("IsSuccess"));

            int patient = Api.NewUser(5).UserId;
            // Service id 0 matches no service. The valid service in the same request is not saved
            // either, as the next check finds no appointment for this patient.
            var unknownService = Book(patient, NewService(Api.Unique("nursing")), 0);
            Assert.Equal("Failed to save data", unknownService.Str("Message"));
            Assert.DoesNotContain(api.Post("Appointment/NewGetAll").Data().EnumerateArray(), x => x.Get("PatientId").GetInt32() == patient);

            int id = Book(patient, NewService(Api.Unique("nursing"))).Data().Get("BookingId").GetInt32();
            var reply = api.Post("Appointment/SaveScheduleServices", new
            {
                JsonString = new object[] { new { AppointmentId = id, StartTime = "2026-02-01 10:00", ClinicianId = Api.NewUser(4).UserId }, new { AppointmentId = 0, ClinicianId = 1 } }
            });
            Assert.False(reply.Ok());
            // The valid first item was not applied either, since its appointment is still Pending.
            Assert.Equal("Pending", api.Post("Appointment/GetAppointmentServiceById", new { Id = id }).Data().Str("Status"));
        }
    }
}
