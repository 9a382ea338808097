/*
 * Exposes employment-type operations as POST endpoints. Every endpoint except GetAllWithoutToken
 * reads the Authorization header and passes it to MasterModel.CheckToken. It calls
 * EmploymentTypeModel only when the token result is not flagged as expired. Save and UpdateStatus
 * also require CheckAceess(true) to report status true; otherwise that access result is returned
 * in place of the model's. All endpoints answer HTTP 200 with status, IstokenExpired, message and
 * data, and exceptions also come back as 200 with an Error field.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Mvc;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class EmploymentTypeController : ControllerBase
    {
        private readonly EmploymentTypeModel _employmentTypeModel = new EmploymentTypeModel();
        private readonly MasterModel _masterModel = new MasterModel();

        [HttpPost]
        [Route("Save")]
        public IActionResult Save(EmploymentTypeEntity entity)
        {
            try
            {
                string Header = Request.Headers["Authorization"];
                var Token = _masterModel.CheckToken(Header);
                var AccessResult = _masterModel.CheckAceess(true);
                // An expired token takes precedence, so the client sees IstokenExpired even when
                // access would also fail. CheckAceess still runs before this line; only its result
                // is ignored. Token.data is passed to Save along with the entity.
                Ret d = (Token.IstokenExpired == true ? Token : (AccessResult.status ? _employmentTypeModel.Save(entity, Token.data) : AccessResult));

                // Comparing with == true sends any flag value other than true as false.
                return Ok(new { status = d.status, IstokenExpired = Token.IstokenExpired == true, message = d.message, data = d.data });
            }
            catch (Exception ex)
            {
                // Failures are still reported as 200. The message appends the inner exception, or
                // the exception itself if there is none, through string concatenation.
                return Ok(new { Error = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("GetById")]
        public IActionResult GetById(OnlyId obj)
        {
            try
            {
                string Header = Request.Headers["Authorization"];
                var Token = _masterModel.CheckToken(Header);

                // Reads skip the access check, so a valid token alone is enough; obj.Id goes
                // straight to the model.
                var d = Token.IstokenExpired == true ? Token : _employmentTypeModel.GetById(obj.Id);

                return Ok(new { status = d.status, IstokenExpired = Token.IstokenExpired == true, message = d.message, data = d.data });
            }
            catch (Exception ex)
            {
                return Ok(new { Error = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("GetAll")]
        public IActionResult GetAll()
        {
            try
            {
                string Header = Request.Headers["Authorization"];
                var Token = _masterModel.CheckToken(Header);
                var d = (Token.IstokenExpired == true ? Token : _employmentTypeModel.GetAll());

                return Ok(new { status = d.status, IstokenExpired = Token.IstokenExpired == true, message = d.message, data = d.data });
            }
            catch (Exception ex)
            {
                return Ok(new { Error = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("GetAllWithoutToken")]
        public IActionResult GetAllWithoutToken(OnlyId obj)
        {
            try
            {
                // No header is read here, so IstokenExpired is always reported as false.
                var d = _employmentTypeModel.GetAllWithoutToken();
                return Ok(new { status = d.status, IstokenExpired = false, message = d.message, data = d.data });
            }
            catch (Exception ex)
            {
                return Ok(new { Error = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("UpdateStatus")]
        public IActionResult UpdateStatus(StatusUpdate entity)
        {
            try
            {
                string Header = Request.Headers["Authorization"];
                var Token = _masterModel.CheckToken(Header);
                var AccessResult = _masterModel.CheckAceess(true);
                // Same precedence as Save: token expiry first, then access, then the status update
                // with Token.data.
                Ret d = (Token.IstokenExpired == true ? Token : (AccessResult.status ? _employmentTypeModel.UpdateStatus(entity, Token.data) : AccessResult));

                return Ok(new { status = d.status, IstokenExpired = Token.IstokenExpired == true, message = d.message, data = d.data });
            }
            catch (Exception ex)
            {
                return Ok(new { Error = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
    }
}
