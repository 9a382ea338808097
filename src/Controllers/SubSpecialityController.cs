/*
 * Serves sub-speciality records through POST endpoints that check the Authorization token with
 * MasterModel and pass the request to SubSpecialityModel only while the token is unexpired. Save
 * and UpdateStatus also need CheckAceess to succeed, and they give the model the token check's
 * data. The read endpoints skip the access check, and GetAllWithoutToken skips the token as well.
 * Each endpoint replies with HTTP 200 and a status/IstokenExpired/message/data object, or with an
 * Error/message object when an exception is caught.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Mvc;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class SubSpecialityController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core builds a new controller for each request by default, so these models are
        /// not shared between requests.
        /// </summary>
        private readonly SubSpecialityModel _model = new SubSpecialityModel();
        private readonly MasterModel _masterModel = new MasterModel();
        [HttpPost]
        [Route("Save")]
        public IActionResult Save(SubSpecialityEntity entity)
        {
            try
            {
                var userToken = Request.Headers["Authorization"];
                Ret retThelper = _masterModel.CheckToken(userToken);
                Ret accessChecker = _masterModel.CheckAceess(true);
                // Both checks run before this decision, so CheckAceess is called even when the
                // token has expired. An expired token returns the token result. Otherwise a failed
                // access check is returned unchanged, and only a passing one reaches _model.Save
                // with the token check's data.
                Ret ret = retThelper.IstokenExpired == true ? retThelper : accessChecker.status == true ? _model.Save(entity, retThelper.data) : accessChecker;
                // Any IstokenExpired value other than true is reported as false.
                return Ok(new { status = ret.status, IstokenExpired = retThelper.IstokenExpired == true ? true : false, message = ret.message, data = ret.data });
            }
            catch (Exception e)
            {
                // Failures still return 200. The message adds the string form of the inner
                // exception when there is one, or of the exception itself.
                return Ok(new { Error = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }
        [HttpPost]
        [Route("GetById")]
        public IActionResult GetById(OnlyId obj)
        {
            try
            {
                var userToken = Request.Headers["Authorization"];
                Ret retThelper = _masterModel.CheckToken(userToken);
                // A read needs only an unexpired token. No access check decides the result.
                var ret = retThelper.IstokenExpired == true ? retThelper : _model.GetById(obj.Id);
                return Ok(new { status = ret.status, IstokenExpired = retThelper.IstokenExpired == true ? true : false, message = ret.message, data = ret.data });
            }
            catch (Exception e)
            {
                return Ok(new { Error = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }
        [HttpPost]
        [Route("GetAll")]
        public IActionResult GetAll()
        {
            try
            {
                var userToken = Request.Headers["Authorization"];
                Ret retThelper = _masterModel.CheckToken(userToken);
                var ret = retThelper.IstokenExpired == true ? retThelper : _model.GetAll();
                return Ok(new { status = ret.status, IstokenExpired = retThelper.IstokenExpired == true ? true : false, message = ret.message, data = ret.data });
            }
            catch (Exception e)
            {
                return Ok(new { Error = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }
        [HttpPost]
        [Route("GetAllWithoutToken")]
        public IActionResult GetAllWithoutToken(OnlyId obj)
        {
            try
            {
                // No header is read here, so callers without a token get the same reply shape,
                // with IstokenExpired fixed at false.
                Ret ret = _model.GetAllWithoutToken();
                return Ok(new { status = ret.status, IstokenExpired = false, message = ret.message, data = ret.data });
            }
            catch (Exception e)
            {
                return Ok(new { Error = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }
        [HttpPost]
        [Route("UpdateStatus")]
        public IActionResult UpdateStatus(DORNEVIO.Entities.StatusUpdate entity)
        {
            try
            {
                var userToken = Request.Headers["Authorization"];
                Ret retThelper = _masterModel.CheckToken(userToken);
                Ret accessChecker = _masterModel.CheckAceess(true);
                // The order matches Save: expired token first, then the access result, and only
                // then the model update with the token data.
                Ret ret = retThelper.IstokenExpired == true ? retThelper : accessChecker.status == true ? _model.UpdateStatus(entity, retThelper.data) : accessChecker;
                return Ok(new { status = ret.status, IstokenExpired = retThelper.IstokenExpired == true ? true : false, message = ret.message, data = ret.data });
            }
            catch (Exception e)
            {
                return Ok(new { Error = "Error", message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }
    }
}
