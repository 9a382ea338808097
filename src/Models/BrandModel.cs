/*
 * Keeps vehicle brand rows in the Brand set through a per-instance DornevioDbContext. Save adds or
 * updates depending on Id, UpdateStatus rewrites only Status, and GetById, GetAll and Active read
 * rows back. All messages use the label "Vehicle Brand". Each method swallows exceptions without
 * logging and reports them as a Ret with status false.
 */
using DORNEVIO.Entities;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using DORNEVIO.Helpers;
using JWT = DORNEVIO.Helpers.JWT;

namespace DORNEVIO.Models
{
    public class BrandModel : MasterModel
    {
        private DornevioDbContext db = new DornevioDbContext();

        /// <summary>
        /// Every save, new or existing, overwrites AddedBy with the JWT user id and UpdatedDate
        /// with the local time.
        /// </summary>
        public Ret Save(BrandEntity entity, JWT.JwtStatus jwtData)
        {
            try
            {
                entity.AddedBy = jwtData.UserId;
                entity.UpdatedDate = DateTime.Now;

                // A zero Id adds a new row. A non-zero Id goes through Update, which treats every
                // property as changed, so the full entity must be supplied.
                EntityEntry<BrandEntity> cityData = (entity.Id == 0) ? db.Brand.Add(entity) : db.Brand.Update(entity);
                // The message is computed before SaveChanges runs, so it sees the Id exactly as
                // the caller passed it.
                string message = SaveSuccessMessage(entity.Id, "Vehicle Brand");
                db.SaveChanges();

                return new Ret
                {
                    status = true,
                    message = message
                };
            }
            catch (Exception)
            {
                return new Ret
                {
                    status = false,
                    message = FailedSaveMessage()
                };
            }
        }

        public Ret GetById(int id)
        {
            try
            {
                // When no brand has this id, the result is still status true, with an empty object
                // in data.
                var getData = db.Brand.Where(x => x.Id == id).FirstOrDefault();

                return new Ret
                {
                    status = true,
                    message = FetchMessage(getData, "Vehicle Brand"),
                    data = (getData != null) ? getData : new { }
                };
            }
            catch
            {
                return new Ret
                {
                    status = false,
                    message = NoDataMessage()
                };
            }
        }

        public Ret GetAll()
        {
            try
            {
                var getData = db.Brand.ToList();

                return new Ret
                {
                    status = true,
                    message = FetchMessage(getData, "Vehicle Brand"),
                    data = (getData != null) ? getData : new { }
                };
            }
            catch
            {
                return new Ret
                {
                    status = false,
                    message = NoDataMessage()
                };
            }
        }

        public Ret Active()
        {
            try
            {
                // Filters on the literal Status value Active, and the result may be an empty list.
                var getData = db.Brand.Where(x => x.Status == "Active").ToList();

                return new Ret
                {
                    status = true,
                    message = FetchMessage(getData, "Vehicle Brand"),
                    data = (getData != null) ? getData : new { }
                };
            }
            catch
            {
                return new Ret
                {
                    status = false,
                    message = NoDataMessage()
                };
            }
        }

        public Ret UpdateStatus(StatusUpdate entity, JWT.JwtStatus jwData)
        {
            try
            {
                // If no brand has entity.Id, the assignment below throws and the caller receives
                // FailedSaveMessage instead of an error.
                var getCity = db.Brand.Where(x => x.Id == entity.Id).FirstOrDefault();
                getCity.Status = entity.Status;

                string message = UpdateStatusMessage("Vehicle Brand");
                db.SaveChanges();

                return new Ret
                {
                    status = true,
                    message = message
                };
            }
            catch (Exception)
            {
                return new Ret
                {
                    status = false,
                    message = FailedSaveMessage()
                };
            }
        }
    }
}
