/*
 * Covers the clinical data of an appointment: the visit form, the vitals, documents and
 * prescriptions gathered into a patient's health records, the medicine list for prescribing, and
 * file attachments written under Uploads. NewAppointment inserts appointment rows directly. Each
 * test then posts to the Appointment routes and checks the replies, the database rows and the
 * files on disk. Attachment tests hold Api.Block on an upload folder, under which a save is
 * refused, to check that a failed write leaves no new row and keeps any earlier one.
 */
using DORNEVIO.Entities;

namespace DORNEVIO.Tests
{
    /// <summary>The clinical data of a visit and the appointment attachments.</summary>
    [Collection("api")]
    public class ClinicalTests
    {
        private readonly Api api;
        public ClinicalTests(Api api) => this.api = api;

        // Appointments made directly; the booking tests save them through their routes.
        internal static int NewAppointment(int patientId = 0, string status = "Confirmed", decimal? cost = null, DateTime? created = null, int? portfolioId = null, int? serviceId = null)
        {
            using var db = new DornevioDbContext();
            var appointment = new AppointmentEntity
            {
                PatientId = patientId, Status = status, TotalAppointmentCost = cost, CreatedDate = created ?? DateTime.Now,
                PortfolioId = portfolioId, ServiceId = serviceId, AddedBy = 1
            };
            db.Appointments.Add(appointment);
            db.SaveChanges();
            return appointment.AppointmentId;
        }

        [Fact]
        public void VisitFormIsSavedReadBackAndReplacedBySavingAgain()
        {
            var id = NewAppointment();
            // JsonContent is stored and read back as the same string, not parsed.
            Assert.True(api.Post("Appointment/SaveAppointmentDetails", new { AppointmentId = id, JsonContent = "{\"bp\":\"120/80\"}" }).Ok());
            var first = api.Post("Appointment/GetAppointmentDetailsById", new { Id = id }).Data();
            Assert.Equal("{\"bp\":\"120/80\"}", first.Str("JsonContent"));

            Assert.True(api.Post("Appointment/SaveAppointmentDetails", new { AppointmentId = id, JsonContent = "{\"bp\":\"130/85\"}" }).Ok());
            var second = api.Post("Appointment/GetAppointmentDetailsById", new { Id = id }).Data();
            // The second save updates the same row, since the Id is unchanged, yet each save
            // writes an audit row, hence the count of 2 below.
            Assert.Equal(first.Get("Id").GetInt32(), second.Get("Id").GetInt32());
            Assert.Equal("{\"bp\":\"130/85\"}", second.Str("JsonContent"));
            using var db = new DornevioDbContext();
            Assert.Equal(2, db.AppointmentAudit.Count(x => x.AppointmentId == id));
        }

        [Fact]
        public void PrescriptionsAndVisitDataShowInThePatientsHealthRecords()
        {
            // Role-3 users serve as patients here; the third appointment belongs to another
            // patient and must not appear in this patient's records.
            var patient = Api.NewUser(3).UserId;
            var older = NewAppointment(patient);
            var newer = NewAppointment(patient);
            NewAppointment(Api.NewUser(3).UserId);
            using (var db = new DornevioDbContext())
            {
                // Vitals are inserted directly and are expected in the health records of the newer
                // appointment.
                db.AppointmentVitals.Add(new AppointmentVitalsEntity { AppointmentId = newer, BP = "120/80", Pulse = "72" });
                db.SaveChanges();
            }
            api.Post("Appointment/SaveAppointmentDetails", new { AppointmentId = newer, JsonContent = "{\"note\":\"fine\"}" });
            // new() builds the Dictionary<string, object> that PostForm takes; this reply and the
            // details save above are not checked, only their effect on the records.
            api.PostForm("Appointment/SaveAppointmentDocuments", new() { ["AppointmentId"] = newer, ["Description"] = "lab", ["UploadFile"] = new byte[] { 1 } });

            var saved = api.Post("Appointment/SaveAppointmentPrescription", new { AppointmentId = newer, Prescription = "Paracetamol 500", FollowUpdate = "in a week" });
            Assert.Equal("Prescription saved successfully", saved.Str("message"));
            var records = api.Post("Appointment/GetPatientHealthRecords", new { Id = patient }).Data();
            // Records list only this patient's appointments, newest first.
            Assert.Equal(new[] { newer, older }, records.EnumerateArray().Select(x => x.Get("AppointmentId").GetInt32()));

            // The newer record gathers the visit form text, the vitals, the documents and the
            // prescriptions; the older one has no prescription.
            var visit = records[0];
            Assert.Equal("{\"note\":\"fine\"}", visit.Str("VisitForm"));
            Assert.Equal("120/80", visit.Get("Vitals")[0].Str("BP"));
            Assert.Equal("lab", visit.Get("Documents")[0].Str("Description"));
            var prescription = visit.Get("Prescriptions").EnumerateArray().Single();
            Assert.Equal("Paracetamol 500", prescription.Str("Prescription"));
            // AddedBy is 1, the user the default api.Post call acts as.
            Assert.Equal(1, prescription.Get("AddedBy").GetInt32());
            Assert.Empty(records[1].Get("Prescriptions").EnumerateArray());

            // Saving with the prescription's Id changes it; an Id that does not exist saves nothing.
            var prescriptionId = prescription.Get("Id").GetInt32();
            var updated = api.Post("Appointment/SaveAppointmentPrescription", new { Id = prescriptionId, AppointmentId = newer, Prescription = "Ibuprofen 400" });
            Assert.Equal("Prescription updated successfully", updated.Str("message"));
            Assert.False(api.Post("Appointment/SaveAppointmentPrescription", new { Id = int.MaxValue, AppointmentId = newer, Prescription = "x" }).Ok());
            // After the update and the refused save there is still exactly one prescription,
            // holding the new text.
            var after = api.Post("Appointment/GetPatientHealthRecords", new { Id = patient }).Data()[0].Get("Prescriptions");
            Assert.Equal("Ibuprofen 400", after.EnumerateArray().Single().Str("Prescription"));
        }

        [Fact]
        public void PrescribersChooseActiveMedicinesWithThePatientsFavouritesMarked()
        {
            var patient = Api.NewUser(3).UserId;
            var names = new[] { Api.Unique("favourite"), Api.Unique("plain"), Api.Unique("inactive") };
            using (var db = new DornevioDbContext())
            {
                // The third medicine is "Inactive"; only the first is marked as a favourite, for
                // this patient alone.
                var medicines = names.Select((name, i) => new MedicineEntity { MedicineName = name, GenericName = name, Status = i == 2 ? "Inactive" : "Active", AddedBy = 1 }).ToList();
                db.Medicine.AddRange(medicines);
                db.SaveChanges();
                db.FavouriteMedicine.Add(new FavouriteMedicineEntity { MedicineId = medicines[0].MedicineId, AddedBy = patient });
                db.SaveChanges();
            }

            var list = api.Post("Appointment/GetMedicineForPresc", new { Id = patient }).Data();
            // favoriteStatus is the string "Yes" or "No" and is worked out for the patient id
            // posted; the inactive medicine is left out of the list.
            Assert.Equal("Yes", list.Find("MedicineName", names[0]).Str("favoriteStatus"));
            Assert.Equal("No", list.Find("MedicineName", names[1]).Str("favoriteStatus"));
            Assert.DoesNotContain(list.EnumerateArray(), x => x.Str("MedicineName") == names[2]);
            var forSomeoneElse = api.Post("Appointment/GetMedicineForPresc", new { Id = Api.NewUser(3).UserId }).Data();
            Assert.Equal("No", forSomeoneElse.Find("MedicineName", names[0]).Str("favoriteStatus"));
        }

        [Theory]
        [InlineData("SaveClinicalPhotography", "GetClinicalPhotography", "DeleteClinicalPhotography", "ClinicalPhotography")]
        [InlineData("UploadConsultationDocuments", "GetConsultationDocuments", "DeleteConsultationDocuments", "ConsultationDocuments")]
        [InlineData("SaveAppointmentDocuments", "GetAppointmentDocuments", "DeleteAppointmentDocument", "AppointmentDocs")]
        public void AttachmentsAreUploadedListedAndDeletedWithTheirFiles(string save, string get, string delete, string folder)
        {
            var id = NewAppointment();
            var form = new Dictionary<string, object> { ["AppointmentId"] = id, ["Description"] = "scan", ["UploadFile"] = new byte[] { 1, 2, 3 } };
            // Without a token the upload is refused.
            Assert.False(api.PostForm("Appointment/" + save, form, token: null).Ok());
            using (Api.Block(folder))
                Assert.False(api.PostForm("Appointment/" + save, form).Ok());
            // Neither refused upload left a row.
            Assert.Empty(api.Post("Appointment/" + get, new { Id = id }).Data().EnumerateArray());

            Assert.True(api.PostForm("Appointment/" + save, form).Ok());
            var row = api.Post("Appointment/" + get, new { Id = id }).Data().EnumerateArray().Single();
            Assert.Equal("scan", row.Str("Description"));
            // The uploader is recorded; with the default token the row shows the user "admin".
            Assert.Equal("admin", row.Str("UserName"));
            var file = Path.GetFullPath("Uploads/" + folder + "/" + row.Str("FileName"));
            // The stored name is fourteen digits, which the endorsement test treats as the time to
            // the second, followed by .txt.
            Assert.Matches(@"^\d{14}\.txt$", row.Str("FileName"));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file));

            // Deleting by the attachment row's Id removes both the row and the file on disk.
            Assert.True(api.Post("Appointment/" + delete, new { Id = row.Get("Id").GetInt32() }).Ok());
            Assert.Empty(api.Post("Appointment/" + get, new { Id = id }).Data().EnumerateArray());
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void ASecondEndorsementFileReplacesTheFirstAndDeletesItsFile()
        {
            var id = NewAppointment();
            // The first save's reply is not checked; reading the list back with Single shows it
            // was stored.
            api.PostForm("Appointment/SaveEndorsementFile", new() { ["AppointmentId"] = id, ["Description"] = "first", ["UploadFile"] = new byte[] { 1 } });
            var first = api.Post("Appointment/GetEndorsementFile", new { Id = id }).Data().EnumerateArray().Single();
            Thread.Sleep(1100); // file names are the time to the second
            Assert.True(api.PostForm("Appointment/SaveEndorsementFile", new() { ["AppointmentId"] = id, ["Description"] = "second", ["UploadFile"] = new byte[] { 2 } }).Ok());

            // Still a single endorsement: the second save replaced the first row and deleted the
            // first file.
            var second = api.Post("Appointment/GetEndorsementFile", new { Id = id }).Data().EnumerateArray().Single();
            Assert.Equal("second", second.Str("Description"));
            Assert.False(File.Exists(Path.GetFullPath("Uploads/Endorsement/" + first.Str("FileName"))));
            Assert.Equal(new byte[] { 2 }, File.ReadAllBytes(Path.GetFullPath("Uploads/Endorsement/" + second.Str("FileName"))));

            // A file that can't be written is refused and the endorsement in place stays.
            Thread.Sleep(1100);
            using (Api.Block("Endorsement"))
                Assert.False(api.PostForm("Appointment/SaveEndorsementFile", new() { ["AppointmentId"] = id, ["Description"] = "third", ["UploadFile"] = new byte[] { 3 } }).Ok());
            Assert.Equal("second", api.Post("Appointment/GetEndorsementFile", new { Id = id }).Data().EnumerateArray().Single().Str("Description"));
            Assert.Equal(new byte[] { 2 }, File.ReadAllBytes(Path.GetFullPath("Uploads/Endorsement/" + second.Str("FileName"))));
        }

        [Fact]
        public void DeletingPatientEducationRemovesTheRowAndItsFile()
        {
            // A unique .pdf name, so this test's file cannot clash with another one in the shared
            // folder.
            var name = Api.Unique("education") + ".pdf";
            int id;
            using (var db = new DornevioDbContext())
            {
                var row = new PatientEducationEntity { AppointmentId = NewAppointment(), FileName = name, AddedBy = 1 };
                db.PatientEducation.Add(row);
                db.SaveChanges();
                id = row.Id;
            }
            var file = Path.GetFullPath("Uploads/PatientEducation/" + name);
            // The folder may not exist yet on a fresh run, since no upload route has written the
            // file.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "leaflet");

            // The route answers with this exact message, and the checks below show it removed both
            // the row and the file.
            Assert.Equal("Record deleted successfully.", api.Post("Appointment/DeletePatientEducation", new { Id = id }).Str("message"));
            Assert.False(File.Exists(file));
            using var check = new DornevioDbContext();
            Assert.False(check.PatientEducation.Any(x => x.Id == id));
        }
    }
}
