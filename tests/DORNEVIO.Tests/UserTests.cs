/*
 * Exercises the User routes. Clinicians are created and changed through User/Save, and patients
 * register without a token. Portfolios, appointments and patient details are written straight into
 * the database to set up each case. Results are read back through the same routes, with Email and
 * Mobile stored encrypted and decrypted here through CommonLogic. Mails are checked in the folder
 * the mail sink writes to. Tests use unique names and filter by id, so they hold up against rows
 * that other tests in the api collection leave.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using System.Text.Json;

namespace DORNEVIO.Tests
{
    /// <summary>Users and clinicians, patients' self-registration, availability, documents, audit log.</summary>
    [Collection("api")]
    public class UserTests
    {
        private readonly Api api;
        public UserTests(Api api) => this.api = api;

        private int NewPortfolio()
        {
            // The portfolio is inserted directly and Active, so a new clinician can be linked to
            // it. The generated id is read after SaveChanges.
            using var db = new DornevioDbContext();
            var portfolio = new PortfolioEntity { PortfolioName = Api.Unique("portfolio"), Status = "Active" };
            db.Portfolio.Add(portfolio);
            db.SaveChanges();
            return portfolio.PortfolioId;
        }

        private int NewClinician(string email = null, params int[] portfolioIds)
        {
            // UserId 0 asks Save for a new user, while an existing id updates that user. Role 4
            // with a unique clinician id makes a clinician. The reply text becomes the failure
            // message if Save is refused.
            var reply = api.Post("User/Save", new { UserId = 0, UserName = Api.Unique("clin"), Email = email, RoleId = 4, ClinicianId = Api.Unique("CL"), PortfolioIds = portfolioIds });
            Assert.True(reply.Ok(), reply.ToString());
            // On success, the data is the new user's id.
            return reply.Data().GetInt32();
        }

        private static void Appointment(int clinicianId, string startTime, string status = "Confirmed")
        {
            using var db = new DornevioDbContext();
            // Start and end are the same moment. Status defaults to Confirmed, the kind of
            // appointment the tests expect to block vacations and deletion.
            var appointment = new AppointmentEntity { PatientId = 1, StartTime = startTime, EndTime = startTime, Status = status, AddedBy = 1 };
            db.Appointments.Add(appointment);
            // The appointment is saved first, so its generated AppointmentId exists before the
            // resource row that links the clinician refers to it.
            db.SaveChanges();
            db.AppointmentResources.Add(new AppointmentResourcesEntity { AppointmentId = appointment.AppointmentId, ClinicianId = clinicianId });
            db.SaveChanges();
        }

        /// <summary>The text of the mail the sink holds for this recipient, waiting a little for the sending thread.</summary>
        private static string MailTo(string recipient)
        {
            // Polls up to 50 times, 200 ms apart, so about ten seconds at most, before giving up
            // with null.
            for (int i = 0; i < 50; i++)
            {
                // A mail can sit in either subfolder.
                foreach (var dir in new[] { "new", "cur" })
                {
                    var path = Path.Combine("/tmp/dornevio/mail", dir);
                    if (!Directory.Exists(path)) continue;
                    foreach (var file in Directory.GetFiles(path))
                    {
                        var text = File.ReadAllText(file);
                        // The first file addressed to the recipient is used. Soft line breaks, an
                        // equals sign at a line end, are removed so that phrases split over lines
                        // can still be found.
                        if (text.Contains("To: " + recipient)) return text.Replace("=\n", "").Replace("=\r\n", "");
                    }
                }
                Thread.Sleep(200);
            }
            return null;
        }

        /// <summary>
        /// The field comes back as base64 of the encrypted bytes; it is decoded and then decrypted.
        /// </summary>
        private static string Decrypt(JsonElement e, string name) => CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(e.Str(name)));

        [Fact]
        public void AnAdminCreatesAClinicianWhoGetsTheCredentialsByMailAndUpdatesIt()
        {
            int first = NewPortfolio(), second = NewPortfolio();
            var email = Api.Unique("clin") + "@example.test";
            // A full clinician: role 4, a clinician id, a speciality and one portfolio.
            var reply = api.Post("User/Save", new { UserId = 0, UserName = "Nurse Joy", Email = email, Mobile = "0501234567", RoleId = 4, ClinicianId = "CL-1", SpecialityId = 3, PtType = "Full", PortfolioIds = new[] { first } });
            Assert.Equal("User saved successfully", reply.Str("message"));
            int id = reply.Data().GetInt32();

            var read = api.Post("User/ClinicianGetById", new { Id = id }).Data();
            // Email and mobile are stored encrypted and match the sent values once decrypted.
            Assert.Equal(email, Decrypt(read.Get("data"), "Email"));
            Assert.Equal("0501234567", Decrypt(read.Get("data"), "Mobile"));
            Assert.Equal("CL-1", read.Get("data").Str("ClinicianId"));
            Assert.Equal("Active", read.Get("data").Str("Status"));
            // The reply holds the user under data and the portfolio links under lt, with one link
            // for the one portfolio sent.
            Assert.Equal(first, read.Get("lt").EnumerateArray().Single().Get("PortfolioId").GetInt32());
            Assert.Equal("Nurse Joy", api.Post("User/GetById", new { Id = id }).Data().Str("UserName"));
            Assert.Contains(api.Post("User/ClinicianGetAll").Data().Get("user").EnumerateArray(), x => x.Get("UserId").GetInt32() == id);

            var mail = MailTo(email);
            Assert.NotNull(mail);
            // The mail gives the email as the username, along with a password line.
            Assert.Contains("username: " + email, mail);
            Assert.Contains("password: Test@123", mail);

            // Saving again with the user's id updates the user, with role 3, a new clinician id
            // and the second portfolio.
            reply = api.Post("User/Save", new { UserId = id, UserName = "Nurse Joy", Email = email, RoleId = 3, ClinicianId = "CL-2", PortfolioIds = new[] { second } });
            Assert.Equal("User updated successfully", reply.Str("message"));
            read = api.Post("User/ClinicianGetById", new { Id = id }).Data();
            Assert.Equal(3, read.Get("data").Get("RoleId").GetInt32());
            Assert.Equal("CL-2", read.Get("data").Str("ClinicianId"));
            // A single link to the second portfolio shows that the update replaced the portfolio
            // links instead of adding to them.
            Assert.Equal(second, read.Get("lt").EnumerateArray().Single().Get("PortfolioId").GetInt32());
            // With the clinician's own token, the route answers for that user without an id in the
            // body.
            var own = api.Post("User/GetClinicianPortfolio", null, Api.Token(id)).Data().EnumerateArray().Single();
            Assert.Equal(second, own.Get("PortfolioId").GetInt32());
        }

        [Fact]
        public void SavingAnUnknownUserOrWithoutATokenFails()
        {
            // An id that matches no user makes Save fail instead of creating a user.
            Assert.Equal("Failed to save data", api.Post("User/Save", new { UserId = int.MaxValue, UserName = "nobody" }).Str("message"));
            var name = Api.Unique("clin");
            // An explicit null token is answered with tokenExpired, and the next check shows the
            // user was not created.
            var reply = api.Post("User/Save", new { UserId = 0, UserName = name }, null);
            Assert.True(reply.Get("tokenExpired").GetBoolean());
            Assert.DoesNotContain(api.Post("User/GetAll").Data().Get("users").EnumerateArray(), x => x.Str("UserName") == name);
        }

        [Fact]
        public void APatientRegistersWithoutATokenAndTheSameEmailOrMobileIsRefusedAfterwards()
        {
            var email = Api.Unique("pat") + "@example.test";
            var mobile = Api.Unique("05");
            // Registration without a mobile or password, and with a day-first birth date, is
            // refused.
            Assert.False(api.Post("User/RegisterPatient", new { UserName = "Sam Patient", Email = email, DOB = "15/07/1991" }, null).Ok());
            var reply = api.Post("User/RegisterPatient", new { UserName = "Sam Patient", Email = email, Mobile = mobile, Password = "Secret1!", DOB = "1990-04-02", NationalId = "N-1", PatientType = "Saudi" }, null);
            Assert.True(reply.Ok(), reply.ToString());

            var patient = api.Post("User/GetById", new { Id = reply.Data().GetInt32() }).Data();
            // Self-registration gives role 5.
            Assert.Equal(5, patient.Get("RoleId").GetInt32());
            Assert.Equal(email, Decrypt(patient, "Email"));
            Assert.Equal("N-1", patient.Str("NationalId"));
            // The MRN begins with SAM, then 1990 and 04, which are the start of the name in
            // capitals and the year and month of the birth date.
            Assert.StartsWith("SAM199004", patient.Str("PatientMRN"));
            Assert.Contains("Your profile is created successfully.", MailTo(email));

            // Each duplicate check has its own message: the email alone, and then the mobile
            // alone, is enough to refuse a registration.
            Assert.Equal("User already exist with this email.", api.Post("User/RegisterPatient", new { UserName = "Again", Email = email }, null).Str("message"));
            Assert.Equal("User already exist with this mobile.", api.Post("User/RegisterPatient", new { UserName = "Again", Mobile = mobile }, null).Str("message"));
        }

        [Fact]
        public void GetAll3PLListsOnlyThePatientsOfThirdPartyProviders()
        {
            // Registration with only a name is accepted.
            int threePl = api.Post("User/RegisterPatient", new { UserName = Api.Unique("pat") }, null).Data().GetInt32();
            int own = api.Post("User/RegisterPatient", new { UserName = Api.Unique("pat") }, null).Data().GetInt32();
            using (var db = new DornevioDbContext())
            {
                // Single throws unless registration created exactly one PatientDetails row.
                // Flagging the patient as third-party, with a provider name, is what this test
                // expects to put them in GetAll3PL.
                var details = db.PatientDetails.Single(x => x.PatientId == threePl);
                details.Provider3PL = "Yes";
                details.Providers = "Acme Care";
                db.SaveChanges();
            }
            var list = api.Post("User/GetAll3PL").Data();
            Assert.Equal("Acme Care", list.Find("UserId", threePl.ToString()).Str("Providers"));
            // The other patient, never flagged, is not listed.
            Assert.DoesNotContain(list.EnumerateArray(), x => x.Get("UserId").GetInt32() == own);
        }

        [Fact]
        public void AVacationOrInactivePeriodIsRefusedWhileTheClinicianHasAppointmentsInIt()
        {
            int id = NewClinician();
            // One confirmed appointment, and one cancelled appointment a month later.
            Appointment(id, "2031-03-10 10:00");
            Appointment(id, "2031-04-10 10:00", "Cancelled");

            // The window spans the day of the confirmed appointment, so the save is refused with
            // this message.
            var refused = api.Post("User/Vacation", new { UserId = id, FromDate = "2031-03-09", ToDate = "2031-03-11", status = "OnVacation" });
            Assert.Equal("The current user has appointments on the selected date.", refused.Str("message"));
            // An Inactive status from earlier in that month, with no end, also covers the
            // appointment and is refused.
            Assert.False(api.Post("User/Vacation", new { UserId = id, FromDate = "2031-03-01", status = "Inactive" }).Ok());
            // A window starting the day after the appointment does not overlap it.
            Assert.True(api.Post("User/Vacation", new { UserId = id, FromDate = "2031-03-11", ToDate = "2031-03-12", status = "OnVacation" }).Ok());
            // The window spans the cancelled appointment and is accepted, so cancelled
            // appointments do not block.
            Assert.True(api.Post("User/Vacation", new { UserId = id, FromDate = "2031-04-09", ToDate = "2031-04-11", status = "OnVacation" }).Ok());

            var vacations = api.Post("User/GetVacation", new { Id = id }).Data().EnumerateArray().Select(x => x.Str("FromDate")).ToList();
            // Only the two accepted periods were stored, and their dates come back with a midnight
            // time.
            Assert.Equal(new[] { "2031-03-11T00:00:00", "2031-04-09T00:00:00" }, vacations);
            // The trailing comma keeps an id such as 12 from matching the log of user 123.
            var log = api.Post("User/GetClinicianAuditLog").Data().EnumerateArray().Where(x => x.Str("Log").Contains("\"UserId\":" + id + ",")).ToList();
            // There is one audit entry per accepted save; the refused saves left none.
            Assert.Equal(2, log.Count);
            Assert.All(log, x => Assert.Equal("On Vacation details are saved", x.Str("ActionType")));
        }

        [Fact]
        public void ANewStatusClosesTheLatestAndTheClinicianListShowsTheStatusInForce()
        {
            int id = NewClinician(), elsewhere = NewClinician();
            // Dates as yyyy-MM-dd, counted in days from today.
            string Day(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");
            // Without an end, the request has no ToDate field at all.
            JsonElement Status(string status, int from, int? to = null) =>
                api.Post("User/Vacation", to == null ? new { UserId = id, FromDate = Day(from), status } : new { UserId = id, FromDate = Day(from), ToDate = Day(to.Value), status });
            // The calls set Inactive from 20 days ago, Active from 10 days ago, and Inactive again
            // from 5 days ago, then a vacation from 3 to 2 days ago.
            Assert.True(Status("Inactive", -20).Ok());
            Assert.True(Status("Active", -10).Ok());
            Assert.True(Status("Inactive", -5).Ok());
            Assert.True(Status("OnVacation", -3, -2).Ok());
            // Inactive is already the open status since 5 days ago, so another Inactive is
            // refused, with that start date in the message.
            Assert.Equal("The Inactive status is already set to " + DateTime.Today.AddDays(-5).ToString("dd.MM.yyyy"), Status("Inactive", -1).Str("message"));

            // Only the date part of each ToDate is kept.
            var rows = api.Post("User/GetVacation", new { Id = id }).Data().EnumerateArray().Select(x => x.Str("ToDate")[..10]).ToList();
            // Each new status closed the open one on the day before it began, so the first
            // Inactive ends at day -11 and the Active at day -6. The latest Inactive stays open
            // with the default date, and the vacation, which has its own end, did not close it.
            Assert.Equal(new[] { Day(-11), Day(-6), "0001-01-01", Day(-2) }, rows);

            // A clinician whose location is gone does not empty the list.
            using (var db = new DornevioDbContext())
            {
                // Points the other clinician at a location id that no row has.
                db.ClinicianDetails.Single(x => x.UserId == elsewhere).LocationId = int.MaxValue;
                db.SaveChanges();
            }
            var all = api.Post("User/ClinicianGetAll").Data();
            // Today lies in the open Inactive period and after the vacation, so Inactive is the
            // status in force.
            Assert.Equal("Inactive", all.Get("user").Find("UserId", id.ToString()).Str("Status"));
            // The clinician is still listed, with an empty location.
            Assert.Equal("", all.Get("user").Find("UserId", elsewhere.ToString()).Str("Location"));
            // The list shows the open end as an empty string rather than the default date.
            Assert.Equal(new[] { Day(-11), Day(-6), "", Day(-2) }, all.Get("vacation").EnumerateArray().Where(x => x.Get("UserId").GetInt32() == id).OrderBy(x => x.Str("FromDate")).Select(x => x.Str("ToDate")));
        }

        [Fact]
        public void AClinicianWithAppointmentsIsNotDeletedAndOneWithoutIsDeletedAndLogged()
        {
            // free is linked to a portfolio, so the delete is seen to remove its links too.
            int busy = NewClinician(), free = NewClinician(null, NewPortfolio());
            Appointment(busy, "2031-05-10 10:00");

            // A confirmed appointment blocks the delete with this message, and the user remains.
            Assert.Equal("Due to existing appointments, you are unable to delete the user.", api.Post("User/Delete", new { Id = busy }).Str("message"));
            Assert.Equal(busy, api.Post("User/GetById", new { Id = busy }).Data().Get("UserId").GetInt32());

            Assert.True(api.Post("User/Delete", new { Id = free }).Ok());
            var after = api.Post("User/ClinicianGetById", new { Id = free }).Data();
            // The user is gone: data is null and no portfolio links are left.
            Assert.Equal(JsonValueKind.Null, after.Get("data").ValueKind);
            Assert.Empty(after.Get("lt").EnumerateArray());
            // The deletion is logged with the user's JSON, found by the id followed by a comma.
            var deleted = api.Post("User/GetClinicianAuditLog").Data().EnumerateArray()
                .Single(x => x.Str("ActionType") == "User is Deleted" && x.Str("Log").Contains("\"UserId\":" + free + ","));
            // The logged user JSON must not carry a Password field.
            Assert.DoesNotContain("\"Password\"", deleted.Str("Log"));
        }

        [Fact]
        public void StatusChangesAndTheSoftDelete()
        {
            int id = NewClinician();
            // UpdateUserStatus sets the status that was sent.
            Assert.True(api.Post("User/UpdateUserStatus", new { Id = id, Status = "Inactive" }).Ok());
            Assert.Equal("Inactive", api.Post("User/GetById", new { Id = id }).Data().Str("Status"));

            // UpdateStatus takes only an id and marks the user Deleted. GetById still finds the
            // row, while GetAll leaves it out.
            Assert.True(api.Post("User/UpdateStatus", new { Id = id }).Ok());
            Assert.Equal("Deleted", api.Post("User/GetById", new { Id = id }).Data().Str("Status"));
            Assert.DoesNotContain(api.Post("User/GetAll").Data().Get("users").EnumerateArray(), x => x.Get("UserId").GetInt32() == id);
        }

        [Fact]
        public void AUserUpdatesTheProfileTermsAndPhoto()
        {
            int id = NewClinician();
            // The profile update is sent with the user's own token.
            Assert.True(api.Post("User/UpdateUserProfile", new { UserId = id, UserName = "Renamed", DOB = "1980-02-03", Gender = "Male" }, Api.Token(id)).Ok());
            // Accepting the terms needs no token.
            Assert.Equal("You accepted terms and conditions", api.Post("User/UpdateTermsCondStatus", new { UserId = id, TermsCondStatus = "Accepted" }, null).Str("message"));
            var form = new Dictionary<string, object> { ["Id"] = id, ["Image"] = new byte[] { 1, 2, 3 } };
            // The photo upload is refused without a token.
            Assert.False(api.PostForm("User/AddProfilePhoto", form, null).Ok());
            // Inside an Api.Block scope for the target file name the upload fails, and the next
            // check shows the Image field stays empty.
            using (Api.Block("User", "Image_User" + id + ".txt"))
                Assert.False(api.PostForm("User/AddProfilePhoto", form).Ok());
            Assert.Null(api.Post("User/GetById", new { Id = id }).Data().Str("Image"));
            var photo = api.PostForm("User/AddProfilePhoto", form);
            // The stored name is Image_User, then the user id, then .txt.
            Assert.Equal("Image_User" + id + ".txt", photo.Str("data"));

            var user = api.Post("User/GetById", new { Id = id }).Data();
            Assert.Equal(("Renamed", "1980-02-03", "Male", "Accepted", "Image_User" + id + ".txt"),
                (user.Str("UserName"), user.Str("DOB"), user.Str("Gender"), user.Str("TermsCondStatus"), user.Str("Image")));
            // Without a token the photo path is withheld; with one, it points at a file holding
            // the uploaded bytes.
            Assert.Null(api.Post("User/GetProfilePhoto", new { Id = id }, null).Str("data"));
            var path = api.Post("User/GetProfilePhoto", new { Id = id }).Str("data");
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(path));

            // An unknown user id cannot accept the terms.
            Assert.False(api.Post("User/UpdateTermsCondStatus", new { UserId = int.MaxValue, TermsCondStatus = "Accepted" }, null).Ok());
        }

        [Fact]
        public void QualificationDocumentsAreSavedListedAndDeleted()
        {
            int id = NewClinician();
            // Inside an Api.Block scope for the documents folder, the save fails.
            using (Api.Block("ClinicianQualificationDocs"))
                Assert.False(api.PostForm("User/SaveQualificationDocuments", new() { ["UserId"] = id, ["Description"] = "Diploma", ["File"] = new byte[] { 7 } }).Ok());
            Assert.True(api.PostForm("User/SaveQualificationDocuments", new() { ["UserId"] = id, ["Description"] = "Diploma", ["File"] = new byte[] { 7 } }).Ok());
            var doc = api.Post("User/GetQualificationDocuments", new { Id = id }).Data().EnumerateArray().Single();
            Assert.Equal("Diploma", doc.Str("Description"));
            // The file is stored under Uploads/ClinicianQualificationDocs with the name the
            // listing reports.
            var file = Path.GetFullPath("Uploads/ClinicianQualificationDocs/" + doc.Str("FileName"));
            Assert.True(File.Exists(file));

            // Deleting by QualificationId removes both the row and the file.
            Assert.True(api.Post("User/DeleteQualificationDocument", new { Id = doc.Get("QualificationId").GetInt32() }).Ok());
            Assert.Empty(api.Post("User/GetQualificationDocuments", new { Id = id }).Data().EnumerateArray());
            Assert.False(File.Exists(file));
            // Listing without a token is answered with tokenExpired.
            Assert.True(api.Post("User/GetQualificationDocuments", new { Id = id }, null).Get("tokenExpired").GetBoolean());
        }

        [Fact]
        public void AWhatsappDocumentIsUploaded()
        {
            // Removes any file left by a previous run, so the no-token check can show that nothing
            // was written.
            if (File.Exists("Uploads/Whatsapp/Document.txt")) File.Delete("Uploads/Whatsapp/Document.txt");
            Assert.False(api.PostForm("User/UploadWhatsappDocs", new() { ["Document"] = new byte[] { 9 } }, null).Ok());
            Assert.False(File.Exists("Uploads/Whatsapp/Document.txt"));
            var reply = api.PostForm("User/UploadWhatsappDocs", new() { ["Document"] = new byte[] { 9 } });
            // The reply gives the stored name and the folder it was written to.
            Assert.Equal("Document.txt", reply.Data().Str("doc"));
            Assert.True(File.Exists(Path.Combine(reply.Data().Str("path"), "Document.txt")));
        }
    }
}
