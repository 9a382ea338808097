using DORNEVIO.Entities;
using DORNEVIO.Helpers.JWT;
using System;
using System.Linq;

namespace DORNEVIO.Models
{
    //<summary>
    // VehicleTypeModel used for save and retrieve database values
    //</summary>

    public class VehicleTypeModel : DORNEVIO.Helpers.MasterModel
    {
        //<summary>
        // adding a new data to the table and modifying already available data
        //</summary>

        //<param name="entity">Holds model values</param>
        //<param name="jwtData">Used for fetching logged user details</param>

        public Ret Save(VehicleTypeEntity entity, JwtStatus jwtData)
        {
            try
            {
                // The logged-in user is written as AddedBy on edits as well as inserts, so it ends
                // up holding the last user who saved.
                entity.AddedBy = jwtData.UserId;
                entity.UpdatedDate = DateTime.Now;

                // Id 0 marks a new record and any other Id updates that row; the tracked entry in
                // result is not used.
                var result = entity.Id == 0 ? db.VehicleType.Add(entity) : db.VehicleType.Update(entity);
                // The message is built before SaveChanges because adding a new row gives the
                // entity its generated Id on save; read afterwards, a new record would be reported
                // as an update.
                string message = SaveSuccessMessage(entity.Id, "Vehicle Type");
                db.SaveChanges();

                return new Ret
                {
                    status = true,
                    message = message,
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

        //<summary>
        // Fetching the data on the basic of id
        //</summary>

        //<param name="id">Unique identifier of a vehicle type</param>

        //<returns>A new Ret object containing the result or null</returns>
        public Ret GetById(int id)
        {
            try
            {
                var result = db.VehicleType.Where(x => x.Id == id).FirstOrDefault();

                Ret ret = new Ret
                {
                    status = true,
                    message = FetchMessage(result, "Vehicle Type"),
                    data = result ?? new object()
                };

                return ret;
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

        //<summary>
        // Fetching all the data
        //</summary>

        //This API request does not require any parameters

        //<returns>A new Ret object containing the result or null</returns>
        public Ret GetAll()
        {
            try
            {
                // ToList never returns null, so the fallback to an empty object is not reached; an
                // empty table gives an empty list.
                var result = db.VehicleType.ToList();
                Ret ret = new Ret
                {
                    status = true,
                    message = FetchMessage(result, "Vehicle Type"),
                    data = result ?? new object()
                };

                return ret;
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

        //<summary>
        // Fetching all active data
        //</summary>

        //This API request does not require any parameters

        //<returns>A new Ret object containing the result or null</returns>
        public Ret Active()
        {
            try
            {
                // The match is on the exact text "Active", so other spellings or casings are left
                // out of the list.
                var result = db.VehicleType.Where(x => x.Status == "Active").ToList();
                Ret ret = new Ret
                {
                    status = true,
                    message = FetchMessage(result, "Vehicle Type"),
                    data = result ?? new object()
                };

                return ret;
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

        //<summary>
        // Updating status such as Active, In Active, Activated and Deleted with already existing data
        //</summary>

        //<param name="entity">Model object with StatusUpdate type</param>
        //<param name="jwData">Used for fetching logged user details</param>

        //<returns>A new Ret object containing the result or null</returns>
        public Ret UpdateStatus(StatusUpdate entity, JwtStatus jwData)
        {
            try
            {
                var result = db.VehicleType.Where(x => x.Id== entity.Id).FirstOrDefault();

                // If no row has the given Id, result is null, the assignment throws and the catch
                // reports a failed save instead of a missing record.
                result.Status = entity.Status;
                string message = UpdateStatusMessage("Vehicle Type");
                db.SaveChanges();

                return new Ret
                {
                    status = true,
                    message = message,
                };
            }
            catch (Exception )
            {
                return new Ret
                {
                    status = false,
                    message = FailedSaveMessage()
                };
            }
        }

        /// <summary>
        /// Each model instance opens its own context, so tracked entities are not shared across
        /// instances.
        /// </summary>
        private DornevioDbContext db = new DornevioDbContext();
    }
}
