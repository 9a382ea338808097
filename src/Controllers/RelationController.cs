/*
 * Serves relation records through POST endpoints that mostly mirror the portfolio ones, each
 * wrapping RelationModel results in a 200 OK with status, tokenexpired, message and data. Save and
 * UpdateStatus check both the token and the access flag, the read endpoints check only the token,
 * and Active checks neither. Errors are caught per action and reported as status "Error" with the
 * exception text.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

namespace DORNEVIO.Controllers
{

    [Route("api/[controller]")]
    [ApiController]
    public class RelationController : ControllerBase
    {
        /// <summary>
        /// Created per controller instance alongside the MasterModel used for token and access
        /// checks.
        /// </summary>
        RelationModel model = new RelationModel();
        MasterModel masterModel = new MasterModel();


        [HttpPost]
        [Route("Save")]
        public IActionResult Save(RelationEntity entity)
        {
            try
            {
                string jwt = (string)Request.Headers["Authorization"];
                Ret tokenret = masterModel.CheckToken(jwt);
                Ret ret = masterModel.CheckAceess(true);
                // An expired token returns the token result, a failed CheckAceess returns its own
                // result, otherwise Save runs with the token check's data; a null expiry flag
                // counts as not expired.
                Ret retdata = (tokenret.IstokenExpired ?? false) ? tokenret : ret.status ? model.Save(entity, tokenret.data) : ret;
                return Ok(new { status = retdata.status, tokenexpired = tokenret.IstokenExpired == true ? true : false, message = retdata.message, data = retdata.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }


        [HttpPost]
        [Route("GetById")]
        public IActionResult GetById(OnlyId obj)
        {
            try
            {
                string jwt = (string)Request.Headers["Authorization"];
                Ret tokenret = masterModel.CheckToken(jwt);
                // Only the token is checked here; CheckAceess is not called, so any unexpired
                // token reaches GetById.
                Ret ret = (tokenret.IstokenExpired ?? false) ? tokenret : model.GetById(obj.Id);
                return Ok(new { status = ret.status, tokenexpired = tokenret.IstokenExpired == true ? true : false, message = ret.message, data = ret.data });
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
                string jwt = (string)Request.Headers["Authorization"];
                Ret tokenret = masterModel.CheckToken(jwt);
                // Same token-only gating as GetById, returning the full list when the token is not
                // expired.
                Ret ret = (tokenret.IstokenExpired ?? false) ? tokenret : model.GetAll();
                return Ok(new { status = ret.status, tokenexpired = tokenret.IstokenExpired == true ? true : false, message = ret.message, data = ret.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("Active")]
        public IActionResult Active(OnlyId obj)
        {
            try
            {
                // Reads no Authorization header and ignores the posted Id, always reporting
                // tokenexpired as false.
                Ret ret = model.Active();
                return Ok(new { status = ret.status, tokenexpired = false, message = ret.message, data = ret.data });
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
                string jwt = (string)Request.Headers["Authorization"];
                Ret tokenret = masterModel.CheckToken(jwt);
                Ret ret = masterModel.CheckAceess(true);
                // Same three-way gating as Save, forwarding the token check's data along with the
                // status change.
                Ret retdata = (tokenret.IstokenExpired ?? false) ? tokenret : ret.status ? model.UpdateStatus(entity, tokenret.data) : ret;
                return Ok(new { status = retdata.status, tokenexpired = tokenret.IstokenExpired == true ? true : false, message = retdata.message, data = retdata.data });
            }
            catch (Exception ex)
            {
                // The exception object is concatenated, so its full ToString output, including
                // stack trace, is returned.
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }

        }

    }
}
