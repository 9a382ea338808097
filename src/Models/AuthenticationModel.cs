/*
 * Handles password changes and password-reset delivery for users stored through DornevioDbContext.
 * UpdatePassword and SetPassword compare and store values produced by CommonLogic.Encrypt.
 * GetMailById finds a user by clinician id, email or mobile, turns away inactive accounts, and
 * sends a create-password link either by email on a separate thread or by WhatsApp. The link ends
 * with CommonLogic.Base64Encode of the user id, which is the form SetPassword decodes from its
 * Token to find the user again. All methods share the one db field, and UpdatePassword,
 * GetMailById and SetPassword catch exceptions and report the outcome through Ret.
 */
using DORNEVIO.Entities;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using DORNEVIO.Helpers;
using System.Threading;

namespace DORNEVIO.Models
{
    public class AuthenticationModel : MasterModel
    {
        /// <summary>
        /// One context per model instance, so entities loaded by one call stay tracked for later
        /// calls on the same instance.
        /// </summary>
        DornevioDbContext db = new DornevioDbContext();
        /// <summary>
        /// The user comes from the JWT, not from the request body. The supplied current password is
        /// encrypted and compared with the stored value before the encrypted new password replaces
        /// it.
        /// </summary>
        public Ret UpdatePassword(UpdatePasswordEntity entity, JWT.JwtStatus jwtData)
        {
            Ret ret;
            try
            {
                // If the JWT user id matches no row, ue is null and the comparison below throws,
                // which the catch turns into the failed-save result.
                UserEntity ue = db.Users.Where(x => x.UserId == jwtData.UserId).SingleOrDefault();

                if(ue.Password == CommonLogic.Encrypt(entity.CurrentPassword))
                {
                    ue.Password = CommonLogic.Encrypt(entity.NewPassword);
                    db.SaveChanges();

                    ret = new Ret
                    {
                        status = true,
                        message = "Password updated successfully."
                    };
                    return ret;
                }
                else
                {
                    ret = new Ret
                    {
                        status = false,
                        message = "Please enter correct current password."
                    };
                    return ret;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, with a local timestamp, and the caller
                // gets the generic failure text.
                Log.Information(" Error " + DateTime.Now.ToString() + " message " + ex.Message);
                ret = new Ret
                {
                    status = false,
                    message = FailedSaveMessage()
                };
            }
            return ret;
        }

        /// <summary>
        /// On success the returned data is the whole UserEntity that was found.
        /// </summary>
        public Ret GetMailById(string Email,string Mobile, string ServerName,string ClinicianId,bool IsPatient)
        {
            try
            {
                UserEntity UserData = null;
                // Lookup order: a non-patient call with a ClinicianId resolves the user through
                // ClinicianDetails and requires a RoleId other than 5. Otherwise a non-empty Email
                // matches on Email, and an empty Email falls back to Mobile, both requiring RoleId
                // 5. A non-patient call with an empty ClinicianId therefore takes the email or
                // mobile path.
                string UserId = (!IsPatient && ClinicianId != string.Empty) ? db.ClinicianDetails.Where(x => x.ClinicianId == ClinicianId).Select(x => x.UserId).FirstOrDefault().ToString() : "0";

                // SingleOrDefault throws if more than one row matches, and that ends in the catch
                // below.
                UserData = ((!IsPatient && ClinicianId != string.Empty) ? db.Users.Where(x => x.RoleId != 5 && x.UserId == Convert.ToInt32(UserId)).SingleOrDefault() : (Email != "") ? db.Users.Where(x => x.Email == Email && x.RoleId == 5).SingleOrDefault() : db.Users.Where(x => x.Mobile == Mobile && x.RoleId == 5).SingleOrDefault());

                if (UserData == null)
                {
                    Log.Information("GetMailById  user at " + DateTime.Now.ToString());
                    Ret ret = new()
                    {
                        status = false,
                        message = "User not found."
                    };
                    return ret;
                }
                else
                {
                    // The vacation check from IsActive applies only when a ClinicianId was given,
                    // while the Status check that follows applies to every user found.
                    if (IsActive(UserData.UserId) == false && ClinicianId != string.Empty)
                    {
                        Log.Information("GetMailById  user at " + DateTime.Now.ToString());
                        Ret ret = new()
                        {
                            status = false,
                            message = "Inactive User Access Denied!"
                        };
                        return ret;
                    }

                    else if(UserData.Status == "Inactive")
                    {
                        Log.Information("GetMailById  user at " + DateTime.Now.ToString());
                        Ret ret = new()
                        {
                            status = false,
                            message = "Inactive User Access Denied!"
                        };
                        return ret;
                    }

                    else
                    {
                        //refresh the db context
                        DornevioDbContext db = new DornevioDbContext();

                        // Email is used when an Email was supplied or the caller is not a patient.
                        // A patient identified only by Mobile gets WhatsApp instead.
                        if (Email != "" || IsPatient == false)
                        {
                            // For non-patients the stored UserData.Email is used, and for patients
                            // the Email argument. On the new thread the address is decoded from
                            // Base64 and decrypted with CommonLogic.DecryptStringFromBytes before
                            // it is sent.
                            var body = MailContentForCreateNewPw(UserData.UserName, IsPatient == false ? UserData.Email : Email, Convert.ToDateTime(DateTime.Now.ToString()), UserData.UserId, ServerName);
                            string To = IsPatient == false ? UserData.Email : Email;
                            string Subject = "Create New Password: ";

                            // Because the send runs on its own thread, this method returns success
                            // without waiting for delivery.
                            Thread thr1 = new(() => sendemail(CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(To)), Subject, body));
                            thr1.Priority = ThreadPriority.Highest;
                            thr1.Start();
                        }
                        else
                        {
                            // This is the same link shape that MailContentForCreateNewPw builds
                            // for the email body.
                            var url = "https://" + ServerName + "/createpassword/" + CommonLogic.Base64Encode(UserData.UserId.ToString());

                            string ws = "Dear " + UserData.UserName + ",\n" +
                                "Please click on the below link to create new password:\n" +
                                "Link: " + url +" \n" +
                                "From Renvovan.";

                            // The message goes twice to the same number: once as written and once
                            // passed through CommonLogic.TranslateText. A null Mobile sends to an
                            // empty number string.
                            WhatsappModel.SendToWhatsapp(Mobile == null ? ""  : CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(Mobile)), ws);

                            WhatsappModel.SendToWhatsapp(Mobile == null ? "" : CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(Mobile)), CommonLogic.TranslateText(ws));
                        }

                        Ret ret = new()
                        {
                            status = true,
                            data = UserData,
                            message = "Mail sent successfully to registered email id."
                        }; 
                        return ret;
                    }
                }
            }
            catch (Exception ex)
            {
                // ex.InnerException may be null, in which case the message ends right after
                // "Error: ".
                Log.Information("GetMailById  user at " + DateTime.Now.ToString());
                Ret ret = new()
                {
                    status = false,
                    message = "Failed to load data. Error: " + ex.InnerException?.ToString()
                };
                return ret;
            }
        }

        /// <summary>
        /// Failures of SendEmailWithTemplate are logged here and never reach the caller of
        /// GetMailById.
        /// </summary>
        private void sendemail(string to, string subject, string body)
        {
            try
            {
                SendMail s = new();
                s.SendEmailWithTemplate(to, "", subject, body, "","",null);
            }
            catch (Exception e)
            {
                Log.Information("sendmail appointment at " + DateTime.Now.ToString() + " message " + e.Message);
            }
        }

        /// <summary>
        /// Builds an HTML body using &lt;br /&gt; line breaks. The link is https, then the
        /// ServerName host, /createpassword/, then CommonLogic.Base64Encode of the user id.
        /// </summary>
        string MailContentForCreateNewPw(string UserName, string Email, DateTime Starttime, int userId,string ServerName)
        {
            CommonLogic cl = new();
            ConfigKeyInfo config = cl.getConfigValues();

            string mail = "";
            string newline = "<br />";
            string url = "";
            url = "https://" + ServerName +  "/createpassword/" + CommonLogic.Base64Encode(userId.ToString());
                  
            mail = mail + "Hi " + UserName + "," + newline;
            mail = mail + "Please click on the below link to create new password:" + newline;
            mail = mail + "Link: " + url + newline + newline;

            mail = mail + "Auto Generated Email" + newline;
            mail += "Renvovan";
            return mail;
        }

        /// <summary>
        /// The Token is decoded with CommonLogic.Base64Decode and parsed as an int user id.
        /// </summary>
        public Ret SetPassword(PasswordClass PCEntity)
        {
            try
            {
                // A Token that does not parse as a number ends in the catch. An id with no
                // matching user leaves ue null, and with a non-null Password the next check then
                // throws into the catch.
                UserEntity ue = db.Users.Where(x => x.UserId == Convert.ToInt32(CommonLogic.Base64Decode(PCEntity.Token))).FirstOrDefault();

                // A null Password changes nothing, yet the method still saves and reports success.
                if(PCEntity.Password != null)
                {
                    // A new password whose encrypted form equals the stored one is rejected, and
                    // nothing is saved in that case.
                    if(CommonLogic.Encrypt(PCEntity.Password) == ue.Password)
                    {
                        Ret ret = new()
                        {
                            status = false,
                            message = "New password should not be same as current password"
                        };
                        return ret;
                    }
                    else
                    {
                        ue.Password = CommonLogic.Encrypt(PCEntity.Password);
                    }
                }
                
                db.SaveChanges();

                Ret ret1 = new()
                {
                    status = true,
                    message = SaveSuccessMessage(1, "Password")
                };
                return ret1;
            }
            catch (Exception ex)
            {
                Log.Information("GetById  user at " + DateTime.Now.ToString());
                Ret ret = new()
                {
                    status = false,
                    message = "Failed to load data. Error: " + ex.InnerException?.ToString()
                };
                return ret;
            }
        }

        /// <summary>
        /// Returns false when any Inactive vacation row covers today's date. Otherwise, including
        /// when the user has no such rows, it returns true.
        /// </summary>
        public bool IsActive(int userId)
        {
            var v = db.ClinicianVacation.Where(x => x.UserId == userId && x.status == "Inactive")
                                        .Select(x => new
                                        {
                                            x.FromDate,
                                            x.ToDate,
                                            x.status
                                        })
                                        .ToList();

            if (v.Count > 0)
            {
                foreach (var v1 in v)
                {
                    // A ToDate equal to the hard-coded date makes the row apply from FromDate
                    // onward with no end. The next branch checks ordinary ranges inclusively, so a
                    // row running from three days ago to tomorrow returns false today.
                    if (v1.ToDate.Date == Convert.ToDateTime("2001-01-01").Date && v1.FromDate.Date <= DateTime.Now.Date && v1.status == "Inactive")
                    {
                        return false;
                    }
                    else if (v1.ToDate.Date >= DateTime.Now.Date && v1.FromDate.Date <= DateTime.Now.Date && v1.status == "Inactive")
                    {
                        return false;
                    }
                }
                return true;
            }
            else
                return true;
        }
    }
}
