/*
 * Exposes appointment endpoints that all pass through the same gate. Each one reads the
 * Authorization header, checks it with masterModel.CheckToken, checks access with
 * masterModel.CheckAceess(true), and only then calls the matching method on model. Both checks run
 * on every request before the result is chosen, so each is evaluated even when the token has
 * already been found expired. Every outcome, including an exception from any step or from the
 * model call, is returned as HTTP 200, with success or failure carried inside the JSON envelope.
 */
using System;
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace DORNEVIO.Controllers
{
    public partial class AppointmentController : ControllerBase
    {
        /// <summary>
        /// Returns revenue data for the filter in the request; unlike most endpoints here, it gives
        /// the model no token data.
        /// </summary>
        [HttpPost]
        [Route("GetAppointmentRevenue")]
        public IActionResult GetAppointmentRevenue(AppointmentRevenue entity)
        {
            try
            {
                // The header indexer does not throw when the header is absent; the cast then
                // yields null, and CheckToken decides how to treat it.
                string token = (string)Request.Headers["Authorization"];
                // The Ret from CheckToken carries the expiry flag and, in data, the value that
                // several endpoints pass on to the model.
                Ret tokenData = masterModel.CheckToken(token);
                // CheckAceess receives no token and runs regardless of the token result, so its
                // outcome matters only when the token is not expired.
                Ret loginData = masterModel.CheckAceess(true);
                // The nested conditional ranks the outcomes: an expired token wins, then a failed
                // access check, and only a live token with access reaches the model. For example,
                // IstokenExpired = null with loginData.status = false returns loginData, while
                // IstokenExpired = true returns tokenData whatever loginData holds.
                Ret data = tokenData.IstokenExpired != true ? loginData.status == true ? model.GetAppointmentRevenue(entity) : loginData : tokenData;
                // IstokenExpired is nullable, so null is reported as false. This flag always comes
                // from the token check, even when Message and Data come from the access check or
                // the model.
                return Ok(new { IsSuccess = data.status, IsTokenExpired = tokenData.IstokenExpired ?? false, Message = data.message, Data = data.data });
            }
            catch (Exception ex)
            {
                // In this branch IsSuccess is the string "Error" instead of a boolean, so clients
                // must handle both types. The Data field is left out. The message names the inner
                // exception, or the exception itself when it has none.
                return Ok(new { IsSuccess = "Error", Message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        /// <summary>
        /// Saves appointments from the JSON wrapper and passes tokenData.data with it, so whatever
        /// CheckToken stores in data is the caller context the save receives.
        /// </summary>
        [HttpPost]
        [Route("SaveNewAppointments")]
        public IActionResult SaveNewAppointments(JsonEntity je)
        {
            try
            {
                string token = (string)Request.Headers["Authorization"];
                Ret tokenData = masterModel.CheckToken(token);
                Ret loginData = masterModel.CheckAceess(true);
                Ret data = tokenData.IstokenExpired != true ? loginData.status == true ? model.SaveNewAppointments(je, tokenData.data)
                    : loginData : tokenData;
                return Ok(new { IsSuccess = data.status, IsTokenExpired = tokenData.IstokenExpired ?? false, Message = data.message, Data = data.data });
            }
            catch (Exception ex)
            {
                // Besides Data, this branch also omits IsTokenExpired, so clients cannot read the
                // expiry flag from an exception response.
                return Ok(new { IsSuccess = "Error", Message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        /// <summary>
        /// Takes no body; the token's data is the only input the model receives.
        /// </summary>
        [HttpPost]
        [Route("NewGetAll")]
        public IActionResult NewGetAll()
        {
            try
            {
                string token = (string)Request.Headers["Authorization"];
                Ret tokenData = masterModel.CheckToken(token);
                Ret loginData = masterModel.CheckAceess(true);
                Ret data = tokenData.IstokenExpired != true ? loginData.status == true ? model.NewGetAll(tokenData.data)
                    : loginData : tokenData;
                return Ok(new { IsSuccess = data.status, IsTokenExpired = tokenData.IstokenExpired ?? false, Message = data.message, Data = data.data });
            }
            catch (Exception ex)
            {
                return Ok(new { IsSuccess = "Error", Message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        /// <summary>
        /// Fetches one record by the Id in the body without any token data, so the model sees no
        /// caller context for this read.
        /// </summary>
        [HttpPost]
        [Route("NewGetById")]
        public IActionResult NewGetById(OnlyId onlyId)
        {
            try
            {
                string token = (string)Request.Headers["Authorization"];
                Ret tokenData = masterModel.CheckToken(token);
                Ret loginData = masterModel.CheckAceess(true);
                Ret data = tokenData.IstokenExpired != true ? loginData.status == true ? model.NewGetById(onlyId.Id) : loginData : tokenData;
                return Ok(new { IsSuccess = data.status, IsTokenExpired = tokenData.IstokenExpired ?? false, Message = data.message, Data = data.data });
            }
            catch (Exception ex)
            {
                return Ok(new { IsSuccess = "Error", Message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        /// <summary>
        /// Uses the same gate, but the model receives both the requested Id and the token data.
        /// </summary>
        [HttpPost]
        [Route("GetConfirmedServices")]
        public IActionResult GetConfirmedServices(OnlyId id)
        {
            try
            {
                string token = (string)Request.Headers["Authorization"];
                Ret tokenData = masterModel.CheckToken(token);
                Ret loginData = masterModel.CheckAceess(true);
                Ret data = tokenData.IstokenExpired != true ? loginData.status == true ? model.GetConfirmedServices(id.Id, tokenData.data) : loginData : tokenData;
                return Ok(new { IsSuccess = data.status, IsTokenExpired = tokenData.IstokenExpired ?? false, Message = data.message, Data = data.data });
            }
            catch (Exception ex)
            {
                return Ok(new { IsSuccess = "Error", Message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        /// <summary>
        /// Has no body; the model is given only the token data.
        /// </summary>
        [HttpPost]
        [Route("GetCancelledServices")]
        public IActionResult GetCancelledServices()
        {
            try
            {
                string token = (string)Request.Headers["Authorization"];
                Ret tokenData = masterModel.CheckToken(token);
                Ret loginData = masterModel.CheckAceess(true);
                Ret data = tokenData.IstokenExpired != true ? loginData.status == true ? model.GetCancelledServices(tokenData.data) : loginData : tokenData;
                return Ok(new { IsSuccess = data.status, IsTokenExpired = tokenData.IstokenExpired ?? false, Message = data.message, Data = data.data });
            }
            catch (Exception ex)
            {
                return Ok(new { IsSuccess = "Error", Message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        /// <summary>
        /// Like NewGetById, this passes only the Id to the model and leaves out the token data.
        /// </summary>
        [HttpPost]
        [Route("GetAppointmentServiceById")]
        public IActionResult GetAppointmentServiceById(OnlyId onlyId)
        {
            try
            {
                string token = (string)Request.Headers["Authorization"];
                Ret tokenData = masterModel.CheckToken(token);
                Ret loginData = masterModel.CheckAceess(true);
                Ret data = tokenData.IstokenExpired != true ? loginData.status == true ? model.GetAppointmentServiceById(onlyId.Id) : loginData : tokenData;
                return Ok(new { IsSuccess = data.status, IsTokenExpired = tokenData.IstokenExpired ?? false, Message = data.message, Data = data.data });
            }
            catch (Exception ex)
            {
                return Ok(new { IsSuccess = "Error", Message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        /// <summary>
        /// Follows the same pattern as SaveNewAppointments: the JSON wrapper and the token data go
        /// together to the model.
        /// </summary>
        [HttpPost]
        [Route("SaveScheduleServices")]
        public IActionResult SaveScheduleServices(JsonEntity je)
        {
            try
            {
                string token = (string)Request.Headers["Authorization"];
                Ret tokenData = masterModel.CheckToken(token);
                Ret loginData = masterModel.CheckAceess(true);
                Ret data = tokenData.IstokenExpired != true ? loginData.status == true ? model.SaveScheduleServices(je, tokenData.data)
                    : loginData : tokenData;
                return Ok(new { IsSuccess = data.status, IsTokenExpired = tokenData.IstokenExpired ?? false, Message = data.message, Data = data.data });
            }
            catch (Exception ex)
            {
                return Ok(new { IsSuccess = "Error", Message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        /// <summary>
        /// Passes the JSON wrapper and the token data to model.UpdateStartArrivalTime. The gate
        /// ranking and response shape match every other endpoint in this class.
        /// </summary>
        [HttpPost]
        [Route("UpdateStartArrivalTime")]
        public IActionResult UpdateStartArrivalTime(JsonEntity je)
        {
            try
            {
                string token = (string)Request.Headers["Authorization"];
                Ret tokenData = masterModel.CheckToken(token);
                Ret loginData = masterModel.CheckAceess(true);
                Ret data = tokenData.IstokenExpired != true ? loginData.status == true ? model.UpdateStartArrivalTime(je, tokenData.data)
                    : loginData : tokenData;
                return Ok(new { IsSuccess = data.status, IsTokenExpired = tokenData.IstokenExpired ?? false, Message = data.message, Data = data.data });
            }
            catch (Exception ex)
            {
                return Ok(new { IsSuccess = "Error", Message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
    }
}
