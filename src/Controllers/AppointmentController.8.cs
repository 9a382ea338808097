/*
 * Exposes three POST endpoints that save, list and delete documents attached to appointments. Each
 * reads the authorization header and validates it with MasterModel.CheckToken. It calls the
 * matching AppointmentModel method only when the token is neither expired nor failed; otherwise it
 * returns the token result itself. Every reply is HTTP 200, with the outcome in the res, expired,
 * msg and data fields.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Net.Http.Headers;

namespace DORNEVIO.Controllers
{
    public partial class AppointmentController : ControllerBase
    {
        /// <summary>
        /// A fresh instance is made with each controller instance.
        /// </summary>
        AppointmentModel model = new AppointmentModel();
        MasterModel masterModel = new MasterModel();

        [HttpPost]
        [Route("SaveAppointmentDocuments")]
        public IActionResult SaveAppointmentDocuments([FromForm] AppointmentDocuments entity)
        {
            try
            {
                var authorizationHeader = (string)Request.Headers["authorization"]; //Correct authorization key
                var tokenresults = masterModel.CheckToken(authorizationHeader);
                // The token check's data is handed to the save call along with the form. A null
                // IstokenExpired is reported as expired = false.
                Ret data = (tokenresults.IstokenExpired == true || tokenresults.status == false) ? tokenresults : model.SaveAppointmentDocuments(entity, tokenresults.data);
                return Ok(new { res = data.status, expired = tokenresults.IstokenExpired ?? false, msg = data.message, data = data.data });
            }
            catch (Exception ex)
            {
                // Failures still return 200, but with status and message keys rather than res and
                // msg. The text uses the inner exception when there is one, else the outer one.
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("GetAppointmentDocuments")]
        public IActionResult GetAppointmentDocuments(OnlyId onlyid)
        {
            try
            {
                var authorizationHeader = (string)Request.Headers["authorization"]; //Correct authorization key
                var tokenresults = masterModel.CheckToken(authorizationHeader);
                // Typed dynamic so that status, message and data are looked up at runtime on
                // whichever result the condition picks.
                dynamic data = (tokenresults.IstokenExpired == true || tokenresults.status == false) ? tokenresults : model.GetAppointmentDocuments(onlyid.Id);
                return Ok(new { res = data.status, expired = tokenresults.IstokenExpired ?? false, msg = data.message, data = data.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("DeleteAppointmentDocument")]
        public IActionResult DeleteAppointmentDocument(OnlyId onlyid)
        {
            try
            {
                var authorizationHeader = (string)Request.Headers["authorization"]; //Correct authorization key
                var tokenresults = masterModel.CheckToken(authorizationHeader);
                // An expired token or a failed check skips the delete entirely, and the token
                // result is returned instead.
                dynamic data = (tokenresults.IstokenExpired == true || tokenresults.status == false) ? tokenresults : model.DeleteAppointmentDocument(onlyid.Id);
                return Ok(new { res = data.status, expired = tokenresults.IstokenExpired ?? false, msg = data.message, data = data.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
    }
}
