/*
 * Exposes four POST endpoints for a dashboard, clinical photographs and endorsement files, each
 * following the same guarded pattern. Each reads the raw authorization header and passes it to
 * masterModel.CheckToken. Only when the token is unexpired and its status is true does the call
 * reach the matching model method; otherwise the token result itself is returned. Responses are
 * always HTTP 200 with status, IstokenExpired, message and data fields, so clients must inspect
 * status. Any exception is also returned as 200, with message "Error" and the inner exception
 * text, or the exception itself if there is none.
 */
using DORNEVIO.Helpers;
using DORNEVIO.Entities;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Npgsql;
using Microsoft.IdentityModel.Tokens;
using RestSharp;
using Serilog;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text.Json;
using System.Net.Http;

namespace DORNEVIO.Controllers
{
    public partial class AppointmentController : ControllerBase
    {
        [HttpPost]
        [Route("Dashboard")]
        public IActionResult Dashboard(DateWise entity) {
            try
            {
                string tokenHeader = Request.Headers["authorization"];
                // A missing header yields a null string here, and CheckToken decides the outcome.
                var tkn = masterModel.CheckToken(tokenHeader);
                // The token payload in tkn.data is forwarded with the date range. Convert.ToInt32
                // turns a null Id into 0, while a non-numeric Id throws and falls into the catch.
                Ret ret = tkn.IstokenExpired == true || tkn.status == false ? tkn : model.Dashboard(tkn.data, entity.FromDate, entity.ToDate, Convert.ToInt32(entity.Id));
                // The == true check maps a null or false expiry flag to false in the response.
                return Ok(new { status = ret.status, IstokenExpired = tkn.IstokenExpired == true, message = ret.message, data = ret.data });
            }
            catch (Exception ex) { return Ok(new { message = "Error", data = "Failed to load data. Error: " + (ex.InnerException ?? ex) }); }
        }

        [HttpPost]
        [Route("SaveClinicalPhotography")]
        public IActionResult SaveClinicalPhotography([FromForm] ClinicalPhotographyForm entity)
        {
            try
            {
                string tokenHeader = Request.Headers["authorization"];
                var tkn = masterModel.CheckToken(tokenHeader);
                // The multipart form is passed to the model together with the token payload.
                Ret ret = tkn.IstokenExpired == true || tkn.status == false ? tkn : model.SaveClinicalPhotography(entity, tkn.data);
                return Ok(new { status = ret.status, IstokenExpired = tkn.IstokenExpired == true, message = ret.message, data = ret.data });
            }
            catch (Exception ex) { return Ok(new { message = "Error", data = "Failed to load data. Error: " + (ex.InnerException ?? ex) }); }
        }

        [HttpPost]
        [Route("GetClinicalPhotography")]
        public IActionResult GetClinicalPhotography(OnlyId onlyid)
        {
            try
            {
                string tokenHeader = Request.Headers["authorization"];
                var tkn = masterModel.CheckToken(tokenHeader);
                // Unlike the save endpoints, this lookup uses only the requested Id and not the
                // token payload.
                Ret ret = tkn.IstokenExpired == true || tkn.status == false ? tkn : model.GetClinicalPhotography(onlyid.Id);

                return Ok(new { status = ret.status, IstokenExpired = tkn.IstokenExpired == true, message = ret.message, data = ret.data });
            }
            catch (Exception ex) { return Ok(new { message = "Error", data = "Failed to load data. Error: " + (ex.InnerException ?? ex) }); }
        }

        [HttpPost]
        [Route("SaveEndorsementFile")]
        public IActionResult SaveEndorsementFile([FromForm] EndorsementFileForm entity)
        {
            try
            {
                string tokenHeader = Request.Headers["authorization"];
                var tkn = masterModel.CheckToken(tokenHeader);
                // Handled like the photography upload: form data plus the token payload.
                Ret ret = tkn.IstokenExpired == true || tkn.status == false ? tkn : model.SaveEndorsementFile(entity, tkn.data);
                return Ok(new { status = ret.status, IstokenExpired = tkn.IstokenExpired == true, message = ret.message, data = ret.data });
            }
            catch (Exception ex) { return Ok(new { message = "Error", data = "Failed to load data. Error: " + (ex.InnerException ?? ex) }); }
        }
    }
}
