/*
 * Exposes POST endpoints of the appointment API for driver assignment, package appointments,
 * marking completion, consultation documents, translation and contact lookup. Each endpoint except
 * translation reads the Authorization header, validates it through masterModel.CheckToken, and
 * only then calls model; some also require masterModel.CheckAceess(true). Results are reshaped
 * into an anonymous object with status, IstokenExpired, message and data, where IstokenExpired
 * falls back to false when the token check left it null. Failures are reported in an HTTP 200 body
 * instead of an error status code.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Npgsql;
using Microsoft.EntityFrameworkCore;
using System;

namespace DORNEVIO.Controllers
{
    public partial class AppointmentController : ControllerBase
    {
        [HttpPost]
        [Route("AssignDriver")]
        public IActionResult AssignDriver(DORNEVIO.Entities.IdClass entity)
        {
            try
            {
                // Casting the header's StringValues to string yields null when the header is
                // absent, and that null goes straight to CheckToken.
                string Token = (string)Request.Headers["Authorization"];
                Ret ret = masterModel.CheckToken(Token);
                // The access check runs even when the token has expired, but its result is only
                // used when the token is still valid.
                Ret check = masterModel.CheckAceess(true);

                Ret obj= null;

                // An expired token takes precedence over denied access, so the client sees the
                // expiry first. Otherwise only the access check decides whether the model is
                // called.
                if (ret.IstokenExpired == true)
                {
                    obj = ret;
                }
                else if (check.status)
                {
                    // Value throws InvalidOperationException if either id is missing from the
                    // body; the catch below turns that into an Error response.
                    obj = model.AssignDriver(entity.AppointmentId.Value, entity.DriverId.Value);
                }
                else
                {
                    obj = check;
                }
                
                // IstokenExpired always comes from the token check, not from obj, so a refused or
                // successful call reports the same flag.
                return Ok(new { 
                    status = obj.status,
                    IstokenExpired = ret.IstokenExpired ?? false,
                    message = obj.message,
                    data = obj.data
                });


            }
            catch (Exception ex)
            {
                // Concatenating the exception calls its ToString, so the message carries the
                // exception type, text and stack trace of the inner exception when there is one.
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        [HttpPost]
        [Route("SavePackageAppointments")]
        public IActionResult SavePackageAppointment(PackageAppointment entity)
        {
            try
            {
                string Token = (string)Request.Headers["Authorization"];
                Ret ret = masterModel.CheckToken(Token);
                Ret check = masterModel.CheckAceess(true);

                // Same precedence as AssignDriver: expired token, then denied access, then the
                // model call, which also receives ret.data from the token check.
                dynamic obj = ret.IstokenExpired == true ? ret : check.status ? model.SavePackageAppointmentado(entity, ret.data) : check;


                return Ok(new
                {
                    status = obj.status,
                    IstokenExpired = ret.IstokenExpired ?? false,
                    message = obj.message,
                    data = obj.data
                });


            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("MarkAsCompletedById")]
        public IActionResult MarkAsCompletedById(updateTimingEntity obj)
        {
            try
            {
                // Header lookup in ASP.NET Core is case-insensitive, so the lower-case name
                // matches the same Authorization header.
                string userToken = (string)Request.Headers["authorization"];
                Ret ret = masterModel.CheckToken(userToken);
                // This endpoint needs only a token that is neither expired nor reported invalid by
                // status false; no access check is made.
                dynamic obj2 = ret.IstokenExpired == true || ret.status == false ? ret : model.MarkAsCompleted(obj);
                
                return Ok(new
                {
                    status = obj2.status,
                    IstokenExpired = ret.IstokenExpired ?? false,
                    message = obj2.message,
                    data = obj2.data
                });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("UploadConsultationDocuments")]
        public IActionResult UploadConsultationDocuments([FromForm] ClinicalPhotographyForm entity)
        {
            try
            {
                string token = (string)Request.Headers["authorization"];
                Ret ret = masterModel.CheckToken(token);

                // The form is bound from multipart form data; ret.data from the token check is
                // passed to the model along with it.
                dynamic obj = ret.IstokenExpired == true || ret.status == false ? ret : model.UploadConsultationDocuments(entity,ret.data);
                return Ok(new
                {
                    status = obj.status,
                    IstokenExpired = ret.IstokenExpired ?? false,
                    message = obj.message,
                    data = obj.data
                });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("DeleteConsultationDocuments")]
        public IActionResult DeleteConsultationDocument(OnlyId onlyid)
        {
            try
            {
                string token = (string)Request.Headers["authorization"];
                Ret ret = masterModel.CheckToken(token);
                // A failed or expired token is returned as is, so the document is only deleted
                // after the token passes.
                var obj1 = ret.IstokenExpired == true || ret.status == false ? ret : model.DeleteConsultationDocument(onlyid.Id);

                return Ok(new
                {
                    status = obj1.status,
                    IstokenExpired = ret.IstokenExpired ?? false,
                    message = obj1.message,
                    data = obj1.data
                });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("GetConsultationDocuments")]
        public IActionResult GetConsultationDocuments(OnlyId onlyid)
        {
            try
            {
                string token = (string)Request.Headers["authorization"];
                Ret ret = masterModel.CheckToken(token);

                // Same token-only guard as deletion: the documents for the given Id are only read
                // once the token passes.
                var obj1 = ret.IstokenExpired == true || ret.status == false ? ret : model.GetConsultationDocuments(onlyid.Id);

                return Ok(new
                {
                    status = obj1.status,
                    IstokenExpired = ret.IstokenExpired ?? false,
                    message = obj1.message,
                    data = obj1.data
                });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("TranslationPlainTextToArabic")]
        public IActionResult TranslationPlainToArabic(TranslateEntity translateEntity)
        {
            try
            {
                // No token or access check is made here, and the translated string is returned as
                // the raw body rather than in the status envelope.
                string translatedText = CommonLogic.TranslateText(translateEntity.PlainText);

                return Ok(translatedText);

            }
            catch (Exception ex)
            {
                // Unlike the other handlers, a failure returns only the exception message, with no
                // status field.
                return Ok(new { message = ex.Message});
            }
        }

        [HttpPost]
        [Route("FetchMobileEmail")]
        public IActionResult FetchMobileEmail(OnlyId onlyId)
        {
            try
            {
                string Token = (string)Request.Headers["Authorization"];
                Ret ret = masterModel.CheckToken(Token);
                Ret check = masterModel.CheckAceess(true);
                // Either refusal returns early with the same envelope, choosing the expired-token
                // result over the access result.
                if (ret.IstokenExpired == true || !check.status)
                {
                    Ret refused = ret.IstokenExpired == true ? ret : check;
                    return Ok(new { status = refused.status, IstokenExpired = ret.IstokenExpired ?? false, message = refused.message, data = refused.data });
                }
                // The model returns a plain string, so success is reported with status true and no
                // IstokenExpired field.
                string str = model.FetchEmailMobile(onlyId.Id);
                return Ok(new { status = true, message = "",data=str});
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
    }


} 
