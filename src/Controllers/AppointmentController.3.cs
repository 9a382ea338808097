/*
 * Exposes POST endpoints for appointment work: endorsement files, payment and consent status,
 * today's and completed appointments, physician slots, saving details and resources, in/out
 * timing, and available physicians and drivers. Most actions read the Authorization header, pass
 * it to masterModel.CheckToken, call masterModel.CheckAceess(true), and only when neither check
 * stops the request do they forward to model. Every action answers with Ok (HTTP 200), even on
 * failure. The outcome is in the body's status, message, data and, on most actions, a tokenexpiry
 * flag.
 */
#region Imports

using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Mvc;

#endregion

namespace DORNEVIO.Controllers
{

    #region Appointment Resources API    

    public partial class AppointmentController : ControllerBase
    {
        #region GetEndorsementFile 

        /// <summary>
        /// GetEndorsementFile
        /// </summary>
        /// <returns>Ret object as IActionResult</returns>

        [HttpPost]
        [Route("GetEndorsementFile")]
        public IActionResult GetEndorsementFile(OnlyId onlyid)
        {

            // Any exception from the checks or the model lands in the catch below, so the client
            // still gets a 200 body rather than an error status.
            try
            {
                // ASP.NET Core header lookup ignores case, so the lowercase name reads the same
                // header as "Authorization" in the other actions.
                var itemCode = HttpContext.Request.Headers["authorization"];

                // The header's StringValues converts implicitly to string; if several values were
                // sent, they are joined with commas into one token string.
                string token = itemCode;
                var resulttoken = masterModel.CheckToken(token);
                // This action applies only the token check, with no CheckAceess call. A token that
                // is expired, or whose status is false, is returned as the result itself, so the
                // client sees the token error's message and data. Only a passing token reaches
                // model.GetEndorsementFile.
                Ret result = resulttoken.IstokenExpired == true || resulttoken.status == false ? resulttoken : model.GetEndorsementFile(onlyid.Id);
                // tokenexpiry is true only when IstokenExpired is exactly true; a null or false
                // flag gives false.
                return Ok(new { status = result.status, tokenexpiry = resulttoken.IstokenExpired == true, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                // The ?? picks the inner exception when there is one, else the outer. Its string
                // form is appended to the message. This body has no tokenexpiry or data keys.
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        #endregion

        #region UpdatePaymentStatus

        /// <summary>
        /// UpdatePaymentStatus
        /// </summary>
        /// <returns>Ret object as IActionResult</returns>

        [HttpPost]
        [Route("UpdatePaymentStatus")]
        public IActionResult UpdatePaymentStatus(StatusUpdate entity)
        {

            // Unlike the other actions here, this one reads no header and calls neither
            // masterModel check; the body goes straight to the model.
            try
            {
                Ret result = model.UpdatePaymentStatus(entity);
                // The response has no tokenexpiry key, since no token result exists in this
                // action.
                return Ok(new { status = result.status, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                // Same error shape as the other actions: status "Error" and the chosen exception's
                // text.
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        #endregion

        #region UpdateConsentStatus

        /// <summary>
        /// UpdateConsentStatus
        /// </summary>
        /// <returns>Ret object as IActionResult</returns>

        [HttpPost]
        [Route("UpdateConsentStatus")]
        public IActionResult UpdateConsentStatus(StatusUpdate entity)
        {

            // Same shape as UpdatePaymentStatus: no header read and no masterModel calls before
            // the model update.
            try
            {
                Ret result = model.UpdateConsentStatus(entity);
                // The model's Ret is passed through field by field, without tokenexpiry.
                return Ok(new { status = result.status, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        #endregion

        #region GetAllTodayAppointmentsById

        /// <summary>
        /// GetAllTodayAppointmentsById
        /// </summary>
        /// <returns>Ret object as IActionResult</returns>

        [HttpPost]
        [Route("GetAllTodayAppointmentsById")]
        public IActionResult GetAllTodayAppointmentsById()
        {
            // The pattern from here on: token check, then access check, then a ternary picks which
            // Ret is returned.
            try
            {
                string token = HttpContext.Request.Headers["Authorization"];
                Ret tokenresult = masterModel.CheckToken(token);

                // CheckAceess runs whether or not the token check passed, because both calls
                // finish before the ternary below looks at either result.
                Ret userresult = masterModel.CheckAceess(true);

                // Priority is fixed. An expired token wins first, then a failed access check, and
                // only then does the model run. Only expiry is tested on tokenresult here, not its
                // status. For example, if tokenresult is not expired and userresult.status is
                // false, the client gets userresult's message.
                Ret result = tokenresult.IstokenExpired == true ? tokenresult : userresult.status == false ? userresult : model.GetAllTodayAppointmentsById();

                // status and message come from whichever Ret was chosen. tokenexpiry always
                // reflects the token check alone, so the client can tell expiry apart from an
                // access failure.
                return Ok(new { status = result.status, tokenexpiry = tokenresult.IstokenExpired == true, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                // On an exception the body omits tokenexpiry, so clients must not rely on that key
                // being present.
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        #endregion

        #region GetPhysicianSlots

        /// <summary>
        /// GetPhysicianSlots
        /// </summary>
        /// <returns>Ret object as IActionResult</returns>

        [HttpPost]
        [Route("GetPhysicianSlots")]
        public IActionResult GetPhysicianSlots(DateWise entity)
        {
            try
            {
                // Read under the capitalised name, which matches the lowercase read in
                // GetEndorsementFile.
                string token = HttpContext.Request.Headers["Authorization"];
                Ret tokenresult = masterModel.CheckToken(token);

                Ret userresult = masterModel.CheckAceess(true);

                // entity.Id is nullable. Reading .Value when it is null throws
                // InvalidOperationException, which the catch turns into a status "Error" body. The
                // date is passed as received.
                Ret result = tokenresult.IstokenExpired == true ? tokenresult : userresult.status == false ? userresult : model.GetPhysicianSlots(entity.Id.Value, entity.Date);

                // Same response shape as the other checked actions.
                return Ok(new { status = result.status, tokenexpiry = tokenresult.IstokenExpired == true, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        #endregion

        #region SaveAppointmentDetails

        /// <summary>
        /// SaveAppointmentDetails
        /// </summary>
        /// <returns>Ret object as IActionResult</returns>

        [HttpPost]
        [Route("SaveAppointmentDetails")]
        public IActionResult SaveAppointmentDetails(AppointmentTranEntity entity)
        {
            try
            {
                string token = HttpContext.Request.Headers["Authorization"];
                // The data returned by CheckToken is used again below as the model's second
                // argument, so this call must come before the save.
                Ret tokenresult = masterModel.CheckToken(token);

                Ret userresult = masterModel.CheckAceess(true);

                // The model receives the request entity plus tokenresult.data from the token
                // check, not anything taken from the request body.
                Ret result = tokenresult.IstokenExpired == true ? tokenresult : userresult.status == false ? userresult : model.SaveAppointmentDetails(entity, tokenresult.data);

                // On a successful save, data is whatever SaveAppointmentDetails returned.
                return Ok(new { status = result.status, tokenexpiry = tokenresult.IstokenExpired == true, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        #endregion

        #region GetAppointmentDetailsById

        /// <summary>
        /// GetAppointmentDetailsById
        /// </summary>
        /// <returns>Ret object as IActionResult</returns>

        [HttpPost]
        [Route("GetAppointmentDetailsById")]
        public IActionResult GetAppointmentDetailsById(OnlyId onlyid)
        {
            try
            {
                // Same token and access sequence as the other read actions.
                string token = HttpContext.Request.Headers["Authorization"];
                Ret tokenresult = masterModel.CheckToken(token);

                Ret userresult = masterModel.CheckAceess(true);

                // onlyid.Id is passed as is; any lookup failure comes back through the model's own
                // Ret.
                Ret result = tokenresult.IstokenExpired == true ? tokenresult : userresult.status == false ? userresult : model.GetAppointmentDetailsById(onlyid.Id);

                return Ok(new { status = result.status, tokenexpiry = tokenresult.IstokenExpired == true, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        #endregion

        #region AddAppointmentResources

        /// <summary>
        /// AddAppointmentResources
        /// </summary>
        /// <returns>Ret object as IActionResult</returns>

        [HttpPost]
        [Route("AddAppointmentResources")]
        public IActionResult AddAppointmentResources(AppointmentResourceInfo entity)
        {
            try
            {
                string token = HttpContext.Request.Headers["Authorization"];
                // As in SaveAppointmentDetails, tokenresult.data is needed later as the model's
                // second argument.
                Ret tokenresult = masterModel.CheckToken(token);

                Ret userresult = masterModel.CheckAceess(true);

                // Resources are added with the entity plus the token data; either check failing
                // returns that check's Ret instead.
                Ret result = tokenresult.IstokenExpired == true ? tokenresult : userresult.status == false ? userresult : model.AddAppointmentResources(entity, tokenresult.data);

                return Ok(new { status = result.status, tokenexpiry = tokenresult.IstokenExpired == true, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        #endregion

        #region UpdateInOutTiming

        /// <summary>
        /// UpdateInOutTiming
        /// </summary>
        /// <returns>Ret object as IActionResult</returns>

        [HttpPost]
        [Route("UpdateInOutTiming")]
        public IActionResult UpdateInOutTiming(updateTimingEntity entity)
        {
            try
            {
                string token = HttpContext.Request.Headers["Authorization"];
                // Same checks guard the timing update.
                Ret tokenresult = masterModel.CheckToken(token);

                Ret userresult = masterModel.CheckAceess(true);

                // The whole updateTimingEntity goes to the model. The two availability actions
                // below take only its startTime and endTime.
                Ret result = tokenresult.IstokenExpired == true ? tokenresult : userresult.status == false ? userresult : model.UpdateInOutTiming(entity);

                return Ok(new { status = result.status, tokenexpiry = tokenresult.IstokenExpired == true, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        #endregion

        #region GetAvlPhysiciansBetweenGivenSlots

        /// <summary>
        /// GetAvlPhysiciansBetweenGivenSlots
        /// </summary>
        /// <returns>Ret object as IActionResult</returns>

        [HttpPost]
        [Route("GetAvlPhysiciansBetweenGivenSlots")]
        public IActionResult GetAvlPhysiciansBetweenGivenSlots(updateTimingEntity entity)
        {
            try
            {
                string token = HttpContext.Request.Headers["Authorization"];
                Ret tokenresult = masterModel.CheckToken(token);

                Ret userresult = masterModel.CheckAceess(true);

                // Only the two time fields of the entity reach the model. Any other fields in
                // updateTimingEntity are ignored by this action.
                Ret result = tokenresult.IstokenExpired == true ? tokenresult : userresult.status == false ? userresult : model.GetAvlPhysiciansBetweenGivenSlots(entity.startTime, entity.endTime);

                return Ok(new { status = result.status, tokenexpiry = tokenresult.IstokenExpired == true, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        #endregion

        #region GetAvlDriversBetweenGivenSlots

        /// <summary>
        /// GetAvlDriversBetweenGivenSlots
        /// </summary>
        /// <returns>Ret object as IActionResult</returns>

        [HttpPost]
        [Route("GetAvlDriversBetweenGivenSlots")]
        public IActionResult GetAvlDriversBetweenGivenSlots(updateTimingEntity entity)
        {
            try
            {
                string token = HttpContext.Request.Headers["Authorization"];
                Ret tokenresult = masterModel.CheckToken(token);

                Ret userresult = masterModel.CheckAceess(true);

                // Mirrors the physician lookup, using the same time window fields for drivers.
                Ret result = tokenresult.IstokenExpired == true ? tokenresult : userresult.status == false ? userresult : model.GetAvlDriversBetweenGivenSlots(entity.startTime, entity.endTime);

                return Ok(new { status = result.status, tokenexpiry = tokenresult.IstokenExpired == true, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        #endregion

        #region GetCompletedAppointmentDetails

        /// <summary>
        /// GetCompletedAppointmentDetails
        /// </summary>
        /// <returns>Ret object as IActionResult</returns>

        [HttpPost]
        [Route("GetCompletedAppointmentDetails")]
        public IActionResult GetCompletedAppointmentDetails()
        {
            try
            {
                // No request body here; the token header is the only request input.
                string token = HttpContext.Request.Headers["Authorization"];
                Ret tokenresult = masterModel.CheckToken(token);

                Ret userresult = masterModel.CheckAceess(true);

                // The model call takes no arguments, so the result depends on the model's own
                // state or query alone.
                Ret result = tokenresult.IstokenExpired == true ? tokenresult : userresult.status == false ? userresult : model.GetCompletedAppointmentDetails();

                return Ok(new { status = result.status, tokenexpiry = tokenresult.IstokenExpired == true, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                // The error message reads "Failed to load data" whatever the action was doing.
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        #endregion

    }

    #endregion

}
