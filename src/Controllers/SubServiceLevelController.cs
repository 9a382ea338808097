/*
 * Serves sub service level records through POST endpoints under api/SubServiceLevel, using the
 * same flow as the speciality controller. Token-protected calls validate the Authorization header
 * through CheckToken and return its Ret unchanged when the token is expired. Save and UpdateStatus
 * also need CheckAceess to pass, and they receive the token check's data. GetAllWithoutToken reads
 * no header, and every handler returns through Ok, including when it catches an exception.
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
    public class SubServiceLevelController : ControllerBase
    {
        /// <summary>
        /// readonly fixes only the reference, and each controller instance gets its own model
        /// objects.
        /// </summary>
        private readonly SubServiceLevelModel _model = new SubServiceLevelModel();
        private readonly Helpers.MasterModel _masterModel = new Helpers.MasterModel();

        [HttpPost]
        [Route("Save")]
        public IActionResult Save(SubServiceLevelEntity entity)
        {
            try
            {
                string token = Request.Headers["Authorization"];
                Ret cs = _masterModel.CheckToken(token);
                Ret acccheck = _masterModel.CheckAceess(true);
                // An expired token takes precedence over a failed access check. When both pass,
                // Save receives the token check's data as its second argument.
                Ret result = cs.IstokenExpired == true ? cs : acccheck.status ? _model.Save(entity, cs.data) : acccheck;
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
                Ret cs = _masterModel.CheckToken(token);
                // GetAll checks only the token, not access rights.
                Ret result = cs.IstokenExpired == true ? cs : _model.GetAll();
                return Ok(new { status = result.status, tokenExpired = cs.IstokenExpired == true ? cs.IstokenExpired : false, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                // The concatenation calls ToString on the exception, so the client receives its
                // type, message and stack trace, not just the message. This error body has no
                // tokenExpired field.
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("GetAllWithoutToken")]
        public IActionResult GetAllWithoutToken(OnlyId obj)
        {
            try
            {
                Ret result = _model.GetAllWithoutToken();
                // tokenExpired is hard-coded false because no token is examined.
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
                Ret cs = _masterModel.CheckToken(token);
                Ret acccheck = _masterModel.CheckAceess(true);
                // When the token is expired, cs itself becomes the result, so the body carries
                // whatever message and data CheckToken returned.
                Ret result = cs.IstokenExpired == true ? cs : acccheck.status ? _model.UpdateStatus(entity, cs.data) : acccheck;
                return Ok(new { status = result.status, tokenExpired = cs.IstokenExpired == true ? cs.IstokenExpired : false, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
    }
}
