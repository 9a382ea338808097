/*
 * Creates and reads user accounts. Save handles staff and clinicians: it writes the Users row
 * first, so that its generated UserId can key the ClinicianDetails and ClinicianPortfolio rows
 * saved after it, and on creation it mails the login details on a separate thread. RegisterPatient
 * is the self-service path. It refuses a duplicate patient email or mobile, then saves the user
 * with RoleId 5 and, after that, its PatientDetails row with a generated MRN. Email, Mobile and
 * the alternate number are stored encrypted, and the read methods return those columns as stored.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DORNEVIO.Models
{
    public partial class UserModel : MasterModel
    {
        #region Method to save a user or clinician
        /// <summary>
        /// UserId 0 creates the user with the default password and mails the credentials; any other
        /// id updates it. Both write the user's ClinicianDetails row and replace its portfolios.
        /// </summary>
        public Ret Save(UserCollection entity, JwtStatus jwtData)
        {
            try
            {
                // The message is computed from the Id as sent, before a new user gets its UserId.
                string msg = SaveSuccessMessage(entity.UserId, "User");
                // An unknown non-zero UserId gives null and the next line throws; the catch
                // returns the failed-save message and nothing is written.
                UserEntity user = entity.UserId == 0 ? new UserEntity() : db.Users.Where(x => x.UserId == entity.UserId).FirstOrDefault();
                user.UserName = entity.UserName;
                user.UserArabicName = entity.UserArabicName;
                // Encrypted leaves null and empty values as they are, so an empty Email stays
                // empty and the mail step below is skipped.
                user.Email = Encrypted(entity.Email);
                user.Mobile = Encrypted(entity.Mobile);
                user.alternateMobileNumber = Encrypted(entity.alternateMobileNumber);
                user.DOB = entity.DOB;
                user.Gender = entity.Gender;
                user.RoleId = entity.RoleId;
                user.GroupId = entity.GroupId;
                if (entity.UserId == 0)
                {
                    // Every created user starts with the same password, read from the
                    // Users:DefaultPassword setting. An update never touches the password.
                    user.Password = CommonLogic.Encrypt(CommonLogic.Settings["Users:DefaultPassword"]);
                    user.Status = "Active";
                    user.AddedBy = jwtData.UserId;
                    user.CreatedDate = DateTime.Now;
                    db.Users.Add(user);
                }
                else
                {
                    user.UpdatedBy = jwtData.UserId;
                    user.UpdatedDate = DateTime.Now;
                }
                // This save gives a new user its UserId, which the detail and portfolio rows below
                // need.
                db.SaveChanges();

                // Every saved user gets a ClinicianDetails row, created when missing, whatever the
                // user's RoleId. Every detail field is overwritten from the request, nulls
                // included.
                ClinicianDetails details = db.ClinicianDetails.Where(x => x.UserId == user.UserId).FirstOrDefault()
                    ?? db.ClinicianDetails.Add(new ClinicianDetails { UserId = user.UserId }).Entity;
                details.ClinicianId = entity.ClinicianId;
                details.SpecialityId = entity.SpecialityId;
                details.SubSpecialityId = entity.SubSpecialityId;
                details.EmploymentTypeId = entity.EmploymentTypeId;
                details.LocationId = entity.LocationId;
                details.PtType = entity.PtType;
                details.Description = entity.Description;

                // Portfolios are replaced, not merged, so a null or empty PortfolioIds leaves the
                // user with none. Example: stored portfolios 2 and 3 with PortfolioIds [3, 4] end
                // as 3 and 4.
                db.ClinicianPortfolio.RemoveRange(db.ClinicianPortfolio.Where(x => x.UserId == user.UserId));
                foreach (int portfolioId in entity.PortfolioIds ?? new List<int>())
                    db.ClinicianPortfolio.Add(new ClinicianPortfolioEntity { UserId = user.UserId, PortfolioId = portfolioId });
                db.SaveChanges();

                if (entity.UserId == 0 && !string.IsNullOrEmpty(user.Email))
                {
                    // The lambda takes a copy of the stored, encrypted Email, and turns it from
                    // Base64 and decrypts it just before sending.
                    string email = user.Email;
                    string body = MailContent(user.UserName, email);
                    Thread thread = new Thread(() => sendemail(CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(email)), "Portal Access: ", body));
                    thread.Priority = ThreadPriority.Highest;
                    // The thread is started but not joined, so the reply doesn't wait for the
                    // mail, and a mail failure doesn't reach this try.
                    thread.Start();
                }
                return new Ret { status = true, message = msg, data = user.UserId };
            }
            catch (Exception e)
            {
                Log.Information("Save user at " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }
        #endregion

        #region Method for a patient to register
        public Ret RegisterPatient(RegisterPatientEntity entity)
        {
            try
            {
                // Encrypting first lets the checks below compare against the stored, encrypted
                // columns.
                string email = Encrypted(entity.Email);
                string mobile = Encrypted(entity.Mobile);
                // Only users with RoleId 5 that are not Deleted block a registration. A staff
                // account with the same email doesn't block it, and a deleted patient's email can
                // be used again.
                if (!string.IsNullOrEmpty(email) && db.Users.Any(x => x.Email == email && x.Status != "Deleted" && x.RoleId == 5))
                {
                    return new Ret { status = false, message = "User already exist with this email." };
                }
                if (!string.IsNullOrEmpty(mobile) && db.Users.Any(x => x.Mobile == mobile && x.Status != "Deleted" && x.RoleId == 5))
                {
                    return new Ret { status = false, message = "User already exist with this mobile." };
                }

                // The MRN as the patient forms make it: three letters of the name, the month of birth and a random number.
                string nameExtract = entity.UserName.Length >= 3 ? entity.UserName.Substring(0, 3) : entity.UserName;
                // Example: UserName "Sam Lee" with DOB "1990-04-15" gives "SAM", then "199004",
                // then a number from 100 to 999, such as "SAM199004537". A name shorter than three
                // characters is used whole, spaces are removed after the cut, and a missing DOB
                // gives "000101". DateTime.Parse follows the server's culture and throws on text
                // it can't read, which ends in the failed-save message.
                DateTime dob = !string.IsNullOrEmpty(entity.DOB) ? DateTime.Parse(entity.DOB) : DateTime.MinValue;
                string patientMRN = nameExtract.Replace(" ", "").ToUpper() + dob.ToString("yyyyMM") + new Random().Next(100, 1000).ToString();

                UserEntity user = new UserEntity
                {
                    UserName = entity.UserName,
                    UserArabicName = entity.UserArabicName,
                    Email = email,
                    Mobile = mobile,
                    alternateMobileNumber = Encrypted(entity.alternateMobileNumber),
                    Password = Encrypted(entity.Password),
                    DOB = entity.DOB,
                    Gender = entity.Gender,
                    RoleId = 5,
                    GroupId = 7,
                    Status = "Active",
                    CreatedDate = DateTime.Now
                };
                // The user is saved alone first, because its generated UserId is needed for
                // AddedBy and as the PatientDetails key.
                db.Users.Add(user);
                db.SaveChanges();

                // The patient is recorded as their own creator. This change is written by the
                // second save, together with PatientDetails.
                user.AddedBy = user.UserId;
                // Provider3PL starts as "No", so a registered patient is not listed by GetAll3PL
                // until that value is "Yes".
                db.PatientDetails.Add(new PatientDetails
                {
                    PatientId = user.UserId,
                    PatientMRN = patientMRN,
                    NationalId = entity.NationalId,
                    PatientType = entity.PatientType,
                    MaritalStatus = entity.MaritalStatus,
                    City = entity.City,
                    Country = entity.Country,
                    Age = entity.Age,
                    Provider3PL = "No",
                    AddedBy = user.UserId,
                    CreatedDate = DateTime.Now,
                    UpdatedDate = DateTime.Now
                });
                db.SaveChanges();

                // Unlike in Save, only the user's name goes into the mail body.
                if (!string.IsNullOrEmpty(email))
                {
                    string body = MailContentForPatientRegister(user.UserName);
                    Thread thread = new Thread(() => sendemail(CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(email)), "Patient Portal Access: ", body));
                    thread.Priority = ThreadPriority.Highest;
                    thread.Start();
                }
                return new Ret { status = true, message = SaveSuccessMessage(0, "Patient"), data = user.UserId };
            }
            catch (Exception e)
            {
                Log.Information("RegisterPatient at " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }
        #endregion

        #region Method to get a user
        public Ret GetById(int id)
        {
            try
            {
                // GetAll's users row for one user, whatever its Status, with GroupId, Provider3PL and Providers too.
                var data =
                (
                    from a in db.Users
                    join lg1 in db.PatientDetails on a.UserId equals lg1.PatientId into lg1_join
                    from x in lg1_join.DefaultIfEmpty()
                    where a.UserId == id
                    select new
                    {
                        // Email, Mobile and alternateMobileNumber are returned as stored, in the
                        // encrypted form that Save and RegisterPatient write. The PatientDetails
                        // columns are null for a user without such a row, and isFamilyMember is 1
                        // only when FamilyHeadId is a positive number.
                        a.UserId,
                        a.UserName,
                        a.DOB,
                        a.Email,
                        a.Gender,
                        a.Mobile,
                        a.Status,
                        a.CredStatus,
                        a.Image,
                        a.RoleId,
                        a.GroupId,
                        a.TermsCondStatus,
                        x.NationalId,
                        x.PatientMRN,
                        a.UserArabicName,
                        x.MaritalStatus,
                        x.AgeCategory,
                        x.PatientType,
                        x.PatientCategory,
                        x.NafeesId,
                        x.SourceOfReferral,
                        x.TaxID,
                        x.Taxable,
                        x.Grade,
                        x.PatientFileNo,
                        x.City,
                        a.alternateMobileNumber,
                        x.ContactPersonName,
                        x.PaymentType,
                        x.InsuranceCompany,
                        x.Country,
                        x.Passport,
                        x.CR,
                        x.Height,
                        x.Weight,
                        x.Age,
                        x.Provider3PL,
                        x.Providers,
                        isFamilyMember = x.FamilyHeadId != null && x.FamilyHeadId > 0 ? 1 : 0,
                    }
                ).FirstOrDefault();

                // data is null for an unknown id. FetchMessage gets that null, and the reply still
                // has status true.
                return new Ret { status = true, message = FetchMessage(data, "User"), data = data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }
        #endregion

        #region Method to get the patients of 3PL providers
        public Ret GetAll3PL()
        {
            try
            {
                // This is an inner join, so users without a PatientDetails row are left out.
                // Provider3PL must be exactly "Yes", and rows are ordered by UserName.
                var data =
                (
                    from a in db.Users
                    join x in db.PatientDetails on a.UserId equals x.PatientId
                    where a.Status != "Deleted" && x.Provider3PL == "Yes"
                    orderby a.UserName
                    select new
                    {
                        a.UserId,
                        a.UserName,
                        a.UserArabicName,
                        a.DOB,
                        a.Email,
                        a.Gender,
                        a.Mobile,
                        a.Status,
                        x.NationalId,
                        x.PatientMRN,
                        x.PatientFileNo,
                        x.PatientType,
                        x.Provider3PL,
                        x.Providers
                    }
                ).ToList();

                return new Ret { status = true, message = FetchMessage(data, "3PL User"), data = data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }
        #endregion

        /// <summary>
        /// Null and empty text pass through unencrypted, so callers can test the result with
        /// IsNullOrEmpty just as they would test the input.
        /// </summary>
        private static string Encrypted(string text)
        {
            return string.IsNullOrEmpty(text) ? text : CommonLogic.Encrypt(text);
        }
    }
}
