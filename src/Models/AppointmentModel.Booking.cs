/*
 * Books and reads appointments. It saves single and package bookings, lists appointments through
 * the role-aware database functions, and assembles one appointment's details from its
 * prescription, vitals, allergy and care-plan rows. Each Ret method catches its own errors, logs
 * most of them with Serilog and answers with status false and a stock message.
 * GetPerticularAppointmentDetails builds on GetById and the four per-appointment lookups.
 * FetchEmailMobile has no catch, so its errors reach the caller.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Npgsql;
using Microsoft.EntityFrameworkCore;
using Serilog;
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace DORNEVIO.Models
{
    public partial class AppointmentModel : MasterModel
    {
        /// <summary>
        /// Books an appointment (AppointmentId 0) or saves the changes of one; the creator and the
        /// creation date of a booking stay as they were.
        /// </summary>
        public Ret SaveAppointment(AppointmentEntity entity, JwtStatus jwData)
        {
            try
            {
                // The message is taken while AppointmentId is still what the caller sent: 0 gives
                // "Appointment saved successfully" and any other id gives "Appointment updated
                // successfully". After SaveChanges a new booking carries its generated id, which
                // would read as an update.
                string message = SaveSuccessMessage(entity.AppointmentId, "Appointment");
                entity.UpdatedDate = DateTime.Now;
                if (entity.AppointmentId == 0)
                {
                    // Only a new booking gets the caller as AddedBy and a creation time;
                    // UpdatedDate is set on both paths.
                    entity.AddedBy = jwData.UserId;
                    entity.CreatedDate = DateTime.Now;
                    db.Appointments.Add(entity);
                }
                else
                {
                    db.Appointments.Update(entity);
                    // Update marks every column of entity as changed. This line and the next
                    // exclude AddedBy and CreatedDate, so the stored creator and creation date
                    // survive whatever the request carries.
                    db.Entry(entity).Property(x => x.AddedBy).IsModified = false;
                    db.Entry(entity).Property(x => x.CreatedDate).IsModified = false;
                }
                db.SaveChanges();
                // For a new booking, SaveChanges has written the generated key into
                // entity.AppointmentId, and the caller gets that key back as data.
                return new Ret { status = true, message = message, data = entity.AppointmentId };
            }
            catch (Exception e)
            {
                // An update of an id that has no row makes SaveChanges throw, so it ends up here
                // as a failed save.
                Log.Information("Save appointment at " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }

        /// <summary>
        /// Books every visit of a package through PKG_CREATE_APPOINTMENTS_FOR_PACKAGE, with the
        /// caller as AddedBy.
        /// </summary>
        public Ret SavePackageAppointmentado(PackageAppointment entity, JwtStatus jwData)
        {
            try
            {
                // entity.jsonString is serialized and parsed again so that AddedBy can be set as a
                // property. If the result is not a JSON object, AsObject throws and the catch
                // answers with a failed save.
                JsonObject json = JsonNode.Parse(JsonSerializer.Serialize(entity.jsonString)).AsObject();
                // AddedBy comes from the token and replaces any AddedBy the request sent.
                json["AddedBy"] = jwData.UserId;
                var jsonString = new NpgsqlParameter("@JsonString", json.ToJsonString());
                var result = db.PKG_CREATE_APPOINTMENTS_FOR_PACKAGE.FromSqlRaw("SELECT * FROM PKG_CREATE_APPOINTMENTS_FOR_PACKAGE(@JsonString)", jsonString).ToList().FirstOrDefault();

                // Success needs a first row whose Status is exactly "Success". No row, or any
                // other status, is a failed save with no further detail.
                if (result == null || result.Status != "Success")
                {
                    return new Ret { status = false, message = FailedSaveMessage() };
                }
                // SaveSuccessMessage with 0 always gives the saved wording: "Package Appointments
                // saved successfully".
                return new Ret { status = true, message = SaveSuccessMessage(0, "Package Appointments") };
            }
            catch (Exception e)
            {
                Log.Information("Save package appointments at " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }

        /// <summary>
        /// The appointments the role sees: staff all, a provider those assigned to them, a patient
        /// their own.
        /// </summary>
        public Ret GetAll(int roleId, int userId, JwtStatus jwData)
        {
            try
            {
                var RoleId = new NpgsqlParameter("@RoleId", roleId);
                var UserId = new NpgsqlParameter("@UserId", userId);
                // ToList yields a list, so an empty result still has status true, with the message
                // "No Appointment data found".
                object data = db.hth_GetAllAppointmentsByRole.FromSqlRaw("SELECT * FROM hth_GetAllAppointmentsByRole(@RoleId,@UserId)", RoleId, UserId).ToList();

                return new Ret { status = true, message = FetchMessage(data, "Appointment"), data = data };
            }
            catch (Exception e)
            {
                Log.Information("GetAll appointment at " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// The appointments the user of this id sees, by the role their Users row holds.
        /// </summary>
        public Ret GetAllNew(int id)
        {
            try
            {
                var UserId = new NpgsqlParameter("@UserId", id);
                object data = db.hth_GetAllAppointmentsByRoleNew.FromSqlRaw("SELECT * FROM hth_GetAllAppointmentsByRoleNew(@UserId)", UserId).ToList();

                return new Ret { status = true, message = FetchMessage(data, "Appointment"), data = data };
            }
            catch (Exception e)
            {
                Log.Information("GetAll appointment at " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// One appointment as the lists show it; the admin's list (role 1) holds every appointment.
        /// </summary>
        public Ret GetById(int id)
        {
            try
            {
                // Role 1 with user 0 asks the function for the full list, which is then narrowed
                // to the one id.
                var RoleId = new NpgsqlParameter("@RoleId", 1);
                // The cast to object matters: a bare literal 0 converts implicitly to DbType and
                // would pick the other NpgsqlParameter constructor.
                var UserId = new NpgsqlParameter("@UserId", (object)0);
                var data = db.hth_GetAllAppointmentsByRole.FromSqlRaw("SELECT * FROM hth_GetAllAppointmentsByRole(@RoleId,@UserId)", RoleId, UserId)
                    .Where(x => x.AppointmentId == id).FirstOrDefault();

                // The status follows whether a row was found, so a missing id gives false and "No
                // Appointment data found".
                return new Ret { status = data != null, message = FetchMessage(data, "Appointment"), data = data };
            }
            catch (Exception e)
            {
                Log.Information("GetById appointment at " + DateTime.Now.ToString() + " message " + e.Message);
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        public Ret GetByIdPresc(int id)
        {
            try
            {
                // An appointment with no prescription rows still answers status true, with "No
                // Prescription data found"; only an exception gives false. The three lookups below
                // work the same way.
                var data = db.AppointmentPrescription.Where(x => x.AppointmentId == id).ToList();
                return new Ret { status = true, message = FetchMessage(data, "Prescription"), data = data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        public Ret GetAppointmentVitalsInfo(int id)
        {
            try
            {
                var data = db.AppointmentVitals.Where(x => x.AppointmentId == id).ToList();
                return new Ret { status = true, message = FetchMessage(data, "Vitals"), data = data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        public Ret GetAppointmentAllergiesInfo(int id)
        {
            try
            {
                var data = db.AppointmentAllergies.Where(x => x.AppointmentId == id).ToList();
                return new Ret { status = true, message = FetchMessage(data, "Allergies"), data = data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        public Ret GetAppointmentCarePlan(int id)
        {
            try
            {
                var data = db.AppointmentCarePlan.Where(x => x.AppointmentId == id).ToList();
                return new Ret { status = true, message = FetchMessage(data, "Care Plan"), data = data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// Everything about one appointment, under the keys of GetByAppointmentId.
        /// </summary>
        public Ret GetPerticularAppointmentDetails(int id)
        {
            try
            {
                Ret appointment = GetById(id);
                // A missing or failed appointment is handed back exactly as GetById answered it.
                if (!appointment.status)
                {
                    return appointment;
                }
                // Each lookup catches its own errors, so a failing one leaves null under its key
                // while the whole answer still reports success.
                var data = new
                {
                    appointmentInfo = appointment.data,
                    prescInfo = GetByIdPresc(id).data,
                    vitalsInfo = GetAppointmentVitalsInfo(id).data,
                    Allergies = GetAppointmentAllergiesInfo(id).data,
                    careplan = GetAppointmentCarePlan(id).data
                };
                return new Ret { status = true, message = LoadSuccessMessage("Appointment details"), data = data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// The user's email, or their mobile when they have no email, decrypted (Users keeps both
        /// encrypted); empty for an unknown user.
        /// </summary>
        public string FetchEmailMobile(int id)
        {
            var user = db.Users.Where(x => x.UserId == id).FirstOrDefault();
            if (user == null)
            {
                return "";
            }
            // The email is used when it is non-empty; a user with neither value gets "".
            string value = string.IsNullOrEmpty(user.Email) ? user.Mobile : user.Email;
            // The stored value is Base64 and is decoded before decryption. A value that is not
            // valid Base64 makes Convert.FromBase64String throw to the caller.
            return string.IsNullOrEmpty(value) ? "" : CommonLogic.DecryptStringFromBytes(Convert.FromBase64String(value));
        }
    }
}
