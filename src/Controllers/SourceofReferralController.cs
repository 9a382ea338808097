/*
 * Serves POST endpoints under api/SourceofReferral that save, fetch, list and change the status of
 * referral sources through SourceofReferralModel. The actions are gated differently. Save and
 * UpdateStatus need a token not reported expired and a passing CheckAceess. GetById and GetAll
 * check only token expiry. Active never reads the header. Every path replies with HTTP 200, and
 * the result or error is carried in the JSON body.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Microsoft.Net.Http.Headers;
using System;
using System.Security.Claims;
using System.Text.Json;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class SourceofReferralController : ControllerBase
    {
        /// <summary>
        /// These are per-instance models; the master model supplies the token and access checks
        /// used by the gated actions.
        /// </summary>
        private SourceofReferralModel model = new SourceofReferralModel();
        private MasterModel masterModel = new MasterModel();


        [HttpPost]
        [Route("Save")]
        public IActionResult Save(SourceofReferralEntity entity)
        {
            try
            {
                var token = Request.Headers[HeaderNames.Authorization];


                var getUserToken = masterModel.CheckToken(token);
                var checkAccess = masterModel.CheckAceess(true);
                // An expired token takes precedence over the access result. A passing check runs
                // the save with the entity and the token result's data.
                Ret data = getUserToken.IstokenExpired == true ? getUserToken : checkAccess.status ? model.Save(entity, getUserToken.data) : checkAccess;
                return Ok(new { status = data.status, Istokenexpired = getUserToken.IstokenExpired == true, message = data.message, data = data.data });
            }
            catch (Exception e)
            {
                return Ok(new { message = "Error", description = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }

        }

        [HttpPost]
        [Route("GetById")]
        public IActionResult GetById(OnlyId obj)
        {
            try
            {
                var token = Request.Headers[HeaderNames.Authorization];


                var getUserToken = masterModel.CheckToken(token);
                // There is no access check here, so any request whose token is not reported
                // expired reaches the lookup.
                var data = getUserToken.IstokenExpired == true ? getUserToken : model.GetById(obj.Id);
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
                // Unlike ServiceController's GetAll, the model gets no token data, so the listing
                // is built without the caller's token result.
                var data = getUserToken.IstokenExpired == true ? getUserToken : model.GetAll();
                return Ok(new { status = data.status, Istokenexpired = getUserToken.IstokenExpired == true, message = data.message, data = data.data });
            }
            catch (Exception e)
            {
                return Ok(new { message = "Error", description = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }

        [HttpPost]
        [Route("Active")]
        public IActionResult Active(OnlyId obj)
        {
            try
            {
                // The posted OnlyId is ignored and no header is read, so Istokenexpired is
                // hard-coded to false in the reply.
                var data = model.Active();
                return Ok(new { status = data.status, Istokenexpired = false, message = data.message, data = data.data });
            }
            catch (Exception e)
            {
                return Ok(new { message = "Error", description = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }
       
        [HttpPost]
        [Route("UpdateStatus")]
        public IActionResult UpdateStatus(StatusUpdate entity)
        {
            try
            {
                var token = Request.Headers[HeaderNames.Authorization];


                var getUserToken = masterModel.CheckToken(token);
                var checkAccess = masterModel.CheckAceess(true);
                // This follows the same expiry-then-access order as Save. The status change
                // receives the StatusUpdate and the token result's data.
                Ret data = getUserToken.IstokenExpired == true ? getUserToken : checkAccess.status ? model.UpdateStatus(entity, getUserToken.data) : checkAccess;
                return Ok(new { status = data.status, Istokenexpired = getUserToken.IstokenExpired == true, message = data.message, data = data.data });
            }
            catch (Exception e)
            {
                // A failure gives a body with only message and description. The description holds
                // the inner exception's ToString when there is one, else the exception's own.
                return Ok(new { message = "Error", description = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }

        }
    }
}
