/*
 * Handles clinician audit-log records and clinician qualification documents through one DbContext
 * field created with the model instance. Audit entries are stored either from a JSON array string,
 * keeping its first element, or from an object serialized as is. They are read back joined to user
 * names, newest first. A qualification upload writes its file under
 * Uploads/ClinicianQualificationDocs before the database row is saved, and a delete removes the
 * row before the file. Failures inside each try block come back as a Ret with status false rather
 * than being thrown.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Serilog;
using System.Dynamic;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace DORNEVIO.Models
{
    public partial class UserModel : MasterModel
    {
        /// <summary>
        /// Shared by every method of this instance, so entities added or removed by one call stay
        /// tracked by the same context.
        /// </summary>
        DornevioDbContext db = new DornevioDbContext();

        #region Clinician Audit Log

        /// <summary>
        /// With IsStatus false, Log must be a JSON array string, and only element 0 is stored:
        /// "[{\"a\":1},{\"a\":2}]" stores {"a":1}. An empty array makes logData[0] throw, and the
        /// catch turns that into a failed Ret.
        /// </summary>
        public Ret SaveClinicianAuditLog(dynamic Log, int ActionBy, int ClinicianId, string Message, bool IsStatus = false)
        {
            try
            {
                dynamic logData = IsStatus ? null : JsonConvert.DeserializeObject<List<dynamic>>(Log);
                #region Prepare login
                ClinicianAuditLog _entity = new ClinicianAuditLog();

                // With IsStatus true, Log is serialized, parsed as a JSON node and written back as
                // compact text.
                _entity.Log = IsStatus ? JsonObject.Parse(JsonConvert.SerializeObject(Log, Formatting.None)).ToString() : JsonConvert.SerializeObject(logData[0]);
                _entity.ActionBy = ActionBy;
                _entity.ClinicianId = ClinicianId;
                _entity.Message = Message;

                db.ClinicianAuditLog.Add(_entity);

                db.SaveChanges();
                #endregion
                return new Ret { status = true };
            }
            catch (Exception e)
            {
                return new Ret { status = false, message = "Something went wrong" };
            }
        }

        public Ret GetClinicianAuditLog()
        {
            try
            {
                // An inner join drops any entry whose ActionBy matches no user. The query is
                // returned without being run, so it executes when the caller enumerates data.
                var data = db.ClinicianAuditLog.Join(db.Users,
                    a => a.ActionBy, b => b.UserId,
                    (a, b) => new
                    {
                        a.Id,
                        Log = a.Log,
                        ActionBy = b.UserName,
                        ActionType = a.Message,
                        a.CreatedDate
                    }).OrderByDescending(x => x.Id);

                return new Ret { status = true, message = "Audit log loaded successfully.", data = data };
            }
            catch (Exception e)
            {
                return new Ret { status = false, message = "Something went wrong" };
            }
        }

        #endregion

        #region Upload Qualification Documents

        public Ret SaveQualificationDocuments(ClinicianQualificationUpload entityForm, JwtStatus jwData)
        {
            try
            {
                string message;
                CommonLogic localRepo = new CommonLogic();
                // Without a file the stored FileName is this bare yyyyMMddHHmmss stamp. With a
                // file, the upload's extension is appended, e.g. "report.pdf" gives the stamp plus
                // ".pdf".
                string fileName = DateTime.Now.ToString("yyyyMMddHHmmss");
                string error = "";

                ClinicianQualification entity = new ClinicianQualification();

                #region Save Image
                if (entityForm.File != null)
                {
                    var newFileExtension = Path.GetExtension(entityForm.File.FileName.ToString());
                    fileName += newFileExtension;

                    // GetFullPath resolves the relative folder against the process's current
                    // directory, so files land wherever the app was started.
                    if (!Directory.Exists(Path.GetFullPath("Uploads/ClinicianQualificationDocs/")))
                    {
                        Directory.CreateDirectory(Path.GetFullPath("Uploads/ClinicianQualificationDocs/"));
                    }
                    string strPath = Path.GetFullPath("Uploads/ClinicianQualificationDocs/" + fileName).Replace("~\\", "");

                    bool isUploaded = localRepo.upload(entityForm.File, strPath, false);
                    // Returning here means no database row is added for a file that failed to
                    // upload.
                    if (!isUploaded)
                    {
                        error = "Failed to upload image.";
                        return new Ret { status = false, message = error };
                    }
                }
                #endregion

                entity.Description = entityForm.Description;
                entity.UserId = entityForm.UserId;
                entity.FileName = fileName;
                entity.AddedBy = jwData.UserId;
                entity.CreatedDate = DateTime.Now;

                // The row is only staged at this point; it is written by the SaveChanges below.
                db.ClinicianQualification.Add(entity);
                message = base.SaveSuccessMessage(entityForm.QualificationId, "Document uploaded successfully!!");
                #region save data
                db.SaveChanges();
                #endregion
                return new Ret { status = true, message = message };
            }
            catch (Exception ex)
            {
                Log.Information("Save Facility at " + DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret { status = false, message = base.FailedSaveMessage() };
            }
        }

        public Ret GetQualificationDocuments(int Id)
        {
            try
            {
                // UserId is cast to int? to match the nullable AddedBy, so rows with a null
                // AddedBy or an unknown adder drop out. The Where filters on the owning
                // clinician's UserId, not on the adder.
                var data = db.ClinicianQualification.Join(db.Users,
                        a => a.AddedBy, b => (int?)b.UserId,
                        (a, b) => new
                        {

                            a.QualificationId,
                            a.UserId,
                            a.FileName,
                            a.Description,
                            a.CreatedDate,
                            a.AddedBy,
                            userName = b.UserName
                        }).Where(x => x.UserId == Id).ToList();
                // ToList never yields null, so no matches still returns status true with an empty
                // list.
                if (data == null)
                {
                    return new Ret { status = false, data = data, message = "Failed to get data." };
                }
                else
                {
                    return new Ret { status = true, data = data, message = "Data loded successfully." };
                }
            }
            catch (Exception ex)
            {
                Log.Information("getall Patient at " + DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret { status = false, message = "Something went wrong. Please try again later!!" };
            }
        }

        public Ret DeleteQualificationDocument(int Id)
        {
            try
            {
                string message = "";

                var data = db.ClinicianQualification.Where(x => x.QualificationId == Id).FirstOrDefault();
                // The path is built before the null check, but it is only used when a row was
                // found.
                string strPath = Path.GetFullPath("Uploads/ClinicianQualificationDocs/" + data?.FileName);

                // An unknown Id still returns status true, with an empty message.
                if (data != null)
                {
                    db.ClinicianQualification.Remove(data);
                    // The row is saved as deleted before the file is touched. If File.Delete then
                    // throws, the row stays deleted while the Ret reports failure.
                    db.SaveChanges();

                    if (File.Exists(strPath))
                    {
                        File.Delete(strPath);
                    }
                    message = "Record deleted successfully.";
                }
                return new Ret { status = true, message = message };
            }
            catch (Exception ex)
            {
                Log.Information("DeleteQualificationDocument at " + DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret { status = false, message = "Something went wrong. Please try again later!!" };
            }
        }
        #endregion
    }
}
