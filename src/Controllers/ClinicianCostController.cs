/*
 * Handles saving and listing clinician costs over HTTP POST, gating each call on MasterModel's
 * token check before ClinicianCostModel runs. Responses are always HTTP 200 carrying status,
 * IstokenExpired, message and data, so failures show only in the body.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Mvc;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ClinicianCostController : ControllerBase
    {
        private readonly ClinicianCostModel _model = new();
        private readonly MasterModel _masterModel = new();

        [HttpPost, Route("Save")]
        public IActionResult Save(ClinicianCostEntity entity)
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var tokenResult = _masterModel.CheckToken(token);
                var accessResult = _masterModel.CheckAceess(true);

                // An expired token returns tokenResult. Otherwise an access status of false
                // returns accessResult, else Save runs with the token's data. A null
                // IstokenExpired counts as not expired.
                Ret result = tokenResult.IstokenExpired != true
                    ? accessResult.status
                        ? _model.Save(entity, tokenResult.data)
                        : accessResult
                    : tokenResult;

                return Ok(new { result.status, IstokenExpired = tokenResult.IstokenExpired ?? false, result.message, result.data });
            }
            catch (Exception ex)
            {
                // Exceptions still return HTTP 200, with status set to the string "Error" and the
                // inner exception, if any, appended to the message.
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost, Route("GetAll")]
        public IActionResult GetAll(OnlyId objId)
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var tokenResult = _masterModel.CheckToken(token);

                // Only the token is checked here; CheckAceess is not consulted.
                var result = tokenResult.IstokenExpired != true
                    ? _model.GetAll(objId.Id)
                    : tokenResult;

                return Ok(new { result.status, IstokenExpired = tokenResult.IstokenExpired ?? false, result.message, result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
    }
}
