using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Mvc;
using System;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class CancelReasonController : ControllerBase
    {
        /// <summary>
        /// MODEL OBJECT OF THE CONTROLLER 
        /// </summary>
        private readonly CancelReasonModel model = new CancelReasonModel();
        /// <summary>
        /// Controllers are created per request by default, so these models are not shared between
        /// calls.
        /// </summary>
        private readonly MasterModel masterModel = new MasterModel();

        /// <summary>
        /// CHECKS THE TOKEN AND THE ACCESS, THEN THE MODEL IS CALLED AND ACCESS THE Save FUNCTION.
        /// IF ANY ERROR THEN RETURNS AN Error MESSAGE.
        /// </summary>
        [Route("Save")]
        [HttpPost]
        public IActionResult Save([FromBody] CancelReasonEntity entity)
        {
            try
            {
                // A missing header becomes null after this cast, and multiple values become one
                // comma-joined string.
                var token = (string)Request.Headers["Authorization"];
                var token_status = masterModel.CheckToken(token);
                // This is evaluated before the branching, so it runs whether or not the token has
                // expired.
                var user_permission = masterModel.CheckAceess(true);
                // The model runs only when the token is not expired and access is granted.
                // Otherwise the Ret from whichever check failed is returned, and an expired token
                // is reported ahead of a permission failure.
                Ret ret = token_status.IstokenExpired != true ? user_permission.status ? model.Save(entity, token_status.data) : user_permission : token_status;
                // A null IstokenExpired is reported to the client as false.
                return Ok(new token<object, bool, string, object>(ret.status, token_status.IstokenExpired ?? false, ret.message, ret.data));
            }
            catch (Exception ex)
            {
                // Errors return HTTP 200 with an "Error" status in the body. The inner exception
                // is used when present, otherwise the outer one.
                return Ok(new token<string, string>("Error", "Failed to load data. Error: " + (ex.InnerException ?? ex)));
            }
        }

        /// <summary>
        /// CHECKS THE TOKEN, THEN THE MODEL IS CALLED AND ACCESS THE GetById FUNCTION WITH THE SEND DATA Id.
        /// IF ANY ERROR THEN RETURNS AN Error MESSAGE.
        /// </summary>
        [Route("GetById")]
        [HttpPost]
        public IActionResult GetById(OnlyId obj)
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var token_status = masterModel.CheckToken(token);
                // Only the token is checked here; no user access check runs before GetById.
                var ret = token_status.IstokenExpired != true ? model.GetById(obj.Id) : token_status;
                return Ok(new token<object, bool, string, object>(ret.status, token_status.IstokenExpired ?? false, ret.message, ret.data));
            }
            catch (Exception ex)
            {
                return Ok(new token<string, string>("Error", "Failed to load data. Error: " + (ex.InnerException ?? ex)));
            }
        }

        /// <summary>
        /// CHECKS THE TOKEN, THEN THE MODEL IS CALLED AND ACCESS THE GetAll FUNCTION.
        /// IF ANY ERROR THEN RETURNS AN Error MESSAGE.
        /// </summary>
        [Route("GetAll")]
        [HttpPost]
        public IActionResult GetAll()
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var token_status = masterModel.CheckToken(token);
                var ret = token_status.IstokenExpired != true ? model.GetAll() : token_status;
                return Ok(new token<object, bool, string, object>(ret.status, token_status.IstokenExpired ?? false, ret.message, ret.data));
            }
            catch (Exception ex)
            {
                return Ok(new token<string, string>("Error", "Failed to load data. Error: " + (ex.InnerException ?? ex)));
            }
        }

        /// <summary>
        /// MODEL IS CALLED AND ACCESS THE Active FUNCTION.
        /// IF ANY ERROR THEN RETURNS AN Error MESSAGE.
        /// </summary>
        [Route("Active")]
        [HttpPost]
        public IActionResult Active(OnlyId obj)
        {
            try
            {
                var ret = model.Active();
                // This action reads no token, so the expiry flag is always false. The posted Id is
                // not passed to Active.
                return Ok(new token<object, bool, string, object>(ret.status, false, ret.message, ret.data));
            }
            catch (Exception ex)
            {
                return Ok(new token<string, string>("Error", "Failed to load data. Error: " + (ex.InnerException ?? ex)));
            }
        }
        /// <summary>
        /// CHECKS THE TOKEN AND THE ACCESS, THEN THE MODEL IS CALLED AND ACCESS THE UpdateStatus FUNCTION.
        /// IF ANY ERROR THEN RETURNS AN Error MESSAGE.
        /// </summary>
        [Route("UpdateStatus")]
        [HttpPost]
        public IActionResult UpdateStatus(StatusUpdate entity)
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var token_status = masterModel.CheckToken(token);
                var user_permission = masterModel.CheckAceess(true);
                // The branching is the same as Save: an expired token wins, then the permission
                // result, and only then the model call with the token data.
                Ret ret = token_status.IstokenExpired != true ? user_permission.status ? model.UpdateStatus(entity, token_status.data) : user_permission : token_status;
                return Ok(new token<object, bool, string, object>(ret.status, token_status.IstokenExpired ?? false, ret.message, ret.data));
            }
            catch (Exception ex)
            {
                return Ok(new token<string, string>("Error", "Failed to load data. Error: " + (ex.InnerException ?? ex)));
            }
        }
    }
}
