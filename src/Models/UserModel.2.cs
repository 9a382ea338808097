/*
 * Builds a clinician listing from several data sets and returns it wrapped in a Ret. Users that
 * are not Deleted and whose role id is in a fixed list are loaded, along with all clinician
 * details and the vacation rows in force today. These are joined in memory into one row per user
 * and detail match, then sorted by UserName. Portfolio assignments, the full vacation history and
 * cost rows are loaded as separate flat lists and keyed by UserId. Any exception produces a
 * failure Ret instead.
 */
using System;
using System.Linq;
using DORNEVIO.Entities;
using DORNEVIO.Helpers;

namespace DORNEVIO.Models
{
    public partial class UserModel : MasterModel
    {
        /// <summary>
        /// Because userEntities is already a List, the big query runs as LINQ to Objects, and the
        /// joins against db.Speciality, db.EmploymentType, db.Location and db.City are evaluated in
        /// memory. For example, a user with an OnVacation row covering today gets Status
        /// "OnVacation", StatusWithVac "Active - On Vacation" and filled vacation dates. A user
        /// with only an Inactive row whose ToDate is 0001-01-01 gets Status "Inactive", while
        /// StatusWithVac keeps the stored user Status.
        /// </summary>
        public Ret ClinicianGetAll()
        {
            // Every query sits inside this try, so a failure in any of them discards all partial
            // results. The exception itself is not kept; the caller only sees the failure Ret.
            try
            {
                // Fetch user entities, clinician details, and vacations separately
                var userEntities = db.Users.Where(a => a.Status != "Deleted" && new int[] { 1, 2, 3, 4, 14, 6, 7, 8, 9 }.Contains(a.RoleId)).ToList();
                // All detail rows are loaded unfiltered and then left-joined on UserId. A user
                // with no row gets a null x, and the lookups then use key 0, so its fields come
                // back as 0 or "". A user with several detail rows appears once for each row.
                var clinicianDetails = db.ClinicianDetails.ToList();

                // Fetch latest vacations data
                var latestVacations = db.ClinicianVacation
                    .Where(vac => DateTime.Now.Date >= vac.FromDate.Date && DateTime.Now.Date <= vac.ToDate.Date && vac.status == "OnVacation")
                    .GroupBy(vac => vac.UserId)
                    .Select(vacGroup => vacGroup.OrderByDescending(v => v.Id).FirstOrDefault())
                    .ToList();

                // The Inactive rows in force today: started, and ending today or later or not
                // ended (no end date). For each user this keeps the row with the highest Id.
                var latestStatus = db.ClinicianVacation
                    .Where(vac => DateTime.Now.Date >= vac.FromDate.Date && (DateTime.Now.Date <= vac.ToDate.Date || vac.ToDate.Date == Convert.ToDateTime("0001-01-01")) && vac.status == "Inactive")
                    .GroupBy(vac => vac.UserId)
                    .Select(vacGroup => vacGroup.OrderByDescending(v => v.Id).FirstOrDefault())
                    .ToList();

                // Perform the joins and select the data
                var joinedData = (
                    from a in userEntities
                    join b in clinicianDetails on a.UserId equals b.UserId into bg1
                    from x in bg1.DefaultIfEmpty()
                    let latestVacation = latestVacations.FirstOrDefault(v => v.UserId == a.UserId)
                    join c in db.Speciality on (x != null && x.SpecialityId != null ? x.SpecialityId.Value : 0) equals c.SpecialityId into cg
                    from specialities in cg.DefaultIfEmpty()
                    join e in db.EmploymentType on (x != null && x.EmploymentTypeId != null ? x.EmploymentTypeId.Value : 0) equals e.EmploymentTypeId into eg
                    from employmentType in eg.DefaultIfEmpty()
                    join g in db.Location on (x != null && x.LocationId != null ? x.LocationId.Value : 0) equals g.LocationId into lg
                    from location in lg.DefaultIfEmpty()
                    join i in db.City on (x != null && x.LocationId != null && location != null ? Convert.ToInt32(location.City) : 0) equals i.Id into cg2
                    from city in cg2.DefaultIfEmpty()
                    let latestStatus1 = latestStatus.FirstOrDefault(v => v.UserId == a.UserId)
                    select new
                    {
                        // Status gives priority to a current OnVacation row, then to an Inactive
                        // row in force, and otherwise reports Active. StatusWithVac falls back to
                        // the user's own Status. UserTypeName is empty for role ids 14, 6, 7, 8
                        // and 9, even though the filter above admits them.
                        UserId = a.UserId,
                        Email = a.Email,
                        Mobile = a.Mobile,
                        DOB = a.DOB,
                        RoleId = a.RoleId,
                        Status = latestVacation != null && latestVacation.status == "OnVacation" ? latestVacation.status : latestStatus1 != null && latestStatus1.status == "Inactive" ? "Inactive" : "Active",
                        StatusWithVac = latestVacation != null && latestVacation.status == "OnVacation" ? "Active - On Vacation" : a.Status,
                        CreatedDate = a.CreatedDate,
                        UpdatedDate = a.UpdatedDate,
                        AddedBy = a.AddedBy,
                        TermsCondStatus = a.TermsCondStatus,
                        CredStatus = a.CredStatus,
                        Image = a.Image,
                        Gender = a.Gender,
                        IsPasswordChange = a.IsPasswordChange,
                        UpdatedBy = a.UpdatedBy,
                        UserName = a.UserName,
                        SpecialityId = x?.SpecialityId ?? 0,
                        EmploymentTypeId = x?.EmploymentTypeId ?? 0,
                        LocationId = x?.LocationId ?? 0,
                        PtType = x?.PtType ?? "",
                        ClinicianId = x?.ClinicianId ?? "",
                        UserArabicName = a.UserArabicName ?? "",
                        vacationFromDate = latestVacation != null && latestVacation.status == "OnVacation" ? latestVacation.FromDate.Date.ToString() : "",
                        vacationToDate = latestVacation != null && latestVacation.status == "OnVacation" ? latestVacation.ToDate.Date.ToString() : "",
                        Speciality = specialities != null ? specialities.SpecialityName ?? "" : "",
                        EmpStatus = employmentType != null ? employmentType.EmploymentType ?? "" : "",
                        Location = location != null ? location.LocationName ?? "" : "",
                        City = city != null ? city.CityName ?? "" : "",
                        UserTypeName = a.RoleId == 1 ? "Admin" : (a.RoleId == 2 ? "Portfolio Lead" : (a.RoleId == 3 ? "Coordinator" : (a.RoleId == 4 ? "Provider" : "")))
                    }).OrderBy(x => x.UserName).ToList();
                // Portfolio assignments are loaded for every user, not only those in joinedData.
                // Both joins are inner joins, so an assignment whose user or portfolio is missing
                // is dropped. The result holds one row per assignment.
                var data = (from a in db.ClinicianPortfolio
                            join b in db.Users on a.UserId equals b.UserId
                            select new { a, b })
                            .Join(db.Portfolio, c => c.a.PortfolioId, d => d.PortfolioId, (m, c) => new {
                                UserId = m.a.UserId,
                                m.a.PortfolioId,
                                c.PortfolioName,
                                c.ArabicPortfolioName,
                                c.PortfolioCode
                            }).ToList();

                // This list holds every vacation row joined to an existing user, not just the ones
                // in force today. A ToDate of 0001-01-01 marks an open-ended row and is sent as
                // "", while other ToDate values are formatted as yyyy-MM-dd. FromDate is left as a
                // DateTime.
                var data1 = (from a in db.ClinicianVacation
                             join b in db.Users on a.UserId equals b.UserId
                             select new { a, b })
                             .Select(y => new
                             {
                                 UserId = y.a.UserId,
                                 FromDate = y.a.FromDate,
                                 ToDate = y.a.ToDate.ToString("yyyy-MM-dd") == "0001-01-01" ? "" : y.a.ToDate.ToString("yyyy-MM-dd"),
                                 status = y.a.status
                             }).ToList();

                // Cost rows link to users through ClinicianId matched against UserId. OHPerHoure
                // copies CostPerHour only for the "Over Head Charges" type. For example, that type
                // with CostPerHour 50 gives OHPerHoure 50, and any other CostType gives 0.
                var data2 = (from a in db.ClinicianCostDetails
                             join b in db.Users on a.ClinicianId equals b.UserId
                             select new { a, b })
                             .Select(y => new
                             {
                                 UserId = y.b.UserId,
                                 FromDate = y.a.FromDate,
                                 ToDate = y.a.ToDate.ToString("yyyy-MM-dd") == "0001-01-01" ? "" : y.a.ToDate.ToString("yyyy-MM-dd"),
                                 PaymentType = y.a.PaymentType,
                                 CostPerHour = y.a.CostPerHour,
                                 OHPerHoure = y.a.CostType == "Over Head Charges" ? y.a.CostPerHour : (decimal?)0,
                                 Percentage = y.a.Percentage,
                                 CostType = y.a.CostType,
                             }).ToList();

                // Status is true whenever no exception occurred, even if joinedData is empty. The
                // message comes from FetchMessage applied to the user list.
                var returnData = new Ret
                {
                    status = true,
                    message = FetchMessage(joinedData, "User"),
                    data = new
                    {
                        user = joinedData,
                        portfolio = data,
                        vacation = data1,
                        cost = data2
                    }
                };

                // Return the combined data
                return returnData;
            }
            catch (Exception)
            {
                // The failure result carries no data, only status false and the no-data message.
                return new Ret
                {
                    status = false,
                    message = NoDataMessage()
                };
            }
        }
    }
}
