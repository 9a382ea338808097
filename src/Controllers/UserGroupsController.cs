/*
 * Exposes user-group, access-link and invoice operations as POST endpoints, each of which gates a
 * single call into UserGroupsModel. Every action reads the Authorization header, runs
 * MasterModel.CheckToken and then CheckAceess(true), and only reaches the model when the token is
 * not expired and the permission status is true. Each action wraps the outcome in the same
 * anonymous JSON shape. Any exception is converted into an "Error" payload, so clients always
 * receive HTTP 200 and must inspect Status instead.
 */
using System;
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace DORNEVIO.Controllers
{
    /// <summary>
    /// The [controller] token resolves to "UserGroups", so GetAll is served at POST
    /// api/UserGroups/GetAll.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class UserGroupsController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a new controller per request by default, so both model objects are
        /// created fresh for each call rather than shared between requests.
        /// </summary>
        private UserGroupsModel model = new UserGroupsModel();
        private MasterModel masterModel = new MasterModel();

        [HttpPost]
        [Route("GetAll")]
        public IActionResult GetAll()
        {
            try
            {
                // A missing header yields an empty StringValues rather than null, and that value
                // is still passed to CheckToken.
                var token = Request.Headers["Authorization"];
                Ret retToken = masterModel.CheckToken(token);
                // CheckAceess is evaluated even when the token turns out to be expired, because
                // both checks run before the decision below.
                Ret permission = masterModel.CheckAceess(true);

                // Token expiry takes precedence over permission. An expired token returns
                // retToken, a live token with permission.status true runs model.GetAll(), and any
                // other case returns the permission result.
                Ret res = retToken.IstokenExpired == true ? retToken : (permission.status == true ? model.GetAll() : permission);

                // tOvered is true only on the expired-token branch, which lets a client
                // distinguish expiry from a permission refusal, where it is false.
                return Ok(new { Status = res.status, tOvered = retToken.IstokenExpired == true, Message = res.message, data = res.data });
            }
            catch (Exception err)
            {
                // Status becomes the string "Error" here instead of res.status. Concatenating the
                // exception calls its ToString, so the message carries the exception type, its
                // text and the stack trace.
                return Ok(new { Status = "Error", Message = "Failed to load data. Error: " + (err.InnerException ?? err) });
            }

        }
        [HttpPost]
        [Route("GetAllAccessLinks")]
        public IActionResult GetAllAccessLinks(OnlyId onlyId )
        {
            try
            {
                var token = Request.Headers["Authorization"];
                Ret retToken = masterModel.CheckToken(token);
                Ret permission = masterModel.CheckAceess(true);

                // Only onlyId.Id reaches the model, and only after both gates pass.
                Ret res = retToken.IstokenExpired == true ? retToken : (permission.status == true ? model.GetAllAccessLinks(onlyId.Id) : permission);

                return Ok(new { Status = res.status, tOvered = retToken.IstokenExpired == true, Message = res.message, data = res.data });
            }
            catch (Exception err)
            {
                return Ok(new { Status = "Error", Message = "Failed to load data. Error: " + (err.InnerException ?? err) });
            }

        }

        [HttpPost]
        [Route("UpdateGroupToUser")]
        public IActionResult UpdateGroupToUser(GroupAssign entity)
        {
            try
            {
                var token = Request.Headers["Authorization"];
                Ret retToken = masterModel.CheckToken(token);
                Ret permission = masterModel.CheckAceess(true);

                Ret res = retToken.IstokenExpired == true ? retToken : (permission.status == true ? model.UpdateGroupToUser(entity) : permission);

                return Ok(new { Status = res.status, tOvered = retToken.IstokenExpired == true, Message = res.message, data = res.data });
            }
            catch (Exception err)
            {
                return Ok(new { Status = "Error", Message = "Failed to load data. Error: " + (err.InnerException ?? err) });
            }
        }

        [HttpPost]
        [Route("GetAllAccessLinksByUser")]
        public IActionResult GetAllAccessLinksByUser()   
        {
            try
            {
                var token = Request.Headers["Authorization"];
                Ret retToken = masterModel.CheckToken(token);
                Ret permission = masterModel.CheckAceess(true);

                // The user id comes from the data returned by CheckToken rather than from the
                // request. If that data is null, the access throws and the catch reports "Error".
                Ret res = retToken.IstokenExpired == true ? retToken : (permission.status == true ?  model.GetAllAccessLinksByUser(retToken.data.UserId) : permission);

                return Ok(new { Status = res.status, tOvered = retToken.IstokenExpired == true, Message = res.message, data = res.data });
            }
            catch (Exception err)
            {
                return Ok(new { Status = "Error", Message = "Failed to load data. Error: " + (err.InnerException ?? err) });
            }

        }
        [HttpPost]
        [Route("UpdateStatus")]
        public IActionResult UpdateStatus(UserAccessLevelEntitycs entity)
        {
            try
            {
                var token = Request.Headers["Authorization"];
                Ret retToken = masterModel.CheckToken(token);
                Ret permission = masterModel.CheckAceess(true);

                Ret res = retToken.IstokenExpired == true ? retToken : (permission.status == true ? model.UpdateStatus(entity) : permission);

                return Ok(new { Status = res.status, tOvered = retToken.IstokenExpired == true, Message = res.message, data = res.data });
            }
            catch (Exception err)
            {
                return Ok(new { Status = "Error", Message = "Failed to load data. Error: " + (err.InnerException ?? err) });
            }


        }

        [HttpPost]
        [Route("GetAssignedDetailsByUser")]
        public IActionResult GetAssignedDetailsByUser() 
        {
            try
            {
                var token = Request.Headers["Authorization"];
                Ret retToken = masterModel.CheckToken(token);
                Ret permission = masterModel.CheckAceess(true);

                // Nothing from the token or the request is passed to the model.
                Ret res = retToken.IstokenExpired == true ? retToken : (permission.status == true ? model.GetAssignedDetailsByUser() : permission);

                return Ok(new { Status = res.status, tOvered = retToken.IstokenExpired == true, Message = res.message, data = res.data });
            }
            catch (Exception err)
            {
                return Ok(new { Status = "Error", Message = "Failed to load data. Error: " + (err.InnerException ?? err) });
            }


        }


        [HttpPost]
        [Route("GetInvoiceSummary")]
        public IActionResult GetInvoiceSummary() 
        {
            try
            {
                var token = Request.Headers["Authorization"];
                Ret retToken = masterModel.CheckToken(token);
                Ret permission = masterModel.CheckAceess(true);

                // The invoice summary uses the same expiry-then-permission gate as the group
                // endpoints.
                Ret res = retToken.IstokenExpired == true ? retToken : (permission.status == true ? model.GetInvoiceSummary() : permission);

                return Ok(new { Status = res.status, tOvered = retToken.IstokenExpired == true, Message = res.message, data = res.data });
            }
            catch (Exception err)
            {
                return Ok(new { Status = "Error", Message = "Failed to load data. Error: " + (err.InnerException ?? err) });
            }


        }

        [HttpPost]
        [Route("GetInvoiceService")]
        public IActionResult GetInvoiceService() 
        {
            try
            {
                var token = Request.Headers["Authorization"];
                Ret retToken = masterModel.CheckToken(token);
                Ret permission = masterModel.CheckAceess(true);

                // This is the last endpoint and repeats the same pattern. The model call takes no
                // arguments, so any filtering can only happen inside the model.
                Ret res = retToken.IstokenExpired == true ? retToken : (permission.status == true ? model.GetInvoiceService() : permission);

                return Ok(new { Status = res.status, tOvered = retToken.IstokenExpired == true, Message = res.message, data = res.data });
            }
            catch (Exception err)
            {
                return Ok(new { Status = "Error", Message = "Failed to load data. Error: " + (err.InnerException ?? err) });
            }
        }
    }
}
