/*
 * Serves appointment endpoints as HTTP POST actions under api/Appointment. Each action follows the
 * same gate: it reads the Authorization header, runs masterModel.CheckToken on it and
 * masterModel.CheckAceess(true), and calls one model method only when the token is not expired and
 * the access result has status true. Both checks run on every request before any branching, so
 * each check's work happens even when the token turns out to be expired. Every path answers HTTP
 * 200, so clients must read the body. Success and refusal share a body of status, IstokenExpired,
 * message and data, while exceptions produce a different body of Result and Message.
 */
using Microsoft.AspNetCore.Mvc;
using DORNEVIO.Entities;
using DORNEVIO.Models;
using DORNEVIO.Helpers;
using Serilog;
using System;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public partial class AppointmentController : ControllerBase
    {
        /// <summary>
        /// Saves an appointment. The posted entity and dynObj.data, the payload returned by
        /// CheckToken, are both handed to the model.
        /// </summary>
        [HttpPost]
        [Route("SaveAppointment")]
        public IActionResult SaveAppointment(AppointmentEntity entity)
        {
            try
            {
                // Indexing the header collection gives empty values when the header is absent, and
                // the implicit conversion to string turns that into null, so CheckToken receives
                // null for a request without the header.
                string authHeader = Request.Headers["Authorization"];
                Ret dynObj = masterModel.CheckToken(authHeader);
                // The access check runs before the token result is consulted. The argument true is
                // passed at every call site in this controller.
                Ret dynObj1 = masterModel.CheckAceess(true);
                Ret response;
                // A null IstokenExpired counts as not expired, so only an explicit true blocks the
                // model call.
                if (!dynObj.IstokenExpired.GetValueOrDefault())
                {
                    if (dynObj1.status)
                    {
                        response = model.SaveAppointment(entity, dynObj.data);
                    }
                    else
                    {
                        // Access refused: the access result's own status, message and data are
                        // sent back unchanged.
                        response = dynObj1;
                    }
                }
                else
                {
                    // Expired token: the token check's result is returned and the access result is
                    // ignored, even if access passed.
                    response = dynObj;
                }
                // IstokenExpired always comes from the token check, even when the response came
                // from the access check or the model. Example: token not expired and access status
                // false gives status false, IstokenExpired false and the access check's message.
                return Ok(new { status = response.status, IstokenExpired = dynObj.IstokenExpired.GetValueOrDefault(), message = response.message, data = response.data });
            }
            catch (Exception ex)
            {
                // When an inner exception exists, its string form is appended instead of the outer
                // one's. String concatenation calls ToString, so the text carries the exception
                // type and stack trace, not just the message.
                return Ok(new { Result = "Error", Message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        /// <summary>
        /// Returns one section of an appointment. entity.key picks which model lookup runs, and
        /// every lookup gets the same appointmentId.
        /// </summary>
        [HttpPost]
        [Route("GetByAppointmentId")]
        public IActionResult GetByAppointmentId(FetchAppointmentCollection entity)
        {
            try
            {
                string authHeader = Request.Headers["Authorization"];
                Ret dynObj = masterModel.CheckToken(authHeader);
                Ret dynObj1 = masterModel.CheckAceess(true);
                // Initialised so the variable is definitely assigned. Unlike the other actions,
                // this one returns from inside each branch instead of once at the end.
                Ret response = new Ret();
                // Expiry is tested directly here, so a null flag again means not expired.
                if (dynObj.IstokenExpired.GetValueOrDefault())
                {
                    response = dynObj;
                    return Ok(new { status = response.status, IstokenExpired = dynObj.IstokenExpired.GetValueOrDefault(), message = response.message, data = response.data });
                }
                else
                {
                    if (dynObj1.status)
                    {
                        // Matching is exact and case-sensitive: "Allergies" is capitalised while
                        // the other keys are not. A null key falls through to default.
                        switch (entity.key)
                        {
                            case "appointmentInfo":
                                // The same lookup that the GetById action reaches, keyed here by
                                // appointmentId.
                                response = model.GetById(entity.appointmentId);
                                break;
                            case "prescInfo":
                                // The same lookup as the GetByIdPresc action.
                                response = model.GetByIdPresc(entity.appointmentId);
                                break;
                            case "vitalsInfo":
                                response = model.GetAppointmentVitalsInfo(entity.appointmentId);
                                break;
                            case "Allergies":
                                response = model.GetAppointmentAllergiesInfo(entity.appointmentId);
                                break;
                            case "careplan":
                                response = model.GetAppointmentCarePlan(entity.appointmentId);
                                break;
                            default:
                                // An unrecognised key runs no model method and answers with the
                                // Result/Message error shape instead of the status body.
                                return Ok(new { Result = "Error", Message = "Please submit correct data and try again!!!" });
                        }
                        return Ok(new { status = response.status, IstokenExpired = dynObj.IstokenExpired.GetValueOrDefault(), message = response.message, data = response.data });
                    }
                    else
                    {
                        response = dynObj1;
                        return Ok(new { status = response.status, IstokenExpired = dynObj.IstokenExpired.GetValueOrDefault(), message = response.message, data = response.data });
                    }
                }
            }
            catch (Exception ex)
            {
                // Only this action logs, writing the local time and ex.Message through Serilog.
                // Inner exceptions are not included, either in the log or in the response text.
                Log.Information("Save appointment at " + DateTime.Now.ToString() + " message " + ex.Message);
                return Ok(new { Result = "Error", Message = "Failed to save data. Error: " + ex.Message });
            }
        }

        /// <summary>
        /// Lists appointments for the posted role and user, also passing the token check's data to
        /// the model.
        /// </summary>
        [HttpPost]
        [Route("GetAll")]
        public IActionResult GetAll(IdClass entity)
        {
            try
            {
                string authHeader = Request.Headers["Authorization"];
                Ret dynObj = masterModel.CheckToken(authHeader);
                Ret dynObj1 = masterModel.CheckAceess(true);
                Ret response;
                if (!dynObj.IstokenExpired.GetValueOrDefault())
                {
                    if (dynObj1.status)
                    {
                        // RoleId and UserId are nullable. Calling .Value on a missing one throws
                        // InvalidOperationException, which lands in the catch below and yields the
                        // Result/Message body rather than a status body.
                        response = model.GetAll(entity.RoleId.Value, entity.UserId.Value, dynObj.data);
                    }
                    else
                    {
                        response = dynObj1;
                    }
                }
                else
                {
                    response = dynObj;
                }
                return Ok(new { status = response.status, IstokenExpired = dynObj.IstokenExpired.GetValueOrDefault(), message = response.message, data = response.data });
            }
            catch (Exception ex)
            {
                return Ok(new { Result = "Error", Message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        /// <summary>
        /// Fetches appointments for a single posted Id. The gate is the same, with the access
        /// branch collapsed into a conditional expression.
        /// </summary>
        [HttpPost]
        [Route("GetAllNew")]
        public IActionResult GetAllNew(OnlyId onlyid)
        {
            try
            {
                string authHeader = Request.Headers["Authorization"];
                Ret dynObj = masterModel.CheckToken(authHeader);
                Ret dynObj1 = masterModel.CheckAceess(true);
                Ret response;
                if (!dynObj.IstokenExpired.GetValueOrDefault())
                {
                    // If access fails, the access result is returned and GetAllNew is not called.
                    response = dynObj1.status ? model.GetAllNew(onlyid.Id) : dynObj1;
                }
                else
                {
                    response = dynObj;
                }
                return Ok(new { status = response.status, IstokenExpired = dynObj.IstokenExpired.GetValueOrDefault(), message = response.message, data = response.data });
            }
            catch (Exception ex)
            {
                return Ok(new { Result = "Error", Message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        /// <summary>
        /// Updates appointment timing with the posted object and the token check's data.
        /// </summary>
        [HttpPost]
        [Route("updateTiming")]
        public IActionResult UpdateTiming(updateTimingEntity obj)
        {
            try
            {
                string authHeader = Request.Headers["Authorization"];
                Ret dynObj = masterModel.CheckToken(authHeader);
                Ret dynObj1 = masterModel.CheckAceess(true);
                Ret response;
                if (!dynObj.IstokenExpired.GetValueOrDefault())
                {
                    if (dynObj1.status)
                    {
                        // The model receives dynObj.data only after both checks pass, so it is
                        // never called with an expired token's payload.
                        response = model.UpdateTiming(obj, dynObj.data);
                    }
                    else
                    {
                        response = dynObj1;
                    }
                }
                else
                {
                    response = dynObj;
                }
                return Ok(new { status = response.status, IstokenExpired = dynObj.IstokenExpired.GetValueOrDefault(), message = response.message, data = response.data });
            }
            catch (Exception ex)
            {
                return Ok(new { Result = "Error", Message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        /// <summary>
        /// Saves a prescription for an appointment, forwarding the token check's data like
        /// SaveAppointment does.
        /// </summary>
        [HttpPost]
        [Route("SaveAppointmentPrescription")]
        public IActionResult SaveAppointmentPrescription(AppointmentPrescriptionEntity entity)
        {
            try
            {
                string authHeader = Request.Headers["Authorization"];
                Ret dynObj = masterModel.CheckToken(authHeader);
                Ret dynObj1 = masterModel.CheckAceess(true);
                Ret response;
                if (!dynObj.IstokenExpired.GetValueOrDefault())
                {
                    if (dynObj1.status)
                    {
                        response = model.SaveAppointmentPrescription(entity, dynObj.data);
                    }
                    else
                    {
                        response = dynObj1;
                    }
                }
                else
                {
                    response = dynObj;
                }
                return Ok(new { status = response.status, IstokenExpired = dynObj.IstokenExpired.GetValueOrDefault(), message = response.message, data = response.data });
            }
            catch (Exception ex)
            {
                return Ok(new { Result = "Error", Message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        /// <summary>
        /// Returns prescription details by Id. This is the same model call as the "prescInfo" key
        /// of GetByAppointmentId, but it takes its Id from an OnlyId body.
        /// </summary>
        [HttpPost]
        [Route("GetByIdPresc")]
        public IActionResult GetByIdPresc(OnlyId entity)
        {
            try
            {
                string authHeader = Request.Headers["Authorization"];
                Ret dynObj = masterModel.CheckToken(authHeader);
                Ret dynObj1 = masterModel.CheckAceess(true);
                Ret response;
                if (!dynObj.IstokenExpired.GetValueOrDefault())
                {
                    response = dynObj1.status ? model.GetByIdPresc(entity.Id) : dynObj1;
                }
                else
                {
                    response = dynObj;
                }
                return Ok(new { status = response.status, IstokenExpired = dynObj.IstokenExpired.GetValueOrDefault(), message = response.message, data = response.data });
            }
            catch (Exception ex)
            {
                return Ok(new { Result = "Error", Message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        /// <summary>
        /// Returns an appointment by Id, with the whole gate written as one expression.
        /// </summary>
        [HttpPost]
        [Route("GetById")]
        public IActionResult GetById(OnlyId entity)
        {
            try
            {
                string authHeader = Request.Headers["Authorization"];
                Ret dynObj = masterModel.CheckToken(authHeader);
                Ret dynObj1 = masterModel.CheckAceess(true);
                // Comparing the nullable flag with == true treats null as false, matching
                // GetValueOrDefault elsewhere. The expression reads: expired gives the token
                // result; otherwise, access passed gives model.GetById and access refused gives
                // the access result.
                Ret response = dynObj.IstokenExpired == true ? dynObj : dynObj1.status ? model.GetById(entity.Id) : dynObj1;
                return Ok(new { status = response.status, IstokenExpired = dynObj.IstokenExpired.GetValueOrDefault(), message = response.message, data = response.data });
            }
            catch (Exception ex)
            {
                return Ok(new { Result = "Error", Message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        /// <summary>
        /// Fetches medicines for a prescription screen, keyed by the posted Id.
        /// </summary>
        [HttpPost]
        [Route("GetMedicineForPresc")]
        public IActionResult GetMedicineForPresc(OnlyId obj)
        {
            try
            {
                string authHeader = Request.Headers["Authorization"];
                Ret dynObj = masterModel.CheckToken(authHeader);
                Ret dynObj1 = masterModel.CheckAceess(true);
                Ret response;
                if (!dynObj.IstokenExpired.GetValueOrDefault())
                {
                    // The access result is returned unchanged on refusal, so its message reaches
                    // the client as is.
                    response = dynObj1.status ? model.GetMedicineForPresc(obj.Id) : dynObj1;
                }
                else
                {
                    response = dynObj;
                }
                return Ok(new { status = response.status, IstokenExpired = dynObj.IstokenExpired.GetValueOrDefault(), message = response.message, data = response.data });
            }
            catch (Exception ex)
            {
                return Ok(new { Result = "Error", Message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        /// <summary>
        /// Changes an appointment's status. Unlike SaveAppointment, UpdateTiming and
        /// SaveAppointmentPrescription, it forwards only the posted entity and not the token
        /// check's data.
        /// </summary>
        [HttpPost]
        [Route("UpdateStatus")]
        public IActionResult UpdateStatus(StatusUpdate entity)
        {
            try
            {
                string authHeader = Request.Headers["Authorization"];
                Ret dynObj = masterModel.CheckToken(authHeader);
                Ret dynObj1 = masterModel.CheckAceess(true);
                Ret response;
                if (!dynObj.IstokenExpired.GetValueOrDefault())
                {
                    // The model runs only when the token is not expired and access status is true.
                    response = dynObj1.status ? model.UpdateStatus(entity) : dynObj1;
                }
                else
                {
                    response = dynObj;
                }
                return Ok(new { status = response.status, IstokenExpired = dynObj.IstokenExpired.GetValueOrDefault(), message = response.message, data = response.data });
            }
            catch (Exception ex)
            {
                // Failures while reading the header or calling either check also land here, so
                // they produce this Result/Message body too.
                return Ok(new { Result = "Error", Message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

    }
}
