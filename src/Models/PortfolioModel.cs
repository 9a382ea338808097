/*
 * Reads and writes portfolio records through an Entity Framework context that each PortfolioModel
 * instance creates and keeps, so every call on one instance shares one change tracker. Each public
 * method runs inside a try block and reports its outcome as a Ret holding a status flag and a
 * message from the MasterModel helpers, rather than throwing. Saving a new portfolio takes its
 * code from GenerateProtfolioCode. Adding an image writes the file to disk before storing its name
 * on the row. A status change is copied down to the portfolio's sub service levels.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace DORNEVIO.Models
{
    public class PortfolioModel : MasterModel
    {
        private readonly DornevioDbContext db = new DornevioDbContext();

        public Ret Save(PortfolioEntity entity, JwtStatus jwData)
        {
            try
            {
                string successMessage;

                // A PortfolioId of zero marks a new row; any other value is taken as the key of an
                // existing row to update.
                if (entity.PortfolioId == 0)
                {
                    entity.AddedBy = jwData.UserId;
                    // A code is generated only on insert; on update the code is copied from the
                    // caller's entity instead.
                    entity.PortfolioCode = this.GenerateProtfolioCode();
                    db.Portfolio.Add(entity);
                    // The message is built before SaveChanges runs, so it gets the id as it stands
                    // at this point, not a key the database assigns later.
                    successMessage = SaveSuccessMessage(entity.PortfolioId, "Portfolio");
                }
                else
                {
                    // If no row matches, dbData is null and the next line throws, which the catch
                    // turns into a failed-save result. AddedBy and Status are not copied, so an
                    // update leaves them as stored.
                    var dbData = db.Portfolio.Where(x => x.PortfolioId == entity.PortfolioId).FirstOrDefault();
                    dbData.PortfolioName = entity.PortfolioName;

                    dbData.Description = entity.Description;
                    dbData.ArabicPortfolioName = entity.ArabicPortfolioName;
                    dbData.OrderBy = entity.OrderBy;
                    dbData.UpdatedDate = System.DateTime.Now;
                    dbData.PortfolioCode = entity.PortfolioCode;
                    dbData.Corporate = entity.Corporate;
                    dbData.NonCorporate = entity.NonCorporate;
                    successMessage = SaveSuccessMessage(entity.PortfolioId, "Portfolio");
                }

                this.db.SaveChanges();

                return new Ret { status = true, message = successMessage };
            }
            catch (System.Exception ex)
            {
                Log.Information("Save Facility at " + System.DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }

        public string GenerateProtfolioCode()
        {
            try
            {
                // Takes the code of the row with the highest PortfolioId among codes shaped as "P"
                // followed by digits, which need not be the largest number.
                var code = db.Portfolio.Where(x => System.Text.RegularExpressions.Regex.IsMatch(x.PortfolioCode, "^P[0-9]+$")).OrderByDescending(x => x.PortfolioId).Select(x => x.PortfolioCode).FirstOrDefault();

                int val = 0;
                if (code != null)
                {
                    // The pattern allows only one leading P, so splitting "P12" gives an empty
                    // string and "12", and the result becomes 12 + 1 = 13, giving "P13". With no
                    // matching code the result is "P0".
                    string[] strDate = code.ToString().Split('P');
                    val += strDate != null ? Convert.ToInt32(strDate[1].ToString()) + 1 : 0;
                }

                return "P" + val.ToString();
            }
            catch (Exception)
            {
                // Any failure yields "0", and Save stores that value as the portfolio code.
                return "0";
            }
        }

        public Ret GetById(int id)
        {
            try
            {
                var data = db.Portfolio.Where(x => x.PortfolioId == id).FirstOrDefault();
                return new Ret { status = true, message = FetchMessage(data, "Portfolio"), data = data != null ? data : new { } };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        public Ret GetAll()
        {
            try
            {
                // Sorting on the null test first puts rows with no OrderBy after all others, since
                // false sorts before true. The rest are then sorted by OrderBy.
                var data = db.Portfolio.OrderBy(s => s.OrderBy == null).ThenBy(s => s.OrderBy).ToList();
                if (data == null)
                {
                    return new Ret { status = true, message = NoDataMessage(), data = data };
                }
                return new Ret { status = true, message = FetchMessage(data, "Portfolio"), data = data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        public Ret AddPortfolioImage(ProfilePhoto profilephoto)
        {
            try
            {
                CommonLogic cm = new CommonLogic();
                string imgName = "";
                string ext = "";

                if (profilephoto.Image != null)
                {
                    ext = Path.GetExtension(profilephoto.Image.FileName.ToString());
                    if (!Directory.Exists(Path.GetFullPath("Uploads/Portfolio/")))
                        Directory.CreateDirectory(Path.GetFullPath("Uploads/Portfolio/"));
                    // For an upload named "logo.png" with Id 7, the stored name becomes
                    // "logo_portfolio7.png" inside Uploads/Portfolio under the current working
                    // directory.
                    imgName = Path.GetFileNameWithoutExtension(profilephoto.Image.FileName.ToString()) + "_portfolio" + profilephoto.Id.ToString();
                    var filepath = Path.GetFullPath("Uploads/Portfolio/" + imgName + ext).Replace("~\\", "");
                    // The file is written before the portfolio row is looked up. A failed upload
                    // returns early and leaves the database untouched.
                    var isUploaded = cm.upload(profilephoto.Image, filepath, false);
                    if (!isUploaded)
                        return new Ret { status = false, message = FailedSaveMessage() };
                }
                var portfolio = db.Portfolio.Where(x => x.PortfolioId == profilephoto.Id).FirstOrDefault();
                // When no image was sent, imgName and ext stay empty, so the stored Image becomes
                // an empty string.
                portfolio.Image = imgName + ext.ToString();
                this.db.SaveChanges();
                return new Ret
                {
                    status = true,
                    message = SaveSuccessMessage(1, "Portfolio Image"),
                    data = portfolio.Image
                };
            }

            catch (Exception ex)
            {
                Log.Information(" Error " + System.DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }

        public Ret UpdateStatus(StatusUpdate entity, JwtStatus jwData)
        {
            try
            {
                var dbData = db.Portfolio.Where(x => x.PortfolioId == entity.Id).FirstOrDefault();
                dbData.Status = entity.Status;
                string successMessage = UpdateStatusMessage("Portfolio");

                // Every sub service level linked to this portfolio gets the same status, so the
                // portfolio and its children stay in step.
                var dbSubservice = db.SubServiceLevel.Where(x => x.PortfolioId == entity.Id).ToList();
                foreach (var ss in dbSubservice)
                {
                    ss.Status = entity.Status;
                }

                // A single SaveChanges writes the portfolio and its sub service level changes
                // together.
                this.db.SaveChanges();
                return new Ret { status = true, message = successMessage };
            }
            catch (Exception ex)
            {
                Log.Information("Save Facility at " + System.DateTime.Now.ToString() + " message " + ex.Message);
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }
    }
}
