/*
 * Serves speciality records through POST endpoints under api/Speciality, each wrapping a
 * SpecialityModel call in one envelope of status, tokenExpired, message and data. Most endpoints
 * pass the Authorization header to CheckToken, and an expired token short-circuits the model call.
 * Save and UpdateStatus also need CheckAceess to pass and hand the token check's data to the
 * model. GetAllWithoutToken reads no header.
 */
using DORNEVIO.Entities;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using System;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class SpecialityController : ControllerBase
    {
        /// <summary>
        /// Both helpers are created with the controller instance, and ASP.NET Core builds a
        /// controller per request by default, so they are not shared across requests.
        /// </summary>
        SpecialityModel model = new SpecialityModel();
        Helpers.MasterModel masterModel = new Helpers.MasterModel();

        [HttpPost]
        [Route("Save")]
        public IActionResult Save(SpecialityEntity entity)
        {
            try
            {
                // A missing header converts to a null string here, which goes to CheckToken
                // unchanged.
                string token = Request.Headers["Authorization"];
                Ret cs = masterModel.CheckToken(token);
                Ret acccheck = masterModel.CheckAceess(true);
                // Order of precedence: an expired token wins, then a failed access check, and Save
                // runs only when both pass, receiving the token check's data. The access check
                // still runs for an expired token, but its result is then discarded.
                Ret result = cs.IstokenExpired == true ? cs : acccheck.status ? model.Save(entity, cs.data) : acccheck;
                // tokenExpired is true only when IstokenExpired is exactly true, and any other
                // value reports false. The envelope goes out as HTTP 200 whatever result.status
                // holds.
                return Ok(new { status = result.status, tokenExpired = cs.IstokenExpired == true ? cs.IstokenExpired : false, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                // Failures still return HTTP 200, so clients must read status rather than the HTTP
                // code. With no inner exception, the message names the exception itself.
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("GetById")]
        public IActionResult GetById(OnlyId obj)
        {
            try
            {
                string token = Request.Headers["Authorization"];
                Ret cs = masterModel.CheckToken(token);
                // The ternary short-circuits, so obj.Id is read only for a non-expired token.
                // Reads apply no access check.
                Ret result = cs.IstokenExpired == true ? cs : model.GetById(obj.Id);
                return Ok(new { status = result.status, tokenExpired = cs.IstokenExpired == true ? cs.IstokenExpired : false, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("GetAll")]
        public IActionResult GetAll()
        {
            try
            {
                string token = Request.Headers["Authorization"];
                Ret cs = masterModel.CheckToken(token);
                Ret result = cs.IstokenExpired == true ? cs : model.GetAll();
                return Ok(new { status = result.status, tokenExpired = cs.IstokenExpired == true ? cs.IstokenExpired : false, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("GetAllWithoutToken")]
        public IActionResult GetAllWithoutToken(OnlyId obj)
        {
            try
            {
                Ret result = model.GetAllWithoutToken();
                // No header is read, so tokenExpired is fixed at false.
                return Ok(new { status = result.status, tokenExpired = false, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("UpdateStatus")]
        public IActionResult UpdateStatus(StatusUpdate entity)
        {
            try
            {
                string token = Request.Headers["Authorization"];
                Ret cs = masterModel.CheckToken(token);
                Ret acccheck = masterModel.CheckAceess(true);
                // This uses the same precedence as Save: expired token, then access check, then
                // UpdateStatus with the token check's data.
                Ret result = cs.IstokenExpired == true ? cs : acccheck.status ? model.UpdateStatus(entity, cs.data) : acccheck;
                return Ok(new { status = result.status, tokenExpired = cs.IstokenExpired == true ? cs.IstokenExpired : false, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
    }
}
