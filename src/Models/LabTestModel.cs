/*
 * Stores and lists lab tests. Save inserts or updates one LabTest row, depending on whether its
 * LabTestId is 0, and UpdateStatus changes only its Status. The read methods query LabTest
 * directly, join it with its lab and department, or call the PostgreSQL functions
 * hth_GetFilteredLabTests and hth_GetLabTestsByPackageId through raw SQL. Every method catches its
 * exceptions and returns a Ret with status false and a stock message instead.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Microsoft.EntityFrameworkCore;
using Npgsql;

namespace DORNEVIO.Models
{
    public class LabTestModel : MasterModel
    {
        /// <summary>
        /// Each LabTestModel makes its own context, so the entities it tracks are kept apart from
        /// those of other models.
        /// </summary>
        DornevioDbContext db = new DornevioDbContext();

        /// <summary>
        /// Id 0 inserts (created now, Active unless a status is sent); any other Id updates the
        /// test's details and keeps its CreatedDate.
        /// </summary>
        public Ret Save(LabTestEntity entity, JwtStatus jwtData)
        {
            try
            {
                // Both paths record the caller as AddedBy, so an update overwrites who added the
                // test.
                entity.AddedBy = jwtData.UserId;
                entity.UpdatedDate = DateTime.Now;
                // The message is computed before the insert, while LabTestId is still the value
                // sent, so it follows the insert or update the request asked for.
                String message = SaveSuccessMessage(entity.LabTestId, "Lab Test");
                if (entity.LabTestId == 0)
                {
                    entity.CreatedDate = DateTime.Now;
                    // A Status sent on insert is kept, even one other than Active.
                    entity.Status = entity.Status ?? "Active";
                    db.LabTest.Add(entity);
                }
                else
                {
                    // An Id with no row leaves data null, and the next line throws; the catch
                    // returns the failed-save message. Status is not copied, so changing it needs
                    // UpdateStatus.
                    var data = db.LabTest.Where(x => x.LabTestId == entity.LabTestId).FirstOrDefault();
                    data.LabTestName = entity.LabTestName;
                    data.Cost = entity.Cost;
                    data.SampleRequired = entity.SampleRequired;
                    data.MinValueRange = entity.MinValueRange;
                    data.MaxValueRange = entity.MaxValueRange;
                    data.Comments = entity.Comments;
                    data.LabId = entity.LabId;
                    data.AddedBy = entity.AddedBy;
                    data.UpdatedDate = entity.UpdatedDate;
                }
                db.SaveChanges();
                return new Ret { status = true, message = message };
            }
            catch (Exception)
            {
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }

        public Ret GetById(int id)
        {
            try
            {
                object data = db.LabTest.Where(x => x.LabTestId == id).FirstOrDefault();
                // FetchMessage sees the result, which may be null. The caller gets an empty object
                // instead of null when the Id is unknown.
                return new Ret { status = true, message = FetchMessage(data, "Lab Test"), data = data ?? new { } };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// Every lab test with the names of its lab and the lab's department (empty when unknown).
        /// </summary>
        public Ret GetAll()
        {
            try
            {
                // Left joins keep tests that have no lab or no department, and their names become
                // empty strings. Tests of every status are listed, ordered by LabTestId.
                var data = (from a in db.LabTest
                            join b in db.Loborations on a.LabId equals b.LabId into labs
                            from b in labs.DefaultIfEmpty()
                            join c in db.LabDepartment on b.LabDeptId equals c.LabDeptId into departments
                            from c in departments.DefaultIfEmpty()
                            orderby a.LabTestId
                            select new
                            {
                                a.LabTestId,
                                a.LabTestName,
                                a.Cost,
                                a.SampleRequired,
                                a.MinValueRange,
                                a.MaxValueRange,
                                a.Comments,
                                a.LabId,
                                LabName = b.LabName ?? "",
                                LabDeptName = c.LabDeptName ?? "",
                                a.AddedBy,
                                a.CreatedDate,
                                a.UpdatedDate,
                                a.Status
                            }).ToList();
                return new Ret { status = true, message = FetchMessage(data, "Lab Test"), data = data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// The Active lab tests of the lab with this Id, for a drop-down.
        /// </summary>
        public Ret GetAllFilteredLabTests(int id)
        {
            try
            {
                // The Id is passed to the database function as an Npgsql parameter, not pasted
                // into the SQL text.
                var data = db.hth_GetFilteredLabTests.FromSqlRaw("SELECT * FROM hth_GetFilteredLabTests(@Id)",
                    new NpgsqlParameter("@Id", id)).ToList();
                return new Ret { status = true, message = FetchMessage(data, "Lab Test"), data = data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// An unknown Id leaves data null; the exception is caught and returned as a failed save.
        /// </summary>
        public Ret UpdateStatus(StatusUpdate entity)
        {
            try
            {
                var data = db.LabTest.Where(x => x.LabTestId == entity.Id).FirstOrDefault();
                // Any text is accepted as the new Status; it is not checked against Active or any
                // other value.
                data.Status = entity.Status;
                data.UpdatedDate = DateTime.Now;
                db.SaveChanges();
                return new Ret { status = true, message = UpdateStatusMessage("Lab Test") };
            }
            catch
            {
                return new Ret { status = false, message = FailedSaveMessage() };
            }
        }

        /// <summary>
        /// The lab tests a package (a Service of Type "Package") holds: those named by its
        /// package lines.
        /// </summary>
        public Ret GetLabTestsByPackageId(int id)
        {
            try
            {
                // The id reaches the function as the @PackageId parameter, and the rows come back
                // as the function returns them.
                var data = db.hth_GetLabTestsByPackageId.FromSqlRaw("SELECT * FROM hth_GetLabTestsByPackageId(@PackageId)",
                    new NpgsqlParameter("@PackageId", id)).ToList();
                return new Ret { status = true, message = FetchMessage(data, "Lab Test"), data = data };
            }
            catch
            {
                return new Ret { status = false, message = NoDataMessage() };
            }
        }
    }
}
