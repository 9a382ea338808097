/*
 * Deletes a clinician user together with their clinician details and portfolio rows, but only when
 * no appointment resource names them as clinician. A JSON snapshot of the joined user and
 * clinician data is taken before removal and written to the clinician audit log once the deletion
 * is saved. Any exception is turned into a generic failure result.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http.Headers;


namespace DORNEVIO.Models
{
    public partial class UserModel : MasterModel
    {
        public Ret Delete(int id, JwtStatus jwtData)
        {
            try
            {
                // Any ClinicianId match in AppointmentResources blocks the deletion, so a
                // clinician with even one appointment resource row is kept.
                bool _appointments = db.AppointmentResources.Any(x => x.ClinicianId == id);
                var user = db.Users.Where(x => x.UserId == id).FirstOrDefault();
                var clinicianPorts = db.ClinicianPortfolio.Where(x => x.UserId == id).ToList();
                var clinicianDetails = db.ClinicianDetails.Where(x => x.UserId == id).FirstOrDefault();
                if (!_appointments)
                {
                    // This is an inner join, so a user without a ClinicianDetails row produces no
                    // rows and the snapshot serializes as an empty array.
                    var query = from a in db.Users.Where(x => x.UserId == id)
                                join b in db.ClinicianDetails
                                on a.UserId equals b.UserId
                                select new
                                {
                                    a.UserId,
                                    a.Email,
                                    a.Mobile,
                                    a.DOB,
                                    a.RoleId,
                                    a.Status,
                                    a.CreatedDate,
                                    a.UpdatedDate,
                                    a.AddedBy,
                                    a.TermsCondStatus,
                                    a.CredStatus,
                                    a.Image,
                                    a.Gender,
                                    a.IsPasswordChange,
                                    a.UpdatedBy,
                                    a.UserName,
                                    a.alternateMobileNumber,
                                    a.UserArabicName,
                                    b.ClinicianId,
                                    b.SpecialityId,
                                    b.EmploymentTypeId,
                                    b.PtType,
                                    b.LocationId,
                                    clinicianPortPolios = db.ClinicianPortfolio
                                    .Where(x => x.UserId == a.UserId).ToList()
                                };

                    // Serializing enumerates the deferred query, so the snapshot is read from the
                    // database here, while the rows still exist.
                    string jsonData = JsonConvert.SerializeObject(query);


                    // If the user or clinician-details lookup found nothing, Remove gets null and
                    // throws, and the catch returns the generic failure.
                    db.Users.Remove(user);
                    db.ClinicianPortfolio.RemoveRange(clinicianPorts);
                    db.ClinicianDetails.Remove(clinicianDetails);

                    // Save the changes in the database.
                    db.SaveChanges();



                    // This runs after SaveChanges, so if it throws, the deletion is already
                    // committed but the caller still gets the generic failure.
                    SaveClinicianAuditLog(jsonData, jwtData.UserId, id, "User is Deleted", false);
                    return new Ret { status = true, message = "Clinician deleted successfully" };
                }
                else
                {
                    return new Ret { status = false, message = "Due to existing appointments, you are unable to delete the user." };
                }
            }
            catch (Exception)
            {
                // The exception detail is discarded, and the caller sees only this message.
                return new Ret { status = false, message = "Something went wrong" };
            }
        }
    }
}
