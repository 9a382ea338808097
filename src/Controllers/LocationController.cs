/*
 * Serves location data through POST endpoints that delegate to LocationModel and return the same
 * status, isTokenExpired, message and data envelope. Save and UpdateStatus require both a
 * non-expired token and a true access status, and they pass jwt.data to the model. GetById and
 * GetAll check only the token, while GetAllWithoutToken reads no header at all. Each action turns
 * any exception into an HTTP 200 response whose status is "Error".
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Mvc;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class LocationController : ControllerBase
    {
        /// <summary>
        /// Readonly only stops the fields from being reassigned; each controller instance still
        /// creates its own models.
        /// </summary>
        readonly LocationModel _locationModel = new();
        readonly MasterModel _masterModel = new();

        [HttpPost]
        [Route("Save")]
        public IActionResult Save(LocationEntity entity)
        {
            try
            {
                string token = (string)Request.Headers["Authorization"];
                Ret jwt = _masterModel.CheckToken(token);
                // Runs even when the token has expired, because the ternary below decides only
                // after both results exist.
                Ret access = _masterModel.CheckAceess(true);
                // Example: a non-expired token with access.status false returns the access Ret
                // unchanged, and _locationModel.Save is never called.
                Ret response = jwt.IstokenExpired == true ? jwt : access.status ? _locationModel.Save(entity, jwt.data) : (Ret)access;
                return Ok(new
                {
                    status = response.status,
                    isTokenExpired = jwt.IstokenExpired == true ? true : false,
                    message = response.message,
                    data = response.data,
                });
            }
            catch (Exception e)
            {
                return Ok(new
                {
                    status = "Error",
                    message = "Failed to load data. Error: " + (e.InnerException ?? e)
                });
            }
        }

        [HttpPost]
        [Route("GetById")]
        public IActionResult GetById(OnlyId obj)
        {
            try
            {
                string token = (string)Request.Headers["Authorization"];
                Ret jwt = _masterModel.CheckToken(token);
                // There is no CheckAceess here: GetById runs whenever IstokenExpired is not true,
                // otherwise the jwt Ret is returned in its place.
                Ret access = jwt.IstokenExpired == true ? jwt : _locationModel.GetById(obj.Id);
                return Ok(new
                {
                    status = access.status,
                    isTokenExpired = jwt.IstokenExpired == true ? true : false,
                    message = access.message,
                    data = access.data,
                });
            }
            catch (Exception e)
            {
                return Ok(new
                {
                    status = "Error",
                    message = "Failed to load data. Error: " + (e.InnerException ?? e)
                });
            }
        }

        [HttpPost]
        [Route("GetAll")]
        public IActionResult GetAll()
        {
            try
            {
                string token = (string)Request.Headers["Authorization"];
                Ret jwt = _masterModel.CheckToken(token);
                // Same token-only gate as GetById, so a caller whose token is not expired gets the
                // full list with no access check.
                Ret access = jwt.IstokenExpired == true ? jwt : _locationModel.GetAll();
                return Ok(new
                {
                    status = access.status,
                    isTokenExpired = jwt.IstokenExpired == true ? true : false,
                    message = access.message,
                    data = access.data,
                });
            }
            catch (Exception e)
            {
                return Ok(new
                {
                    status = "Error",
                    message = "Failed to load data. Error: " + (e.InnerException ?? e)
                });
            }
        }
        [HttpPost]
        [Route("GetAllWithoutToken")]
        public IActionResult GetAllWithoutToken(OnlyId obj)
        {
            try
            {
                // The list is built without reading the Authorization header, and isTokenExpired
                // is always reported as false.
                Ret access = _locationModel.GetAllWithoutToken();
                return Ok(new
                {
                    status = access.status,
                    isTokenExpired = false,
                    message = access.message,
                    data = access.data,
                });
            }
            catch (Exception e)
            {
                return Ok(new
                {
                    status = "Error",
                    message = "Failed to load data. Error: " + (e.InnerException ?? e)
                });
            }
        }

        [HttpPost]
        [Route("UpdateStatus")]
        public IActionResult UpdateStatus(StatusUpdate entity)
        {
            try
            {
                string token = (string)Request.Headers["Authorization"];
                Ret jwt = _masterModel.CheckToken(token);
                Ret access = _masterModel.CheckAceess(true);
                // Unlike LabTestController.UpdateStatus, this passes jwt.data to the model
                // together with the StatusUpdate entity.
                Ret response = jwt.IstokenExpired == true ? jwt : access.status ? _locationModel.UpdateStatus(entity, jwt.data) : (Ret)access;
                return Ok(new
                {
                    status = response.status,
                    isTokenExpired = jwt.IstokenExpired == true ? true : false,
                    message = response.message,
                    data = response.data,
                });
            }
            catch (Exception e)
            {
                // As in every action here, the failure is still sent as HTTP 200, with the
                // exception text appended to the message.
                return Ok(new
                {
                    status = "Error",
                    message = "Failed to load data. Error: " + (e.InnerException ?? e)
                });
            }
        }
    }
}
