/*
 * Implements user-related operations on the shared UserModel: building HTML mail bodies, updating
 * user rows (terms status, profile fields, photo, status), storing uploaded files under Uploads
 * folders, listing a clinician's portfolios, and recording clinician vacation or status periods.
 * Most public methods read and write through the inherited db context and wrap their results in a
 * Ret carrying status, message and optional data, turning an exception into a failure Ret.
 * Vacation first calls CheckStatus, which asks a stored procedure whether the period is blocked
 * (the rejection message cites appointments). Only then does it insert or edit ClinicianVacation
 * rows and close the previous non-vacation period. IsActive reads those same rows to decide
 * whether a user is inactive today.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using JWT = DORNEVIO.Helpers.JWT;
using FastMember;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Npgsql;
using Serilog;
using System;
using System.IO;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace DORNEVIO.Models
{
    public partial class UserModel : MasterModel
    {
        #region Method to prepare mail content
        /// <summary>
        /// Builds the HTML welcome body for an account created with the default password; lines are
        /// joined with &lt;br /&gt; tags, and HOME_URL comes from the config values returned by
        /// getConfigValues.
        /// </summary>
        private string MailContent(string UserName, string Email)
        {
            CommonLogic cl = new CommonLogic();
            ConfigKeyInfo liveUrls = cl.getConfigValues();
            string tempDate = "";
            string breakLine = "<br />";
            tempDate = "Dear " + UserName + "," + breakLine;
            tempDate += breakLine;
            tempDate += "Your profile is created with following credentials:" + breakLine;
            // Email arrives Base64-encoded and encrypted, so it is decoded and decrypted here to
            // show the plain login name; a non-Base64 value makes Convert.FromBase64String throw,
            // and this method has no catch.
            tempDate += "username: " + CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(Email)) + breakLine;
            // The password shown is the configured Users:DefaultPassword setting, not a value
            // stored for this user.
            tempDate += "password: " + CommonLogic.Settings["Users:DefaultPassword"] + breakLine;
            tempDate += "Please click on the below link to to login to the portal:" + breakLine;
            tempDate += "Link: " + liveUrls.HOME_URL + breakLine + breakLine;
            tempDate += breakLine;
            tempDate += "Auto Generated Email" + breakLine;
            tempDate += "Renvovan" + breakLine;
            return tempDate;
        }

        /// <summary>
        /// Same layout as MailContent but without credentials, pointing to both the portal and the
        /// mobile app.
        /// </summary>
        private string MailContentForPatientRegister(string UserName)
        {
            CommonLogic cl = new CommonLogic();
            ConfigKeyInfo liveUrls = cl.getConfigValues();
            string tempDate = "";
            string breakLine = "<br />";
            tempDate = "Dear " + UserName + "," + breakLine;
            tempDate += breakLine;
            tempDate += "Your profile is created successfully." + breakLine;
            tempDate += "Please click on the below link to to login to the portal or login with mobile app:" + breakLine;
            tempDate += "Link: " + liveUrls.HOME_URL + breakLine + breakLine;
            tempDate += breakLine;
            tempDate += "Auto Generated Email" + breakLine;
            tempDate += "Renvovan" + breakLine;
            return tempDate;
        }
        #endregion

        #region Method to send email
        /// <summary>
        /// Sends through SendMail.SendEmailWithTemplate, passing empty strings for its other
        /// arguments; any exception is only logged, so callers continue as if the mail went out.
        /// </summary>
        private void sendemail(string to, string subject, string body)
        {
            try
            {
                SendMail objMail = new SendMail();
                objMail.SendEmailWithTemplate(to, "", subject, body, "", "");
            }
            catch (Exception e)
            {
                Log.Information("sendmail appointment at " + DateTime.Now.ToString() + " message " + e.Message);
            }
        }
        #endregion

        #region Update TermsCondStatus
        /// <summary>
        /// Copies TermsCondStatus onto the user row and echoes it lower-cased in the message, e.g.
        /// "Accepted" gives "You accepted terms and conditions". An unknown UserId leaves entity
        /// null, the assignment throws, and the catch returns the failed-save result.
        /// </summary>
        public Ret UpdateTermsCondStatus(TermsConditionStatus userentity)
        {
            try
            {
                UserEntity entity = db.Users.Where(x => x.UserId == userentity.UserId).FirstOrDefault();
                entity.TermsCondStatus = userentity.TermsCondStatus;
                db.SaveChanges();
                return new Ret
                {
                    status = true,
                    message = "You " + userentity.TermsCondStatus.ToLower() + " " + "terms and conditions"
                };
            }
            catch (Exception e)
            {
                Log.Information(" Error " + DateTime.Now.ToString()+ " message " + e.Message);
                return new Ret
                {
                    status = false,
                    message = FailedSaveMessage()
                };
            }
        }
        #endregion

        #region Method to Add Profile Photo
        /// <summary>
        /// Stores an optional uploaded image and records its file name on the user row, returning
        /// that name in data.
        /// </summary>
        public Ret AddProfilePhoto(ProfilePhoto profilephoto)
        {
            try
            {
                CommonLogic log = new CommonLogic();
                string fileUrl = "";
                string ext = "";
                if (profilephoto.Image != null)
                {
                    ext = Path.GetExtension(profilephoto.Image.FileName.ToString());
                    // Paths resolve against the process's current directory, and the folder is
                    // created on first use.
                    if (!Directory.Exists(Path.GetFullPath("Uploads/User/")))
                    {
                        Directory.CreateDirectory(Path.GetFullPath("Uploads/User/"));
                    }
                    // The stored name is the original base name plus "_User" and the user Id,
                    // keeping the original extension: "me.jpg" for Id 7 becomes "me_User7.jpg".
                    fileUrl = Path.GetFileNameWithoutExtension(profilephoto.Image.FileName.ToString()) + "_User" + profilephoto.Id.ToString();
                    // Any "~\" sequence is stripped from the resolved path before upload.
                    string picpath = Path.GetFullPath("Uploads/User/" + fileUrl + ext).Replace("~\\", "");
                    // upload reports success as a bool; on false the user row is left unchanged.
                    bool st = log.upload(profilephoto.Image, picpath, false);
                    if (!st)
                        return new Ret { status = false, message = FailedSaveMessage() };
                }
                // When no image was sent, fileUrl and ext stay empty, so Image is set to an empty
                // string.
                UserEntity entity = db.Users.Where(x => x.UserId == profilephoto.Id).FirstOrDefault();
                entity.Image = fileUrl + ext.ToString();
                db.SaveChanges();
                return new Ret
                {
                    status = true,
                    message = "Profile photo uploaded successfully",
                    data = entity.Image
                };
            }
            catch (Exception e)
            {
                Log.Information(" Error " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret
                {
                    status = false,
                    message = FailedSaveMessage()
                };
            }
        }
        #endregion

        #region Method to Get profile Photo
        /// <summary>
        /// Returns the server-side absolute path of the stored photo, not a URL.
        /// </summary>
        public Ret GetProfilePhoto(int Id)
        {
            try
            {
                // SingleOrDefault throws when several users share the Id, and the catch turns that
                // into the generic failure.
                var entity = db.Users.Where(x => x.UserId == Id).SingleOrDefault();
                // The path is built before the null check; with no user, entity?.Image is null and
                // only the folder path results, which is then discarded.
                var pathToHTML = Path.GetFullPath("Uploads/User/" + entity?.Image).Replace("~\\", "");
                if (entity != null)
                {
                    return new Ret
                    {
                        status = true,
                        data = pathToHTML,
                        message = "data found."
                    };
                }
                return new Ret
                {
                    status = false,
                    message = "No data found."
                };
            }
            catch (Exception e)
            {
                Log.Information("GetTermsConditions ConfigModel at " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret
                {
                    status = false,
                    message = "Something went wrong. Please try again later!!"
                };
            }
        }
        #endregion

        #region Method to upload a Whatsapp Docs
        /// <summary>
        /// Saves a document under Uploads/Whatsapp with its original file name unchanged and
        /// returns the folder and file name separately in data; with no document it still succeeds,
        /// returning empty strings for both.
        /// </summary>
        public Ret UploadWhatsappDocs(WhatsappDocs profilephoto)
        {
            try
            {
                CommonLogic log = new CommonLogic();
                string filename = "";
                string ext = "";
                string picOutPath = "";
                if (profilephoto.Document != null)
                {
                    ext = Path.GetExtension(profilephoto.Document.FileName.ToString());
                    if (!Directory.Exists(Path.GetFullPath("Uploads/Whatsapp/")))
                    {
                        Directory.CreateDirectory(Path.GetFullPath("Uploads/Whatsapp/"));
                    }
                    filename = Path.GetFileNameWithoutExtension(profilephoto.Document.FileName.ToString());
                    string path = Path.GetFullPath("Uploads/Whatsapp/" + filename + ext).Replace("~\\", "");
                    picOutPath = Path.GetFullPath("Uploads/Whatsapp/").Replace("~\\", "");
                    bool st = log.upload(profilephoto.Document, path, false);
                    if (!st)
                        return new Ret { status = false, message = FailedSaveMessage() };
                }
                
                return new Ret
                {
                    status = true,
                    message = SaveSuccessMessage(1,"Profile Photo"),
                    data = new { path = picOutPath, doc = filename + ext }
                };
            }
            catch (Exception e)
            {
                Log.Information(" Error " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }
        #endregion

        #region Method to Update User Profile
        /// <summary>
        /// Overwrites only UserName, DOB and Gender; an unknown UserId throws on the first
        /// assignment and yields the failed-save result.
        /// </summary>
        public Ret UpdateUserProfile(UserProfileEntity entity)
        {
            try
            {
                UserEntity obj = db.Users.Where(x => x.UserId == entity.UserId).FirstOrDefault();
                obj.UserName = entity.UserName;
                obj.DOB = entity.DOB;
                obj.Gender = entity.Gender;
                db.SaveChanges();
                return new Ret
                {
                    status = true,
                    message = SaveSuccessMessage(entity.UserId, "Profile")
                };
            }
            catch (Exception e)
            {
                Log.Information(" Error " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret
                {
                    status = false,
                    message = FailedSaveMessage()
                };
            }
        }
        #endregion

        #region Method to prepare mail content For Enquiry
        /// <summary>
        /// Acknowledgement body for an enquiry, built with the same &lt;br /&gt; layout as the
        /// other mail bodies.
        /// </summary>
        private string MailContentForEnquiry(string PatientName)
        {
            CommonLogic cl = new CommonLogic();
            ConfigKeyInfo liveUrls = cl.getConfigValues();
            string tempDate = "";
            string breakLine = "<br />";
            tempDate = "Dear " + PatientName + "," + breakLine;
            tempDate += breakLine;
            tempDate += "We have received your query" + breakLine;
            tempDate += "Our Team will get back to you soon." + breakLine;
            tempDate += breakLine;
            tempDate += "Auto Generated Email" + breakLine;
            tempDate += "Renvovan" + breakLine;
            return tempDate;
        }
        #endregion
        #region Method to  Delete user
        /// <summary>
        /// Soft delete: the row is kept and its Status becomes "Deleted", stamped with the caller's
        /// Id from the JWT and the local time. A missing user still yields the success message.
        /// </summary>
        public Ret UpdateStatus(int Id, JWT.JwtStatus jwData)
        {
            try
            {
                UserEntity log = db.Users.Where(x => x.UserId == Id).FirstOrDefault();
                if (log != null)
                {
                    log.Status = "Deleted";
                    log.UpdatedBy = jwData.UserId;
                    log.UpdatedDate = DateTime.Now;
                    db.SaveChanges();
                }
                return new Ret
                {
                    status = true,
                    message = "User Deleted Successfully."
                };
            }
            catch
            {
                return new Ret
                {
                    status = false,
                    message = NoDataMessage()
                };

            }
        }
        #endregion
        #region Method to get clinician portfolio
        public Ret GetClinicianPortfolio(JWT.JwtStatus jwData)
        {
            try
            {
                // Joins the clinician's portfolio links to users and to Portfolio for names and
                // codes, keeps only rows for the caller's own UserId, and puts a null OrderBy last
                // before sorting the rest ascending: values 2, null, 1 come out as 1, 2, null.
                var data = (from a in db.ClinicianPortfolio
                            join b in db.Users on a.UserId equals b.UserId
                            select new { a, b }
                        into h
                            join s in db.Portfolio on h.a.PortfolioId equals s.PortfolioId
                            select new
                            {
                                h.a.UserId,
                                h.a.PortfolioId,
                                s.PortfolioName,
                                s.ArabicPortfolioName,
                                s.PortfolioCode,
                                s.OrderBy
                            }).Where(x => x.UserId == jwData.UserId).OrderBy(x => x.OrderBy == null ? 1 : 0).ThenBy(s => s.OrderBy).ToList();

                return new Ret
                {
                    status = true,
                    message = FetchMessage(data, "Clinician Portfolion"),
                    data = data
                };
            }
            catch
            {
                return new Ret
                {
                    status = false,
                    message = NoDataMessage()
                };

            }
        }
        #endregion
        #region Method to Update User Status
        /// <summary>
        /// Sets whatever status string the caller gives, with the same audit stamping and the same
        /// success-on-missing-user behavior as UpdateStatus.
        /// </summary>
        public Ret UpdateUserStatus(int Id, string Status, JWT.JwtStatus jwData)
        {
            try
            {
                UserEntity log = db.Users.Where(x => x.UserId == Id).FirstOrDefault();
                if (log != null)
                {
                    log.Status = Status;
                    log.UpdatedBy = jwData.UserId;
                    log.UpdatedDate = DateTime.Now;
                    db.SaveChanges();
                }
                return new Ret
                {
                    status = true,
                    message = UpdateStatusMessage("User")

                };
            }
            catch
            {
                return new Ret
                {
                    status = false,
                    message = NoDataMessage()
                };

            }
        }
        #endregion
        #region Method to Check the User Status
        /// <summary>
        /// Returns the ISEXISTS flag of the first row from PKG_CHECK_ONLINE_VACATION, or false when
        /// the procedure returns no table or no rows.
        /// </summary>
        public bool CheckStatus(ClinicianVacation entity)
        {
            // This local db shadows the context field and opens a DBHelper on the context's
            // connection string.
            DBHelper db = new DBHelper(this.db.GetConnectionString());
            JsonObject json = null;
            // The whole vacation entity is serialized with Newtonsoft and passed as a single JSON
            // string parameter.
            json = (JsonObject)JsonNode.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(entity));
            NpgsqlParameter[] sqlParameter = new NpgsqlParameter[]
            {
           new NpgsqlParameter("@JsonString", json.ToString())
            };
            DataSet ds = db.ExecuteDataSetSP("PKG_CHECK_ONLINE_VACATION", sqlParameter);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                return Convert.ToBoolean(ds.Tables[0].Rows[0]["ISEXISTS"]);
            }
            else
                return false;
        }
        #endregion
        #region Method to add vacation
        /// <summary>
        /// Records a status or vacation period for a clinician: Id 0 inserts a row, Id above 0
        /// edits the existing one; a negative Id reaches SaveChanges with nothing changed.
        /// </summary>
        public Ret Vacation(ClinicianVacation entity,JWT.JwtStatus jwtData)
        {
            try
            {
                ClinicianVacation _vacation = new ClinicianVacation();
                JsonNode _JSON = JsonNode.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(entity));
                // The user's name is added to the JSON sent to the audit log; an unknown UserId
                // makes FirstOrDefault return null and ToString throw, ending in the failure
                // result.
                string UserName = db.Users.Where(user => user.UserId == (entity.UserId)).Select(user => user.UserName).FirstOrDefault().ToString();
                _JSON["UserName"] = UserName;
                string  _Content = System.Text.Json.JsonSerializer.Serialize(_JSON, new JsonSerializerOptions
                {
                    ReferenceHandler = System.Text.Json.Serialization.ReferenceHandler.IgnoreCycles,
                    WriteIndented = false
                });
                string message = "";
                // _lastInactive is the newest non-vacation row of this user other than the one
                // being edited; it is the period that a new status closes.
                ClinicianVacation _lastInactive = db.ClinicianVacation.Where(x => x.UserId == entity.UserId && x.status != "OnVacation" && x.Id != entity.Id).OrderByDescending(x => x.Id).FirstOrDefault();

                // _exists is the newest non-vacation row including the edited one; _idExists is
                // the row being edited, null for inserts.
                ClinicianVacation _exists = db.ClinicianVacation.Where(x => x.UserId == entity.UserId && x.status != "OnVacation").OrderByDescending(x => x.Id).FirstOrDefault();
                ClinicianVacation _idExists = db.ClinicianVacation.Where(x => x.Id == entity.Id).FirstOrDefault();
                // A new period with the same status as the newest non-vacation row is rejected,
                // e.g. setting Inactive again while that row is already Inactive; the message
                // quotes the FromDate of _lastInactive as dd.MM.yyyy.
                if (_exists != null && (_exists.status == entity.status && entity.Id == 0))
                {
                    return new Ret()
                    {
                        status = false,
                        message = "The " + entity.status + " status is already set to " + _lastInactive.FromDate.ToString("dd.MM.yyyy")
                    };
                }

                // Changes are made only when CheckStatus reports false; true produces the
                // appointments message.
                if (!CheckStatus(entity))
                {
                    if (entity.Id == 0)
                    {
                        _vacation.AddedBy = jwtData.UserId;
                        _vacation.UserId = entity.UserId;
                        _vacation.status = entity.status;
                        _vacation.CreatedDate = entity.CreatedDate;
                        _vacation.FromDate = entity.FromDate;
                        _vacation.ToDate = entity.ToDate;
                        db.ClinicianVacation.Add(_vacation);
                        // A new non-vacation status ends the previous one the day before it
                        // starts: previous Inactive from the 1st, new Active from the 10th, and
                        // the Inactive row's ToDate becomes the 9th. Vacation rows close nothing.
                        if (_lastInactive != null && (entity.status != "OnVacation"))
                            _lastInactive.ToDate = entity.FromDate.AddDays(-1);
                        // The audit entry is written before SaveChanges runs.
                        SaveClinicianAuditLog(_Content, jwtData.UserId, entity.UserId, (entity.status == "OnVacation") ? "On Vacation details are saved" : "Status Updated", true);
                        message = (entity.status == "OnVacation") ? "On Vacation data saved successfully" : UpdateStatusMessage("User");
                    }
                    else if (entity.Id > 0)
                    {
                        _idExists.FromDate = entity.FromDate;
                        // Vacation rows keep the given ToDate. For other statuses, a ToDate equal
                        // to the default DateTime (an open end, as IsActive reads it) is kept,
                        // while any other ToDate is replaced by FromDate minus one day.
                        _idExists.ToDate = entity.status == "OnVacation" ? entity.ToDate : entity.ToDate.Date == Convert.ToDateTime("01-01-0001").Date ? entity.ToDate : entity.FromDate.AddDays(-1);
                        // When the edited status is open-ended and differs from the previous
                        // non-vacation row's status, that row is closed the day before the new
                        // FromDate.
                        if (entity.status != "OnVacation" && (entity.ToDate.Date == Convert.ToDateTime("01-01-0001").Date && _lastInactive != null && entity.status != _lastInactive.status))
                            _lastInactive.ToDate = entity.FromDate.AddDays(-1);
                        SaveClinicianAuditLog(_Content, jwtData.UserId, entity.UserId, (entity.status == "OnVacation") ? "On Vacation details are updated" : "Status Updated", true);
                        message = entity.status == "OnVacation" ? "On Vacation data updated successfully" : UpdateStatusMessage("User");
                    }
                    // One SaveChanges commits the new or edited row together with any closed
                    // previous row.
                    db.SaveChanges();
                    return new Ret
                    {
                        status = true,
                        message = message
                    };
                }
                else
                {
                    return new Ret
                    {
                        status = false,
                        message = "The current user has appointments on the selected date."
                    };
                }
            }
            catch (Exception e)
            {
                // Any exception, including a missing user or a missing edited row, yields the
                // failed-save message without logging.
                return new Ret
                {
                    status = false,
                    message = FailedSaveMessage()
                };
            }
        }
        #endregion
        #region Method to check is user active
        /// <summary>
        /// A user is inactive today when any Inactive row either has the default ToDate and started
        /// on or before today, or has a range containing today; otherwise, including when there are
        /// no Inactive rows, the result is true.
        /// </summary>
        public bool IsActive(int userId)
        {
            var data = db.ClinicianVacation.Where(x => x.UserId == userId && x.status == "Inactive");
            var summary = data.Select(x => new { x.FromDate, x.ToDate, x.status }).ToList();
            bool flag;

            if (summary.Count > 0)
            {

                foreach (var item in summary)
                {

                    // Compare dates only, ignore time
                    var today = DateTime.Now.Date;
                    // FromDate on the 5th with the default ToDate makes every day from the 5th
                    // inactive; FromDate the 5th with ToDate the 8th does so only through the 8th.
                    if (item.ToDate.Date == Convert.ToDateTime("01-01-0001").Date && item.FromDate.Date <= DateTime.Now.Date && item.status == "Inactive")
                    {
                        return flag = false;
                    }
                    if (item.ToDate.Date >= today && item.FromDate.Date <= today && item.status == "Inactive")
                    {
                        return flag = false;
                    }
                }
                return flag = true;
            }
            else
                return flag = true;
        }

        #endregion
    }
}
