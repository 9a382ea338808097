/*
 * Builds the HTML bodies of patient emails, wraps email sending, and serves appointment
 * operations: dashboard figures, clinical photo upload and listing, payment, consent and status
 * updates, and slot and physician availability lookups. Reads go either through raw SQL calls to
 * PostgreSQL functions, with values passed as Npgsql parameters, or through LINQ joins over the
 * class's db context. Writes load one appointment by id, change fields and call SaveChanges on
 * that same context. Every public method catches exceptions and returns a Ret carrying status,
 * message and data instead of throwing.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Npgsql;
using Microsoft.EntityFrameworkCore;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DORNEVIO.Models
{
    public partial class AppointmentModel : MasterModel
    {
        /// <summary>
        /// Gets the mail content for medicine bill.
        /// </summary>
        /// <param name="PatientName">Name of the patient.</param>
        private string MailContentForMedicineBill(string PatientName)
        {
            CommonLogic cl = new CommonLogic();
            ConfigKeyInfo config = cl.getConfigValues();

            // The body is HTML, so each line ends with a <br /> tag, and an extra break leaves a
            // blank line between paragraphs.
            string body = "";
            string HTMLBreak = "<br />";

            // PatientName is placed into the greeting exactly as passed, with nothing added or
            // changed.
            body = body + "Dear " + PatientName + "," + HTMLBreak;
            body = body + HTMLBreak;
            body = body + "We hope this message finds you well." + HTMLBreak;
            body = body + "We are writing to provide you with a copy of your recent medicine bill." + HTMLBreak;
            body = body + "Please find the attached file below." + HTMLBreak;
            body = body + HTMLBreak;
            body = body + "Auto Generated Email" + HTMLBreak;
            body = body + "Renvovan" + HTMLBreak;
            return body;
        }
        /// <summary>
        /// Builds the HTML thank-you body for a finished appointment, with review, social and
        /// messaging links, in the same line-by-line &lt;br /&gt; style as the medicine bill body.
        /// </summary>
        private string MailContentForCompletedAppointments(string PatientName)
        {
            CommonLogic cl = new CommonLogic();
            ConfigKeyInfo config = cl.getConfigValues();

            string body = "";
            string HTMLBreak = "<br />";

            body = body + "Dear " + PatientName + "," + HTMLBreak;
            body = body + HTMLBreak;
            body = body + "We would like to thank you for choosing Renvovan for Home Medical Care and hope that our service has met your expectations." + HTMLBreak + HTMLBreak;
            body = body + "As we always strive to provide the highest level of medical care, we kindly ask you to share your " + HTMLBreak;
            body = body + "experience with us through the following link:" + HTMLBreak;
            body = body + "https://reviews.example/clinic" + HTMLBreak + HTMLBreak;
            body = body + "To add our social media accounts, please click the following link:" + HTMLBreak;
            body = body + "https://links.example/clinic" + HTMLBreak + HTMLBreak;
            body = body + "Wishing you a pleasant day!" + HTMLBreak + HTMLBreak;
            body = body + "Please note that this is an automated message." + HTMLBreak;
            body = body + "To contact customer service via WhatsApp, click the following link:" + HTMLBreak;
            body = body + "https://wa.me/15550000000" + HTMLBreak + HTMLBreak;
            body = body + "(Automated Response\u00A0System)";
            body = body + HTMLBreak;
            return body;
        }

        /// <summary>
        /// Sends one email and takes the attachment route only when type is exactly "attachment"
        /// (case-sensitive). Any other type sends the templated mail with no stream, and
        /// NewFileNameWithFullPath is ignored.
        /// </summary>
        private void sendemail(string to, string subject, string body, string type, string NewFileNameWithFullPath)
        {
            try
            {
                SendMail sm = new SendMail();
                if (type == "attachment")
                    sm.SendEmailWithAttachment(to, "", subject, body, "", NewFileNameWithFullPath);
                else
                    sm.SendEmailWithTemplate(to, "", subject, body, "", "", null);
            }
            catch (System.Exception e)
            {
                // Failures are logged at Information level and not rethrown, so the caller gets no
                // sign that the mail was not sent.
                Log.Information("sendmail appointment at " + System.DateTime.Now.ToString() + " message " + e.Message);
            }
        }

        /// <summary>
        /// Overload that always sends through the template path. The stream defaults to null, and
        /// any stream given is passed on as is.
        /// </summary>
        private void sendemail(string to, string subject, string body, MemoryStream stream = null)
        {
            try
            {
                SendMail sm = new SendMail();
                sm.SendEmailWithTemplate(to, "", subject, body, "", "", stream);
            }
            catch (System.Exception e)
            {
                Log.Information("sendmail appointment at " + System.DateTime.Now.ToString() + " message " + e.Message);
            }
        }
        /// <summary>
        /// Returns one summary row of dashboard figures for the calling user, date range and
        /// portfolio. The dates are passed to the database function as strings.
        /// </summary>
        public Ret Dashboard(JwtStatus jwData, string fromDate, string toDate, int portfolioId)
        {
            try
            {
                var UserId = new NpgsqlParameter("@UserId", jwData.UserId);
                var FromDate = new NpgsqlParameter("@FromDate", fromDate);
                var ToDate = new NpgsqlParameter("@ToDate", toDate);

                var portfolio = new NpgsqlParameter("@portfolioId", portfolioId);

                // The four parameters are bound by name into the SQL text. Values never enter the
                // query string itself.
                var data = (db.hth_AppointmentDashboard.FromSqlRaw("SELECT * FROM hth_AppointmentDashboard(@UserId,@FromDate,@ToDate,@portfolioId)", UserId, FromDate, ToDate, portfolio)).ToList();
                // Only the first row is returned, so data is null when the function yields no
                // rows.
                return new Ret { status = true, message = FetchMessage(data, "Dashboard"), data = data.FirstOrDefault() };
            }
            catch (System.Exception)
            {
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }

        /// <summary>
        /// Saves an optional uploaded image to disk, then records a ClinicalPhotography row for the
        /// appointment with the calling user as AddedBy.
        /// </summary>
        public Ret SaveClinicalPhotography(ClinicalPhotographyForm entityForm, JwtStatus jwData)
        {
            try
            {
                CommonLogic cl = new CommonLogic();
                // The file name is the current local time to the second. For example, a .png
                // upload is stored as that timestamp followed by .png.
                string ImageName = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                string result = "";
                ClinicalPhotographyEntity entity = new ClinicalPhotographyEntity();
               
                
                    // When no file is sent, nothing is written to disk and FileName keeps the bare
                    // timestamp with no extension.
                    if (entityForm.UploadFile != null)
                    {
                        var Extension = Path.GetExtension(entityForm.UploadFile.FileName.ToString());
                        ImageName = ImageName + Extension;

                        // Path.GetFullPath resolves the relative folder against the process's
                        // current directory, so the folder is created there if missing.
                        if (!Directory.Exists(Path.GetFullPath("Uploads/ClinicalPhotography/")))
                        {
                            Directory.CreateDirectory(Path.GetFullPath("Uploads/ClinicalPhotography/"));
                        }

                        var filename = Path.GetFullPath("Uploads/ClinicalPhotography/" + ImageName).Replace("~\\", "");


                        bool isUpload = cl.upload(entityForm.UploadFile, filename, false);

                        // An upload failure returns before the entity is added, so no row is
                        // saved.
                        if (!isUpload)
                        {
                            result = "Failed to upload image.";
                            return new Ret { status = false, message = result };
                        }
                    }

                entity.Description = entityForm.Description;
                    entity.AppointmentId = entityForm.AppointmentId;
                    entity.FileName = ImageName;
                    entity.AddedBy = jwData.UserId;
                    entity.CreatedDate = DateTime.Now;
                    // The row is only queued here. It is written by the SaveChanges call below.
                    db.ClinicalPhotography.Add(entity);

                string message = SaveSuccessMessage(entityForm.Id, "Clinical Photography");
                db.SaveChanges();
                return new Ret { status = true, message = message };
            }
            catch (System.Exception e)
            {
                Log.Information("Save Facility at " + System.DateTime.Now.ToString() + " message " + e.Message);
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }

        public Ret GetClinicalPhotography(int Id)
        {
            try
            {
                // Inner join to Users, so photos whose AddedBy has no matching user are left out.
                // UserName is included so the client can show who added each photo.
                var res = (from a in db.ClinicalPhotography
                           join b in db.Users on a.AddedBy equals b.UserId
                           where a.AppointmentId == Id
                           select new { a.Id, a.AppointmentId, a.FileName, a.Description, a.CreatedDate, a.AddedBy, b.UserName }
                           ).ToList(); ;

                if (res == null)
                {
                    return new Ret { status = false, data = res, message = "Failed to get data." };
                }

                return new Ret { status = true, data = res, message = "Data loded successfully." };
            }
            catch (System.Exception ex)
            {
                Log.Information("getall Patient at " + System.DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret { status = false, message = "Something went wrong. Please try again later!!" };
            }
        }

        /// <summary>
        /// Records a payment against an appointment, then sends the patient a notification.
        /// </summary>
        public Ret UpdatePaymentStatus(StatusUpdate entity)
        {
            try
            {
                // If no appointment matches, obj is null and the next line throws. The catch then
                // returns the no-data message.
                AppointmentEntity obj = db.Appointments.Where(x => x.AppointmentId == entity.Id).FirstOrDefault();

                obj.PaymentStatus = entity.Status;
                obj.PaymentType = entity.PaymentType;
                // Paid amounts add up, and a null counts as 0. For example, a stored null plus 500
                // gives 500, and a later 300 makes it 800.
                obj.PaidAmount = obj.PaidAmount.GetValueOrDefault() + entity.PaidAmount.GetValueOrDefault();
                db.SaveChanges();

                // This lookup runs after SaveChanges. If it or the notification throws, the
                // payment is already stored even though the method returns failure.
                var data = db.Users.Where(x => x.UserId == obj.PatientId).FirstOrDefault();

                SaveNotifications("Appointment", "Your appointment request is created successfully.", "Appointment request is created for " + data.UserName + ".", obj.PatientId, "");

                return new Ret
                {
                    status = true,
                    message = UpdateStatusMessage("Payment")
                };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }

        }

        /// <summary>
        /// Sets only IsConsentSend on the appointment. A missing appointment ends in the no-data
        /// result through the caught exception.
        /// </summary>
        public Ret UpdateConsentStatus(StatusUpdate entity)
        {
            try
            {
                var obj = db.Appointments.Where(x => x.AppointmentId == entity.Id).FirstOrDefault();

                obj.IsConsentSend = entity.IsConsentSend;
                db.SaveChanges();
                return new Ret
                {
                    status = true,
                    message = UpdateStatusMessage("Consent")
                };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// Overwrites the appointment's Status with the given value and saves. Nothing checks the
        /// old or new value.
        /// </summary>
        public Ret UpdateStatus(StatusUpdate entity)
        {
            try
            {
                var obj = db.Appointments.Where(x => x.AppointmentId == entity.Id).FirstOrDefault();

                obj.Status = entity.Status;
                db.SaveChanges();
                return new Ret
                {
                    status = true,
                    message = UpdateStatusMessage("Payment")
                };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        public Ret GetAllTodayAppointmentsById()
        {
            try
            {
                // The database function takes no arguments, so which appointments count as today
                // is decided entirely inside it.
                object data = db.hth_GetAllTodayAppointments.FromSqlRaw("SELECT * FROM hth_GetAllTodayAppointments()").ToList();

                return new Ret { status = true, message = FetchMessage(data, "Appointment"), data = data ?? new { } };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// Returns the rows from hth_GetPhysicianSlots for one physician id and a date string.
        /// </summary>
        public Ret GetPhysicianSlots(int Id, string date)
        {
            try
            {
                var id = new NpgsqlParameter("@PhysicianId", Id);
                var newDate = new NpgsqlParameter("@Date", date);
                object data = db.hth_GetPhysicianSlots.FromSqlRaw("SELECT * FROM hth_GetPhysicianSlots(@PhysicianId,@Date)", id, newDate).ToList();

                return new Ret { status = true, message = FetchMessage(data, "Physician Slots"), data = data ?? new { } };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// Returns the physicians available between two times, along with every clinician's
        /// portfolios and vacations, for the client to combine by UserId.
        /// </summary>
        public Ret GetAvlPhysiciansBetweenGivenSlots(string StartTime, string EndTime)
        {
            try
            {
                var Start = new NpgsqlParameter("@StartTime", StartTime);
                var End = new NpgsqlParameter("@EndTime", EndTime);

                var data = db.hth_GetAvlPhysiciansBetweenGivenSlotsNew
                     .FromSqlRaw("SELECT * FROM hth_GetAvlPhysiciansBetweenGivenSlotsNew(@StartTime,@EndTime)", Start, End)
                     .ToList();

                // The portfolio list is not filtered by the slot result. It holds every clinician,
                // user and portfolio match, with one entry per clinician and portfolio pair.
                var portofioData = db.ClinicianPortfolio.Join(db.Users, a => a.UserId, b => b.UserId, (a, b) => new { a, b })
                                                .Join(db.Portfolio, c => c.a.PortfolioId, d => d.PortfolioId, (c, d) => new { c.a.UserId, c.a.PortfolioId, d.PortfolioName, d.PortfolioCode })
                                                .ToList();

                // A ToDate of 0001-01-01 is the default DateTime, meaning no end date was set, so
                // it is sent as an empty string.
                var vacationData = db.ClinicianVacation.Join(db.Users, c => c.UserId, d => d.UserId, (c, d) => new { c.UserId, c.FromDate, ToDate = c.ToDate.ToString("yyyy-MM-dd") != "0001-01-01" ? c.ToDate.ToString("yyyy-MM-dd") : "", c.status }).ToList();

                // The three lists go back together as one anonymous object, and the message is
                // based on the slot list alone.
                return new Ret { status = true, message = FetchMessage(data, "Physician Slots"), data = new { data, portofioData, vacationData } };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }
    }
}
