/*
 * Reads and updates stored Zoho authentication rows through one DbContext per model instance,
 * returning a Ret whose status is set only on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Mail;
using DORNEVIO.Entities;
using Microsoft.EntityFrameworkCore;
using System.Text.Json;
using RestSharp;
using Microsoft.Data.SqlClient;

namespace DORNEVIO.Models
{
    public class LocalZohoBookModel
    {
        /// <summary>
        /// Shared by both methods; the row loaded in UpdateZohoToken is tracked here, so
        /// SaveChanges writes its edits.
        /// </summary>
        private DornevioDbContext db = new DornevioDbContext();

        public Ret GetZohoAuthentication()
        {
            Ret res = new Ret();
            // A successful read sets status; any exception leaves it unset and is swallowed, so
            // callers must check status.
            try
            {
                List<ZohoBooksEntity> dataList = db.ZohoAuthentication.ToList();
                res.data = dataList;
                res.status = true;
            }
            catch (Exception ex)
            {

            }
            return res;
        }

        public Ret UpdateZohoToken(string RefreshToken, string AccessToken)
        {
            Ret res = new Ret();
            ZohoBooksEntity data;
            try
            {
                // Only the row with AuthId 1 is used; if absent, data is null, the next line
                // throws and status stays unset.
                data = db.ZohoAuthentication.Where(_ => _.AuthId == 1).FirstOrDefault();
                data.AccessToken = AccessToken;
                // The valid time resets to now only when RefreshToken is exactly "Yes"; otherwise
                // it keeps its stored value while AccessToken still changes.
                data.TokenValidTime = RefreshToken == "Yes" ? DateTime.Now : data.TokenValidTime;
                db.SaveChanges();
                res.status = true;

            }
            catch (Exception ex)
            {

            }
            return res;
        }
    }
}
