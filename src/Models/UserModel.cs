/*
 * Looks up one clinician by user id and returns the user's profile fields, their clinician details
 * and their portfolio list together in one Ret. A left join over users and clinician details gives
 * the profile, and a separate inner-join query gives the portfolios. Both results go into the same
 * anonymous data object.
 */
using Npgsql;
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using System.Net.Mail;
using System.Net.Mime;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

namespace DORNEVIO.Models
{
    public partial class UserModel: MasterModel
    {
        public Ret ClinicianGetById(int id)
        {
            try
            {
                // The left join keeps users who have no ClinicianDetails row. For such a user the
                // numeric ids become 0 and the text fields become "", but Description and
                // SubSpecialityId stay null. The id filter runs after the projection, and with no
                // ordering the first matching row is returned.
                var data = db.Users.GroupJoin(db.ClinicianDetails,
                a => a.UserId,
                b => b.UserId,
                (a, lg1) => new { a, lg1}).SelectMany(x => x.lg1.DefaultIfEmpty(), (a, x) => new
                {
                    UserId = a.a.UserId,
                    Email = a.a.Email,
                    Mobile = a.a.Mobile,
                    DOB =a.a.DOB,
                    RoleId = a.a.RoleId,
                    Status = a.a.Status,
                    CreatedDate = a.a.CreatedDate,
                    UpdatedDate = a.a.UpdatedDate,
                    AddedBy = a.a.AddedBy,
                    TermsCondStatus = a.a.TermsCondStatus,
                    CredStatus = a.a.CredStatus,
                    Image = a.a.Image,
                    Gender = a.a.Gender,
                    IsPasswordChange = a.a.IsPasswordChange,
                    UpdatedBy = a.a.UpdatedBy,
                    UserName = a.a.UserName,
                    SpecialityId = (x.SpecialityId == null) ? 0 : x.SpecialityId,
                    EmploymentTypeId = (x.EmploymentTypeId == null) ? 0 : x.EmploymentTypeId,
                    LocationId = (x.LocationId == null) ? 0 : x.LocationId,
                    PtType = (x.PtType == null) ? "" : x.PtType,
                    ClinicianId = (x.ClinicianId == null) ? "" : x.ClinicianId,
                    UserArabicName = (a.a.UserArabicName == null) ? "" : a.a.UserArabicName,
                    Description = x.Description,
                    SubSpecialityId = x.SubSpecialityId,
                }).FirstOrDefault(x => x.UserId == id);

                // Inner joins drop any portfolio link whose user or portfolio row is missing. A
                // clinician with no links gets an empty list.
                var lt = (from a in db.ClinicianPortfolio
                         join b in db.Users on a.UserId equals b.UserId
                         join c in db.Portfolio on a.PortfolioId equals c.PortfolioId
                         where a.UserId == id
                         select new { a.UserId, a.PortfolioId, c.PortfolioName, c.ArabicPortfolioName, c.PortfolioCode}).ToList();
                // status is true even when no user matched and data is null.
                return new Ret { status = true, message = FetchMessage(data, "User"), data = new
                {
                    data,
                    lt
                } };
            }
            catch (Exception)
            {
                // Any exception ends in status false.
                return new Ret { status = false, message = NoDataMessage()};
            }
        }
    }
}
