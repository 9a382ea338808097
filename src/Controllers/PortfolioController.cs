/*
 * Exposes portfolio records over HTTP POST endpoints (save, fetch one, fetch all, add an image,
 * change status), each of which first checks the Authorization header and an access flag through
 * MasterModel before delegating to PortfolioModel. Every response is a 200 OK wrapping status,
 * message and data, so callers must read the status field rather than the HTTP code to detect
 * failure. Exceptions are caught per action and turned into the same 200 response with status set
 * to the string "Error".
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Serilog;

namespace DORNEVIO.Controllers
{

    [Route("api/[controller]")]
    [ApiController]
    public class PortfolioController : Controller
    {
        /// <summary>
        /// Both models are built with the controller instance, so each action shares them only
        /// within one request.
        /// </summary>
        PortfolioModel model = new PortfolioModel();
        MasterModel masterModel = new MasterModel();


        [HttpPost]
        [Route("Save")]
        public IActionResult Save(PortfolioEntity entity)
        {
            try
            {
                string jwt = (string)Request.Headers["Authorization"];
                Ret tokenret = masterModel.CheckToken(jwt);
                Ret ret = masterModel.CheckAceess(true);
                // Gating order: an expired token wins, then a failed access check, and only then
                // is the model called. IstokenExpired is nullable, so null counts as not expired;
                // e.g. null with access status true reaches model.Save, while true returns the
                // token result even if access passed. The data from the token check is handed to
                // Save.
                Ret retdata = (tokenret.IstokenExpired ?? false) ? tokenret : ret.status ? model.Save(entity, tokenret.data) : ret;
                // tokenexpired is forced to a plain bool so a null flag serialises as false.
                return Ok(new { status = retdata.status, tokenexpired = tokenret.IstokenExpired == true ? true : false, message = retdata.message, data = retdata.data });
            }
            catch (Exception ex)
            {
                // Concatenating the exception object uses its ToString, so the inner exception's
                // type, message and stack trace go into the response text.
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }


        [HttpPost]
        [Route("GetById")]
        public IActionResult GetById(OnlyId onlyid)
        {
            try
            {
                string jwt = (string)Request.Headers["Authorization"];
                Ret tokenret = masterModel.CheckToken(jwt);
                Ret ret = masterModel.CheckAceess(true);
                // Same expired-token and access gating as Save, but only the requested Id is
                // passed on, not the token data.
                var retdata = (tokenret.IstokenExpired ?? false) ? tokenret : ret.status ? model.GetById(onlyid.Id) : ret;
                return Ok(new { status = retdata.status, tokenexpired = tokenret.IstokenExpired == true ? true : false, message = retdata.message, data = retdata.data });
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
                Ret ret = masterModel.CheckAceess(true);
                // Takes no body; the header alone decides whether the full list is returned.
                var retdata = (tokenret.IstokenExpired ?? false) ? tokenret : ret.status ? model.GetAll() : ret;
                return Ok(new { status = retdata.status, tokenexpired = tokenret.IstokenExpired == true ? true : false, message = retdata.message, data = retdata.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("AddPortfolioImage")]
        public IActionResult AddPortfolioImage([FromForm] ProfilePhoto entity)
        {
            try
            {
                string token = (string)Request.Headers["Authorization"];
                Ret tokenResult = masterModel.CheckToken(token);
                Ret access = masterModel.CheckAceess(true);
                // Uses == true instead of ?? false, which gives the same outcome: only an explicit
                // true short-circuits to the token result.
                Ret ret = tokenResult.IstokenExpired == true ? tokenResult : access.status ? model.AddPortfolioImage(entity) : access;
                if (ret.status)
                {
                    // Both branches return the same shape, and the key here is IstokenExpired
                    // rather than tokenexpired as in the other actions.
                    return Ok(new { status = ret.status, IstokenExpired = tokenResult.IstokenExpired == true, message = ret.message, data = ret.data });
                }
                else
                {

                    return Ok(new { status = ret.status, IstokenExpired = tokenResult.IstokenExpired == true, message = ret.message, data = ret.data });
                }
            }
            catch (Exception ex)
            {
                // Unlike the other actions, this one logs through Serilog and returns only
                // ex.Message, not the full exception text.
                Log.Information("GetTermsConditions Config at " + DateTime.Now.ToString() + " message " + ex.Message);
                return Ok(new { status = "Error", message = "Failed to get data. Error: " + ex.Message });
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
                // Like Save, forwards the token check's data to the model together with the status
                // change.
                Ret retdata = (tokenret.IstokenExpired ?? false) ? tokenret : ret.status ? model.UpdateStatus(entity, tokenret.data) : ret;
                return Ok(new { status = retdata.status, tokenexpired = tokenret.IstokenExpired == true ? true : false, message = retdata.message, data = retdata.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }

        }

    }
}
