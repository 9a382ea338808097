/*
 * Stores and reads supply requests through one database context, stamping each new or edited
 * request with the caller's user id from the JWT data. Save replaces the caller's pending requests
 * with the posted list, AddSupplyRequest appends to them, and UpdateSupplyRequest rewrites one row
 * and puts it back to Pending. UpdateStatus later records who set the status and when, and the two
 * read methods join Users to add the requester's name. Every method catches all exceptions and
 * returns a Ret with status false and NoDataMessage instead of throwing.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Newtonsoft.Json;
using System;
using Npgsql;
using System.Linq;
using System.Net.Mail;

namespace DORNEVIO.Models
{
    public class SupplyRequestModel : MasterModel
    {
        /// <summary>
        /// One context per model instance, shared by all methods, so entities loaded or added by
        /// one call stay tracked for later calls on the same instance.
        /// </summary>
        DornevioDbContext db = new DornevioDbContext();
        public Ret Save(SupplyRequestInfo collection, JwtStatus jwData)
        {
            try
            {
                // Only this user's rows still marked Pending are picked; rows whose status was
                // already changed through UpdateStatus are kept.
                var entities = db.SupplyRequest.Where(x => x.Status == "Pending" && x.AddedBy == jwData.UserId).ToList();

                if (entities.Any())
                {
                    // Removal is only staged here and is written together with the new rows by the
                    // single SaveChanges below, so an exception before that call leaves the old
                    // pending rows in place. Example: three pending rows and a posted list of two
                    // items leave exactly two pending rows.
                    db.SupplyRequest.RemoveRange(entities);
                }

                // An empty list just clears the caller's pending rows; a null list throws, is
                // caught, and nothing is saved.
                foreach (var a in collection.supplyRequestEntities)
                {
                    // Status and AddedBy are set here rather than taken from the posted item,
                    // while CreatedDate is copied as sent.
                    SupplyRequestEntity d = new SupplyRequestEntity()
                    {

                        ItemCode = a.ItemCode,
                        Description = a.Description,
                        Quantity = a.Quantity,
                        Status = "Pending",
                        AddedBy = jwData.UserId,
                        CreatedDate = a.CreatedDate
                    };
                    db.SupplyRequest.Add(d);
                }
                db.SaveChanges();
                return new Ret { status = true, message = SaveSuccessMessage(0, "Supply Request") };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        public Ret AddSupplyRequest(SupplyRequestInfo collection, JwtStatus jwData)
        {
            try
            {
                // Unlike Save, existing pending rows are left as they are, so posting the same
                // items twice stores them twice.
                foreach (var a in collection.supplyRequestEntities)
                {
                    SupplyRequestEntity sp = new SupplyRequestEntity()
                    {
                        ItemCode = a.ItemCode,
                        Description = a.Description,
                        Quantity = a.Quantity,
                        Status = "Pending",
                        AddedBy = jwData.UserId,
                        CreatedDate = a.CreatedDate
                    };
                    db.SupplyRequest.Add(sp);
                }
                db.SaveChanges();
                return new Ret { status = true, message = SaveSuccessMessage(0, "Supply Request") };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        public Ret UpdateSupplyRequest(SupplyRequestEntity collection, JwtStatus jwData)
        {
            try
            {
                // If no row has this id, existingItem is null, the next line throws, and the catch
                // returns the failure Ret.
                var existingItem = db.SupplyRequest.Where(x => x.SupplyRequestId == collection.SupplyRequestId).FirstOrDefault();

                existingItem.ItemCode = collection.ItemCode;
                existingItem.Description = collection.Description;
                existingItem.Quantity = collection.Quantity;
                // An edit sends the request back to Pending and makes the editor its owner, while
                // ApprovedDate and ApprovedBy keep their old values.
                existingItem.Status = "Pending";
                existingItem.AddedBy = jwData.UserId;
                existingItem.CreatedDate = collection.CreatedDate;
                db.SaveChanges();
                // Passes 1 where Save and AddSupplyRequest pass 0 to SaveSuccessMessage.
                return new Ret { status = true, message = SaveSuccessMessage(1, "Supply Request") };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }
        public Ret GetById(int Id)
        {
            try
            {
                // Inner join: a request whose AddedBy matches no user is not returned.
                var data = (from a in db.SupplyRequest
                            join b in db.Users
                            on a.AddedBy equals b.UserId
                            where a.SupplyRequestId == Id
                            select new
                            {
                                a.SupplyRequestId,
                                a.ItemCode,
                                a.Description,
                                a.Quantity,
                                a.Status,
                                a.AddedBy,
                                a.CreatedDate,
                                a.ApprovedDate,
                                a.ApprovedBy,
                                RequestedBy = b.UserName
                            }).Where(x => x.SupplyRequestId == Id);
                // No ToList here, so data is still a query that reaches the database only when
                // something enumerates it.
                return new Ret { status = true, message = FetchMessage(data, "Supply Request"), data = data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }
        /// <summary>
        /// Every supply request, newest first, with the name of the user who asked for it.
        /// </summary>
        public Ret GetAll()
        {
            try
            {
                // Inner join, so requests from users missing in Users are left out; ToList runs
                // the query here, inside the try.
                var data = (from a in db.SupplyRequest
                            join b in db.Users
                            on a.AddedBy equals b.UserId
                            orderby a.SupplyRequestId descending
                            select new
                            {
                                a.SupplyRequestId,
                                a.ItemCode,
                                a.Description,
                                a.Quantity,
                                a.Status,
                                a.AddedBy,
                                a.CreatedDate,
                                a.ApprovedDate,
                                a.ApprovedBy,
                                RequestedBy = b.UserName
                            }).ToList();
                return new Ret { status = true, message = FetchMessage(data, "Supply Request"), data = data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }
        /// <summary>
        /// Status is stored exactly as given, and any value, Pending included, also sets
        /// ApprovedDate to the server's local time and ApprovedBy to the caller.
        /// </summary>
        public Ret UpdateStatus(int Id, string Status, JwtStatus jwData)
        {
            try
            {
                var bookcode = db.SupplyRequest.Where(x => x.SupplyRequestId == Id).FirstOrDefault();
                if (bookcode != null)
                {
                    bookcode.Status = Status;
                    bookcode.ApprovedDate = DateTime.Now;
                    bookcode.ApprovedBy = jwData.UserId;
                    db.SaveChanges();
                }
                // A missing id changes nothing but still returns status true.
                return new Ret { status = true, message = UpdateStatusMessage("Supply Request") };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }
    }
}
