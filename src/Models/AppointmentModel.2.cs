/*
 * Reads and writes appointment-related records through the shared `db` context and reports every
 * outcome as a `Ret` carrying status, message and optional data. Each method catches its own
 * exceptions and returns `status = false` rather than throwing. The endorsement, patient education
 * and clinical photography methods also keep files under `Uploads` subfolders in step with their
 * rows. `Path.GetFullPath` resolves those folders against the process's current directory.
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
        /// Calls a database function with the two slot bounds and returns its rows as the result.
        /// The bounds are passed as strings, so the function is responsible for interpreting their
        /// format.
        /// </summary>
        public Ret GetAvlDriversBetweenGivenSlots(string StartTime, string EndTime)
        {
            try
            {
                // Named parameters keep the caller's text out of the SQL string itself.
                var StartTimeParam = new NpgsqlParameter("@StartTime", StartTime);
                var EndTimeParam = new NpgsqlParameter("@EndTime", EndTime);
                var _data = db.hth_GetAvlDriversBetweenGivenSlotsNew.FromSqlRaw("SELECT * FROM hth_GetAvlDriversBetweenGivenSlotsNew(@StartTime,@EndTime)", StartTimeParam, EndTimeParam).ToList();
                return new Ret { status = true, message = FetchMessage(_data, "Driver Slots"), data = _data ?? new() };
            }
            catch
            {
                // Any failure, whether in the query or in building the message, yields `status =
                // false`, and the exception details are not kept.
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// Returns the first transaction row whose `AppointmentId` matches. If none matches, `data`
        /// is null and `status` is still true.
        /// </summary>
        public Ret GetAppointmentDetailsById(int Id)
        {
            try
            {
                var _data = db.AppointmentTran.Where(x => x.AppointmentId == Id).FirstOrDefault();
                return new Ret { status = true, message = FetchMessage(_data, "Appointment Details"), data = _data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// An inner join, so transaction rows without a matching appointment are dropped before the
        /// filter on the exact status text "Completed".
        /// </summary>
        public Ret GetCompletedAppointmentDetails()
        {
            try
            {
                var _data = (db.AppointmentTran.Join(db.Appointments, a => a.AppointmentId, b => b.AppointmentId, (a, b) => new { a.AppointmentId, a.Id, a.JsonContent, a.CreatedDate, b.Status })).Where(x => x.Status == "Completed").ToList();
                return new Ret { status = true, message = FetchMessage(_data, "Appointment Details"), data = _data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// Upserts the single transaction row for an appointment and records one audit row per
        /// call, including calls that only update. Both changes are committed by the same
        /// `SaveChanges`.
        /// </summary>
        public Ret SaveAppointmentDetails(AppointmentTranEntity entity, JwtStatus jwData)
        {
            try
            {
                entity.AddedBy = jwData.UserId;
                var _data = db.AppointmentTran.Where(x => x.AppointmentId == entity.AppointmentId).FirstOrDefault();
                // When a row already exists, only its `JsonContent` changes. The incoming
                // `entity`, including its `AddedBy`, is then left untracked.
                if (_data != null)
                    _data.JsonContent = entity.JsonContent;
                else
                    db.AppointmentTran.Add(entity);

                var entityAudit = new AppointmentAuditEntity();
                entityAudit.AppointmentId = entity.AppointmentId;
                entityAudit.AddedBy = jwData.UserId;
                entityAudit.CreatedDate = DateTime.Now;
                db.AppointmentAudit.Add(entityAudit);

                // Built before `SaveChanges`, so it sees `entity.Id` as the caller supplied it
                // rather than any value produced by the insert.
                var responseMessage = SaveSuccessMessage(entity.Id, "Appointment");
                db.SaveChanges();
                return new Ret { status = true, message = responseMessage };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// Removes the row first, then its file. If the file delete throws, the row is already
        /// committed as removed and the caller still gets `status = false`.
        /// </summary>
        public Ret DeletePatientEducation(int Id)
        {
            try
            {
                var message = "";
                var _data = db.PatientEducation.Where(x => x.Id == Id).FirstOrDefault();
                // When no row matches, `FileName` is null and the path points at the folder
                // itself, but it is only used inside the null check below.
                var path = Path.GetFullPath("Uploads/PatientEducation/" + _data?.FileName);
                if (_data != null)
                {
                    db.PatientEducation.Remove(_data);
                    db.SaveChanges();
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    message = "Record deleted successfully.";
                }
                // A missing record still returns `status = true`, only with an empty message.
                return new Ret { status = true, message = message };
            }
            catch (Exception e)
            {
                string Getreport = "getall Patient at " + DateTime.Now.ToString() + " message " + e.Message;
                Log.Information(Getreport);
                return new Ret { status = false, message = "Something went wrong. Please try again later!!" };
            }
        }

        /// <summary>
        /// Same flow as `DeletePatientEducation`, applied to the clinical photography table and
        /// folder.
        /// </summary>
        public Ret DeleteClinicalPhotography(int Id)
        {
            try
            {
                var message = "";
                var _data = db.ClinicalPhotography.Where(x => x.Id == Id).FirstOrDefault();
                var path = Path.GetFullPath("Uploads/ClinicalPhotography/" + _data?.FileName);
                if (_data != null)
                {
                    db.ClinicalPhotography.Remove(_data);
                    db.SaveChanges();
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    message = "Record deleted successfully.";
                }
                return new Ret { status = true, message = message };
            }
            catch (Exception e)
            {
                string Getreport = "getall Patient at " + DateTime.Now.ToString() + " message " + e.Message;
                Log.Information(Getreport);
                return new Ret { status = false, message = "Something went wrong. Please try again later!!" };
            }
        }

        /// <summary>
        /// Replaces an appointment's endorsement file. The new upload is stored first, then any
        /// existing row and file are removed, then a fresh row is added.
        /// </summary>
        public Ret SaveEndorsementFile(EndorsementFileForm entityForm, JwtStatus jwData)
        {
            try
            {
                var _data = db.EndorsementFile.Where(x => x.AppointmentId == entityForm.AppointmentId).FirstOrDefault();
                var helper = new CommonLogic();
                // The stored name is the save time to the second, for example yyyyMMddHHmmss plus
                // ".pdf" for a PDF upload. With no upload it stays a bare timestamp without an
                // extension.
                string imageName = DateTime.Now.ToString("yyyyMMddHHmmss");
                var message = "";
                var entity = new EndorsementFileEntity();
                if (entityForm.UploadFile != null)
                {
                    var extension = Path.GetExtension(entityForm.UploadFile.FileName.ToString());
                    imageName += extension;
                    // Creates the folder on first use so the upload helper has somewhere to write.
                    if (!Directory.Exists(Path.GetFullPath("Uploads/Endorsement/")))
                    {
                        Directory.CreateDirectory(Path.GetFullPath("Uploads/Endorsement/"));
                    }
                    var path = (Path.GetFullPath("Uploads/Endorsement/" + imageName)).Replace("~\\", "");
                    var UploadStatus = helper.upload(entityForm.UploadFile, path, false);
                    // Returns before touching the database, so the previous row and file remain
                    // intact.
                    if (!UploadStatus)
                    {
                        message = "Failed to upload image.";
                        return new Ret { status = false, message = message };
                    }
                }
                // The old row removal is committed by its own `SaveChanges` ahead of the new
                // insert. A failure after this point therefore leaves the appointment with no
                // endorsement row.
                if (_data != null)
                {
                    var path = Path.GetFullPath("Uploads/Endorsement/" + _data.FileName);
                    db.EndorsementFile.Remove(_data);
                    db.SaveChanges();
                    // The name comparison keeps a just-uploaded file from being deleted when it
                    // reuses the old file's timestamp name.
                    if (File.Exists(path) && _data.FileName != imageName)
                    {
                        File.Delete(path);
                    }
                }
                entity.Description = entityForm.Description;
                entity.AppointmentId = entityForm.AppointmentId;
                entity.FileName = imageName;
                entity.AddedBy = jwData.UserId;
                entity.CreatedDate = DateTime.Now;
                db.EndorsementFile.Add(entity);
                // Uses the form's `Id`, not the new entity's, when composing the message.
                var responseMessage = SaveSuccessMessage(entityForm.Id, "Endorsement File");
                db.SaveChanges();
                return new Ret { status = true, message = responseMessage };
            }
            catch (Exception e)
            {
                string Getreport = "Save Facility at " + DateTime.Now.ToString() + " message " + e.Message;
                Log.Information(Getreport);
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }

        /// <summary>
        /// Joins each endorsement row to the user who added it so the uploader's name comes back
        /// with the file details. Rows whose `AddedBy` matches no user are left out.
        /// </summary>
        public Ret GetEndorsementFile(int Id)
        {
            try
            {
                var _data = (db.EndorsementFile.Join(db.Users, a => a.AddedBy, b => b.UserId,
                    (a, b) => new { a.Id, a.AppointmentId, a.FileName, a.Description, a.CreatedDate, a.AddedBy, b.UserName }
                )).Where(x => x.AppointmentId == Id).ToList();
                if (_data == null)
                {
                    return new Ret { status = false, data = _data, message = "Failed to get data." };
                }
                return new Ret { status = true, data = _data, message = "Data loded successfully." };
            }
            catch (Exception e)
            {
                string Getreport = "getall Patient at " + DateTime.Now.ToString() + " message " + e.Message;
                Log.Information(Getreport);
                return new Ret { status = false, message = "Something went wrong. Please try again later!!" };
            }
        }

        /// <summary>
        /// Inserts the payment as supplied and commits immediately. The success message is built
        /// with an id of 0.
        /// </summary>
        public Ret AddAppointmentPayment(AppointmentPaymentEntity entity)
        {
            try
            {
                var _data = db.AppointmentPayment.Add(entity);
                db.SaveChanges();
                if (_data == null)
                {
                    return new Ret { status = false, data = _data, message = "Failed to get data." };
                }
                return new Ret { status = true, message = SaveSuccessMessage(0, "Appointment Payment") };
            }
            catch (Exception e)
            {
                string Getreport = "getall Patient at " + DateTime.Now.ToString() + " message " + e.Message;
                Log.Information(Getreport);
                return new Ret { status = false, message = "Something went wrong. Please try again later!!" };
            }
        }
    }
}
