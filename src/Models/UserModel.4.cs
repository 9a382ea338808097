/*
 * Fetches one user's vacation entries, sorted by id and with dates trimmed to the day, and wraps
 * them in a Ret result.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using System.Linq;

namespace DORNEVIO.Models
{
    public partial class UserModel : MasterModel
    {
        public Ret GetVacation(int id)
        {
            try
            {
                var newdata = (from a in db.ClinicianVacation
                               select new
                               {
                                   a.Id,
                                   a.UserId,
                                   FromDate = a.FromDate.Date,
                                   ToDate = a.ToDate.Date,
                                   a.status,
                                   a.CreatedDate
                               }).Where(x=>x.UserId==id).OrderBy(x=>x.Id).ToList();
                // A user with no vacations still gets status true and an empty list.
                return new Ret() { status = true, message = FetchMessage(newdata, "Vacation"), data = (object)newdata ?? new { } };
            }
            catch
            {
                // Any exception returns status false with no data.
                return new Ret() { status = false, message = NoDataMessage() };
            }
        }
    }
}
