/*
 * Exposes user, patient and clinician endpoints under api/User, all of them POST, and hands each
 * request to a UserModel after a token check through a MasterModel. Most actions read the
 * Authorization header and pass it to CheckToken. They call the model only when the returned Ret
 * does not report an expired token, and some also require CheckAceess(true) to succeed. The chosen
 * Ret's status, message and data are wrapped in an anonymous object and returned through Ok, so
 * the HTTP status is 200 even when the operation fails. RegisterPatient, UpdateTermsCondStatus and
 * WhatsappSms run without any token check.
 */
using DORNEVIO.Entities;
using DORNEVIO.Models;
using DORNEVIO.Helpers;
using Microsoft.AspNetCore.Mvc;
using System;
using Serilog;
using System.Security.Claims;
using System.IdentityModel.Tokens.Jwt;
using Twilio;
using Twilio.Rest.Api.V2010.Account;
using Twilio.Types;
using static System.Net.Mime.MediaTypeNames;

namespace DORNEVIO.Controllers
{
    /// <summary>
    /// The [controller] token resolves to the class name minus "Controller", so every route below
    /// is api/User/&lt;Route&gt;. Because of [ApiController], complex parameters without an
    /// attribute are bound from the JSON body, and an invalid model state gets an automatic 400
    /// before the action runs.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]

    public class UserController : ControllerBase
    {

        /// <summary>
        /// The data-layer object that every action except WhatsappSms calls. ASP.NET Core creates a
        /// controller per request by default, so this instance is not shared across requests.
        /// </summary>
        UserModel model = new UserModel();
        /// <summary>
        /// Supplies CheckToken and CheckAceess, whose Ret results decide whether the model call
        /// happens.
        /// </summary>
        MasterModel masterModel = new MasterModel();
        [HttpPost]
        [Route("Save")]
        public IActionResult Save(UserCollection entity)
        {
            try
            {   //token authentication 
                // The explicit cast from StringValues gives null when the header is missing, and a
                // comma-joined string when it is sent more than once.
                var headerAuthorization = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(headerAuthorization);
                // Called with true on every use here. Only the status of its result is read, and
                // that result is returned in place of the model call when status is false.
                var result = masterModel.CheckAceess(true);

                // Expired token wins first and its Ret is returned as is. If the token is not
                // expired, a true access status runs model.Save with the token check's data as the
                // second argument, and a false one returns the access Ret. For example,
                // IstokenExpired false and access status false returns the access Ret, and Save
                // never runs.
                var token = tokenResult.IstokenExpired == true ? tokenResult : result.status == true ? model.Save(entity, tokenResult.data) : result;
                // tokenExpired is true only when IstokenExpired is exactly true, which also covers
                // a null nullable value by yielding false.
                return Ok(new { status = token.status, tokenExpired = tokenResult.IstokenExpired == true, message = token.message, data = token.data });
            }
            catch (Exception ex)
            {
                // Concatenation calls ToString on the inner exception, or on the outer one when
                // there is none, so the message carries the type, message and stack trace text,
                // not just ex.Message.
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        [HttpPost]
        [Route("RegisterPatient")]
        public IActionResult RegisterPatient(RegisterPatientEntity entity)
        {
            try
            {
                // No Authorization header is read, so this runs for any caller that reaches the
                // route, and the model's Ret is passed through unchanged.
                var result = model.RegisterPatient(entity);
                return Ok(new { status = result.status, message = result.message, data = result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        [HttpPost]
        [Route("GetById")]
        public IActionResult GetById(OnlyId obj)
        {
            try
            {
                var headerAuthorization = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(headerAuthorization);

                // Only expiry is checked here, with no access check, so a non-expired token always
                // reaches GetById with the posted Id.
                var token = tokenResult.IstokenExpired == true ? tokenResult : model.GetById(obj.Id);
                return Ok(new { status = token.status, tokenExpired = tokenResult.IstokenExpired == true, message = token.message, data = token.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        [HttpPost]
        [Route("GetAll")]
        public IActionResult GetAll()
        {
            try
            {
                var headerAuthorization = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(headerAuthorization);
                // Same expiry-only gate as GetById. GetAll takes no arguments, so the token's data
                // is not used.
                var token = tokenResult.IstokenExpired == true ? tokenResult : model.GetAll();
                return Ok(new { status = token.status, tokenExpired = tokenResult.IstokenExpired == true, message = token.message, data = token.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        [HttpPost]
        [Route("GetAll3PL")]
        public IActionResult GetAll3PL()
        {
            try
            {
                var headerAuthorization = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(headerAuthorization);
                // Same expiry-only gate, calling GetAll3PL with no arguments.
                var token = tokenResult.IstokenExpired == true ? tokenResult : model.GetAll3PL();
                return Ok(new { status = token.status, tokenExpired = tokenResult.IstokenExpired == true, message = token.message, data = token.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        [HttpPost]
        [Route("UpdateTermsCondStatus")]
        public IActionResult UpdateTermsCondStatus(TermsConditionStatus userentity)
        {
            try
            {
                // This local UserModel hides the controller's model field for the rest of the
                // method. No token is checked before the update.
                UserModel model = new UserModel();
                var result = model.UpdateTermsCondStatus(userentity);
                // Unlike most actions, the response has no data or tokenExpired key.
                return Ok(new { status = result.status, message = result.message });
            }
            catch (Exception ex)
            {
                // Serilog's static Log writes only ex.Message at Information level here, and the
                // client gets the same text.
                Log.Information("UpdateStatus appointment at " + DateTime.Now + " message " + ex.Message);
                return Ok(new { status = "Error", message = "Failed to SaveStatus data. Error: " + ex.Message });
            }
        }

        /// <summary>
        /// These two attributes stack onto AddProfilePhoto below together with its own, so that
        /// action answers at both api/User/GetTermsConditions and api/User/AddProfilePhoto.
        /// </summary>
        [HttpPost]
        [Route("GetTermsConditions")]
        [HttpPost]
        [Route("AddProfilePhoto")]
        public IActionResult AddProfilePhoto([FromForm] ProfilePhoto entity)
        {
            try
            {
                // The photo arrives as multipart form data through [FromForm], while the token
                // still comes from the header.
                string token = (string)Request.Headers["Authorization"];
                Ret tokenResult = masterModel.CheckToken(token);
                Ret access = masterModel.CheckAceess(true);
                // Same three-way choice as Save: an expired token returns its Ret, failed access
                // returns the access Ret, otherwise AddProfilePhoto runs with the form entity.
                var result = tokenResult.IstokenExpired == true ? tokenResult : access.status ? model.AddProfilePhoto(entity) : access;
                // Both branches build the same object. The expiry flag is returned under the key
                // IstokenExpired rather than tokenExpired.
                if (result.status == true)
                {
                    return Ok(new { status = result.status, IstokenExpired = tokenResult.IstokenExpired == true, message = result.message, data = result.data });
                }
                else
                {
                    return Ok(new { status = result.status, IstokenExpired = tokenResult.IstokenExpired == true, message = result.message, data = result.data });
                }
            }
            catch (Exception ex)
            {
                Log.Information("GetTermsConditions Config at " + DateTime.Now + " message " + ex.Message);
                return Ok(new { status = "Error", message = "Failed to get data. Error: " + ex.Message });
            }
        }
        [HttpPost]
        [Route("GetProfilePhoto")]
        public IActionResult GetProfilePhoto(OnlyId onlyid)
        {
            try
            {
                string token = (string)Request.Headers["Authorization"];
                Ret tokenResult = masterModel.CheckToken(token);
                Ret access = masterModel.CheckAceess(true);
                // Same token-then-access gate as AddProfilePhoto, passing the posted Id to
                // GetProfilePhoto.
                var result = tokenResult.IstokenExpired == true ? tokenResult : access.status ? model.GetProfilePhoto(onlyid.Id) : access;
                if (result.status == true)
                {
                    return Ok(new { status = result.status, IstokenExpired = tokenResult.IstokenExpired == true, message = result.message, data = result.data });
                }
                else
                {
                    return Ok(new { status = result.status, IstokenExpired = tokenResult.IstokenExpired == true, message = result.message, data = result.data });
                }
            }
            catch (Exception ex)
            {
                Log.Information("GetTermsConditions Config at " + DateTime.Now + " message " + ex.Message);
                return Ok(new { status = "Error", message = "Failed to get data. Error: " + ex.Message });
            }
        }

        [HttpPost]
        [Route("UploadWhatsappDocs")]
        public IActionResult UploadWhatsappDocs([FromForm] WhatsappDocs entity)
        {
            try
            {
                string token = (string)Request.Headers["Authorization"];
                Ret tokenResult = masterModel.CheckToken(token);
                Ret access = masterModel.CheckAceess(true);
                // Same gate again, with the uploaded WhatsappDocs form entity passed to the model.
                var result = tokenResult.IstokenExpired == true ? tokenResult : access.status ? model.UploadWhatsappDocs(entity) : access;
                if (result.status == true)
                {
                    return Ok(new { status = result.status, IstokenExpired = tokenResult.IstokenExpired == true, message = result.message, data = result.data });
                }
                else
                {
                    return Ok(new { status = result.status, IstokenExpired = tokenResult.IstokenExpired == true, message = result.message, data = result.data });
                }
            }
            catch (Exception ex)
            {
                Log.Information("GetTermsConditions Config at " + DateTime.Now + " message " + ex.Message);
                return Ok(new { status = "Error", message = "Failed to get data. Error: " + ex.Message });
            }
        }
        [HttpPost]
        [Route("WhatsappSms")]
        public IActionResult WhatsappSms()
        {
            // These two values are passed to TwilioClient.Init as the account identifier and auth
            // token.
            var accountSid = "YOUR_TWILIO_ACCOUNT_SID";
            var authToken = "YOUR_TWILIO_AUTH_TOKEN";
            // Init sets the Twilio library's process-wide default client, so later Twilio calls in
            // the same process use these values.
            TwilioClient.Init(accountSid, authToken);

            var to = new PhoneNumber("whatsapp:+10005550100");
            // Sends a WhatsApp message from the fixed sender to the fixed recipient with a fixed
            // body. Create runs synchronously against the Twilio REST API and returns the created
            // message resource.
            var message = MessageResource.Create(
                    to,
                    from: new PhoneNumber("whatsapp:+14155238886"),
                    body: "Your Yummy Cupcakes Company order of 1 dozen frosted cupcakes has shipped and should be delivered on July 10, 2019. Details: http://www.yummycupcakes.com/");

            Console.WriteLine(message.Body);
            // The response status is false even after Create returns a message. There is no
            // try/catch here, so a Twilio exception leaves the action unhandled.
            return Ok(new { status = false, message = message.Body });
        }

        [HttpPost]
        [Route("UpdateUserProfile")]
        public IActionResult UpdateUserProfile(UserProfileEntity entity)
        {
            try
            {
                var headerAuthorization = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(headerAuthorization);
                // Only expiry gates the update. The entity is passed alone, without the token
                // check's data.
                var token = tokenResult.IstokenExpired == true ? tokenResult : model.UpdateUserProfile(entity);

                return Ok(new { status = token.status, tokenExpired = tokenResult.IstokenExpired == true, message = token.message, data = token.data });
            }
            catch (Exception ex)
            {
                Log.Information("UploadUserProfile Config at " + DateTime.Now + " message " + ex.Message);
                return Ok(new { status = "Error", message = "Failed to get data. Error: " + ex.Message });
            }
        }
        [HttpPost]
        [Route("UpdateStatus")]
        public IActionResult UpdateStatus(OnlyId onlyid)
        {
            try
            {
                var headerAuthorization = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(headerAuthorization);
                // The token check's data goes along with the Id, so the model receives whatever
                // CheckToken put in data.
                var token = tokenResult.IstokenExpired == true ? tokenResult : model.UpdateStatus(onlyid.Id, tokenResult.data);

                return Ok(new { status = token.status, tokenExpired = tokenResult.IstokenExpired == true, message = token.message, data = token.data });
            }
            catch (Exception ex)
            {
                Log.Information("UploadUserProfile Config at " + DateTime.Now + " message " + ex.Message);
                return Ok(new { status = "Error", message = "Failed to get data. Error: " + ex.Message });
            }
        }
        [HttpPost]
        [Route("GetClinicianPortfolio")]
        public IActionResult GetClinicianPortfolio()
        {
            try
            {
                var headerAuthorization = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(headerAuthorization);
                // There is no request body. The model gets only the token check's data, so the
                // result depends entirely on what CheckToken returned.
                var token = tokenResult.IstokenExpired == true ? tokenResult : model.GetClinicianPortfolio(tokenResult.data);

                return Ok(new { status = token.status, tokenExpired = tokenResult.IstokenExpired == true, message = token.message, data = token.data });
            }
            catch (Exception ex)
            {
                Log.Information("UploadUserProfile Config at " + DateTime.Now + " message " + ex.Message);
                return Ok(new { status = "Error", message = "Failed to get data. Error: " + ex.Message });
            }
        }
        [HttpPost]
        [Route("UpdateUserStatus")]
        public IActionResult UpdateUserStatus(StatusUpdate entity)
        {
            try
            {
                var headerAuthorization = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(headerAuthorization);
                // Id and Status come from the posted StatusUpdate, and the token data is passed as
                // the third argument.
                var token = tokenResult.IstokenExpired == true ? tokenResult : model.UpdateUserStatus(entity.Id,entity.Status, tokenResult.data);

                return Ok(new { status = token.status, tokenExpired = tokenResult.IstokenExpired == true, message = token.message, data = token.data });
            }
            catch (Exception ex)
            {
                Log.Information("UploadUserProfile Config at " + DateTime.Now + " message " + ex.Message);
                return Ok(new { status = "Error", message = "Failed to get data. Error: " + ex.Message });
            }
        }


        [HttpPost]
        [Route("ClinicianGetById")]
        public IActionResult ClinicianGetById(OnlyId obj)
        {
            try
            {
                var headerAuthorization = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(headerAuthorization);
                // Expiry-only gate, like GetById, calling ClinicianGetById with the posted Id.
                var token = tokenResult.IstokenExpired == true ? tokenResult : model.ClinicianGetById(obj.Id);
                return Ok(new { status = token.status, tokenExpired = tokenResult.IstokenExpired == true, message = token.message, data = token.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        [HttpPost]
        [Route("ClinicianGetAll")]
        public IActionResult ClinicianGetAll()
        {
            try
            {
                var headerAuthorization = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(headerAuthorization);
                // Expiry-only gate, calling ClinicianGetAll with no arguments.
                var token = tokenResult.IstokenExpired == true ? tokenResult : model.ClinicianGetAll();
                return Ok(new { status = token.status, tokenExpired = tokenResult.IstokenExpired == true, message = token.message, data = token.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }


        [HttpPost]
        [Route("Vacation")]
        public IActionResult Save(ClinicianVacation entity)
        {
            try
            {   //token authentication 
                var headerAuthorization = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(headerAuthorization);
                var result = masterModel.CheckAceess(true);

                // Same token-then-access choice as the first Save, calling model.Vacation with the
                // entity and the token data.
                var token = tokenResult.IstokenExpired == true ? tokenResult : result.status == true ? model.Vacation(entity, tokenResult.data) : result;
                return Ok(new { status = token.status, tokenExpired = tokenResult.IstokenExpired == true, message = token.message, data = token.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("GetVacation")]
        public IActionResult GetVacation(OnlyId entity)
        {
            try
            {   //token authentication 
                var headerAuthorization = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(headerAuthorization);
                var result = masterModel.CheckAceess(true);

                // Token-then-access gate, passing only the posted Id to GetVacation.
                var token = tokenResult.IstokenExpired == true ? tokenResult : result.status == true ? model.GetVacation(entity.Id) : result;
                return Ok(new { status = token.status, tokenExpired = tokenResult.IstokenExpired == true, message = token.message, data = token.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        [HttpPost]
        [Route("Delete")]
        public IActionResult Delete(OnlyId obj)
        {
            try
            {
                var headerAuthorization = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(headerAuthorization);
                // Expiry-only gate. The token data goes to Delete along with the Id.
                var token = tokenResult.IstokenExpired == true ? tokenResult : model.Delete(obj.Id, tokenResult.data);
                return Ok(new { status = token.status, tokenExpired = tokenResult.IstokenExpired == true, message = token.message, data = token.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        [HttpPost]
        [Route("GetClinicianAuditLog")]
        public IActionResult GetClinicianAuditLog()
        {
            try
            {
                var headerAuthorization = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(headerAuthorization);
                var result = masterModel.CheckAceess(true);
                // Token-then-access gate. GetClinicianAuditLog takes no arguments, so neither the
                // body nor the token data reaches it.
                var token = tokenResult.IstokenExpired == true ? tokenResult : result.status == true ? model.GetClinicianAuditLog() : result;
                return Ok(new { status = token.status, tokenExpired = tokenResult.IstokenExpired == true, message = token.message, data = token.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("SaveQualificationDocuments")]
        public IActionResult SaveQualificationDocuments([FromForm] ClinicianQualificationUpload entity)
        {
            try
            {
                var headerAuthorization = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(headerAuthorization);



                // Files come through [FromForm]. Only expiry gates the save, and the token data is
                // passed with the upload.
                var token = tokenResult.IstokenExpired == true ? tokenResult : model.SaveQualificationDocuments(entity, tokenResult.data);
                return Ok(new { status = token.status, tokenExpired = tokenResult.IstokenExpired == true, message = token.message, data = token.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        [HttpPost]
        [Route("GetQualificationDocuments")]
        public IActionResult GetQualificationDocuments(OnlyId onlyid)
        {
            try
            {
                // Header names are matched case-insensitively, so "authorization" reads the same
                // header as "Authorization" elsewhere.
                var headerAuthorization = (string)Request.Headers["authorization"];
                var tokenResult = masterModel.CheckToken(headerAuthorization);

                // Unlike most actions, this also returns the token Ret when its status is false. A
                // token that is not expired but fails the check therefore never reaches the model.
                var data = (tokenResult.IstokenExpired == true || tokenResult.status == false) ? tokenResult : model.GetQualificationDocuments(onlyid.Id);
                return Ok(new { status = data.status, tokenExpired = tokenResult.IstokenExpired == true, message = data.message, data = data.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
        [HttpPost]
        [Route("DeleteQualificationDocument")]
        public IActionResult DeleteQualificationDocument(OnlyId onlyid)
        {
            try
            {
                var headerAuthorization = (string)Request.Headers["authorization"];
                var tokenResult = masterModel.CheckToken(headerAuthorization);

                // Same two-part gate as GetQualificationDocuments: expired or false-status token
                // Rets are returned, and only otherwise is the document with the posted Id
                // deleted.
                var data = (tokenResult.IstokenExpired == true || tokenResult.status == false) ? tokenResult : model.DeleteQualificationDocument(onlyid.Id);
                return Ok(new { status = data.status, tokenExpired = tokenResult.IstokenExpired == true, message = data.message, data = data.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
    }
}
