/*
 * Serves medicine category records through four POST actions built on the same gate. MasterModel
 * first checks the Authorization token and the access. MedicineCategoryModel is reached only when
 * the token is still valid and access is granted; otherwise the failing Ret is returned as is. All
 * replies, errors included, go out as HTTP 200 with status, IstokenExpired, message and data in
 * the body. Clients therefore tell success from failure by the body fields alone.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Mvc;
using Serilog;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class MedicineCategoryController : Controller
    {
        /// <summary>
        /// New model objects come with each controller instance, and no data is shared through them
        /// across requests.
        /// </summary>
        MedicineCategoryModel model = new MedicineCategoryModel();
        MasterModel masterModel = new MasterModel();
        [HttpPost]
        [Route("Save")]
        public IActionResult Save(MedicineCategoryEntity entity)
        {
            try
            {
                string token = Request.Headers["Authorization"];
                // Rejects a request with no Authorization header at once; this reply has only
                // status and message.
                if (token == null)
                {
                    return Ok(new { status = false, message = "Unauthorized access!" });
                }
                var tokenResult = masterModel.CheckToken(token);
                // Both checks are evaluated before the choice below, so the access check runs even
                // for an expired token.
                var permission = masterModel.CheckAceess();
                // An expired token returns tokenResult, a denied access returns permission, and
                // only a valid token with granted access saves. The token check's data is passed
                // to the save as its second argument. For example, a valid token with denied
                // access returns permission's status and message.
                Ret ret = tokenResult.IstokenExpired == true ? tokenResult : permission.status == true ? model.Save(entity, tokenResult.data) : permission;
                return Ok(new { status = ret.status, IstokenExpired = tokenResult.IstokenExpired == true, message = ret.message, data= ret.data });
            }
            catch (Exception e)
            {
                // status becomes the string "Error" here, not true or false. The text of the inner
                // exception, or of the exception itself, is appended to the message.
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }
        [HttpPost]
        [Route("GetById")]
        public IActionResult GetById(OnlyId obj)
        {
            try
            {
                string token = Request.Headers["Authorization"];
                if (token == null)
                {
                    return Ok(new { status = false, message = "Unauthorized access!" });
                }
                var tokenResult = masterModel.CheckToken(token);
                var permission = masterModel.CheckAceess();
                // Only obj.Id is passed on, and only after both checks pass.
                var ret = tokenResult.IstokenExpired == true ? tokenResult : permission.status == true ? model.GetById(obj.Id) : permission;
                return Ok(new { status = ret.status, IstokenExpired = tokenResult.IstokenExpired == true, message = ret.message, data = ret.data });
            }
            catch (Exception e)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }
        [HttpPost]
        [Route("GetAll")]
        public IActionResult GetAll(OnlyId onlyId)
        {
            try
            {
                // No null check guards this action, so a missing header is handed to CheckToken
                // directly.
                string token = Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(token);
                var permission = masterModel.CheckAceess();
                var ret = tokenResult.IstokenExpired == true ? tokenResult : permission.status == true ? model.GetAll(onlyId.Id) : permission;
                return Ok(new { status = ret.status, IstokenExpired = tokenResult.IstokenExpired == true, message = ret.message, data = ret.data });
            }
            catch (Exception e)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }
        [HttpPost]
        [Route("UpdateStatus")]
        public IActionResult UpdateStatus(StatusUpdate entity)
        {
            try
            {
                string token = Request.Headers["Authorization"];
                if (token == null)
                {
                    return Ok(new { status = false, message = "Unauthorized access!" });
                }
                var tokenResult = masterModel.CheckToken(token);
                var permission = masterModel.CheckAceess();
                // Unlike Save, no token data goes to the model; the StatusUpdate body is passed as
                // received.
                var ret = tokenResult.IstokenExpired == true ? tokenResult : permission.status == true ? model.UpdateStatus(entity) : permission;
                return Ok(new { status = ret.status, IstokenExpired = tokenResult.IstokenExpired == true, message = ret.message, data = ret.data });
            }
            catch (Exception e)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }
    }
}
