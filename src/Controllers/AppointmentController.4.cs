/*
 * Exposes POST endpoints that delete clinical photography and patient education records, add and
 * list appointment payments, update driver in/out timing and cancel appointments. Each action
 * reads the authorization header and checks it with masterModel.CheckToken. The matching model
 * method runs only when the token is neither expired nor rejected; otherwise the token check
 * result becomes the reply. The last two actions add a second gate through
 * masterModel.CheckAceess. Every shown path answers HTTP 200, so callers must read the status and
 * IstokenExpired fields in the body.
 */
using System;
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace DORNEVIO.Controllers
{
    public partial class AppointmentController : ControllerBase
    {
        /// <summary>
        /// On the normal path, IstokenExpired comes from the token check, not from ret, so the
        /// client can tell an expired session from a failed deletion.
        /// </summary>
        [HttpPost]
        [Route("DeleteClinicalPhotography")]
        public IActionResult DeleteClinicalPhotography(OnlyId onlyid)
        {
            try
            {
                // Casting the header's StringValues to string yields null when the header is
                // absent, and that null goes to CheckToken unchanged.
                var token = (string)Request.Headers["authorization"];
                var rett = masterModel.CheckToken(token);
                // Worked cases: IstokenExpired null with status true gives false || false, so the
                // delete runs. IstokenExpired true returns rett whatever status says. Status false
                // returns rett without touching the model.
                var ret = (rett.IstokenExpired ?? false) || rett.status == false ? rett : model.DeleteClinicalPhotography(onlyid.Id);
                return Ok(new
                {
                    status = ret.status,
                    IstokenExpired = rett.IstokenExpired ?? false,
                    message = ret.message,
                    data = ret.data
                });
            }
            catch (Exception e)
            {
                // Exceptions from CheckToken or the model land here. The body sets status to the
                // string "Error", leaves out IstokenExpired and data, and adds the inner exception
                // text when present, otherwise the outer exception.
                return Ok(new
                {
                    status = "Error",
                    message = "Failed to load data. Error: " + (e.InnerException ?? e),
                });
            }
        }


        [HttpPost]
        [Route("DeletePatientEducation")]
        public IActionResult DeletePatientEducation(OnlyId onlyid)
        {
            try
            {
                var token = (string)Request.Headers["authorization"];
                var rett = masterModel.CheckToken(token);
                var ret = (rett.IstokenExpired ?? false) || rett.status == false ? rett : model.DeletePatientEducation(onlyid.Id);
                return Ok(new
                {
                    status = ret.status,
                    IstokenExpired = rett.IstokenExpired ?? false,
                    message = ret.message,
                    data = ret.data
                });
            }
            catch (Exception e)
            {
                return Ok(new
                {
                    status = "Error",
                    message = "Failed to load data. Error: " + (e.InnerException ?? e),
                });
            }
        }

        [HttpPost]
        [Route("AddAppointmentPayment")]
        public IActionResult AddAppointmentPayment(AppointmentPaymentEntity entity)
        {
            try
            {
                var token = (string)Request.Headers["authorization"];
                var rett = masterModel.CheckToken(token);
                // The bound AppointmentPaymentEntity goes to the model unchanged, and no field is
                // inspected here first.
                var ret = (rett.IstokenExpired ?? false) || rett.status == false ? rett : model.AddAppointmentPayment(entity);
                return Ok(new
                {
                    status = ret.status,
                    IstokenExpired = rett.IstokenExpired ?? false,
                    message = ret.message,
                    data = ret.data
                });
            }
            catch (Exception e)
            {
                return Ok(new
                {
                    status = "Error",
                    message = "Failed to load data. Error: " + (e.InnerException ?? e),
                });
            }
        }

        [HttpPost]
        [Route("GetAllAppointmentPayment")]
        public IActionResult GetAllAppointmentPayment()
        {
            try
            {
                var token = (string)Request.Headers["authorization"];
                var rett = masterModel.CheckToken(token);
                // Only the token is read from the request, so every caller who passes the gate
                // reaches the same argument-free model call.
                var ret = (rett.IstokenExpired ?? false) || rett.status == false ? rett : model.GetAllAppointmentPayment();
                return Ok(new
                {
                    status = ret.status,
                    IstokenExpired = rett.IstokenExpired ?? false,
                    message = ret.message,
                    data = ret.data
                });
            }
            catch (Exception e)
            {
                return Ok(new
                {
                    status = "Error",
                    message = "Failed to load data. Error: " + (e.InnerException ?? e),
                });
            }
        }

        [HttpPost]
        [Route("GetAppointmentPaymentById")]
        public IActionResult GetAppointmentPaymentById()
        {
            try
            {
                var token = (string)Request.Headers["authorization"];
                var rett = masterModel.CheckToken(token);
                // The argument is rett.data from the token check, not anything in the request
                // body, and it is used only after the gate passes.
                Ret ret = (rett.IstokenExpired ?? false) || rett.status == false ? rett : model.GetAppointmentPaymentById(rett.data);
                return Ok(new
                {
                    status = ret.status,
                    IstokenExpired = rett.IstokenExpired ?? false,
                    message = ret.message,
                    data = ret.data
                });
            }
            catch (Exception e)
            {
                return Ok(new
                {
                    status = "Error",
                    message = "Failed to load data. Error: " + (e.InnerException ?? e),
                });
            }
        }
        [HttpPost]
        [Route("UpdateDriverInOutTiming")]
        public IActionResult UpdateDriverInOutTiming(updateTimingEntity obj)
        {
            try
            {
                // ASP.NET Core header lookups ignore case, so "Authorization" reads the same
                // header as the lowercase name used earlier.
                var token = (string)Request.Headers["Authorization"];
                var rett = masterModel.CheckToken(token);
                // CheckAceess runs on every request, even when the token has already failed, but
                // its result counts only once the token passes.
                var access = masterModel.CheckAceess(true);
                // Three outcomes: a failing token returns rett, a passing token with access.status
                // false returns the access Ret, and only when both pass does the timing update
                // run.
                var ret = (rett.IstokenExpired ?? false) || rett.status == false ? rett : (access.status ? model.UpdateDriverInOutTiming(obj) : access);
                return Ok(new
                {
                    status = ret.status,
                    IstokenExpired = rett.IstokenExpired ?? false,
                    message = ret.message,
                    data = ret.data
                });
            }
            catch (Exception e)
            {
                return Ok(new
                {
                    status = "Error",
                    message = "Failed to load data. Error: " + (e.InnerException ?? e),
                });
            }
        }

        [HttpPost]
        [Route("CancelAppointments")]
        public IActionResult CancelAppointments(cancelation entity)
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var rett = masterModel.CheckToken(token);
                var access = masterModel.CheckAceess(true);
                // Only AppointmentId and CancelationReason are taken from the bound cancelation
                // object, and they are passed in that order.
                var ret = (rett.IstokenExpired ?? false) || rett.status == false ? rett : (access.status ? model.CancelAppointments(entity.AppointmentId, entity.CancelationReason) : access);
                return Ok(new
                {
                    status = ret.status,
                    IstokenExpired = rett.IstokenExpired ?? false,
                    message = ret.message,
                    data = ret.data
                });
            }
            catch (Exception e)
            {
                return Ok(new
                {
                    status = "Error",
                    message = "Failed to load data. Error: " + (e.InnerException ?? e),
                });
            }
        }
    }
}
