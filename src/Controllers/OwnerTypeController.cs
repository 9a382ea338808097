/*
 * Exposes owner-type operations as POST endpoints under api/OwnerType. Each endpoint except Active
 * reads the Authorization header, checks it through MasterModel, and calls OwnerTypeModel only
 * when the token is not flagged expired. Save and UpdateStatus also need CheckAceess(true) to
 * succeed, and pass the token check's data into the model call. Every endpoint wraps the resulting
 * Ret as status, istokenExpired, message and data, and answers HTTP 200 even when the call fails.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Mvc;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class OwnerTypeController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so both models are fresh for
        /// each call.
        /// </summary>
        OwnerTypeModel model = new OwnerTypeModel();
        MasterModel masterModel = new MasterModel();

        [HttpPost]
        [Route("Save")]
        public IActionResult Save(OwnerTypeEntity entity)
        {
            try
            {
                string TokenValue = Request.Headers["Authorization"];

                Ret tokenCheck = masterModel.CheckToken(TokenValue);
                // This runs even when the token is expired; its result is then discarded by the
                // choice below.
                Ret accessCheck = masterModel.CheckAceess(true);

                // Precedence: an expired token returns the token check's Ret. Otherwise a passing
                // access check calls Save with the token's data, and a failing one returns the
                // access check's Ret.
                Ret ret = tokenCheck.IstokenExpired == true ? tokenCheck : accessCheck.status ? model.Save(entity, tokenCheck.data) : accessCheck;

                // istokenExpired is true only when the token check flagged expiry, so clients can
                // tell expiry apart from other failures.
                return Ok(new
                {
                    status = ret.status,
                    istokenExpired = tokenCheck.IstokenExpired == true,
                    message = ret.message,
                    data = ret.data,
                });
            }
            catch (Exception ex)
            {
                // The error text uses the inner exception when there is one, otherwise the caught
                // exception. It still returns 200, so clients must look for Error.
                return Ok(new { Error = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("GetById")]
        public IActionResult GetById(OnlyId obj)
        {
            try
            {
                string TokenValue = Request.Headers["Authorization"];

                Ret tokenCheck = masterModel.CheckToken(TokenValue);
                // Only the token is checked here, not access. Because the ternary short-circuits,
                // obj.Id is read only for a live token, and a null obj is caught below.
                Ret ret = tokenCheck.IstokenExpired == true ? tokenCheck : model.GetById(obj.Id);

                return Ok(new
                {
                    status = ret.status,
                    istokenExpired = tokenCheck.IstokenExpired == true,
                    message = ret.message,
                    data = ret.data,
                });
            }
            catch (Exception ex)
            {
                return Ok(new { Error = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("GetAll")]
        public IActionResult GetAll()
        {
            try
            {
                string TokenValue = Request.Headers["Authorization"];

                Ret tokenCheck = masterModel.CheckToken(TokenValue);
                // GetAll follows the same token-only path as GetById.
                Ret ret = tokenCheck.IstokenExpired == true ? tokenCheck : model.GetAll();

                return Ok(new
                {
                    status = ret.status,
                    istokenExpired = tokenCheck.IstokenExpired == true,
                    message = ret.message,
                    data = ret.data,
                });
            }
            catch (Exception ex)
            {
                return Ok(new { Error = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("Active")]
        public IActionResult Active(OnlyId obj)
        {
            try
            {
                // Active ignores obj and reads no header, so it runs without any token, and
                // istokenExpired is always false.
                Ret ret = model.Active();

                return Ok(new
                {
                    status = ret.status,
                    istokenExpired = false,
                    message = ret.message,
                    data = ret.data,
                });
            }
            catch (Exception ex)
            {
                return Ok(new { Error = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("UpdateStatus")]
        public IActionResult UpdateStatus(StatusUpdate entity)
        {
            try
            {
                string TokenValue = Request.Headers["Authorization"];

                Ret tokenCheck = masterModel.CheckToken(TokenValue);
                Ret accessCheck = masterModel.CheckAceess(true);

                // This uses the same precedence as Save, with UpdateStatus receiving the token's
                // data.
                Ret ret = tokenCheck.IstokenExpired == true ? tokenCheck : accessCheck.status ? model.UpdateStatus(entity, tokenCheck.data) : accessCheck;

                return Ok(new
                {
                    status = ret.status,
                    istokenExpired = tokenCheck.IstokenExpired == true,
                    message = ret.message,
                    data = ret.data,
                });
            }
            catch (Exception ex)
            {
                return Ok(new { Error = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
    }
}
