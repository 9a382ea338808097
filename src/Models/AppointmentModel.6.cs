/*
 * Handles appointment cancellation and the files attached to appointments. A cancel request goes
 * to a stored procedure through a DBHelper built from the shared context's connection string.
 * Documents are saved, listed and deleted through the Entity Framework context held in the db
 * field. Uploaded files live under Uploads/AppointmentDocs, resolved against the process working
 * directory, and each row stores only the generated file name, which delete joins back onto that
 * folder. Every method catches exceptions and reports failure as a Ret with status false.
 */
using DORNEVIO.Entities;

using DORNEVIO.Helpers;

using System;

using System.Collections.Generic;

using System.Data;

using Npgsql;

using System.IO;

using System.Linq;


using static DORNEVIO.Controllers.AppointmentController;

using Twilio.Http;

using System.Net.NetworkInformation;


using System.Text.Json;

using System.Text.Json.Nodes;




namespace DORNEVIO.Models;

public partial class AppointmentModel : MasterModel

{

    /// <summary>
    /// One context instance per model object is shared by the document methods and also supplies
    /// the connection string for the stored-procedure call.
    /// </summary>
    DornevioDbContext db = new DornevioDbContext();
    public Ret AppointmentCancel(JsonEntity je)
    {
        try
        {
            NpgsqlParameter[] param = new NpgsqlParameter[1];
            JsonObject serializedCancel = JsonObject.Parse(JsonSerializer.Serialize(je.JsonString)).AsObject();
            // This local name hides the context field, so this.db is needed to reach the context's
            // connection string.
            DBHelper db = new(this.db.GetConnectionString());

            // Prepare parameters
            param[0] = new NpgsqlParameter("@JsonString", serializedCancel.ToString());

            // Execute the stored procedure
            DataSet dataSet = db.ExecuteDataSetSP("PKG_SAVE_APPOINTMENT_CANCEL_REASON", param);

            // Check if we have any data
            if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
            {
                // Only the first row of the first table is read; its status column must be text
                // that Convert.ToBoolean accepts, such as True or False, or the call throws and
                // the catch returns the no-data result.
                return new Ret
                {
                    status = Convert.ToBoolean(dataSet.Tables[0].Rows[0]["status"].ToString()),
                    message =dataSet.Tables[0].Rows[0]["Message"].ToString(),
                };
            }

            return new Ret
            {
                status = false,
                data = null,
                message = NoDataMessage()
            };
        }
        catch
        {
            return new Ret
            {
                status = false,
                data = null,
                message = NoDataMessage()
            };
        }
    }

    DORNEVIO.Helpers.AuditLog auditLog = new DORNEVIO.Helpers.AuditLog();
    #region Save Appointment Documents
    public Ret SaveAppointmentDocuments(AppointmentDocuments entityForm, DORNEVIO.Helpers.JWT.JwtStatus jwData)
    {
        try
        {
            CommonLogic commonLogic = new CommonLogic();
            // The name is the upload time to the second, so two uploads within the same second map
            // to the same path. When no file is sent, the row still stores this bare timestamp
            // with no extension.
            string uploadfilname = DateTime.Now.ToString("yyyyMMddHHmmss");
            string ImageErrorDetails = "";
            AppointmentDocumentsEntity obj = new AppointmentDocumentsEntity();
            if (entityForm.UploadFile != null)
            {
                string FileExtension = Path.GetExtension(entityForm.UploadFile.FileName.ToString());
                uploadfilname += FileExtension;
                if (!Directory.Exists(Path.GetFullPath("Uploads/AppointmentDocs/")))
                {
                    Directory.CreateDirectory(Path.GetFullPath("Uploads/AppointmentDocs/"));
                }
                string filePath = Path.GetFullPath("Uploads/AppointmentDocs/" + uploadfilname).Replace("~\\", "");
                bool fileresult = commonLogic.upload(entityForm.UploadFile, filePath, false);
                if (!fileresult)
                {
                    ImageErrorDetails = "Failed to upload image.";
                    // Returning here keeps a row from being added for a file that was not stored.
                    return new Ret { status = false, message = ImageErrorDetails };
                }
            }
            obj.Description = entityForm.Description;
            obj.AppointmentId = entityForm.AppointmentId;
            obj.FileName = uploadfilname;
            obj.AddedBy = jwData.UserId;
            obj.CreatedDate = DateTime.Now;
            db.AppointmentDocuments.Add(obj);
            // The message is built from the form's Id before the save, so it does not reflect any
            // key that SaveChanges assigns.
            string message = SaveSuccessMessage(entityForm.Id, "Appointment Documents");
            db.SaveChanges();
            return new Ret
            {
                status = true,
                message = message,
            };
        }
        catch (Exception ex)
        {
            Serilog.Log.Information("Save Facility at " + DateTime.Now.ToString() + " message " + ex.Message);
            return new Ret
            {
                status = false,
                message = FailedSaveMessage(),
            };
        }
    }

    public Ret GetAppointmentDocuments(int Id)
    {
        try
        {
            // This is an inner join, so a document whose AddedBy matches no user is left out; an
            // appointment with no documents yields an empty list with status true.
            var res = db.AppointmentDocuments.Join(db.Users, a => a.AddedBy, b => b.UserId, (a, b) => new
            {
                a.Id,
                a.AppointmentId,
                a.FileName,
                a.Description,
                a.CreatedDate,
                a.AddedBy,
                userName = b.UserName
            }).Where(x => x.AppointmentId == Id).ToList();
            if (res == null)
            {
                return new Ret
                {
                    status = false,
                    data = res,
                    message = "Failed to get data.",
                };
            }
            return new Ret
            {
                status = true,
                data = res,
                message = "Data loded successfully.",
            };
        }
        catch (Exception ex)
        {
            Serilog.Log.Information("getall Patient at " + DateTime.Now.ToString() + " message " + ex.Message);
            return new Ret
            {
                status = false,
                message = "Something went wrong. Please try again later!!",
            };
        }
    }
    public Ret DeleteAppointmentDocument(int Id)
    {
        var message = "";
        try
        {
            var existingRecord = db.AppointmentDocuments.Where(x => x.Id == Id).FirstOrDefault();
            // The path is built before the null check; with no matching record it ends at the
            // folder itself and is never used.
            string filePath = Path.GetFullPath("Uploads/AppointmentDocs/" + existingRecord?.FileName);
            if (existingRecord != null)
            {
                db.AppointmentDocuments.Remove(existingRecord);
                // The row is removed before the file, so if File.Delete throws, the row is already
                // gone but the caller still gets status false.
                db.SaveChanges();
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                message = "Record deleted successfully.";
            }
            // A missing Id also returns status true, only with an empty message.
            return new Ret
            {
                status = true,
                message = message,
            };
        }
        catch (Exception ex)
        {
            Serilog.Log.Information("getall Patient at " + DateTime.Now.ToString() + " message " + ex.Message);
            return new Ret
            {

                status = false,
                message = "Something went wrong. Please try again later!!",
            };
        }
    }
    #endregion
}
