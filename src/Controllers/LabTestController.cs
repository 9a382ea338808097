/*
 * Exposes lab-test operations as POST endpoints that hand work to LabTestModel and wrap each Ret
 * it returns in an anonymous JSON object. Save, GetById and UpdateStatus read the Authorization
 * header, run CheckToken and CheckAceess, and reach the model only when the token is not expired
 * and the access status is true. GetAll, GetAllFilteredLabTests and GetLabTestsByPackageId call
 * the model directly, without either check. Every action catches exceptions and still answers HTTP
 * 200, so clients must read the status field rather than the HTTP code.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Mvc;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class LabTestController : Controller
    {
        /// <summary>
        /// Both models are created with the controller, and ASP.NET Core builds a new controller
        /// for each request by default, so no state carries over between calls.
        /// </summary>
        MasterModel masterModel = new MasterModel();
        LabTestModel model = new LabTestModel();

        [HttpPost]
        [Route("Save")]
        public IActionResult Save(LabTestEntity entity)
        {
            try
            {

                string token = (string)Request.Headers["Authorization"];
                // CheckToken and CheckAceess both run before the ternary, so the access check is
                // made even when the token turns out to be expired.
                Ret jwt = masterModel.CheckToken(token);
                Ret access = masterModel.CheckAceess(true);
                // Expired token: the jwt Ret is returned as is. Not expired and access.status
                // true: Save runs with jwt.data. Not expired and access.status false: the access
                // Ret is returned.
                Ret ret = jwt.IstokenExpired == true ? jwt : access.status ? model.Save(entity, jwt.data) : (Ret)access;
                return Ok(new
                {
                    status = ret.status,
                    isTokenExpired = jwt.IstokenExpired == true ? true : false,
                    message = ret.message,
                    data = ret.data
                });
            }
            catch (Exception ex)
            {
                // Concatenation calls ToString on the inner exception if there is one, otherwise
                // on the exception itself, so the message carries the full exception text.
                return Ok(new
                {
                    status = "Error",
                    message = "Failed to load data. Error: " + (ex.InnerException ?? ex)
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
                Ret jwt = masterModel.CheckToken(token);
                Ret access = masterModel.CheckAceess(true);
                // Follows the same gate as Save, but the model receives only obj.Id and not the
                // token data.
                Ret ret = jwt.IstokenExpired == true ? jwt : access.status ? model.GetById(obj.Id) : (Ret)access;
                return Ok(new
                {
                    status = ret.status,
                    isTokenExpired = jwt.IstokenExpired == true ? true : false,
                    message = ret.message,
                    data = ret.data
                });
            }
            catch (Exception ex)
            {
                return Ok(new
                {
                    status = "Error",
                    message = "Failed to load data. Error: " + (ex.InnerException ?? ex)
                });
            }
        }

        [HttpPost]
        [Route("GetAll")]
        public IActionResult GetAll()
        {
            try
            {
                // No header is read, so this list is returned to any caller, and isTokenExpired is
                // fixed at false.
                Ret ret = model.GetAll();
                return Ok(new
                {
                    status = ret.status,
                    isTokenExpired = false,
                    message = ret.message,
                    data = ret.data
                });
            }
            catch (Exception ex)
            {
                return Ok(new
                {
                    status = "Error",
                    message = "Failed to load data. Error: " + (ex.InnerException ?? ex)
                });
            }
        }

        [HttpPost]
        [Route("GetAllFilteredLabTests")]
        public IActionResult GetAllFilteredLabTests(OnlyId onlyId)
        {
            try
            {
                // Unlike the token-checked actions, this response has no isTokenExpired field.
                Ret ret = model.GetAllFilteredLabTests(onlyId.Id);
                return Ok(new
                {
                    status = ret.status,
                    message = ret.message,
                    data = ret.data
                });
            }
            catch (Exception ex)
            {
                return Ok(new
                {
                    status = "Error",
                    message = "Failed to load data. Error: " + (ex.InnerException ?? ex)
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
                Ret jwt = masterModel.CheckToken(token);
                Ret access = masterModel.CheckAceess(true);
                // Same gate as Save, but only the StatusUpdate entity reaches the model, without
                // jwt.data.
                Ret ret = jwt.IstokenExpired == true ? jwt : access.status ? model.UpdateStatus(entity) : (Ret)access;
                return Ok(new
                {
                    status = ret.status,
                    isTokenExpired = jwt.IstokenExpired == true ? true : false,
                    message = ret.message,
                    data = ret.data
                });
            }
            catch (Exception ex)
            {
                return Ok(new
                {
                    status = "Error",
                    message = "Failed to load data. Error: " + (ex.InnerException ?? ex)
                });
            }
        }

        [HttpPost]
        [Route("GetLabTestsByPackageId")]
        public IActionResult GetLabTestsByPackageId(OnlyId onlyId)
        {
            try
            {
                // Called without a token check; onlyId.Id is passed to the model as the package
                // id.
                Ret ret = model.GetLabTestsByPackageId(onlyId.Id);
                return Ok(new
                {
                    status = ret.status,
                    message = ret.message,
                    data = ret.data
                });
            }
            catch (Exception ex)
            {
                return Ok(new
                {
                    status = "Error",
                    message = "Failed to load data. Error: " + (ex.InnerException ?? ex)
                });
            }
        }
    }
}
