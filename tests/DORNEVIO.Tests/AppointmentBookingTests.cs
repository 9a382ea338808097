/*
 * Exercises the appointment routes end to end through the shared Api fixture. Each test creates
 * its own users with unique names and books through SaveAppointment or writes rows straight to the
 * database, then reads them back through the list and detail routes. Every test class in the "api"
 * collection shares one database, so assertions filter by the test's own patient or clinician, or
 * use Contains and Subset instead of exact lists. Users of role 5 are booked as patients and role
 * 4 as clinicians, and the admin token acts as user 1.
 */
using System.Text.Json;
using DORNEVIO.Entities;
using DORNEVIO.Helpers;

namespace DORNEVIO.Tests
{
    /// <summary>Booking an appointment or a package, and browsing appointments.</summary>
    [Collection("api")]
    public class AppointmentBookingTests
    {
        private readonly Api api;
        /// <summary>
        /// xUnit passes in the one Api instance that the collection shares.
        /// </summary>
        public AppointmentBookingTests(Api api) => this.api = api;

        /// <summary>
        /// Assignments are written straight to AppointmentResources rather than through a route.
        /// </summary>
        private static void Assign(int appointmentId, int clinicianId)
        {
            using var db = new DornevioDbContext();
            db.AppointmentResources.Add(new AppointmentResourcesEntity { AppointmentId = appointmentId, ClinicianId = clinicianId });
            db.SaveChanges();
        }

        /// <summary>
        /// Starts from PatientId and a Pending status, then copies each property of fields over
        /// them, so fields can add columns or replace Status. The reply must be Ok, and its data is
        /// the new appointment id.
        /// </summary>
        private int Book(int patientId, object fields = null, string token = "admin")
        {
            var body = new Dictionary<string, object> { ["PatientId"] = patientId, ["Status"] = "Pending" };
            if (fields != null)
                foreach (var p in fields.GetType().GetProperties()) body[p.Name] = p.GetValue(fields);
            var reply = api.Post("Appointment/SaveAppointment", body, token);
            Assert.True(reply.Ok(), reply.ToString());
            return reply.Data().GetInt32();
        }

        // The keys of a JSON string as written (the test client would camel-case an object's names).
        private static Dictionary<string, object> Fields(params (string, object)[] fields) => fields.ToDictionary(f => f.Item1, f => f.Item2);

        /// <summary>
        /// Keeps the reply's order, so the assertions below also check how each route sorts.
        /// </summary>
        private static int[] Ids(JsonElement reply) => reply.Data().EnumerateArray().Select(x => x.Get("AppointmentId").GetInt32()).ToArray();

        [Fact]
        public void BookAnAppointmentAndReadItBack()
        {
            var patient = Api.NewUser(5).UserId;
            var id = Book(patient, new { Address = "Street 1", AppointmentCost = 150m });

            // With no token, the route answers IstokenExpired instead of data.
            Assert.True(api.Post("Appointment/GetById", new { Id = id }, null).Get("IstokenExpired").GetBoolean());
            var info = api.Post("Appointment/GetById", new { Id = id }).Data();
            Assert.Equal(patient, info.Get("PatientId").GetInt32());
            Assert.Equal("Street 1", info.Str("Address"));
            Assert.Equal(150m, info.Get("AppointmentCost").GetDecimal());
            // The admin token is minted for user 1, who becomes the creator.
            Assert.Equal(1, info.Get("AddedBy").GetInt32());
        }

        [Fact]
        public void ChangingABookingKeepsItsCreatorAndUnknownOnesFail()
        {
            var patient = Api.NewUser(5).UserId;
            var clinician = Api.NewUser(4).UserId;
            // Booked with the clinician's own token, so the clinician is recorded as AddedBy.
            var id = Book(patient, new { PreferredDate = "2030-01-05" }, Api.Token(clinician));
            var created = api.Post("Appointment/GetById", new { Id = id }).Data().Str("CreatedDate");

            // This update goes out as the admin and without a Status. AddedBy must still be the
            // clinician, and CreatedDate must still be the first save's.
            var reply = api.Post("Appointment/SaveAppointment", new { AppointmentId = id, PatientId = patient, PreferredDate = "2030-01-06" });
            Assert.Equal("Appointment updated successfully", reply.Str("message"));
            var info = api.Post("Appointment/GetById", new { Id = id }).Data();
            Assert.Equal("2030-01-06", info.Str("PreferredDate"));
            Assert.Equal(clinician, info.Get("AddedBy").GetInt32());
            Assert.Equal(created, info.Str("CreatedDate"));

            // No appointment has id int.MaxValue, so the update finds nothing and fails.
            reply = api.Post("Appointment/SaveAppointment", new { AppointmentId = int.MaxValue, PatientId = patient });
            Assert.False(reply.Ok());
            Assert.Equal("Failed to save data", reply.Str("message"));
        }

        [Fact]
        public void BookingAPackageBooksEachVisitOfEachService()
        {
            var patient = Api.NewUser(5).UserId;
            int package, physio, dressing, empty;
            using (var db = new DornevioDbContext())
            {
                var services = new[] { "package", "physio", "dressing", "empty" }
                    .Select(n => new ServiceEntity { ServiceName = Api.Unique(n), PortfolioId = 1, AddedBy = 1 }).ToArray();
                db.Service.AddRange(services);
                db.SaveChanges();
                (package, physio, dressing, empty) = (services[0].ServiceId, services[1].ServiceId, services[2].ServiceId, services[3].ServiceId);
                // Physio asks for 3 visits and dressing sets no PackageVisits, so the expected 4
                // appointments are 3 physio visits plus one dressing visit. Each costs its
                // NonCorporatePricePerVisit: 80, 80, 80 and 50.
                db.PackageServices.AddRange(
                    new PackageServices { PackageId = package, ServiceId = physio, PackageVisits = 3, NonCorporatePricePerVisit = 80 },
                    new PackageServices { PackageId = package, ServiceId = dressing, NonCorporatePricePerVisit = 50 });
                db.SaveChanges();
            }

            // The booking fields travel as a dictionary inside jsonString, which keeps their names
            // as written.
            var reply = api.Post("Appointment/SavePackageAppointments", new { jsonString = Fields(("PatientId", patient), ("PackageId", package), ("PreferredDate", "2030-02-01"), ("Status", "Pending")) });
            Assert.True(reply.Ok(), reply.ToString());

            var visits = api.Post("Appointment/GetAll", new { RoleId = 5, UserId = patient }).Data().EnumerateArray().ToList();
            Assert.Equal(4, visits.Count);
            Assert.All(visits, v => Assert.Equal(package, v.Get("PackageId").GetInt32()));
            Assert.All(visits, v => Assert.Equal("2030-02-01", v.Str("PreferredDate")));
            // The costs are sorted before comparing because this test does not fix the list order.
            Assert.Equal(new[] { 50m, 80m, 80m, 80m }, visits.Select(v => v.Get("AppointmentCost").GetDecimal()).OrderBy(x => x));
            Assert.Equal(3, visits.Count(v => v.Get("ServiceId").GetInt32() == physio));

            // A package without services, and a booking without a patient, book nothing.
            Assert.False(api.Post("Appointment/SavePackageAppointments", new { jsonString = Fields(("PatientId", patient), ("PackageId", empty)) }).Ok());
            Assert.False(api.Post("Appointment/SavePackageAppointments", new { jsonString = Fields(("PackageId", package)) }).Ok());
            // Still 4, because neither failed call left any appointment behind.
            Assert.Equal(4, api.Post("Appointment/GetAll", new { RoleId = 5, UserId = patient }).Data().GetArrayLength());
        }

        [Fact]
        public void BrowseAppointmentsByIdByKeyAndToday()
        {
            // The email is saved encrypted, so FetchMobileEmail can be checked to return it in
            // clear.
            var patient = Api.NewUser(5, email: "patient@example.com").UserId;
            // StartTime is now, so this appointment counts as today's; the later one has only a
            // 2030 preferred date.
            var today = Book(patient, new { StartTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm") });
            var later = Book(patient, new { PreferredDate = "2030-01-05" });
            using (var db = new DornevioDbContext())
            {
                // The vitals, allergy, prescription and care plan rows belong to today's
                // appointment only, so the later one must come back with empty lists.
                db.AppointmentVitals.Add(new AppointmentVitalsEntity { AppointmentId = today, BP = "120/80" });
                db.AppointmentAllergies.Add(new AppointmentAllergiesEntity { AppointmentId = today, Allergy = "Peanut" });
                db.AppointmentPrescription.Add(new AppointmentPrescriptionEntity { AppointmentId = today, Prescription = "Rest", UpdatedDate = DateTime.Now });
                db.AppointmentCarePlan.Add(new AppointmentCarePlanEntity { AppointmentId = today, CarePlanContent = "Daily dressing" });
                db.SaveChanges();
            }

            // The appointment booked second is listed first by both routes.
            Assert.Equal(new[] { later, today }, Ids(api.Post("Appointment/GetAll", new { RoleId = 5, UserId = patient })));
            Assert.Equal(new[] { later, today }, Ids(api.Post("Appointment/GetAllNew", new { Id = patient })));

            // The key picks one part: appointmentInfo returns the appointment itself, and the
            // other keys return an array of child rows.
            var byKey = (string key) => api.Post("Appointment/GetByAppointmentId", new { key, appointmentId = today }).Data();
            Assert.Equal(today, byKey("appointmentInfo").Get("AppointmentId").GetInt32());
            Assert.Equal("Rest", byKey("prescInfo")[0].Str("Prescription"));
            Assert.Equal("120/80", byKey("vitalsInfo")[0].Str("BP"));
            Assert.Equal("Peanut", byKey("Allergies")[0].Str("Allergy"));
            Assert.Equal("Daily dressing", byKey("careplan")[0].Str("CarePlanContent"));
            // An appointment without vitals gives an empty array, not a failure.
            Assert.Equal(0, api.Post("Appointment/GetByAppointmentId", new { key = "vitalsInfo", appointmentId = later }).Data().GetArrayLength());
            // An unknown key is refused with this Message, spelled with a capital M.
            var wrong = api.Post("Appointment/GetByAppointmentId", new { key = "invoice", appointmentId = today });
            Assert.Equal("Please submit correct data and try again!!!", wrong.Str("Message"));

            var details = api.Post("Appointment/GetPerticularAppointmentDetails", new { Id = today }).Data();
            Assert.Equal(today, details.Get("appointmentInfo").Get("AppointmentId").GetInt32());
            Assert.Equal("Peanut", details.Get("Allergies")[0].Str("Allergy"));

            // Posts an empty body. Contains is used rather than Equal because other tests may book
            // for today too.
            var todays = Ids(api.Post("Appointment/GetAllTodayAppointmentsById"));
            Assert.Contains(today, todays);
            Assert.DoesNotContain(later, todays);

            Assert.Equal("patient@example.com", api.Post("Appointment/FetchMobileEmail", new { Id = patient }).Str("data"));
            // Without a token, no email is returned.
            Assert.Null(api.Post("Appointment/FetchMobileEmail", new { Id = patient }, null).Str("data"));

            // A missing id fails in both detail routes.
            var missing = api.Post("Appointment/GetById", new { Id = int.MaxValue });
            Assert.False(missing.Ok());
            Assert.False(api.Post("Appointment/GetPerticularAppointmentDetails", new { Id = int.MaxValue }).Ok());
        }

        [Fact]
        public void ListsFollowTheRole()
        {
            var patient = Api.NewUser(5).UserId;
            var otherPatient = Api.NewUser(5).UserId;
            var clinician = Api.NewUser(4).UserId;
            var colleague = Api.NewUser(4).UserId;
            var assigned = Book(patient);
            var unassigned = Book(patient);
            var others = Book(otherPatient);
            Assign(assigned, clinician);
            Assign(assigned, colleague);
            Assign(others, colleague);

            // Lists appointment ids as the given role and user would see them.
            var list = (int roleId, int userId) => Ids(api.Post("Appointment/GetAll", new { RoleId = roleId, UserId = userId }));
            // Subset takes the superset first, so each staff role's list must contain all three
            // bookings, whatever other tests added.
            foreach (var staffRole in new[] { 1, 2, 3 })
                Assert.Subset(list(staffRole, 1).ToHashSet(), new HashSet<int> { assigned, unassigned, others });
            // A clinician sees only appointments assigned to them. The colleague sees both of
            // theirs, with the later booking first.
            Assert.Equal(new[] { assigned }, list(4, clinician));
            Assert.Equal(new[] { others, assigned }, list(4, colleague));
            // A patient sees only their own appointments, unassigned ones included, with the later
            // booking first.
            Assert.Equal(new[] { unassigned, assigned }, list(5, patient));
            Assert.Equal(new[] { others }, list(5, otherPatient));
            // The clinician has no bookings as a patient, and role 6 with the patient's id lists
            // nothing.
            Assert.Empty(list(5, clinician));
            Assert.Empty(list(6, patient));
            // A list asked for with no role fails, and the reply says why.
            Assert.Contains("Nullable object must have a value.", api.Post("Appointment/GetAll", new { RoleId = (int?)null, UserId = patient }).Str("Message"));

            // GetAllNew takes the role from the user's own row.
            Assert.Equal(new[] { assigned }, Ids(api.Post("Appointment/GetAllNew", new { Id = clinician })));
            // otherPatient's own row has role 5, so only their own booking comes back.
            Assert.Equal(new[] { others }, Ids(api.Post("Appointment/GetAllNew", new { Id = otherPatient })));

            // One row an appointment: the first clinician assigned, and the others by name.
            var row = api.Post("Appointment/GetById", new { Id = assigned }).Data();
            Assert.Equal(clinician, row.Get("ClinicianId").GetInt32());
            // The expected name is read from Users because NewUser gave the colleague a unique
            // generated name.
            using var db = new DornevioDbContext();
            Assert.Equal(db.Users.Single(x => x.UserId == colleague).UserName, row.Str("RemainingClinician"));
        }
    }
}
