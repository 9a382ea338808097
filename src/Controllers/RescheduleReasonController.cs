/*
 * Exposes HTTP POST endpoints that save, fetch, list and change the status of reschedule reasons
 * through RescheduleReasonModel, replying 200 OK with status, IstokenExpired, message and data.
 * The guard differs by action: Save and UpdateStatus need a non-expired token and a granted access
 * check, GetById and GetAll need only a non-expired token, and Active checks neither. Save and
 * UpdateStatus pass the token's data to the model alongside the entity. Exceptions become a 200
 * reply with an error field and the exception text.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Mvc;
using System;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class RescheduleReasonController : ControllerBase
    {
        /// <summary>
        /// Created per controller instance, which ASP.NET Core makes anew for each request by
        /// default.
        /// </summary>
        RescheduleReasonModel model = new RescheduleReasonModel();
        MasterModel masterModel = new MasterModel();

        [HttpPost]
        [Route("Save")]
        public IActionResult Save(RescheduleReasonEntity entity)
        {
            try
            {
                string token = Request.Headers["Authorization"];
                Ret tokenData = masterModel.CheckToken(token);
                Ret res = masterModel.CheckAceess(true);

                // The expired token is checked first, then refused access; model.Save runs only
                // when both pass, with tokenData.data as its second argument.
                Ret result = tokenData.IstokenExpired == true
                    ? tokenData
                    : res.status
                        ? model.Save(entity, tokenData.data)
                        : res;

                return Ok(new
                {
                    status = result.status,
                    IstokenExpired = tokenData.IstokenExpired == true,
                    message = result.message,
                    data = result.data
                });
            }
            catch (Exception ex)
            {
                // The failure reply uses error instead of status, so callers reading status find
                // no such field.
                return Ok(new
                {
                    error = "Error",
                    message = "Failed to load data. Error: " + (ex.InnerException ?? ex)
                });
            }
        }

        [HttpPost]
        [Route("GetById")]
        public IActionResult GetById(OnlyId obj)
        {
            try
            {
                string token = Request.Headers["Authorization"];
                Ret tokenData = masterModel.CheckToken(token);
                // There is no access check here, so any caller whose token is not flagged expired
                // can read a reason by id.
                var result = tokenData.IstokenExpired == true ? tokenData : model.GetById(obj.Id);
                return Ok(new
                {
                    status = result.status,
                    IstokenExpired = tokenData.IstokenExpired == true,
                    message = result.message,
                    data = result.data
                });
            }
            catch (Exception ex)
            {
                return Ok(new
                {
                    error = "Error",
                    message = "Failed to load data. Error: " + (ex.InnerException ?? ex)
                });
            }
        }

        [HttpPost]
        [Route("GetAll")]
        public IActionResult GetAll()
        {
            try
            {
                string token = Request.Headers["Authorization"];
                Ret tokenData = masterModel.CheckToken(token);
                // This uses the same token-only guard as GetById.
                var result = tokenData.IstokenExpired == true ? tokenData : model.GetAll();
                return Ok(new
                {
                    status = result.status,
                    IstokenExpired = tokenData.IstokenExpired == true,
                    message = result.message,
                    data = result.data
                });
            }
            catch (Exception ex)
            {
                return Ok(new
                {
                    error = "Error",
                    message = "Failed to load data. Error: " + (ex.InnerException ?? ex)
                });
            }
        }
        [HttpPost]
        [Route("Active")]
        public IActionResult Active(OnlyId obj)
        {
            try
            {
                // This action reads no Authorization header and always reports IstokenExpired as
                // false; the id in the request body is not passed to the model.
                var result = model.Active();
                return Ok(new { status = result.status, IstokenExpired = false, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { error = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        [HttpPost]
        [Route("UpdateStatus")]
        public IActionResult UpdateStatus(StatusUpdate entity)
        {
            try
            {
                string token = Request.Headers["Authorization"];
                Ret tokenData = masterModel.CheckToken(token);
                Ret res = masterModel.CheckAceess(true);

                // The guard order is the same as in Save, and UpdateStatus also receives the
                // token's data.
                Ret result = tokenData.IstokenExpired == true
                    ? tokenData
                    : res.status
                        ? model.UpdateStatus(entity, tokenData.data)
                        : res;

                return Ok(new
                {
                    status = result.status,
                    IstokenExpired = tokenData.IstokenExpired == true,
                    message = result.message,
                    data = result.data
                });
            }
            catch (Exception ex)
            {
                return Ok(new
                {
                    error = "Error",
                    message = "Failed to load data. Error: " + (ex.InnerException ?? ex)
                });
            }
        }
    }
}
