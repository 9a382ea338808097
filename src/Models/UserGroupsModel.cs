using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Helpers.JWT;
using DORNEVIO.Helpers.Twilio;
using Newtonsoft.Json;
using Valvavik.Helpers;
using System.Data;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace DORNEVIO.Models
{
    public class UserGroupsModel : MasterModel
    {
        DornevioDbContext db = new DornevioDbContext();
        AuditLog auditLog = new AuditLog();
        public Ret GetAll()
        {
            try
            {
                SqlParameter[] param = new SqlParameter[0];
                DBHelper dbhelper = new DBHelper(db.GetConnectionString());
                DataSet ds = dbhelper.ExecuteDataSetSP("hth_GetAllUserGroups", param);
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
                SqlParameter[] param = new SqlParameter[1];
                DBHelper dbhelper = new DBHelper(db.GetConnectionString());
                param[0] = new SqlParameter("@GroupId", GroupId);
                DataSet ds = dbhelper.ExecuteDataSetSP("hth_GetAllAccessLinks", param);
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
        public Ret UpdateGroupToUser(GroupAssign entity)
        {
            try
            {
                string mess = "User group assigned successfully!";
                SqlParameter[] param = new SqlParameter[2];
                DBHelper dbhelper = new DBHelper(db.GetConnectionString());
                param[0] = new SqlParameter("@UserId", entity.UserId);
                param[1] = new SqlParameter("@GroupId", entity.GroupId);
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
        public Ret GetAllAccessLinksByUser(int UserId)
        {
            try
            {
                SqlParameter[] param = new SqlParameter[1];
                DBHelper dbhelper = new DBHelper(db.GetConnectionString());
                param[0] = new SqlParameter("@UserId", UserId);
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
                SqlParameter[] param = new SqlParameter[2];
                DBHelper dbhelper = new DBHelper(db.GetConnectionString());
                param[0] = new SqlParameter("@AccessLinks", entity.AccessLinks);
                param[1] = new SqlParameter("@GroupId", entity.GroupId);
                DataSet ds = dbhelper.ExecuteDataSetSP("hth_UpdateStatusAccessLinks", param);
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
        public Ret GetAssignedDetailsByUser()
        {
            try
            {
                SqlParameter[] param = new SqlParameter[0];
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

        public Ret GetInvoiceSummary()
        {
            try
            {
                SqlParameter[] param = new SqlParameter[0];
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

        public Ret GetInvoiceService()
        {
            try
            {
                SqlParameter[] param = new SqlParameter[0];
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
                return new Ret { status = false, data = null, message = NoDataMessage() };
            }
        }
    }
}
