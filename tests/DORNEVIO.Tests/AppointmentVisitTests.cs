/*
 * Exercises the appointment routes end to end. Setup helpers write users, clinician details,
 * drivers, appointments, resource rows and vacations straight into the database. The tests then
 * call routes through the shared Api fixture and read rows back with Read and Clinicians.
 * Availability is seen only through PhysicianFree and DriverFree. Each of these posts a time
 * window to an availability route and looks for one user id in the reply, so several tests assert
 * free or busy rather than raw rows. Tests that need people create fresh users, so one test's
 * bookings don't block another test's users.
 */
using DORNEVIO.Entities;

namespace DORNEVIO.Tests
{
    /// <summary>Allocate clinicians and a driver, track the visit, cancel and reschedule, consent.</summary>
    [Collection("api")]
    public class AppointmentVisitTests
    {
        /// <summary>
        /// Injected by xUnit from the fixture shared by the "api" collection, so all these tests
        /// run against the same running API and database.
        /// </summary>
        private readonly Api api;
        public AppointmentVisitTests(Api api) => this.api = api;

        /// <summary>
        /// Every slot is on this one date and is written as text in the "yyyy-MM-dd HH:mm" form the
        /// appointment rows hold, e.g. Day + " 10:00".
        /// </summary>
        private const string Day = "2031-05-14";
        /// <summary>
        /// Used as an appointment id that no test row is expected to have;
        /// UnknownAppointmentsAndBadTimesAreRefused sends it to check that every route refuses it.
        /// </summary>
        private const int Missing = int.MaxValue;

        // Setup rows straight in the database: clinicians, drivers, appointments and vacations are saved through their routes elsewhere.
        private static int Clinician(int speciality = 1, string status = "Active", int roleId = 4)
        {
            // Defaults give an active role-4 user with speciality 1, which the availability test
            // shows is offered as a physician; ClinicianId is "C" plus the user id so it differs
            // for each user.
            var user = Api.NewUser(roleId, status);
            Api.Insert(new ClinicianDetails { UserId = user.UserId, ClinicianId = "C" + user.UserId, SpecialityId = speciality });
            return user.UserId;
        }

        private static int Driver()
        {
            // A driver is a clinician-style user with speciality 8 plus a Driver row.
            // OnlyActiveCliniciansAreOffered... shows such a user is offered as a driver but not
            // as a physician. Licence "L-" + id, type "Light", expiry 2032-01-31 and ambulance 1
            // come back in the driver availability reply.
            var userId = Clinician(8);
            using var db = new DornevioDbContext();
            db.Driver.Add(new DriverEntity { Name = "driver", LicenceId = "L-" + userId, LicenceType = "Light", ExpiryDate = new DateTime(2032, 1, 31), AmbulanceId = 1, UserId = userId });
            db.SaveChanges();
            return userId;
        }

        /// <summary>
        /// With no start and end the appointment is an unscheduled "Pending" one, ready to be
        /// allocated; patient and AddedBy are fixed at 1. Passing a driver sets DriverId directly,
        /// and passing a clinician adds one resource row.
        /// </summary>
        private static int Appointment(string start = null, string end = null, string status = "Pending", int? clinician = null, int? driver = null)
        {
            using var db = new DornevioDbContext();
            var appointment = new AppointmentEntity { PatientId = 1, StartTime = start, EndTime = end, Status = status, DriverId = driver, AddedBy = 1 };
            db.Appointments.Add(appointment);
            db.SaveChanges();
            if (clinician != null)
            {
                // The first SaveChanges has filled appointment.AppointmentId, which this resource
                // row needs; adding it before that save would link it to an unsaved id.
                db.AppointmentResources.Add(new AppointmentResourcesEntity { AppointmentId = appointment.AppointmentId, ClinicianId = clinician.Value });
                db.SaveChanges();
            }
            return appointment.AppointmentId;
        }

        /// <summary>
        /// DateTime.Parse of a bare date such as "2031-05-14" gives midnight at the start of that
        /// day; the vacation theory relies on this for its edge cases.
        /// </summary>
        private static void Vacation(int userId, string from, string to)
        {
            using var db = new DornevioDbContext();
            db.ClinicianVacation.Add(new ClinicianVacation { UserId = userId, FromDate = DateTime.Parse(from), ToDate = DateTime.Parse(to), status = "OnVacation", AddedBy = 1 });
            db.SaveChanges();
        }

        private static AppointmentEntity Read(int id)
        {
            using var db = new DornevioDbContext();
            // Single throws when the id has no row, so reading an appointment that was never saved
            // fails the test rather than returning null.
            return db.Appointments.Single(x => x.AppointmentId == id);
        }

        private static List<int> Clinicians(int appointmentId)
        {
            using var db = new DornevioDbContext();
            // Sorted so the comparison with an expected array does not depend on the order the
            // database returns rows in.
            return db.AppointmentResources.Where(x => x.AppointmentId == appointmentId).Select(x => x.ClinicianId).OrderBy(x => x).ToList();
        }

        // JsonString contents keep their names as written (Api.Post camel-cases an anonymous object's).
        private static Dictionary<string, object> Fields(params (string, object)[] fields) => fields.ToDictionary(x => x.Item1, x => x.Item2);

        /// <summary>
        /// The physician route nests its list under a further "data" property, while the driver
        /// route in DriverFree returns the array directly. True means the user is in the offered
        /// list, so a user who is never offered (inactive, a driver, a role-5 user) also reads as
        /// false.
        /// </summary>
        private bool PhysicianFree(int userId, string start, string end) =>
            api.Post("Appointment/GetAvlPhysiciansBetweenGivenSlots", new { startTime = start, endTime = end }).Data().Get("data")
                .EnumerateArray().Any(x => x.Get("UserId").GetInt32() == userId);

        private bool DriverFree(int userId, string start, string end) =>
            api.Post("Appointment/GetAvlDriversBetweenGivenSlots", new { startTime = start, endTime = end }).Data()
                .EnumerateArray().Any(x => x.Get("UserId").GetInt32() == userId);

        [Fact]
        public void AllocateCliniciansAndADriver()
        {
            // The clinician also has a cancelled appointment at 08:00 on Day and a confirmed one
            // on the next day, yet is still free at 10:00–11:00: neither a cancelled booking nor a
            // booking on another day blocks the slot.
            int clinician = Clinician(), driver = Driver(), otherDriver = Driver();
            var id = Appointment();
            Appointment(Day + " 08:00", Day + " 09:00", "Cancelled", clinician);
            Appointment("2031-05-15 10:00", "2031-05-15 11:00", "Confirmed", clinician);
            Assert.True(PhysicianFree(clinician, Day + " 10:00", Day + " 11:00"));

            // One call writes the times, driver, status and extra charge onto the appointment and
            // adds a resource row for each entry in Resources; both results are checked below.
            var reply = api.Post("Appointment/AddAppointmentResources", new
            {
                AppointmentId = id, StartTime = Day + " 10:00", EndTime = Day + " 11:00", DriverId = driver, Status = "Confirmed",
                AdditionalCharges = 50m, AdditionalChargesReason = "night visit", Resources = new[] { new { ClinicianId = clinician } }
            });
            Assert.True(reply.Ok(), reply.ToString());
            var saved = Read(id);
            Assert.Equal((Day + " 10:00", Day + " 11:00", driver, "Confirmed", 50m, "night visit"),
                (saved.StartTime, saved.EndTime, saved.DriverId, saved.Status, saved.AdditionalCharges, saved.AdditionalChargesReason));
            Assert.Equal(new[] { clinician }, Clinicians(id));

            // Of the clinician's two appointments on Day only the allocated 10:00 one is listed;
            // the cancelled 08:00 one is left out, and so is the next-day booking.
            var slot = Assert.Single(api.Post("Appointment/GetPhysicianSlots", new { Id = clinician, Date = Day }).Data().EnumerateArray());
            Assert.Equal((id, clinician, Day + " 10:00"), (slot.Get("AppointmentId").GetInt32(), slot.Get("PhysicianId").GetInt32(), slot.Str("StartTime")));
            // 10:30–11:30 overlaps the booked 10:00–11:00 by half an hour, so both the clinician
            // and the driver on the appointment now read as busy.
            Assert.False(PhysicianFree(clinician, Day + " 10:30", Day + " 11:30"));
            Assert.False(DriverFree(driver, Day + " 10:30", Day + " 11:30"));

            // After the swap, availability follows the appointment's current DriverId: the old
            // driver is free for the same window and the new one is busy.
            Assert.True(api.Post("Appointment/AssignDriver", new { AppointmentId = id, DriverId = otherDriver }).Ok());
            Assert.Equal(otherDriver, Read(id).DriverId);
            Assert.True(DriverFree(driver, Day + " 10:30", Day + " 11:30"));
            Assert.False(DriverFree(otherDriver, Day + " 10:30", Day + " 11:30"));
        }

        [Fact]
        public void AllocatingAgainReplacesTheClinicians()
        {
            int first = Clinician(), second = Clinician();
            var id = Appointment();
            // Both allocations use the same slot and differ only in the clinician, so any
            // difference afterwards comes from the replacement of resources.
            object Allocation(int clinician) => new { AppointmentId = id, StartTime = Day + " 14:00", EndTime = Day + " 15:00", Status = "Confirmed", Resources = new[] { new { ClinicianId = clinician } } };

            // The first reply is not checked; the test only cares about the state after the second
            // allocation.
            api.Post("Appointment/AddAppointmentResources", Allocation(first));
            Assert.True(api.Post("Appointment/AddAppointmentResources", Allocation(second)).Ok());

            // Allocating again replaces the resource rows rather than adding to them, which also
            // frees the first clinician's slot.
            Assert.Equal(new[] { second }, Clinicians(id));
            Assert.True(PhysicianFree(first, Day + " 14:00", Day + " 15:00"));
            Assert.False(PhysicianFree(second, Day + " 14:00", Day + " 15:00"));
        }

        [Fact]
        public void TrackTheVisit()
        {
            var clinician = Clinician();
            var id = Appointment(Day + " 10:00", Day + " 11:00", "Confirmed", clinician);

            Assert.True(api.Post("Appointment/updateTiming", new { AppointmentId = id, startTime = Day + " 10:30", endTime = Day + " 11:30" }).Ok());
            // Fields keeps the keys as written, so the JsonString body carries AppointmentId,
            // StartedTime and ArrivalTime with the capitals the route reads.
            Assert.True(api.Post("Appointment/UpdateStartArrivalTime", new { JsonString = Fields(("AppointmentId", id), ("StartedTime", Day + " 10:00"), ("ArrivalTime", Day + " 10:25")) }).Ok());
            Assert.True(api.Post("Appointment/UpdateDriverInOutTiming", new { AppointmentId = id, InTime = Day + " 09:55", OutTime = Day + " 11:45" }).Ok());
            // InTime and OutTime are sent in separate calls; the read-back shows that the second
            // call, which has no InTime, leaves the 10:28 InTime in place.
            Assert.True(api.Post("Appointment/UpdateInOutTiming", new { AppointmentId = id, ClinicianId = clinician, InTime = Day + " 10:28" }).Ok());
            Assert.True(api.Post("Appointment/UpdateInOutTiming", new { AppointmentId = id, ClinicianId = clinician, OutTime = Day + " 11:20", Status = "Visited" }).Ok());

            var a = Read(id);
            Assert.Equal((Day + " 10:30", Day + " 11:30", Day + " 10:00", Day + " 10:25", Day + " 09:55", Day + " 11:45", Day + " 10:28", Day + " 11:20", "Visited"),
                (a.StartTime, a.EndTime, a.StartedTime, a.ArrivalTime, a.DriverInTime, a.DriverOutTime, a.InTime, a.OutTime, a.Status));

            // Completing sets IsMarkAsCompleted to "Yes" and replaces OutTime (11:20 becomes
            // 11:25), while the InTime from the earlier call is kept.
            Assert.True(api.Post("Appointment/MarkAsCompletedById", new { AppointmentId = id, ClinicianId = clinician, OutTime = Day + " 11:25", Status = "Completed" }).Ok());
            a = Read(id);
            Assert.Equal(("Completed", "Yes", Day + " 10:28", Day + " 11:25"), (a.Status, a.IsMarkAsCompleted, a.InTime, a.OutTime));

            // This route names the appointment as Id, not AppointmentId.
            Assert.True(api.Post("Appointment/UpdateStatus", new { Id = id, Status = "Closed" }).Ok());
            Assert.Equal("Closed", Read(id).Status);
        }

        [Fact]
        public void CancelAndReschedule()
        {
            var clinician = Clinician();
            int first = Appointment(Day + " 16:00", Day + " 17:00", "Confirmed", clinician), second = Appointment();

            // The reason and the requested date are stored as given, but the assertion at the next
            // step shows the original 16:00 slot is still held.
            Assert.True(api.Post("Appointment/SchedulaAppointmentreason", new { Id = first, reasonToReschedule = "patient away", reschedule = "2031-05-20 16:00" }).Ok());
            Assert.Equal(("patient away", "2031-05-20 16:00"), (Read(first).RescheduleReason, Read(first).Reschedule));

            Assert.False(PhysicianFree(clinician, Day + " 16:00", Day + " 17:00"));
            // Cancelling sets the status and the reason, and since a cancelled booking no longer
            // blocks, the clinician becomes free for the same hour.
            Assert.True(api.Post("Appointment/CancelAppointments", new { AppointmentId = first, CancelationReason = "no longer needed" }).Ok());
            Assert.Equal(("Cancelled", "no longer needed"), (Read(first).Status, Read(first).CancelationReason));
            Assert.True(PhysicianFree(clinician, Day + " 16:00", Day + " 17:00"));

            // This is the same cancellation through a JsonString body, used here on the
            // unscheduled appointment.
            var reply = api.Post("Appointment/AppointmentCancel", new { JsonString = Fields(("AppointmentId", second), ("CancelationReason", "booked twice")) });
            Assert.True(reply.Ok(), reply.ToString());
            Assert.Equal(("Cancelled", "booked twice"), (Read(second).Status, Read(second).CancelationReason));
        }

        [Fact]
        public void MarkTheConsentFormAsSent()
        {
            var id = Appointment();
            // token: null shows this route accepts a call without a token.
            Assert.True(api.Post("Appointment/UpdateConsentStatus", new { Id = id, IsConsentSend = true }, token: null).Ok());
            Assert.True(Read(id).IsConsentSend);
        }

        // The period asked is 10:00-11:00; the clinician and the driver share one appointment.
        [Theory]
        [InlineData("09:00", "10:00", "Confirmed", true)]
        [InlineData("11:00", "12:00", "Confirmed", true)]
        [InlineData("09:30", "10:01", "Confirmed", false)]
        [InlineData("10:00", "11:00", "Cancelled", true)]
        public void OnlyAnOverlappingAppointmentMakesThemBusy(string start, string end, string status, bool free)
        {
            // The edge cases: 09:00–10:00 and 11:00–12:00 only touch the asked 10:00–11:00, so an
            // end equal to a start is not an overlap. 09:30–10:01 overlaps by one minute and makes
            // both busy. A cancelled booking of exactly 10:00–11:00 blocks nothing.
            int clinician = Clinician(), driver = Driver();
            Appointment(Day + " " + start, Day + " " + end, status, clinician, driver);
            Assert.Equal(free, PhysicianFree(clinician, Day + " 10:00", Day + " 11:00"));
            Assert.Equal(free, DriverFree(driver, Day + " 10:00", Day + " 11:00"));
        }

        // Vacation days are whole days, from FromDate to ToDate.
        [Theory]
        [InlineData(Day + " 10:00", Day + " 11:00", Day, Day, false)]
        [InlineData(Day + " 10:00", Day + " 11:00", "2031-05-10", Day, false)]
        [InlineData(Day + " 10:00", Day + " 11:00", "2031-05-10", "2031-05-13", true)]
        [InlineData(Day + " 10:00", Day + " 11:00", "2031-05-15", "2031-05-20", true)]
        [InlineData("2031-05-13 23:00", Day + " 01:00", Day, Day, false)]
        [InlineData("2031-05-13 22:00", Day + " 00:00", Day, Day, true)]
        public void AVacationOverlappingThePeriodMakesThemBusy(string start, string end, string from, string to, bool free)
        {
            // Both users get the same vacation, so both routes must agree. A vacation ending
            // 2031-05-13 or starting 2031-05-15 leaves the 14th free. A period from 13 May 23:00
            // to 01:00 on the 14th reaches into the vacation day and is busy. One ending at 00:00
            // on the 14th stops exactly where that day begins and stays free.
            int clinician = Clinician(), driver = Driver();
            Vacation(clinician, from, to);
            Vacation(driver, from, to);
            Assert.Equal(free, PhysicianFree(clinician, start, end));
            Assert.Equal(free, DriverFree(driver, start, end));
        }

        [Fact]
        public void OnlyActiveCliniciansAreOfferedAsPhysiciansAndOnlyDriversAsDrivers()
        {
            // Four users differ in a single way each: the inactive one has a non-active status,
            // the driver has speciality 8 and a Driver row, and the role-5 user has a clinician
            // details row but another role. Only the first is offered as a physician.
            int clinician = Clinician(), inactive = Clinician(status: "Inactive"), driver = Driver(), patient = Clinician(roleId: 5);
            Assert.Equal((true, false, false), (PhysicianFree(clinician, Day + " 10:00", Day + " 11:00"), PhysicianFree(inactive, Day + " 10:00", Day + " 11:00"), PhysicianFree(driver, Day + " 10:00", Day + " 11:00")));
            Assert.False(PhysicianFree(patient, Day + " 10:00", Day + " 11:00"));
            Assert.Equal((false, true), (DriverFree(clinician, Day + " 10:00", Day + " 11:00"), DriverFree(driver, Day + " 10:00", Day + " 11:00")));

            // The offered driver carries the Driver row saved by Driver(): licence number, type,
            // the expiry as a bare date, and ambulance 1, under the field names the reply uses.
            var offered = api.Post("Appointment/GetAvlDriversBetweenGivenSlots", new { startTime = Day + " 10:00", endTime = Day + " 11:00" }).Data().Find("UserId", driver.ToString());
            Assert.Equal(("L-" + driver, "Light", "2032-01-31", 1), (offered.Str("DrivingLicenceNumber"), offered.Str("LiecenceType"), offered.Str("ValidityDate"), offered.Get("AmbulanceId").GetInt32()));
        }

        [Theory]
        [InlineData("AddAppointmentResources")]
        [InlineData("updateTiming")]
        [InlineData("UpdateInOutTiming")]
        [InlineData("UpdateDriverInOutTiming")]
        [InlineData("UpdateStartArrivalTime")]
        [InlineData("SchedulaAppointmentreason")]
        [InlineData("AppointmentCancel")]
        [InlineData("GetAvlPhysiciansBetweenGivenSlots")]
        [InlineData("GetAvlDriversBetweenGivenSlots")]
        public void UnknownAppointmentsAndBadTimesAreRefused(string route)
        {
            // Each route gets a body that names Missing as its appointment id. The availability
            // routes instead get the unreadable start time "next week". The fallback body carries
            // InTime, startTime and an empty Resources list, so the routes sharing it receive the
            // fields they read.
            object body = route switch
            {
                "UpdateStartArrivalTime" => new { JsonString = Fields(("AppointmentId", Missing), ("ArrivalTime", Day + " 10:00")) },
                "AppointmentCancel" => new { JsonString = Fields(("AppointmentId", Missing), ("CancelationReason", "x")) },
                "SchedulaAppointmentreason" => new { Id = Missing, reasonToReschedule = "x" },
                "GetAvlPhysiciansBetweenGivenSlots" or "GetAvlDriversBetweenGivenSlots" => new { startTime = "next week", endTime = Day + " 11:00" },
                _ => new { AppointmentId = Missing, InTime = Day + " 10:00", startTime = Day + " 10:00", Resources = new object[0] }
            };
            var reply = api.Post("Appointment/" + route, body);
            Assert.False(reply.Ok(), reply.ToString());
        }
    }
}
