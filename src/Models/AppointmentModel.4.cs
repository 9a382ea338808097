/*
 * Partial methods of the appointment model that read and change appointment data through the
 * shared db context and report each outcome as a Ret with status, optional data and a message.
 * Payment listing left-joins payments to services, cancellation runs a database function, and
 * driver assignment and completion update tracked appointment rows. Document upload saves a file
 * to disk before adding its record. Each method catches exceptions and returns a failed Ret
 * instead of throwing; most of them also log the exception message.
 */
using System;
using System.IO;
using System.Linq;
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Npgsql;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace DORNEVIO.Models
{
    public partial class AppointmentModel : MasterModel
    {
        public Ret GetAllAppointmentPayment()
        {
            try
            {
                // ToList runs the joined query, so all payments, each with its service name, are
                // loaded at this point.
                var ds = PaymentsWithServiceName(db.AppointmentPayment).ToList();

                if (ds == null)
                {
                    return new Ret() { status = false, data = ds, message = "Failed to get data." };
                }
                return new Ret() { status = true, data = ds, message = LoadSuccessMessage("Payment") };
            }
            catch (Exception ex)
            {
                Log.Information("getall Patient at " + System.DateTime.Now.ToString() + " message " + ex.Message);

                return new Ret() { status = false, message = "Something went wrong. Please try again later!!" };
            }

        }
    
        /// <summary>
        /// The payments with the name of their service (null when the service is unknown).
        /// </summary>
        private IQueryable<object> PaymentsWithServiceName(IQueryable<AppointmentPaymentEntity> payments)
        {
            // The into/DefaultIfEmpty pair makes this a left join, so a payment whose ServiceId
            // matches no service still yields a row rather than being dropped.
            return from a in payments
                   join lg1 in db.Service on a.ServiceId equals lg1.ServiceId into log1
                   from x in log1.DefaultIfEmpty()
                   select new
                   {
                       a.Id,
                       a.AppointmentId,
                       a.Amount,
                       a.TransactionId,
                       a.Status,
                       a.Response,
                       a.CreatedDate,
                       a.UserId,
                       a.ZohoPaymentId,
                       a.ServiceId,
                       a.InvoiceNumber,
                       a.PaymentAmount,
                       a.Date,
                       a.Type,
                       x.ServiceName
                   };
        }

        /// <summary>
        /// Cancels through a database function rather than through tracked entities, so the
        /// context's change tracker is not involved.
        /// </summary>
        public Ret CancelAppointments(int AppointmentId,string CancelationReason)
        {
            try
            {
                var appointmentIdParam = new NpgsqlParameter("@appointmentId", AppointmentId);
                // A null reason is sent as an empty string, so the database function always gets a
                // text value.
                var reasonParam = new NpgsqlParameter("@CancelationReason", CancelationReason == null ? "" : CancelationReason);
                // The values are bound as named Npgsql parameters rather than joined into the SQL
                // text; ToList is what actually executes the function call.
                var result = db.hth_CancelAppointments.FromSqlRaw("SELECT * FROM hth_CancelAppointments(@appointmentId,@CancelationReason)", appointmentIdParam, reasonParam).ToList();
               
                if (result == null)
                {
                    return new Ret() { status = false, message = "Failed to cancel appointments." };
                }
                return new Ret() { status = true, message = "Appointment cancelled successfully." };
            }
            catch (Exception ex)
            {
                Log.Information("GetAll appointment at " + System.DateTime.Now.ToString() + " message " + ex.Message);

                return new Ret() { status = false, message = "Something went wrong. Please try again later!!" };
            }
        }

        /// <summary>
        /// Returns the updated appointment entity as data on success, or a failed Ret with null
        /// data when no appointment has that id.
        /// </summary>
        public Ret AssignDriver(int appointmentId, int driverId)
        {
            try
            {
                var checkResult = db.Appointments.Where(x => x.AppointmentId == appointmentId).FirstOrDefault();
                if (checkResult != null)
                {
                    checkResult.DriverId = driverId;
                    // Only the DriverId change is saved, and only when a matching appointment
                    // exists.
                    db.SaveChanges();
                }
               
                    if (checkResult == null)
                {
                    return new Ret() { status = false,data = checkResult, message = "Failed to get data." };
                }
                return new Ret() { status = true,data = checkResult, message = "Driver assigned successfully"};
            }
            catch (Exception ex)
            {
                Log.Information("GetAll appointment at " + System.DateTime.Now.ToString() + " message " + ex.Message);

                return new Ret() { status = false, message = "Something went wrong. Please try again later!!" };
            }
        }

        /// <summary>
        /// Records completion times and status, and links the clinician through a new
        /// AppointmentResources row.
        /// </summary>
        public Ret MarkAsCompleted(updateTimingEntity obj)
        {
            try
            {
                string strMsg = "";
                var checkResult = db.Appointments.Where(x => x.AppointmentId == obj.AppointmentId).FirstOrDefault();
                if (checkResult != null)
                {
                    // A null InTime keeps the stored value, whereas OutTime and Status are
                    // overwritten even when they are null.
                    checkResult.InTime = obj.InTime ?? checkResult.InTime;
                    checkResult.OutTime = obj.OutTime;
                    checkResult.Status = obj.Status;
                    checkResult.IsMarkAsCompleted = "Yes";
                    strMsg = "Appointment completed successfully";
                }
                // The resource row is added whether or not the appointment was found; in that case
                // strMsg stays empty but status is still true.
                AppointmentResourcesEntity ares  = new AppointmentResourcesEntity()
                {
                    AppointmentId = obj.AppointmentId,
                    ClinicianId = obj.ClinicianId
                };
                db.AppointmentResources.Add(ares);
                // One SaveChanges call writes the appointment changes and the resource row
                // together.
                db.SaveChanges();
                return new Ret() { status = true, message = strMsg };

            }
            catch
            {
                return new Ret() { status = false, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// Stores an optional uploaded file under Uploads/ConsultationDocuments and always adds a
        /// ConsultationDocuments record for the appointment.
        /// </summary>
        public Ret UploadConsultationDocuments(ClinicalPhotographyForm entityForm,JwtStatus jwData)
        {
            try
            {

                string strMsg;
                CommonLogic logic = new CommonLogic();
                // The 14-digit local time becomes the stored file name, so two uploads within the
                // same second get the same name.
                string timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
                string error = "";
                ConsultationDocuments consultationDocuments = new ConsultationDocuments();

                if (entityForm.UploadFile != null)
                {
                    string extension = Path.GetExtension(entityForm.UploadFile.FileName.ToString());
                    timestamp += extension;
                    // The folder is resolved against the process working directory and created on
                    // first use.
                    if (!Directory.Exists(Path.GetFullPath("Uploads/ConsultationDocuments/")))
                    {
                        Directory.CreateDirectory(Path.GetFullPath("Uploads/ConsultationDocuments/"));
                    }
                    string filename = Path.GetFullPath("Uploads/ConsultationDocuments/" + timestamp).Replace(@"~\", "");
                    // The file is written before any database change, so a failed write returns
                    // early and no record is added.
                    bool upload = logic.upload(entityForm.UploadFile, filename, false);
                    if (!upload)
                    {
                        error = "Failed to upload image.";
                        return new Ret() { status = false, message = error };
                    }

                }
                consultationDocuments.Description = entityForm.Description;
                consultationDocuments.AppointmentId = entityForm.AppointmentId;
                // With a file this is the timestamp plus its extension, for example the digits
                // followed by ".pdf"; without a file it is the bare timestamp.
                consultationDocuments.FileName = timestamp;
                consultationDocuments.AddedBy = jwData.UserId;
                consultationDocuments.CreatedDate = DateTime.Now;
                db.ConsultationDocuments.Add(consultationDocuments);
                
                // The message is built from the form's Id, not from the new record, and before
                // SaveChanges runs.
                strMsg = SaveSuccessMessage(entityForm.Id, "Consultation Documents");
                db.SaveChanges();
                return new Ret() { status = true, message = strMsg };

            }
            catch (Exception ex)
            {
                Log.Information("Save Facility at " + System.DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret() { status = false, message = FailedSaveMessage() };
            }
        }
    }

}
