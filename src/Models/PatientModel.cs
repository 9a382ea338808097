/*
 * Registers, edits and reads patients and their family members, along with their addresses,
 * vitals, notes and education files, through one Entity Framework context, and notifies newly
 * registered patients. PatientSave and SavePatientFamilyMembers first reject a stored email or
 * mobile already used by another active role-5 user. They then save a Users row to get its
 * generated UserId and add a PatientDetails row keyed by that id, carrying a generated MRN and a
 * file number from GetPatientFileNo. Email and mobile values stay in their stored Base64 form
 * until a message is built, where CommonLogic decodes and decrypts them. New registrations start
 * email threads, write a Notifications row and call WhatsappModel for the patient and for any
 * family head named in PatientDetails. Every method shares the db field, so rows the private
 * helpers add without saving are committed by the next SaveChanges on that context.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading;
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using static DORNEVIO.Helpers.JWT;

namespace DORNEVIO.Models
{
    /// <summary>
    /// Patient data operations built on MasterModel. Every public method except GetPatientFileNo
    /// wraps its work in try/catch and returns a Ret with status, message and optional data instead
    /// of throwing.
    /// </summary>
    public class PatientModel : MasterModel
    {
        /// <summary>
        /// One context per PatientModel instance, shared by every method. Pending adds and removals
        /// made by one helper stay tracked here until some later SaveChanges commits them.
        /// </summary>
        private DornevioDbContext db = new DornevioDbContext();

        /// <summary>
        /// Creates a patient when entity.UserId is 0 and rebuilds the patient's detail and address
        /// rows otherwise. It then reads the saved user joined with PatientDetails back as the
        /// result, and sends credentials by email and WhatsApp only after a creation. The incoming
        /// Email, Mobile and alternateMobileNumber must already be in stored encoded form, because
        /// they are compared directly with Users columns and later decrypted.
        /// </summary>
        public Ret PatientSave(PatientEntity entity, JwtStatus jwtData)
        {
            try
            {
                int sts = 0;
                string msg = "";
                object userCheck = null;
                // The duplicate checks skip Deleted users and the user being edited, and consider
                // only RoleId 5. Re-saving a patient with its own email or mobile therefore
                // passes, and a match on a deleted or non-patient account is ignored.
                if (!string.IsNullOrEmpty(entity.Email))
                {
                    userCheck = db.Users.Where(x => x.Email == entity.Email && x.Status != "Deleted" && x.UserId != entity.UserId && x.RoleId == 5).FirstOrDefault();
                    if (userCheck != null)
                    {
                        return new Ret()
                        {
                            status = false,
                            message = "User already exist with this email."
                        };
                    }
                }
                if (!string.IsNullOrEmpty(entity.Mobile))
                {
                    userCheck = db.Users.Where(x => x.Mobile == entity.Mobile && x.Status != "Deleted" && x.UserId != entity.UserId && x.RoleId == 5).FirstOrDefault();
                    if (userCheck != null)
                    {
                        return new Ret()
                        {
                            status = false,
                            message = "User already exist with this mobile."
                        };
                    }
                }
                // The MRN is the first three characters of UserName, or all of it if shorter, with
                // spaces removed and uppercased, then the DOB as yyyyMM, then a random number.
                // Example: "Al Noor", born 1990-05-12, random 427 gives "Al " to "AL", then "AL" +
                // "199005" + "427" = "AL199005427". Spaces are removed after the cut, so fewer
                // than three letters can remain.
                string Employeenameextract = entity.UserName.Length >= 3 ? entity.UserName.Substring(0, 3) : entity.UserName;
                // A null or empty DOB becomes DateTime.MinValue, which formats as "000101". A
                // non-empty DOB that DateTime.Parse cannot read throws, and the catch turns that
                // into a failed Ret.
                DateTime DOB = entity.DOB != string.Empty && entity.DOB != null ? DateTime.Parse(entity.DOB) : DateTime.MinValue;
                Random random = new Random();
                // The upper bound is exclusive, so the suffix is always three digits, 100 to 999.
                int num = random.Next(100, 1000);
                string patientMRN = Employeenameextract.Replace(" ", "").ToUpper() + DOB.ToString("yyyyMM") + num.ToString();

                // A UserId of 0 marks a new patient. Any other value is treated as an existing
                // Users row to overwrite.
                if (entity.UserId == 0)
                {
                    UserEntity userEntity = new UserEntity();
                    userEntity.UserName = entity.UserName;
                    userEntity.Email = entity.Email;
                    userEntity.Gender = entity.Gender;
                    // New patients get group 7 and the RoleId sent by the caller, while the update
                    // branch forces RoleId 5.
                    userEntity.GroupId = 7;
                    userEntity.Password = CommonLogic.Encrypt(CommonLogic.Settings["Users:DefaultPassword"]); //For AROHSAPP page the default password is the Users:DefaultPassword setting
                    userEntity.Mobile = entity.Mobile;
                    userEntity.DOB = entity.DOB;
                    userEntity.RoleId = entity.RoleId;
                    userEntity.Status = "Active";
                    userEntity.CreatedDate = DateTime.Now;
                    userEntity.AddedBy = jwtData.UserId;
                    userEntity.alternateMobileNumber = entity.alternateMobileNumber;
                    userEntity.UserArabicName = entity.UserArabicName;
                    var data = db.Users.Add(userEntity);
                    // Saving here makes EF fill the database-generated UserId. The next line reads
                    // it, and the PatientDetails and address rows depend on it.
                    db.SaveChanges();
                    int FamilyHeadId = 0;
                    int uId = userEntity.UserId;
                    string patientfileno = "0";
                    if (data != null)
                    {
                        // A brand-new user has no PatientDetails row yet, so GetPatientFileNo
                        // skips its first lookup and issues the next number in the PatientType
                        // sequence.
                        patientfileno = GetPatientFileNo(entity.PatientType, uId);
                        InsertPatientDetails(entity, userEntity.UserId, jwtData.UserId, patientMRN, FamilyHeadId, patientfileno);
                        if (entity.PatientAddress != null) InsertPatientAddress(entity.PatientAddress, userEntity.UserId);
                        // Commits the PatientDetails and address rows that the helpers only added
                        // to the context.
                        db.SaveChanges();
                        // Writes the new id back so the shared read-back after both branches finds
                        // this user.
                        entity.UserId = userEntity.UserId;
                    }
                    sts = 0;
                }
                else
                {
                    // An unknown UserId gives null here, so the following assignment throws and
                    // the caller gets the failed-save Ret.
                    var user = db.Users.Where(x => x.UserId == entity.UserId).FirstOrDefault();
                    user.UserName = entity.UserName;
                    user.Email = entity.Email;
                    user.Gender = entity.Gender;
                    user.Mobile = entity.Mobile;
                    user.DOB = entity.DOB;
                    // RoleId is reset to 5 on every edit, whatever the entity carries.
                    user.RoleId = 5;
                    user.UpdatedDate = DateTime.Now;
                    user.AddedBy = jwtData.UserId;
                    user.alternateMobileNumber = entity.alternateMobileNumber;
                    user.UserArabicName = entity.UserArabicName;

                    // The freshly generated MRN is used only when the existing detail row is
                    // missing or has no MRN, so an edit keeps the patient's original MRN.
                    string PatientMRN = patientMRN;
                    int FamilyHeadId = 0;
                    string PatientFileNo = "0";
                    var ispatient = db.PatientDetails.Where(x => x.PatientId == entity.UserId).FirstOrDefault();
                    // MRN, FamilyHeadId and file number are read from the old row before it is
                    // deleted, because the rebuilt row must carry them over. Without this, an edit
                    // would assign a new MRN and file number and drop the family link.
                    if (ispatient != null)
                    {
                        PatientMRN = ispatient.PatientMRN == null ? patientMRN : ispatient.PatientMRN;
                        FamilyHeadId = Convert.ToInt32(ispatient.FamilyHeadId);
                        // If the old row has no file number, GetPatientFileNo finds only a null
                        // for this patient and so issues the next number for the PatientType.
                        PatientFileNo = ispatient.PatientFileNo == null ? GetPatientFileNo(entity.PatientType, ispatient.PatientId.Value) : ispatient.PatientFileNo;
                        // The old row is removed and saved before the new one is added, so the
                        // patient never has two PatientDetails rows at once.
                        db.PatientDetails.RemoveRange(ispatient);
                        db.SaveChanges();
                    }
                    // All existing addresses are deleted and saved first. InsertPatientAddress
                    // then finds no row for this patient and adds a new one from the request.
                    var patientaddres = db.PatientAddress.Where(x => x.PatientId == entity.UserId).ToList();
                    if (patientaddres != null)
                    {
                        db.PatientAddress.RemoveRange(patientaddres);
                        db.SaveChanges();
                    }
                    InsertPatientDetails(entity, entity.UserId, jwtData.UserId, PatientMRN, FamilyHeadId, PatientFileNo);
                    if (entity.PatientAddress != null) InsertPatientAddress(entity.PatientAddress, user.UserId);

                    // sts is 0 after a creation and 1 after an update. It is passed to
                    // SaveSuccessMessage and decides whether the notification block below runs.
                    sts = 1;
                    db.SaveChanges();
                }
                int uId2 = entity.UserId;
                // Inner join of Users with PatientDetails on UserId, returning the user's columns
                // plus PatientCategory. This object becomes the Ret data and supplies the name,
                // email and mobiles used in the messages.
                var res = db.Users.Join(db.PatientDetails, a => (int?)a.UserId, b => b.PatientId, (a, b) => new { a.UserId, a.Email, a.Password, a.Mobile, a.DOB, a.RoleId, a.Status, a.CreatedDate, a.UpdatedDate, a.AddedBy, a.TermsCondStatus, a.CredStatus, a.Image, a.Gender, a.IsPasswordChange, a.UpdatedBy, a.UserName, a.alternateMobileNumber, a.UserArabicName, a.GroupId, b.PatientCategory }).Where(x => x.UserId.Equals(uId2)).FirstOrDefault();
                var Isfamily = db.PatientDetails.Where(x => x.PatientId == res.UserId).FirstOrDefault();
                string ParentEmail = "";
                string ParentMobile = "";
                string ParentAltMobile = "";
                // When the patient's detail row names a family head, that head's stored email and
                // mobiles are loaded so the head receives the same notifications.
                if (Isfamily.FamilyHeadId != null && Isfamily.FamilyHeadId > 0)
                {
                    var user = db.Users.Where(x => x.UserId == Isfamily.FamilyHeadId).FirstOrDefault();
                    ParentEmail = user.Email;
                    ParentMobile = user.Mobile;
                    ParentAltMobile = user.alternateMobileNumber;
                }
                string email = res.Email;
                string mobile = res.Mobile;
                string alternatemobile = res.alternateMobileNumber;
                // Messages go out only for newly created patients; edits return without notifying
                // anyone.
                if (sts == 0)
                {
                    // thread email to patient
                    if (email != null && email != "")
                    {
                        string body = MailContent(res.UserName, email);
                        string subject = "Patient Portal Access: ";
                        // The mail runs on its own thread so the request does not wait on SMTP.
                        // The lambda captures email, subject and body. sendemail catches its own
                        // exceptions, because an unhandled exception on a plain Thread would end
                        // the process.
                        Thread thread = new Thread(() => sendemail(CommonLogic.DecryptStringFromBytes(
                                            Convert.FromBase64String(email)),
                                            subject, body));
                        thread.Priority = ThreadPriority.Highest;
                        thread.Start();
                    }
                    // The family head is mailed only when the patient also has an email. The head
                    // receives the same body, which lists the patient's username and default
                    // password.
                    if (ParentEmail != null && ParentEmail != "")
                    {
                        //thread email to parent
                        if (email != null && email != "")
                        {
                            string body = MailContent(res.UserName, email);
                            string subject = "Patient Portal Access: ";
                            Thread thread = new Thread(() => sendemail(CommonLogic.DecryptStringFromBytes(
                                                Convert.FromBase64String(ParentEmail)),
                                                subject, body));
                            thread.Priority = ThreadPriority.Highest;
                            thread.Start();
                        }
                    }
                    //////SMS
                    CommonLogic APIRequestController = new CommonLogic();
                    ConfigKeyInfo settings = APIRequestController.getConfigValues();
                    string patientName = res.UserArabicName == string.Empty ? CommonLogic.TranslateText(res.UserName) : res.UserArabicName;
                    string smsbody = "";
                    string smsbodyAr = "";
                    // The username shown is the decrypted email, or the decrypted mobile when
                    // email is null. The ?? operator falls back only on null, not on an empty
                    // string.
                    smsbody = "Dear " + res.UserName + ",\n" +
                    "Your profile is created with following credentials: \n" +
                    "username: " + CommonLogic.DecryptStringFromBytes(Convert.FromBase64String((email) ?? mobile)) + "\n" +
                    "password: " + CommonLogic.Settings["Users:DefaultPassword"] + "\n" +
                    "Please click on the below link to login to the portal &update your profile details\n" +
                    "Link: " + settings.HOME_URL + " \n" +
                    "From Renvovan";
                    // Arabic version of the same credentials message. The first greeting word is
                    // used when Gender is null, empty or "Male", and the second greeting word
                    // otherwise.
                    smsbodyAr = ((string.IsNullOrEmpty(res.Gender) || res.Gender == "Male") ? "عزيزي : " : "عزيزتي : ") + res.UserArabicName +
                        "\r\nتم انشاء ملف التعريف الخاص بك مع بيانات الاعتماد التالية :" +
                    "\r\nاسم المستخدم: " + CommonLogic.DecryptStringFromBytes(Convert.FromBase64String((email) ?? mobile)) +
                    "\r\nكلمة المرور : " + CommonLogic.Settings["Users:DefaultPassword"] + " " +
                    "\r\nيرجى النقر على الرابط أدناه لتسجيل الدخول إلى البوابة " +
                    "\r\n" + settings.HOME_URL;
                    // The patient-facing content is the English credentials text. The admin
                    // content adds the decrypted mobile, or nothing when mobile is null.
                    SaveNotifications("Patient Registration", smsbody, $"New profile is created with patient name : {res.UserName}  mobile no : {(mobile == null ? "" : CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(mobile)))}.", entity.UserId);
                    // Each number gets two messages, English then Arabic. Each block is entered
                    // only for a non-empty value, so the null checks inside never pick the
                    // empty-string branch.
                    if (!string.IsNullOrEmpty(mobile))
                    {
                        WhatsappModel.SendToWhatsapp((mobile) == null ? "" : CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(mobile)), smsbody);
                        WhatsappModel.SendToWhatsapp((mobile) == null ? "" : CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(mobile)), smsbodyAr);
                    }
                    if (!string.IsNullOrEmpty(ParentMobile))
                    {
                        WhatsappModel.SendToWhatsapp((ParentMobile) == null ? "" : CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(ParentMobile)), smsbody);
                        WhatsappModel.SendToWhatsapp((ParentMobile) == null ? "" : CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(ParentMobile)), smsbodyAr);
                    }
                    if (!string.IsNullOrEmpty(alternatemobile))
                    {
                        WhatsappModel.SendToWhatsapp((alternatemobile) == null ? "" : CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(alternatemobile)), smsbody);
                        WhatsappModel.SendToWhatsapp((alternatemobile) == null ? "" : CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(alternatemobile)), smsbodyAr);
                    }
                    if (!string.IsNullOrEmpty(ParentAltMobile))
                    {
                        WhatsappModel.SendToWhatsapp((ParentAltMobile) == null || (ParentAltMobile) == "" ? "" : CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(ParentAltMobile)), smsbody);
                        WhatsappModel.SendToWhatsapp((ParentAltMobile) == null ? "" : CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(ParentAltMobile)), smsbodyAr);
                    }

                }
                // data is the joined read-back object, so the caller receives the saved user's
                // fields, including the new UserId after a creation.
                return new Ret()
                {
                    status = true,
                    message = SaveSuccessMessage(sts, "Patient"),
                    data = res
                };
            }
            catch (Exception ex)
            {
                // The exception is discarded. Each SaveChanges above commits on its own, so rows
                // saved before the failure stay in the database.
                return new Ret()
                {
                    status = false,
                    message = FailedSaveMessage()
                };
            }
        }
        /// <summary>
        /// Adds a Notifications row and saves at once. That save also commits anything else pending
        /// in the shared context.
        /// </summary>
        void SaveNotifications(string type, string content, string adminContent, int UserId)
        {
            NotificationsEntity entity = new NotificationsEntity();
            entity.Type = type;
            entity.Content = content;
            entity.AdminContent = adminContent;
            entity.UserId = UserId;
            entity.CreatedDate = DateTime.Now;
            db.Notifications.Add(entity);
            db.SaveChanges();
        }
        /// <summary>
        /// Updates the patient's first address if one exists, otherwise adds a new one; it does not
        /// save. In PatientSave the addresses have just been deleted, so this always adds there.
        /// </summary>
        private void InsertPatientAddress(PatientAddressEntity patientAddress, int userId)
        {
            var patientAdd = db.PatientAddress.Where(x => x.PatientId == userId).FirstOrDefault();
            if (patientAdd != null)
            {
                patientAdd.Address = patientAddress.Address;
                patientAdd.Lat = patientAddress.Lat;
                patientAdd.Lng = patientAddress.Lng;
                patientAdd.AddressType = patientAddress.AddressType;
                patientAdd.Cluster = patientAddress.Cluster;
                patientAdd.NeighbourhoodDistrict = patientAddress.NeighbourhoodDistrict;
                patientAdd.NationalAddress = patientAddress.NationalAddress;
                patientAdd.PinCode = patientAddress.PinCode;
                patientAdd.City = patientAddress.City;
            }
            else
            {
                PatientAddressEntity entity = new PatientAddressEntity();
                entity.PatientId = userId;
                entity.Address = patientAddress.Address;
                entity.Lat = patientAddress.Lat;
                entity.Lng = patientAddress.Lng;
                entity.AddressType = patientAddress.AddressType;
                entity.Cluster = patientAddress.Cluster;
                entity.NeighbourhoodDistrict = patientAddress.NeighbourhoodDistrict;
                entity.NationalAddress = patientAddress.NationalAddress;
                entity.PinCode = patientAddress.PinCode;
                entity.City = patientAddress.City;
                db.PatientAddress.Add(entity);
            }
        }

        /// <summary>
        /// Copies the request's detail fields into a new PatientDetails row for userId and adds it
        /// without saving; the caller's SaveChanges persists it. CreatedDate and UpdatedDate both
        /// take the current time, even when the row replaces a deleted one.
        /// </summary>
        private void InsertPatientDetails(PatientEntity entity, int userId, int addedBy, string patientMRN, int FamilyHeadId, string PatientFileNo)
        {
            PatientDetails userEntity = new PatientDetails();
            userEntity.PatientId = userId;
            userEntity.SSN = entity.SSN;
            userEntity.MaritalStatus = entity.MaritalStatus;
            userEntity.City = entity.City;
            userEntity.State = entity.State;
            userEntity.Zip = entity.Zip;
            userEntity.AddressType = entity.AddressType;
            userEntity.Address1 = entity.Address1;
            userEntity.Address2 = entity.Address2;
            userEntity.Country = entity.Country;
            userEntity.MotherName = entity.MotherName;
            userEntity.EmergencyContact = entity.EmergencyContact;
            userEntity.EmergencyPhone = entity.EmergencyPhone;
            userEntity.HomePhone = entity.HomePhone;
            userEntity.WorkPhone = entity.WorkPhone;
            userEntity.MobilePhone = entity.MobilePhone;
            userEntity.ContactEmail = entity.ContactEmail;
            userEntity.CreatedDate = DateTime.Now;
            userEntity.UpdatedDate = DateTime.Now;
            userEntity.AddedBy = addedBy;
            userEntity.NationalAddress = entity.NationalAddress;
            userEntity.Cluster = entity.Cluster;
            userEntity.NeighbourhodDistric = entity.NeighbourhodDistric;
            userEntity.PHC = entity.PHC;
            userEntity.UniqueFamilyIdentifier = entity.UniqueFamilyIdentifier;
            userEntity.EmployeementStatus = entity.EmployeementStatus;
            userEntity.Elgibility = entity.Elgibility;
            userEntity.HealthInsurance = entity.HealthInsurance;
            userEntity.LanguageKnown = entity.LanguageKnown;
            userEntity.Profession = entity.Profession;
            userEntity.EducationStatus = entity.EducationStatus;
            userEntity.Height = entity.Height;
            userEntity.Weight = entity.Weight;
            userEntity.LevelOfActivity = entity.LevelOfActivity;
            userEntity.EmpType = entity.EmpType;
            userEntity.NationalId = entity.NationalId;
            userEntity.HealthInfo = entity.HealthInfo;
            userEntity.InsuranceCompany = entity.InsuranceCompany;
            userEntity.Zip = entity.Zip;
            userEntity.PatientMRN = patientMRN;
            userEntity.AgeCategory = entity.AgeCategory;
            userEntity.PatientType = entity.PatientType;
            userEntity.PatientCategory = entity.PatientCategory;
            userEntity.NafeesId = entity.NafeesId;
            userEntity.SourceOfReferral = entity.SourceOfReferral;
            userEntity.TaxID = entity.TaxID;
            userEntity.Taxable = entity.Taxable;
            userEntity.Grade = entity.Grade;
            userEntity.PatientFileNo = PatientFileNo;
            userEntity.CR = entity.CR;
            userEntity.Passport = entity.Passport;
            userEntity.ContactPersonName = entity.ContactPersonName;
            userEntity.PaymentType = entity.PaymentType;
            userEntity.Age = entity.Age;
            userEntity.Provider3PL = entity.Provider3PL;
            userEntity.Providers = entity.Providers;
            // A FamilyHeadId of 0 or less leaves the column at its default, so patients without a
            // family head are not linked to user 0.
            if (FamilyHeadId > 0) userEntity.FamilyHeadId = FamilyHeadId;
            db.PatientDetails.Add(userEntity);
        }

        /// <summary>
        /// Returns the patient's existing file number if their PatientDetails row has one.
        /// Otherwise it returns the next number in the PatientType sequence, and it never writes
        /// anything itself. For a PatientType other than Saudi, Expat or Corporate with no numbers
        /// yet, the result is null.
        /// </summary>
        public string GetPatientFileNo(string PatientType, int UserId)
        {
            // DefaultIfEmpty makes Max return null instead of throwing when the patient has no row
            // or only null file numbers.
            var res = db.PatientDetails.Where(x => x.PatientId == UserId).Select(x => x.PatientFileNo).DefaultIfEmpty().Max();
            // if patient file no is already there return it
            if (res != null)
            {
                return res;
            }
            else
            {
                string PatientFileNo = "0";
                // Max compares strings, so it picks the highest number numerically only while
                // every file number of a type has the same digit count. Types are seeded with
                // eight digits.
                PatientFileNo = db.PatientDetails.Where(x => x.PatientType == PatientType && x.PatientFileNo != null).Select(x => x.PatientFileNo).DefaultIfEmpty().Max();
                if (PatientFileNo == null)
                {
                    // The first number of each type starts a separate range: 10000001, 20000001 or
                    // 30000001.
                    if (PatientType == "Saudi")
                    {
                        PatientFileNo = "10000001";
                    }
                    else if (PatientType == "Expat")
                    {
                        PatientFileNo = "20000001";
                    }
                    else if (PatientType == "Corporate")
                    {
                        PatientFileNo = "30000001";
                    }
                }
                else
                {
                    // Example: the highest Expat number is "20000041", so this returns "20000042".
                    // A stored value that is not a valid integer makes Convert.ToInt64 throw, and
                    // this method has no catch.
                    PatientFileNo = (Convert.ToInt64(PatientFileNo) + 1).ToString();
                }
                return PatientFileNo;
            }
        }
        /// <summary>
        /// Runs the PKG_GetPatientDetailsInfo procedure for one user and returns its rows together
        /// with the patient's first PatientAddress row, which may be null.
        /// </summary>
        public Ret GetAllPatientinfo(int id)
        {
            try
            {
                var param = new SqlParameter("@UserId", id);
                // The id is passed as a SqlParameter rather than concatenated into the exec text.
                var res = db.PKG_GetPatientDetailsInfo.FromSqlRaw("exec PKG_GetPatientDetailsInfo @UserId", param).ToList();
                var address = db.PatientAddress.Where(x => x.PatientId == id).FirstOrDefault();
                // An empty result still has status true, with the no-data message and an empty
                // list as data.
                if (res.Count == 0 || res == null)
                {
                    return new Ret()
                    {
                        status = true,
                        message = NoDataMessage(),
                        data = res
                    };
                }
                return new Ret()
                {
                    status = true,
                    message = FetchMessage(res, "Patient Info"),
                    data = new { res, address }
                };
            }
            catch
            {
                return new Ret()
                {
                    status = false,
                    message = NoDataMessage()
                };
            }
        }
        /// <summary>
        /// Returns every role-5 user whose Status is not "InActive"; rows with any other status,
        /// including "Deleted", are included.
        /// </summary>
        public Ret GetAllPatient()
        {
            try
            {
                var data = db.Users.Where(x => x.RoleId == 5 && x.Status != "InActive").ToList();
                if (data == null)
                {
                    return new Ret()
                    {
                        status = false,
                        data = data,
                        message = "Failed to get data."
                    };
                }
                return new Ret()
                {
                    status = true,
                    data = data,
                    message = "Data loded successfully."
                };
            }
            catch (Exception e)
            {
                Serilog.Log.Information("getall Patient at " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret()
                {
                    status = false,
                    message = "Something went wrong. Please try again later!!"
                };
            }
        }
        /// <summary>
        /// Re-sends the credentials mail for an existing user and records a registration
        /// notification. An unknown Id leaves res null, and the first property access throws into
        /// the catch.
        /// </summary>
        public Ret SendPatientRegistrationMail(int Id)
        {
            try
            {
                UserEntity res = db.Users.Where(x => x.UserId == Id).FirstOrDefault();
                if (res.Email != null && res.Email != "")
                {
                    string body = MailContent(res.UserName, res.Email);
                    string subject = "Patient Portal Access: ";
                    Thread thread = new Thread(() => sendemail(CommonLogic.DecryptStringFromBytes(
                                        Convert.FromBase64String(res.Email)),
                                        subject, body));
                    thread.Priority = ThreadPriority.Highest;
                    thread.Start();
                }
                // The notification is saved whether or not an email was sent.
                SaveNotifications("Patient Registration", "Your profile is created successfully & login credentials sent to your registered Email.", $"New profile is created with patient name : {res.UserName} and mobile no : {(res.Mobile == null ? "" : CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(res.Mobile)))}.", Id);
                return new Ret()
                {
                    status = true,
                    message = MailSentMessage()
                };
            }
            catch (Exception ex)
            {
                return new Ret()
                {
                    status = false,
                    message = FailedSaveMessage()
                };
            }
        }
        // Mail for Patient
        private string MailContent(string UserName, string Email)
        {
            // Builds the HTML credentials mail. Email must be the stored encoded value, since it
            // is Base64-decoded and decrypted to show the username, and the password shown is the
            // plain default-password setting.
            CommonLogic APIRequestController = new CommonLogic();
            ConfigKeyInfo settings = APIRequestController.getConfigValues();
            string body = "";
            // The body is HTML, so line breaks are <br /> tags rather than newline characters.
            string br = "<br />";
            body = "Dear " + UserName + "," + br;
            body += br;
            body += "Your profile is created with following credentials:" + br;
            body += "username: " + CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(Email)) + br;
            body += "password: " + CommonLogic.Settings["Users:DefaultPassword"] + br;
            body += "Please click on the below link to login to the portal & update your profile details" + br;
            body += "Link: " + settings.HOME_URL + br + br;
            body += br;
            body += "Auto Generated Email" + br;
            body += "Renvovan" + br;
            return body;
        }
        /// <summary>
        /// Runs on the background threads started above. Exceptions are logged and swallowed so a
        /// mail failure cannot end the process, and the caller never sees the failure.
        /// </summary>
        private void sendemail(string to, string subject, string body)
        {
            try
            {
                SendMail mail = new SendMail();
                mail.SendEmailWithTemplate(to, "", subject, body, "");
            }
            catch (Exception ex)
            {
                Log.Information("sendmail appointment at " + DateTime.Now.ToString() + " message " + ex.Message);
            }
        }
        /// <summary>
        /// Stores the vitals entity exactly as received; no field is set or checked here.
        /// </summary>
        public Ret SavePatientVitals(PatientVitalsEntity entity)
        {
            try
            {
                db.PatientVitals.Add(entity);
                db.SaveChanges();

                return new Ret()
                {
                    status = true,
                    message = SaveSuccessMessage(0, "Patient Vitals")
                };
            }
            catch
            {
                return new Ret()
                {
                    status = false,
                    message = NoDataMessage()
                };
            }
        }
        public Ret GetPatientVitals(int Id)
        {
            try
            {
                // Newest readings first, ordered by descending Id.
                var res = db.PatientVitals.Where(x => x.PatientId == Id).OrderByDescending(x => x.Id).ToList();
                return new Ret()
                {
                    status = true,
                    message = FetchMessage(res, "Patient Vitals"),
                    data = res
                };
            }
            catch
            {
                return new Ret()
                {
                    status = false,
                    message = NoDataMessage()
                };
            }
        }
        /// <summary>
        /// Adds the address when PatientAddressId is 0 and updates it otherwise. It then reads the
        /// row back by its id.
        /// </summary>
        public Ret SavePatientAddress(PatientAddressEntity entity)
        {
            try
            {
                var res = (entity.PatientAddressId == 0 ? db.PatientAddress.Add(entity) : db.PatientAddress.Update(entity));
                // The message is chosen before SaveChanges because saving fills the generated
                // PatientAddressId. After the save, a new record could no longer be told apart
                // from an update.
                string msg = SaveSuccessMessage(entity.PatientAddressId, "Patient Address");
                db.SaveChanges();
                // After SaveChanges the entity carries its generated key, so this read finds the
                // just-added row as well as an updated one.
                var data = db.PatientAddress.Where(x => x.PatientAddressId == entity.PatientAddressId).FirstOrDefault();
                return new Ret()
                {
                    status = true,
                    message = msg,
                    data = data
                };
            }
            catch
            {
                return new Ret()
                {
                    status = false,
                    message = NoDataMessage()
                };
            }
        }
        /// <summary>
        /// Saves an education entry for an appointment, with an optional uploaded file. It always
        /// adds a new row, and the stored FileName is the timestamp-based name.
        /// </summary>
        public Ret SavePatientEducation(PatientEducationForm entityForm, JwtStatus jwData)
        {
            try
            {
                string msg;
                CommonLogic APIRequestController = new CommonLogic();
                // The file name is the current time as yyyyMMddHHmmss plus the upload's extension,
                // for example "20240101093000.pdf".
                string SiteImageId = DateTime.Now.ToString("yyyyMMddHHmmss");
                string ret = "";
                PatientEducationEntity entity = new PatientEducationEntity();
                if (entityForm.UploadFile != null)
                {
                    string uploadFileName = Path.GetExtension(entityForm.UploadFile.FileName.ToString());
                    SiteImageId = SiteImageId + uploadFileName;
                    // Path.GetFullPath resolves this relative folder against the process's current
                    // directory, and the folder is created if missing.
                    if (!Directory.Exists(Path.GetFullPath("Uploads/PatientEducation/")))
                    {
                        Directory.CreateDirectory(Path.GetFullPath("Uploads/PatientEducation/"));
                    }
                    string PhysicalImageSave = Path.GetFullPath("Uploads/PatientEducation/" + SiteImageId).Replace("~\\", "");
                    bool uploaded = APIRequestController.upload(entityForm.UploadFile, PhysicalImageSave, false);
                    // A failed upload returns before any row is added.
                    if (uploaded == false)
                    {
                        ret = "Failed to upload image.";
                        return new Ret() { status = false, message = ret };
                    }

                }
                entity.Description = entityForm.Description;
                entity.AppointmentId = entityForm.AppointmentId;
                // Without an upload, FileName is still set, to the bare timestamp with no
                // extension.
                entity.FileName = SiteImageId;
                entity.AddedBy = jwData.UserId;
                entity.CreatedDate = DateTime.Now;
                db.PatientEducation.Add(entity);
                // entityForm.Id only selects the message wording; the method never updates an
                // existing row.
                msg = SaveSuccessMessage(entityForm.Id, "Patient Education");
                db.SaveChanges();
                return new Ret()
                {
                    status = true,
                    message = msg
                };
            }
            catch (Exception ex)
            {
                Log.Information("Save Facility at " + DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret()
                {
                    status = false,
                    message = FailedSaveMessage()
                };
            }
        }
        public Ret GetPatientEducation(int Id)
        {
            try
            {
                // Entries are looked up by AppointmentId, not by patient.
                var res = db.PatientEducation.Where(x => x.AppointmentId == Id).ToList();
                if (res == null)
                {
                    return new Ret()
                    {
                        status = false,
                        data = res,
                        message = "Failed to get data."
                    };
                }
                return new Ret()
                {
                    status = true,
                    data = res,
                    message = "Data loded successfully."
                };
            }
            catch (Exception e)
            {
                Serilog.Log.Information("getall Patient at " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret()
                {
                    status = false,
                    message = "Something went wrong. Please try again later!!"
                };
            }
        }
        /// <summary>
        /// Adds the note when PatientNoteId is 0 and updates it otherwise. AddedBy is always
        /// overwritten with the caller's user id, including on updates.
        /// </summary>
        public Ret SavePatientNote(PatientNoteEntity entity, JwtStatus jwData)
        {
            try
            {
                entity.AddedBy = jwData.UserId;
                var res = (entity.PatientNoteId == 0 ? db.PatientNote.Add(entity) : db.PatientNote.Update(entity));
                // As in SavePatientAddress, the message is picked before SaveChanges fills the new
                // key.
                string msg = SaveSuccessMessage(entity.PatientNoteId, "Patient Note");
                db.SaveChanges();
                if (res == null)
                {
                    return new Ret()
                    {
                        status = false,
                        data = res,
                        message = "Failed to get data."
                    };
                }
                return new Ret()
                {
                    status = true,
                    message = msg
                };
            }
            catch (Exception e)
            {
                Serilog.Log.Information("getall Patient at " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret()
                {
                    status = false,
                    message = "Something went wrong. Please try again later!!"
                };
            }
        }
        /// <summary>
        /// Returns the first note found for patient Id, with the author's UserName. There is no
        /// ordering, so which note comes back is up to the database.
        /// </summary>
        public Ret GetPatientNoteById(int Id)
        {
            try
            {
                // Inner join on AddedBy: notes whose AddedBy is null or matches no user are left
                // out.
                var res = db.PatientNote.Join(db.Users, a => a.AddedBy, b => (int?)b.UserId, (a, b) => new { a, b }).Select(a => new
                {
                    a.a.PatientNoteId,
                    a.a.PatientId,
                    a.a.PatientNote,
                    a.a.AddedBy,
                    a.a.CreatedDate,
                    a.a.UpdatedDate,
                    AddedByName = a.b.UserName
                }).Where(x => x.PatientId == Id).FirstOrDefault();
                if (res == null)
                {
                    return new Ret()
                    {
                        status = false,
                        data = res,
                        message = "Failed to get data."
                    };
                }
                return new Ret()
                {
                    status = true,
                    data = res,
                    message = FetchMessage(res, "Patient Note")
                };
            }
            catch (Exception e)
            {
                Serilog.Log.Information("getall Patient at " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret()
                {
                    status = false,
                    message = "Something went wrong. Please try again later!!"
                };
            }
        }
        /// <summary>
        /// Returns all notes of the patient with each author's UserName, under the same join rule
        /// as GetPatientNoteById.
        /// </summary>
        public Ret GetAllPatientNote(int Id)
        {
            try
            {
                var res = db.PatientNote.Join(db.Users, a => a.AddedBy, b => (int?)b.UserId, (a, b) => new { a, b }).Select(a => new
                {
                    a.a.PatientNoteId,
                    a.a.PatientId,
                    a.a.PatientNote,
                    a.a.AddedBy,
                    a.a.CreatedDate,
                    a.a.UpdatedDate,
                    AddedByName = a.b.UserName
                }).Where(x => x.PatientId == Id).ToList();
                if (res == null)
                {
                    return new Ret()
                    {
                        status = false,
                        data = res,
                        message = "Failed to get data."
                    };
                }
                return new Ret()
                {
                    status = true,
                    data = res,
                    message = FetchMessage(res, "Patient Note")
                };
            }
            catch (Exception e)
            {
                Serilog.Log.Information("getall Patient at " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret()
                {
                    status = false,
                    message = "Something went wrong. Please try again later!!"
                };
            }
        }

        /// <summary>
        /// Registers a new family member as a role-5 patient linked to entity.FamilyHeadId, or
        /// edits an existing member's user fields and relation. On creation it returns the head's
        /// whole member list.
        /// </summary>
        public Ret SavePatientFamilyMembers(UserdataFamilyMembersEntity entity, JwtStatus jwData)
        {
            try
            {


                object userCheck = null;
                // Same duplicate rules as PatientSave: Deleted users and the member being edited
                // are ignored, and only RoleId 5 counts.
                if (!string.IsNullOrEmpty(entity.Email))
                {
                    userCheck = db.Users.Where(x => x.Email == entity.Email && x.Status != "Deleted" && x.UserId != entity.UserId && x.RoleId == 5).FirstOrDefault();
                    if (userCheck != null)
                    {
                        return new Ret()
                        {
                            status = false,
                            message = "User already exist with this email."
                        };
                    }
                }
                if (!string.IsNullOrEmpty(entity.Mobile))
                {
                    userCheck = db.Users.Where(x => x.Mobile == entity.Mobile && x.Status != "Deleted" && x.UserId != entity.UserId && x.RoleId == 5).FirstOrDefault();
                    if (userCheck != null)
                    {
                        return new Ret()
                        {
                            status = false,
                            message = "User already exist with this mobile."
                        };
                    }
                }

                if (entity.UserId == 0)
                {
                    entity.AddedBy = jwData.UserId;
                    string Employeenameextract = entity.UserName.Length >= 3 ? entity.UserName.Substring(0, 3) : entity.UserName;
                    // Unlike PatientSave, DOB is required here: a null, empty or unreadable DOB
                    // throws, and the caller gets the no-data failure.
                    DateTime DOB = DateTime.Parse(entity.DOB);
                    Random random = new Random();
                    int num = random.Next(100, 1000);
                    string patientMRN = Employeenameextract.Replace(" ", "").ToUpper() + DOB.ToString("yyyyMM") + num.ToString();

                    // Always true inside the outer check, so the creation path always runs here.
                    if (entity.UserId == 0)
                    {
                        UserEntity userEntity = new UserEntity();
                        userEntity.UserName = entity.UserName;
                        userEntity.Password = CommonLogic.Encrypt(CommonLogic.Settings["Users:DefaultPassword"]); //For AROHSAPP page the default password is the Users:DefaultPassword setting
                        userEntity.Email = entity.Email;
                        userEntity.Mobile = entity.Mobile;
                        userEntity.DOB = entity.DOB;
                        userEntity.RoleId = 5;
                        userEntity.Status = "Active";
                        userEntity.CreatedDate = DateTime.Now;
                        userEntity.Gender = entity.Gender;
                        userEntity.alternateMobileNumber = entity.AlternateMobileNumber;
                        userEntity.UserArabicName = entity.UserArabicName;
                        // RoleId was just set to 5, so GroupId is always 7.
                        if (userEntity.RoleId == 5) { userEntity.GroupId = 7; } else { userEntity.GroupId = userEntity.GroupId; };
                        db.Users.Add(userEntity);
                        db.SaveChanges();
                        // This overload saves the PatientDetails row itself and computes the file
                        // number. The member's NationalId and FamilyHeadId come from the request.
                        InsertPatientDetails(entity, userEntity.UserId, entity.NationalId, patientMRN, entity.FamilyHeadId);

                        string by = "\n";
                        // Two registration texts carrying the new MRN, Arabic then English. Every
                        // email and WhatsApp message below sends both joined together.
                        string msgbody1 = $"تم تسجيلكم بنجاح  ضمن عائلة شركة الواحة للرعاية الصحية المنزلية  برقم.   No. {patientMRN} {by} نتمى لكم دوام الصحة والعافية  {by} للاطلاع على الخدمات الصحية ارجو الضغط على الرابط الاتي https://renvovan.example {by}{by}";
                        string msgbody2 = $"You have been successfully registered within the Renvovan Home Health Care family, with No. {patientMRN} {by} We wish you good health and wellness {by} To view health services, please click on the following link {by} https://renvovan.example";


                        // Reads back the row just saved; its FamilyHeadId is the request's
                        // FamilyHeadId, so the head's contacts are loaded whenever one was given.
                        var Isfamily = db.PatientDetails.Where(x => x.PatientId == userEntity.UserId).FirstOrDefault();
                        string ParentEmail = "";
                        string ParentMobile = "";
                        string ParentAltMobile = "";
                        if (Isfamily.FamilyHeadId != null && Isfamily.FamilyHeadId > 0)
                        {
                            var user = db.Users.Where(x => x.UserId == Isfamily.FamilyHeadId).FirstOrDefault();
                            ParentEmail = user.Email;
                            ParentMobile = user.Mobile;
                            ParentAltMobile = user.alternateMobileNumber;
                        }
                        string email = entity.Email;
                        string mobile = entity.Mobile;
                        string alternatemobile = "";
                        if (email != null && email != "")
                        {
                            Thread thread = new Thread(() => sendemail(CommonLogic.DecryptStringFromBytes(
                                                Convert.FromBase64String(email)),
                                                "Patient Portal Access", msgbody1 + msgbody2));
                            thread.Priority = ThreadPriority.Highest;
                            thread.Start();
                        }
                        if (ParentEmail != null && ParentEmail != "")
                        {
                            Thread thread = new Thread(() => sendemail(CommonLogic.DecryptStringFromBytes(
                                                Convert.FromBase64String(ParentEmail)),
                                                "Patient Portal Access", msgbody1 + msgbody2));
                            thread.Priority = ThreadPriority.Highest;
                            thread.Start();
                        }
                        SaveNotifications("Patient Registration", "Your profile is created successfully", "New profile is created with user name : " + entity.UserName, userEntity.UserId, "");

                        //////SMS
                        CommonLogic APIRequestController = new CommonLogic();
                        ConfigKeyInfo settings = APIRequestController.getConfigValues();
                        // Only the member's and the head's primary mobiles receive WhatsApp
                        // messages here; alternate numbers are not used on this path.
                        if (!string.IsNullOrEmpty(mobile))
                        {
                            WhatsappModel.SendToWhatsapp((mobile) == null ? "" : CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(mobile)), msgbody1 + msgbody2);
                        }
                        if (!string.IsNullOrEmpty(ParentMobile))
                        {
                            WhatsappModel.SendToWhatsapp((ParentMobile) == null ? "" : CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(ParentMobile)), msgbody1 + msgbody2);
                        }

                        // Links the new user to the head in UserFamilyMembers. A request Id other
                        // than 0 adds no link row, though the member list is still returned.
                        if (userEntity.UserId > 0)
                        {
                            if (entity.Id == 0) entity.AddedBy = jwData.UserId; else entity.UpdatedBy = jwData.UserId;
                            entity.MemberId = userEntity.UserId;
                            string msg = "";
                            List<UserFamilyMembersEntity> body;
                            if (entity.Id == 0)
                            {
                                UserFamilyMembersEntity userFamilyMembersEntity = new UserFamilyMembersEntity();
                                userFamilyMembersEntity.Id = entity.Id;
                                userFamilyMembersEntity.MemberId = userEntity.UserId;
                                userFamilyMembersEntity.FamilyHeadId = entity.FamilyHeadId;
                                userFamilyMembersEntity.Relation = entity.Relation;
                                userFamilyMembersEntity.AddedBy = jwData.UserId;
                                userFamilyMembersEntity.CreatedDate = DateTime.Now;
                                db.UserFamilyMembers.Add(userFamilyMembersEntity);
                                db.SaveChanges();
                            }
                            msg = SaveSuccessMessage(entity.Id, "Family Member");
                            db.SaveChanges();

                            // Returns every member under this head, newest link first.
                            body = db.UserFamilyMembers.Where(x => x.FamilyHeadId == entity.FamilyHeadId).OrderByDescending(x => x.Id).ToList();
                            return new Ret()
                            {
                                status = true,
                                message = msg,
                                data = body
                            };
                        }
                    }
                }
                else
                {
                    // Edit path: an unknown UserId or a member with no link row makes a later
                    // assignment throw. User changes saved before that point remain.
                    var user = db.Users.Where(x => x.UserId == entity.UserId).FirstOrDefault();

                    user.UserName = entity.UserName;
                    user.Mobile = entity.Mobile;
                    user.Email = entity.Email;
                    user.DOB = entity.DOB;
                    user.UpdatedBy = jwData.UserId;
                    user.UpdatedDate = DateTime.Now;
                    db.SaveChanges();
                    var userMemner = db.UserFamilyMembers.Where(x => x.MemberId == entity.UserId).FirstOrDefault();
                    userMemner.Relation = entity.Relation;
                    userMemner.UpdatedBy = jwData.UserId;
                    userMemner.UpdatedDate = DateTime.Now;
                    db.SaveChanges();
                    return new Ret()
                    {
                        status = true,
                        message = "Family Member details updated Successfully"
                    };
                }
                // Reached only if the saved user came back without a positive UserId.
                return new Ret()
                {
                    status = true,
                    message = "User Registered Successfully"
                };
            }
            catch
            {
                return new Ret()
                {
                    status = false,
                    message = NoDataMessage()
                };
            }
        }

        /// <summary>
        /// Builds the family member's PatientDetails row and saves it immediately, unlike the
        /// PatientEntity overload. FamilyHeadId is set even when 0, and AddedBy is always 0.
        /// </summary>
        private void InsertPatientDetails(UserdataFamilyMembersEntity userFamilyEntity, int userId, string nationalId, string PatientMRN, int familyHeadId)
        {
            PatientDetails userEntity = new PatientDetails();
            userEntity.PatientId = userId;
            userEntity.FamilyHeadId = familyHeadId;
            userEntity.NationalId = nationalId;
            userEntity.PatientMRN = PatientMRN;
            userEntity.AddedBy = 0;
            userEntity.CreatedDate = DateTime.Now;
            userEntity.InsuranceCompany = userFamilyEntity.InsuranceCompany;
            userEntity.AgeCategory = userFamilyEntity.AgeCategory;
            userEntity.PatientType = userFamilyEntity.PatientType;
            userEntity.PatientCategory = userFamilyEntity.PatientCategory;
            userEntity.SourceOfReferral = userFamilyEntity.SourceOfReferral;
            userEntity.TaxID = userFamilyEntity.TaxID;
            userEntity.Taxable = userFamilyEntity.Taxable;
            userEntity.Grade = userFamilyEntity.Grade;
            // The user was created moments before and has no detail row, so this always takes the
            // next number in the PatientType sequence.
            userEntity.PatientFileNo = GetPatientFileNo(userFamilyEntity.PatientType, userId);
            userEntity.CR = userFamilyEntity.CR;
            userEntity.Passport = userFamilyEntity.Passport;
            userEntity.ContactPersonName = userFamilyEntity.ContactPersonName;
            userEntity.PaymentType = userFamilyEntity.PaymentType;
            userEntity.City = userFamilyEntity.City;
            userEntity.Country = userFamilyEntity.Country;
            userEntity.MaritalStatus = userFamilyEntity.MaritalStatus;
            userEntity.Age = userFamilyEntity.Age;
            db.PatientDetails.Add(userEntity);
            db.SaveChanges();
        }
        /// <summary>
        /// Same as the four-argument overload but also stores a FilePath; the registration path
        /// passes an empty string.
        /// </summary>
        void SaveNotifications(string type, string content, string adminContent, int UserId, string Path)
        {
            NotificationsEntity entity = new NotificationsEntity();
            entity.Type = type;
            entity.Content = content;
            entity.AdminContent = adminContent;
            entity.UserId = UserId;
            entity.FilePath = Path;
            entity.CreatedDate = DateTime.Now;
            db.Notifications.Add(entity);
            db.SaveChanges();
        }

        /// <summary>
        /// Runs the PKG_Get_Patient_Family_Members procedure with a parameterized user id and
        /// returns its rows. An empty list still returns status true.
        /// </summary>
        public Ret GetPatientFamilyMembers(int Id)
        {
            try
            {
                var param = new SqlParameter("@UserId", Id);
                var body = db.PKG_Get_Patient_Family_Members.FromSqlRaw("exec PKG_Get_Patient_Family_Members @UserId", param).ToList();

                if (body == null)
                {
                    return new Ret()
                    {
                        status = false,
                        data = body,
                        message = "Failed to get data."
                    };
                }
                return new Ret()
                {
                    status = true,
                    data = body,
                    message = FetchMessage(body, "Family Details")
                };
            }
            catch
            {
                return new Ret()
                {
                    status = false,
                    message = NoDataMessage()
                };
            }
        }
    }
}
