/*
 * Exposes POST endpoints under api/Service that save, fetch and list package services and upload a
 * service image. Each action reads the Authorization header, passes it to MasterModel.CheckToken
 * and CheckAceess, and calls ServiceModel only when both allow it. Every action replies with HTTP
 * 200, and the outcome travels in a JSON body holding the chosen Ret's status, message and data
 * plus a token-expiry flag. Exceptions are caught in each action and turned into a body with
 * message "Error" and a description in place of the usual keys.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json;
using RestSharp;
using Serilog;
using System;
using System.Net;
using System.Security.Claims;
using System.Text.Json;
using Twilio.TwiML;
using System.Net.Http.Headers;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ServiceController : Controller
    {
        /// <summary>
        /// A new model pair is created with each controller instance, and ASP.NET Core by default
        /// creates a controller per request, so these objects are not shared between requests.
        /// </summary>
        private ServiceModel model = new ServiceModel();
        private MasterModel masterModel = new MasterModel();


        [HttpPost]
        [Route("Save")]
        public IActionResult Save(PackageServiceEntity entity)
        {
            try
            {
                // The raw header value goes to CheckToken as it is; nothing here strips a scheme
                // prefix.
                var token = Request.Headers[HeaderNames.Authorization];


                var getUserToken = masterModel.CheckToken(token);
                // Both checks run before the choice below, so CheckAceess is still called when the
                // token has already expired.
                var checkAccess = masterModel.CheckAceess(true);
                // The expired token wins and its own Ret is returned; otherwise a failed access
                // check returns the access Ret; only a passing check runs the save, which also
                // receives the token result's data. For example, an expired token with failed
                // access returns getUserToken's message, not checkAccess's.
                Ret data = getUserToken.IstokenExpired == true ? getUserToken : checkAccess.status ? model.Save(entity, getUserToken.data) : checkAccess;
                return Ok(new { status = data.status, Istokenexpired = getUserToken.IstokenExpired == true, message = data.message, data = data.data });
            }
            catch (Exception e)
            {
                // This body has no status or Istokenexpired keys. The description joins the inner
                // exception, or else the exception itself, through ToString, so it carries the
                // type and stack trace.
                return Ok(new { message = "Error", description = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }

        }

        [HttpPost]
        [Route("GetById")]
        public IActionResult GetById(OnlyId onlyid)
        {
            try
            {
                var token = Request.Headers[HeaderNames.Authorization];


                var getUserToken = masterModel.CheckToken(token);

                var checkAccess = masterModel.CheckAceess(true);
                // This uses the same expiry-then-access gate as Save, but the lookup gets only the
                // posted Id and no token data.
                var data = getUserToken.IstokenExpired == true ? getUserToken : checkAccess.status ? model.GetById(onlyid.Id) : checkAccess;
                return Ok(new { status = data.status, Istokenexpired = getUserToken.IstokenExpired == true, message = data.message, data = data.data });
            }
            catch (Exception e)
            {
                return Ok(new { message = "Error", description = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }

        }

        [HttpPost]
        [Route("GetByPortfolioId")]
        public IActionResult GetByPortfolioId(OnlyId onlyid)
        {
            try
            {
                var token = Request.Headers[HeaderNames.Authorization];


                var getUserToken = masterModel.CheckToken(token);

                var checkAccess = masterModel.CheckAceess(true);
                // The posted Id is passed to the portfolio lookup under the same
                // expiry-then-access gate.
                var data = getUserToken.IstokenExpired == true ? getUserToken : checkAccess.status ? model.GetByPortfolioId(onlyid.Id) : checkAccess;
                return Ok(new { status = data.status, Istokenexpired = getUserToken.IstokenExpired == true, message = data.message, data = data.data });
            }
            catch (Exception e)
            {
                return Ok(new { message = "Error", description = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }

        }

        [HttpPost]
        [Route("GetAll")]
        public IActionResult GetAll()
        {
            try
            {
                var token = Request.Headers[HeaderNames.Authorization];


                var getUserToken = masterModel.CheckToken(token);
                var checkAccess = masterModel.CheckAceess(true);
                // The listing receives the token result's data and nothing else from the request.
                Ret data = getUserToken.IstokenExpired == true ? getUserToken : checkAccess.status ? model.GetAll(getUserToken.data) : checkAccess;
                return Ok(new { status = data.status, Istokenexpired = getUserToken.IstokenExpired == true, message = data.message, data = data.data });

            }
            catch (Exception e)
            {
                return Ok(new { message = "Error", description = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }

        /// <summary>
        /// ProfilePhoto is bound from form fields ([FromForm]), so clients must send form data, not
        /// a JSON body.
        /// </summary>
        [HttpPost]
        [Route("AddServiceImage")]
        public IActionResult AddServiceImage([FromForm] ProfilePhoto entity)
        {
            try
            {
                // Casting the StringValues to string gives null when the header is absent and a
                // comma-joined string when it is repeated.
                string token = (string)Request.Headers["Authorization"];
                Ret tokenResult = masterModel.CheckToken(token);
                Ret access = masterModel.CheckAceess(true);
                var result = tokenResult.IstokenExpired == true ? tokenResult : access.status ? model.AddServiceImage(entity) : access;
                // Both branches build the same response. Here the key is spelled IstokenExpired,
                // which differs in casing from Istokenexpired in the other actions.
                if (result.status)
                {
                    return Ok(new { status = result.status, IstokenExpired = tokenResult.IstokenExpired == true, message = result.message, data = result.data });
                }
                else
                {
                    return Ok(new { status = result.status, IstokenExpired = tokenResult.IstokenExpired == true, message = result.message, data = result.data });

                }
            }
            catch (Exception e)
            {
                // Only e.Message is logged and returned, unlike the inner-exception text the other
                // actions send.
                Serilog.Log.Information("GetTermsConditions Config at " + System.DateTime.Now + " message " + e.Message);
                return Ok(new { message = "Error", description = "Failed to get data. Error: " + e.Message });
            }
        }


    }
}
