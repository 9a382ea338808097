/*
 * Saves prescriptions and reads the clinical data a prescriber and a patient record need. This
 * covers the active medicine list, marked with one user's favourites, and the full history of a
 * patient's appointments. Each method catches its errors and answers with a Ret; only the
 * prescription save logs them.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Serilog;
using System;
using System.Linq;

namespace DORNEVIO.Models
{
    public partial class AppointmentModel : MasterModel
    {
        /// <summary>
        /// Id 0 adds a prescription to the appointment; any other Id rewrites that prescription.
        /// </summary>
        public Ret SaveAppointmentPrescription(AppointmentPrescriptionEntity entity, JwtStatus jwData)
        {
            try
            {
                // AddedBy and UpdatedDate are set on both paths, so an update records the caller
                // as AddedBy in place of the earlier one.
                entity.AddedBy = jwData.UserId;
                entity.UpdatedDate = DateTime.Now;
                // Update writes every column of entity, so a rewrite must carry the whole
                // prescription. An Id that has no row makes SaveChanges throw, which is answered
                // as a failed save.
                var data = entity.Id == 0 ? db.AppointmentPrescription.Add(entity) : db.AppointmentPrescription.Update(entity);
                // The message is taken before SaveChanges, while Id is still what the caller sent:
                // 0 reads "saved" and any other value reads "updated".
                var message = SaveSuccessMessage(entity.Id, "Prescription");
                db.SaveChanges();
                return new Ret { status = true, message = message };
            }
            catch (Exception e)
            {
                Log.Information("Save prescription at " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }

        /// <summary>
        /// The active medicines, each with favoriteStatus "Yes" when the user Id (the patient) has it
        /// among their FavouriteMedicine rows, else "No".
        /// </summary>
        public Ret GetMedicineForPresc(int Id)
        {
            try
            {
                // The medicines come back sorted by name.
                var data = db.Medicine.Where(x => x.Status == "Active")
                    .OrderBy(x => x.MedicineName)
                    .Select(x => new
                    {
                        x.MedicineId,
                        x.MedicineName,
                        x.GenericName,
                        x.MedicineCategoryId,
                        x.ManufacturerId,
                        favoriteStatus = db.FavouriteMedicine.Any(f => f.MedicineId == x.MedicineId && f.AddedBy == Id) ? "Yes" : "No"
                    }).ToList();
                return new Ret { status = true, message = FetchMessage(data, "Medicine"), data = data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// The appointments of the patient Id, newest first, each with its visit form, vitals,
        /// prescriptions and documents.
        /// </summary>
        public Ret GetPatientHealthRecords(int Id)
        {
            try
            {
                // The records take five queries in all: the appointments first, then every form,
                // vitals, prescription and document row for those ids at once, which are grouped
                // per appointment in memory below. A patient with no appointments gives empty
                // lists and an empty result with status true.
                var appointments = db.Appointments.Where(x => x.PatientId == Id).OrderByDescending(x => x.AppointmentId).ToList();
                var ids = appointments.Select(x => x.AppointmentId).ToList();
                var forms = db.AppointmentTran.Where(x => ids.Contains(x.AppointmentId)).ToList();
                var vitals = db.AppointmentVitals.Where(x => ids.Contains(x.AppointmentId)).ToList();
                var prescriptions = db.AppointmentPrescription.Where(x => ids.Contains(x.AppointmentId)).ToList();
                var documents = db.AppointmentDocuments.Where(x => ids.Contains(x.AppointmentId)).ToList();

                // The grouping keeps the newest-first order of the appointment query: with ids 12
                // and 9, appointment 12 comes first.
                var data = appointments.Select(a => new
                {
                    a.AppointmentId,
                    a.ServiceId,
                    a.StartTime,
                    a.EndTime,
                    a.Status,
                    VisitForm = forms.FirstOrDefault(x => x.AppointmentId == a.AppointmentId)?.JsonContent,
                    Vitals = vitals.Where(x => x.AppointmentId == a.AppointmentId).ToList(),
                    Prescriptions = prescriptions.Where(x => x.AppointmentId == a.AppointmentId).ToList(),
                    Documents = documents.Where(x => x.AppointmentId == a.AppointmentId).ToList()
                }).ToList();
                return new Ret { status = true, message = FetchMessage(data, "Health Records"), data = data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }
    }
}
