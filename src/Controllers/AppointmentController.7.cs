/*
 * Exposes POST endpoints for appointment payments, scheduled services, health records, appointment
 * details, schedule reasons and cancellation, and each one hands its request to the model only
 * after two gates. Every action reads the Authorization header, asks masterModel to check the
 * token and then the access rights, and calls its model method only when the token is not expired
 * and the access check reports a true status. Whichever result wins (token check, access check or
 * model) is flattened into one anonymous object with status, tokenstatus, message and data.
 * Exceptions are caught and still answered with HTTP 200, so clients must read the status field
 * rather than the HTTP code.
 */
using DORNEVIO.Entities;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Net;
using Twilio.Types;


namespace DORNEVIO.Controllers
{
    public partial class AppointmentController : ControllerBase
    {

        /// <summary>
        /// Records a payment, passing the model both the request body and the data returned by the
        /// token check.
        /// </summary>
        [HttpPost]
        [Route("SaveAppointmentPayment")]
        public IActionResult SaveAppointmentPayment(AppointmentPaymentEntity entity)
        {
            // The try covers the header read and both checks as well as the model call, so a
            // failure in any of them ends in the catch block's error object.
            try
            {
                // Casting the header's StringValues to string gives null when the header is absent
                // and joins multiple values with commas; the result goes unchanged to CheckToken.
                var token = (string)Request.Headers["Authorization"];

                var retCheckToken = masterModel.CheckToken(token);
                // The access check runs even when the token is already expired; its result is then
                // ignored.
                var retCheckAce = masterModel.CheckAceess();
                // There are three outcomes. An expired token returns the token result. Otherwise a
                // true access status calls the model. Otherwise the access result is returned. For
                // example, expired false and access status false gives the access check's message
                // and data, and the model is never called.
                var ret = retCheckToken.IstokenExpired == true ? retCheckToken : retCheckAce.status == true ? model.SaveAppointmentPayment(entity,retCheckToken.data) : retCheckAce;
                // tokenstatus is true only for an expired token, which lets a client tell a
                // session expiry apart from an access denial or a model failure.
                return Ok(new { status = ret.status, tokenstatus = retCheckToken.IstokenExpired == true, message = ret.message, data = ret.data });

            }
            catch (Exception e)
            {
                // The message appends the inner exception if there is one, otherwise the exception
                // itself, each turned into text by string concatenation. This shape carries
                // neither data nor tokenstatus.
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }

        }


        /// <summary>
        /// The route name differs from the method name, and clients call the route string, so
        /// renaming the method does not change the URL.
        /// </summary>
        [HttpPost]
        [Route("GetAppPaymentByAppointmentId")]
        public IActionResult GetByAppointmentId(OnlyId onlyid)
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var retCheckToken = masterModel.CheckToken(token);

                var retCheckAce = masterModel.CheckAceess();
                // Only the Id from the body reaches the model, not the token data. If onlyid is
                // null, reading Id throws and the catch returns the error object.
                var ret = retCheckToken.IstokenExpired==true ? retCheckToken : retCheckAce.status == true ? model.GetAppPaymentByAppointmentId(onlyid.Id) : retCheckAce;
                return Ok(new { status = ret.status, tokenstatus = retCheckToken.IstokenExpired == true, message = ret.message, data = ret.data });
            }
            catch (Exception e)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }

        }


        /// <summary>
        /// Takes no body and returns whatever the model's GetAllAppPayment yields once both checks
        /// pass.
        /// </summary>
        [HttpPost]
        [Route("GetAllAppPayment")]
        public IActionResult GetAllAppPayment()
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var retCheckToken = masterModel.CheckToken(token);

                var retCheckAce = masterModel.CheckAceess();
                var ret = retCheckToken.IstokenExpired == true ? retCheckToken : retCheckAce.status==true ? model.GetAllAppPayment() : retCheckAce;
                return Ok(new { status = ret.status, tokenstatus = retCheckToken.IstokenExpired == true, message = ret.message, data = ret.data });
            }
            catch (Exception e)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }

        }


        /// <summary>
        /// Takes no body. The model receives the token check's data instead, so the result follows
        /// from what that check returns rather than from any request id.
        /// </summary>
        [HttpPost]
        [Route("GetScheduledServices")]
        public IActionResult GetScheduledServices()
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var retCheckToken = masterModel.CheckToken(token);

                var retCheckAce = masterModel.CheckAceess();
                var ret = retCheckToken.IstokenExpired == true ? retCheckToken : retCheckAce.status == true ? model.GetScheduledServices(retCheckToken.data) : retCheckAce;
                return Ok(new { status = ret.status, tokenstatus = retCheckToken.IstokenExpired == true, message = ret.message, data = ret.data });
            }
            catch (Exception e)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }

        }

        /// <summary>
        /// Unlike GetScheduledServices, this variant takes its id from the request body and does
        /// not pass the token data.
        /// </summary>
        [HttpPost]
        [Route("GetMobileScheduledServices")]
        public IActionResult GetMobileScheduledServices(OnlyId ObjId)
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var retCheckToken = masterModel.CheckToken(token);

                var retCheckAce = masterModel.CheckAceess();
                var ret = retCheckToken.IstokenExpired == true ? retCheckToken : retCheckAce.status == true ? model.GetMobileScheduledServices(ObjId.Id) : retCheckAce;
                return Ok(new { status = ret.status, tokenstatus = retCheckToken.IstokenExpired == true, message = ret.message, data = ret.data });
            }
            catch (Exception e)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }

        }

        /// <summary>
        /// Follows the same shape as GetScheduledServices but calls the provider-side model method,
        /// again with the token check's data.
        /// </summary>
        [HttpPost]
        [Route("GetProviderScheduledServices")]
        public IActionResult GetProviderScheduledServices()
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var retCheckToken = masterModel.CheckToken(token);

                var retCheckAce = masterModel.CheckAceess();
                var ret = retCheckToken.IstokenExpired == true ? retCheckToken : retCheckAce.status == true ? model.GetProviderScheduledServices(retCheckToken.data) : retCheckAce;
                return Ok(new { status = ret.status, tokenstatus = retCheckToken.IstokenExpired == true, message = ret.message, data = ret.data });
            }
            catch (Exception e)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }

        }

        /// <summary>
        /// The record id comes from the body and is passed to the model as is.
        /// </summary>
        [HttpPost]
        [Route("GetPatientHealthRecords")]
        public IActionResult GetPatientHealthRecords(OnlyId objId)
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var retCheckToken = masterModel.CheckToken(token);

                var retCheckAce = masterModel.CheckAceess();
                var ret = retCheckToken.IstokenExpired == true ? retCheckToken : retCheckAce.status == true ? model.GetPatientHealthRecords(objId.Id) : retCheckAce;
                return Ok(new { status = ret.status, tokenstatus = retCheckToken.IstokenExpired == true, message = ret.message, data = ret.data });
            }
            catch (Exception e)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }

        /// <summary>
        /// Looks up one appointment by the Id in the body. A null body throws on Id and is answered
        /// by the catch.
        /// </summary>
        [HttpPost]
        [Route("GetPerticularAppointmentDetails")]
        public IActionResult GetPerticularAppointmentDetails(OnlyId ObjId)
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var retCheckToken = masterModel.CheckToken(token);

                var retCheckAce = masterModel.CheckAceess();
                var ret = retCheckToken.IstokenExpired == true ? retCheckToken : retCheckAce.status == true ? model.GetPerticularAppointmentDetails(ObjId.Id) : retCheckAce;
                return Ok(new { status = ret.status, tokenstatus = retCheckToken.IstokenExpired == true, message = ret.message, data = ret.data });

            }
            catch (Exception e)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }

        }

        /// <summary>
        /// Passes the whole ScheduleReason body to the model without reading any field here.
        /// </summary>
        [HttpPost]
        [Route("SchedulaAppointmentreason")]
        public IActionResult SchedulaAppointmentreason(ScheduleReason entity)
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var retCheckToken = masterModel.CheckToken(token);

                var retCheckAce = masterModel.CheckAceess();
                var ret = retCheckToken.IstokenExpired == true ? retCheckToken : retCheckAce.status == true ? model.SchedulaAppointmentreason(entity) : retCheckAce;
                return Ok(new { status = ret.status, tokenstatus = retCheckToken.IstokenExpired == true, message = ret.message, data = ret.data });

            }
            catch (Exception e)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }


        /// <summary>
        /// Cancellation hands the JsonEntity body to the model whole. Like every action in this
        /// controller it is a POST, including the ones that only read.
        /// </summary>
        [HttpPost]
        [Route("AppointmentCancel")]
        public IActionResult AppointmentCancel(JsonEntity je)
        {

            try
            {

                var token = (string)Request.Headers["Authorization"];
                var retCheckToken = masterModel.CheckToken(token);


                var retCheckAce = masterModel.CheckAceess();
                var ret = retCheckToken.IstokenExpired == true ? retCheckToken : retCheckAce.status == true ? model.AppointmentCancel(je) : retCheckAce;
                // The response has the same four-field shape as the other actions, so a client can
                // parse cancellation results with the same code it uses for the lookups.
                return Ok(new { status = ret.status, tokenstatus = retCheckToken.IstokenExpired == true, message = ret.message , data = ret.data });

            }
            catch (Exception e)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }

        }

    }

}
