/*
 * Exposes vehicle type records over HTTP POST under api/VehicleType and hands the real work to
 * VehicleTypeModel. Each action except Active reads the Authorization header and asks MasterModel
 * to check the token. Save and UpdateStatus also ask for an access check before changing data.
 * Every action replies with HTTP 200 and a status, IstokenExpired, message and data shape. Caught
 * exceptions also come back as HTTP 200, but with an Error and Description shape instead.
 */
using System;
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Mvc;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]

    public class VehicleTypeController : ControllerBase
    {
        /// <summary>
        /// Both models are created with each controller instance, so the actions here share no
        /// state beyond one instance.
        /// </summary>
        VehicleTypeModel model = new VehicleTypeModel();
        MasterModel masterModel = new MasterModel();
        [HttpPost, Route("Save")]
        public IActionResult Save(VehicleTypeEntity entity)
        {
            try
            {
                // The header's raw value is cast to string; this is null when the header is
                // absent.
                string requestToken = (string)Request.Headers["Authorization"];
                Ret tokencheck = masterModel.CheckToken(requestToken);
                Ret authentication = masterModel.CheckAceess(true);
                // An expired token wins: its own Ret is returned. Otherwise a false access status
                // returns the access Ret, and only when both pass is the token check's data handed
                // to model.Save.
                Ret jObject = tokencheck.IstokenExpired != true ? (authentication.status == true ? model.Save(entity, tokencheck.data) : authentication) : tokencheck;
                // Clients must read the status field to detect failure, because the HTTP code is
                // 200 either way.
                return Ok(new { status = jObject.status, IstokenExpired = tokencheck.IstokenExpired == true, message = jObject.message, data = jObject.data });
            }
            catch (Exception ex)
            {
                // The inner exception is reported when present; otherwise the caught exception is,
                // converted to text by string concatenation.
                return Ok(new { Error = "Error", Description = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost, Route("GetById")]
        public IActionResult GetById(OnlyId obj)
        {
            try
            {
                string requestToken = (string)Request.Headers["Authorization"];
                Ret tokencheck = masterModel.CheckToken(requestToken);

                // Reading needs only a live token, with no access check.
                Ret jObject = tokencheck.IstokenExpired != true ? model.GetById(obj.Id) : tokencheck;
                return Ok(new { status = jObject.status, IstokenExpired = tokencheck.IstokenExpired == true, message = jObject.message, data = jObject.data });
            }

            catch (Exception ex)
            {
                return Ok(new { Error = "Error", Description = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost, Route("GetAll")]
        public IActionResult GetAll()
        {
            try
            {
                string requestToken = (string)Request.Headers["Authorization"];
                Ret tokencheck = masterModel.CheckToken(requestToken);

                Ret jObject = tokencheck.IstokenExpired != true ? model.GetAll() : tokencheck;
                return Ok(new { status = jObject.status, IstokenExpired = tokencheck.IstokenExpired == true, message = jObject.message, data = jObject.data });
            }

            catch (Exception ex)
            {
                return Ok(new { Error = "Error", Description = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost, Route("Active")]
        public IActionResult Active(OnlyId obj)
        {
            try
            {
                // This action checks no token, so IstokenExpired is always reported false, and the
                // posted id is not passed on.
                Ret jObject = model.Active();
                return Ok(new { status = jObject.status, IstokenExpired = false, message = jObject.message, data = jObject.data });
            }

            catch (Exception ex)
            {
                return Ok(new { Error = "Error", Description = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost, Route("UpdateStatus")]
        public IActionResult UpdateStatus(StatusUpdate entity)
        {
            try
            {
                string requestToken = (string)Request.Headers["Authorization"];
                Ret tokencheck = masterModel.CheckToken(requestToken);
                Ret authentication = masterModel.CheckAceess(true);
                // This uses the same choice order as Save: token expiry first, then access, then
                // the model call.
                Ret jObject = tokencheck.IstokenExpired != true ? (authentication.status == true ? model.UpdateStatus(entity, tokencheck.data) : authentication) : tokencheck;
                return Ok(new { status = jObject.status, IstokenExpired = tokencheck.IstokenExpired == true, message = jObject.message, data = jObject.data });
            }
            catch (Exception ex)
            {
                return Ok(new { Error = "Error", Description = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
    }
}
