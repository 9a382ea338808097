/*
 * Handles medicines: Save and UpdateStatus write through the tracked Medicine set, and GetById
 * reads one row. Three list methods read rows from set-returning database functions through
 * FromSqlRaw, each mapped onto its own result set on the context. All methods share one context
 * created with the model and report any exception as a Ret with status false.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace DORNEVIO.Models;

public class MedicineModel : MasterModel
{
    DornevioDbContext db = new DornevioDbContext();



    public Ret Save(MedicineEntity entity, JwtStatus jwtData)
    {
        try
        {
            entity.AddedBy = jwtData.UserId;
            entity.UpdatedDate = DateTime.Now;
            // A zero id adds a medicine; a nonzero id marks all its columns as modified from the
            // incoming entity.
            var data = entity.MedicineId == 0 ? db.Medicine.Add(entity) : db.Medicine.Update(entity);
            var msg = SaveSuccessMessage(entity.MedicineId, "Medicine");
            db.SaveChanges();
            return new Ret { status = true, message = msg };
        }
        catch (Exception)
        {
            return new Ret { status = false, message = FailedSaveMessage() };
        }

    }



    //Get Medicine by Id
    public Ret GetById(int id)
    {
        try
        {
            // With no matching row, the response carries an empty object and status true.
            var data = db.Medicine.Where(x => x.MedicineId == id).FirstOrDefault();

            return new Ret { status = true, message = FetchMessage(data, "Medicine"), data = data == null ? new { } : data };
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
            // The SQL text is sent as written and selects every column the function returns, so
            // the function's columns must match the result type mapped for hth_GetAllMedicine.
            var data = db.hth_GetAllMedicine
              .FromSqlRaw("SELECT * FROM hth_GetAllMedicine()").ToList();

            return new Ret { status = true, message = FetchMessage(data, "Medicine"), data = data };
        }
        catch
        {
            return new Ret { status = false, message = NoDataMessage() };
        }
    }

    public Ret UpdateStatus(StatusUpdate entity)
    {
        try
        {
            // If the id matches nothing, data is null and the next line throws into the catch.
            var data = db.Medicine.Where(x => x.MedicineId == entity.Id).FirstOrDefault();

            data.Status = entity.Status;
            db.SaveChanges();
            return new Ret { status = true, message = UpdateStatusMessage("Medicine") };
        }
        catch
        {
            return new Ret { status = false, message = NoDataMessage() };
        }
    }


    public Ret GetMedicineStock()
    {
        try
        {
            // Same pattern as GetAll, with the stock-details function and its own result set; the
            // list is returned as is, even when empty.
            var data = db.hth_GetMedicineStockDetails.FromSqlRaw("SELECT * FROM hth_GetMedicineStockDetails()").ToList();

            return new Ret { status = true, message = FetchMessage(data, "Medicine Stock"), data = data };
        }
        catch
        {
            return new Ret { status = false, message = NoDataMessage() };
        }
    }



    public Ret GetAllAvailableMedicine()
    {
        try
        {
            // Reads from the available-medicine function, so which rows count as available is
            // decided in the database, not here.
            var data = db.hth_GetAllAvailableMedicine.FromSqlRaw("SELECT * FROM hth_GetAllAvailableMedicine()").ToList();

            return new Ret { status = true, message = FetchMessage(data, "Medicine"), data = data };
        }
        catch
        {
            return new Ret { status = false, message = NoDataMessage() };
        }
    }



}
