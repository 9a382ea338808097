/*
 * Loads every user whose status is not "Deleted", along with their patient details, clinician
 * portfolio links and patient addresses, and returns them together in one response object. Three
 * separate queries run, each materialized with ToList, so the caller gets three independent lists
 * to match up by user or patient id. Any exception during loading is caught and becomes a failed
 * response with no data.
 */
using DORNEVIO.Helpers;
using Microsoft.EntityFrameworkCore;
using DORNEVIO.Entities;

namespace DORNEVIO.Models
{
    public partial class UserModel : MasterModel
    {
        public Ret GetAll()
        {
            try
            {
                // This is a left join, so users with no matching PatientDetails row (PatientId
                // equal to UserId) still appear, with every patient column empty.
                var data =
                (
                    from a in db.Users
                    join lg1 in db.PatientDetails on a.UserId equals lg1.PatientId into lg1_join
                    from x in lg1_join.DefaultIfEmpty()
                    where a.Status != "Deleted"
                    orderby a.UserName
                    select new
                    {
                        // The user columns come first and the patient columns follow from the
                        // optional join. isFamilyMember is 1 only when FamilyHeadId is above zero:
                        // a FamilyHeadId of 7 gives 1, while null or 0 gives 0.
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
                        isFamilyMember = x.FamilyHeadId != null && x.FamilyHeadId > 0 ? 1 : 0,
                    }
                ).ToList();

                // Both joins are inner joins, so a portfolio link is dropped if its user or its
                // portfolio row is missing. Unlike the user list, no status filter applies here.
                var partners = (
                    from a in db.ClinicianPortfolio
                    join b in db.Users
                    on a.UserId equals b.UserId
                    select new
                    {
                        a,
                        b
                    }
                ).Join(db.Portfolio, a => a.a.PortfolioId, c => c.PortfolioId, (a, c) => new
                {
                    a.a.UserId,
                    a.a.PortfolioId,
                    c.PortfolioName,
                    c.ArabicPortfolioName,
                    c.PortfolioCode
                })
                    .ToList();

                // Every address row is loaded without any filter; link addresses to users through
                // PatientId.
                var addresses = (
                    from x in db.PatientAddress
                    select new
                    {
                        x.PatientId,
                        x.Lat,
                        x.Lng,
                        x.Address,
                    }
                ).ToList();

                // The message is built from the user list alone, whatever the other two lists
                // hold.
                Ret obj = new Ret()
                {
                    status = true,
                    message = FetchMessage(data, "User"),
                    data = new
                    {
                        users = (object)data,
                        clinicianPortfolio = partners,
                        addresses = addresses
                    }
                };

                return obj;

            }
            catch
            {
                // A failure in any of the three queries ends up here, and the caller gets only a
                // false status and the no-data message.
                Ret obj = new Ret()
                {
                    status = false,
                    message = NoDataMessage(),
                };

                return obj;
            }
        }
    }
}
