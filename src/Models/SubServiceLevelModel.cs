/*
 * Stores service sub levels, each with a generated code made of "S" and at least three digits, and
 * lists them with the name of their portfolio. Save asks GenerateSubsServiceCode for a code only
 * when inserting, so an update keeps whatever code the caller sends. All work goes through a
 * DornevioDbContext that each instance creates and keeps. Every public method turns exceptions
 * into a Ret with status false, and UpdateStatus also logs the exception message through Serilog.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using System.Data;

namespace DORNEVIO.Models
{
    public class SubServiceLevelModel : MasterModel
    {
        private readonly DornevioDbContext db = new();

        public Ret Save(SubServiceLevelEntity entity, JwtStatus jwtData)
        {
            try
            {
                entity.AddedBy = jwtData.UserId;
                entity.UpdatedDate = DateTime.Now;
                // A new row gets a code derived from the latest stored code. If generation fails,
                // the code is "0" and is saved that way.
                entity.ServiceSubLevelCode = entity.SubServiceLevelId == 0 ? GenerateSubsServiceCode() : entity.ServiceSubLevelCode;
                var save = entity.SubServiceLevelId == 0 ? db.SubServiceLevel.Add(entity) : db.SubServiceLevel.Update(entity);
                var message = SaveSuccessMessage(entity.SubServiceLevelId, "Service Sub Level");
                db.SaveChanges();
                return new Ret { status = true, message = message };
            }
            catch (System.Exception)
            {
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }

        public Ret GetAll()
        {
            try
            {
                // GroupJoin followed by SelectMany over DefaultIfEmpty is a left outer join. A sub
                // level with no Portfolio of that PortfolioId still appears, with PortfolioName
                // null, and otherwise it appears once per matching portfolio.
                var data = db.SubServiceLevel.GroupJoin(
     db.Portfolio,
     a => a.PortfolioId,
     b => b.PortfolioId,
     (a, subServiceLevel) => new
     {
         a,
         subServiceLevel
     })
     .SelectMany(c => c.subServiceLevel.DefaultIfEmpty(), (c, d) => new
     {
         c.a.SubServiceLevelId,
         c.a.ServiceSubLevelCode,
         c.a.ServiceSubLevelName,
         c.a.ServiceSubLevelArabicName,
         c.a.PortfolioId,
         c.a.AddedBy,
         c.a.CreatedDate,
         c.a.UpdatedDate,
         d.PortfolioName,
         c.a.Status
     });
                // data is a query, not a list. It runs only when enumerated, so its errors reach
                // this catch only if that happens inside the try.
                return new Ret { status = true, message = FetchMessage(data, "Service Sub Level"), data = (object)data ?? new { } };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }
        /// <summary>
        /// Builds the next code from the row with the highest SubServiceLevelId among those whose
        /// code is "S" and digits, e.g. "S007" gives "S008". With no such row it gives "S000".
        /// </summary>
        public string GenerateSubsServiceCode()
        {
            try
            {
                // Sorts by Id rather than by code, so the most recently inserted row whose code has
                // the "S" and digits form decides the sequence.
                var lastservicecode = db.SubServiceLevel.Where(x => System.Text.RegularExpressions.Regex.IsMatch(x.ServiceSubLevelCode, "^S[0-9]+$")).OrderByDescending(x => x.SubServiceLevelId).Select(x => x.ServiceSubLevelCode).FirstOrDefault();
                int newcodeincrement = 0;
                if (lastservicecode != null)
                {
                    // "S012" splits into "" and "012".
                    var lastestrow = lastservicecode.Split('S');
                    // The regex leaves a single "S" at the start, so index 1 holds all the digits.
                    // "S1234" gives 1235, and a number too large for an int throws, which makes
                    // the result "0".
                    newcodeincrement += lastestrow != null ? Convert.ToInt32(lastestrow[1].ToString()) + 1 : 0;
                }
                // D3 pads to at least three digits but never truncates, so 1235 becomes "S1235".
                var newsubservicecode = "S" + newcodeincrement.ToString("D3");
                return newsubservicecode;
            }
            catch (System.Exception)
            {
                return "0";
            }
        }
        public Ret GetAllWithoutToken()
        {
            try
            {
                var data = db.SubServiceLevel.ToList();
                return new Ret { status = true, message = FetchMessage(data, "Service Sub Level"), data = (object)data ?? new { } };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }
        public Ret UpdateStatus(StatusUpdate entity, JwtStatus jwData)
        {
            try
            {
                var data = db.SubServiceLevel.Where(x => x.SubServiceLevelId == entity.Id).FirstOrDefault();
                data.Status = entity.Status;
                var message = UpdateStatusMessage("Sub Service Level");
                db.SaveChanges();
                return new Ret { status = true, message = message };
            }
            catch (System.Exception e)
            {
                // Logs only the exception message and the time before reporting failure.
                Serilog.Log.Information("Save Facility at " + System.DateTime.Now.ToString() + " message " + e.Message);
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }
    }
}
