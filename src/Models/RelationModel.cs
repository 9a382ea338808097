/*
 * Stores and lists relation records through an Entity Framework context owned by each
 * RelationModel instance. Every outcome is returned as a Ret built with the MasterModel message
 * helpers. Save either inserts a row or overwrites a whole row. Active filters on the literal
 * status text "Active". UpdateStatus changes only the status of a single row.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Microsoft.EntityFrameworkCore;

namespace DORNEVIO.Models
{
    public class RelationModel : MasterModel
    {
        private readonly DornevioDbContext db = new DornevioDbContext();

        public Ret Save(RelationEntity entity, JwtStatus jwtData)
        {
            try
            {
                // AddedBy is set to the current user on updates as well as inserts.
                entity.AddedBy = jwtData.UserId;
                entity.UpdatedDate = System.DateTime.Now;

                // Update marks every property as modified, so all columns are written from the
                // passed entity, not just the ones the caller changed.
                var res = entity.Id == 0
                    ? this.db.Relation.Add(entity)
                    : this.db.Relation.Update(entity);

                // The message is built before SaveChanges, from the id as the caller passed it.
                var successMessage = SaveSuccessMessage(entity.Id, "Relation");
                this.db.SaveChanges();

                return new Ret { status = true, message = successMessage };
            }
            catch (System.Exception)
            {
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }

        public Ret GetById(int id)
        {
            try
            {
                var data = db.Relation.Where(x => x.Id == id).FirstOrDefault();
                // A missing id still returns status true, with an empty object as data.
                return new Ret { status = true, message = FetchMessage(data, "Relation"), data = data != null ? data : new { } };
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
                var data = db.Relation.ToList();
                return new Ret { status = true, message = FetchMessage(data, "Relation"), data = data != null ? data : new { } };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        public Ret Active()
        {
            try
            {
                var data = db.Relation.Where(x => x.Status == "Active").ToList();
                return new Ret { status = true, message = FetchMessage(data, "Relation"), data = data != null ? data : new { } };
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
                // An unknown id leaves dbData null, and the next line throws into the failed-save
                // branch.
                var dbData = db.Relation.Where(x => x.Id == entity.Id).FirstOrDefault();
                dbData.Status = entity.Status;
                string msg = UpdateStatusMessage("Relation");
                this.db.SaveChanges();
                return new Ret { status = true, message = msg };
            }
            catch (System.Exception)
            {
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }
    }
}
