/*
 * Wraps PostgreSQL stored procedures for user groups, access links and invoice summaries, each
 * call building a DBHelper from the context's connection string and reading back a DataSet. Every
 * method follows one pattern: build an NpgsqlParameter array, run the procedure, and report
 * success only if the first result table has at least one row, converting the DataSet to JSON for
 * the Ret. An empty result, a null DataSet and any exception all give status false with
 * NoDataMessage, so callers cannot tell them apart. The two access-link reads convert with
 * GetSQLJsonObject, the others with GetJsonObject.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using Newtonsoft.Json;
using System.Data;
using Npgsql;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace DORNEVIO.Models
{
    public class UserGroupsModel : MasterModel
    {
        /// <summary>
        /// In this class the context only supplies the connection string; all data access goes
        /// through stored procedures.
        /// </summary>
        DornevioDbContext db = new DornevioDbContext();
        AuditLog auditLog = new AuditLog();
        public Ret GetAll()
        {
            try
            {
                // An empty array is passed because this procedure is called with no arguments.
                NpgsqlParameter[] param = new NpgsqlParameter[0];
                DBHelper dbhelper = new DBHelper(db.GetConnectionString());
                DataSet ds = dbhelper.ExecuteDataSetSP("hth_GetAllUserGroups", param);
                // Only the first table's row count decides success, so a procedure that returns
                // zero rows there is reported as no data even if it ran without error.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    return new Ret { status = true, data = CommonLogic.GetJsonObject(ds), message = "User groups data loaded successfully" };
                }
                else
                {
                    return new Ret { status = false, data = null, message = NoDataMessage() };
                }

            }
            catch
            {
                return new Ret { status = false, data = null, message = NoDataMessage() };
            }
        }

        public Ret GetAllAccessLinks(int GroupId)
        {
            try
            {
                NpgsqlParameter[] param = new NpgsqlParameter[1];
                DBHelper dbhelper = new DBHelper(db.GetConnectionString());
                // The parameter name carries the @ prefix, and Npgsql infers the database type
                // from the int value.
                param[0] = new NpgsqlParameter("@GroupId", GroupId);
                DataSet ds = dbhelper.ExecuteDataSetSP("hth_GetAllAccessLinks", param);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Access-link results use GetSQLJsonObject rather than GetJsonObject.
                    return new Ret { status = true, data = CommonLogic.GetSQLJsonObject(ds), message = "Access links data loaded successfully" };
                }
                else
                {
                    return new Ret { status = false, data = null, message = NoDataMessage() };
                }

            }
            catch
            {
                return new Ret { status = false, data = null, message = NoDataMessage() };
            }
        }
        /// <summary>
        /// Success depends on the procedure returning rows: if it assigns the group but selects
        /// nothing, the caller still gets status false with NoDataMessage.
        /// </summary>
        public Ret UpdateGroupToUser(GroupAssign entity)
        {
            try
            {
                // Message returned on success in place of a fetched message.
                string mess = "User group assigned successfully!";
                NpgsqlParameter[] param = new NpgsqlParameter[2];
                DBHelper dbhelper = new DBHelper(db.GetConnectionString());
                param[0] = new NpgsqlParameter("@UserId", entity.UserId);
                param[1] = new NpgsqlParameter("@GroupId", entity.GroupId);
                DataSet ds = dbhelper.ExecuteDataSetSP("hth_AssignGroupToUser", param);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    return new Ret { status = true, data = CommonLogic.GetJsonObject(ds), message = mess };
                }
                else
                {
                    return new Ret { status = false, data = null, message = NoDataMessage() };
                }

            }
            catch
            {
                return new Ret { status = false, data = null, message = NoDataMessage() };
            }
        }
        /// <summary>
        /// Same procedure pattern as GetAllAccessLinks, keyed by user id instead of group id.
        /// </summary>
        public Ret GetAllAccessLinksByUser(int UserId)
        {
            try
            {
                NpgsqlParameter[] param = new NpgsqlParameter[1];
                DBHelper dbhelper = new DBHelper(db.GetConnectionString());
                param[0] = new NpgsqlParameter("@UserId", UserId);
                DataSet ds = dbhelper.ExecuteDataSetSP("hth_GetAllAccessLinksByUser", param);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    return new Ret { status = true, data = CommonLogic.GetSQLJsonObject(ds), message = "Access links data loaded successfully" };
                }
                else
                {
                    return new Ret { status = false, data = null, message = NoDataMessage() };
                }

            }
            catch
            {
                return new Ret { status = false, data = null, message = NoDataMessage() };
            }
        }
        public Ret UpdateStatus(UserAccessLevelEntitycs entity)
        {
            try
            {
                string mess = "Group assigned successfully!";
                NpgsqlParameter[] param = new NpgsqlParameter[2];
                DBHelper dbhelper = new DBHelper(db.GetConnectionString());
                // AccessLinks is sent as one parameter value, its database type inferred by Npgsql
                // from the property's type, and the procedure applies it to the group.
                param[0] = new NpgsqlParameter("@AccessLinks", entity.AccessLinks);
                param[1] = new NpgsqlParameter("@GroupId", entity.GroupId);
                DataSet ds = dbhelper.ExecuteDataSetSP("hth_UpdateStatusAccessLinks", param);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // As in UpdateGroupToUser, a reported success needs at least one row back from
                    // the procedure.
                    return new Ret { status = true, data = CommonLogic.GetJsonObject(ds), message = mess };
                }
                else
                {
                    return new Ret { status = false, data = null, message = NoDataMessage() };
                }

            }
            catch
            {
                return new Ret { status = false, data = null, message = NoDataMessage() };
            }
        }
        /// <summary>
        /// Takes no user argument, so the procedure alone decides which assignments are listed.
        /// </summary>
        public Ret GetAssignedDetailsByUser()
        {
            try
            {
                NpgsqlParameter[] param = new NpgsqlParameter[0];
                DBHelper dbhelper = new DBHelper(db.GetConnectionString());
                DataSet ds = dbhelper.ExecuteDataSetSP("hth_GetAssignedUserGroup", param);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    return new Ret { status = true, data = CommonLogic.GetJsonObject(ds), message = "User groups data loaded successfully" };
                }
                else
                {
                    return new Ret { status = false, data = null, message = NoDataMessage() };
                }

            }
            catch
            {
                return new Ret { status = false, data = null, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// Follows the same no-parameter read pattern for invoice summaries, with its own success
        /// message.
        /// </summary>
        public Ret GetInvoiceSummary()
        {
            try
            {
                NpgsqlParameter[] param = new NpgsqlParameter[0];
                DBHelper dbhelper = new DBHelper(db.GetConnectionString());
                DataSet ds = dbhelper.ExecuteDataSetSP("hth_GetInvoiceSummary", param);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    return new Ret { status = true, data = CommonLogic.GetJsonObject(ds), message = "Invoice summary data loaded successfully" };
                }
                else
                {
                    return new Ret { status = false, data = null, message = NoDataMessage() };
                }

            }
            catch
            {
                return new Ret { status = false, data = null, message = NoDataMessage() };
            }
        }

        /// <summary>
        /// Same pattern as GetInvoiceSummary, run against the invoice service procedure.
        /// </summary>
        public Ret GetInvoiceService()
        {
            try
            {
                NpgsqlParameter[] param = new NpgsqlParameter[0];
                DBHelper dbhelper = new DBHelper(db.GetConnectionString());
                DataSet ds = dbhelper.ExecuteDataSetSP("hth_GetInvoiceService", param);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    return new Ret { status = true, data = CommonLogic.GetJsonObject(ds), message = "Invoice service data loaded successfully" };
                }
                else
                {
                    return new Ret { status = false, data = null, message = NoDataMessage() };
                }
            }
            catch
            {
                // Exceptions from opening the connection or running the procedure end here, giving
                // the same Ret as an empty result.
                return new Ret { status = false, data = null, message = NoDataMessage() };
            }
        }
    }
}
