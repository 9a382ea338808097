/*
 * Serves company save, lookup, listing, activation and status changes through CompanyModel, with
 * MasterModel checking the Authorization token first. Save and UpdateStatus also need CheckAceess
 * to report status true, while GetById and GetAll need only an unexpired token. Every action,
 * failures included, answers HTTP 200, and the body's status and IstokenExpired fields carry the
 * outcome. The token result's data is passed to the model's write methods as their second
 * argument.
 */
using DORNEVIO.Models;
using DORNEVIO.Helpers;
using Microsoft.AspNetCore.Mvc;
using System;
using DORNEVIO.Entities;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class CompanyController : ControllerBase
    {
        private CompanyModel model = new CompanyModel();
        private MasterModel masterModel = new MasterModel();

        [HttpPost]
        [Route("Save")]
        public IActionResult Save(CompanyEntity entity)
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(token);
                // CheckAceess runs even when the token is expired, but its result is used only
                // when the token is still valid.
                var accessResult = masterModel.CheckAceess(true);

                // For example, IstokenExpired false with access status false returns accessResult
                // unchanged, so the caller gets its message and data. IstokenExpired null is
                // treated as valid.
                Ret result = tokenResult.IstokenExpired != true
                    ? accessResult.status
                        ? model.Save(entity, tokenResult.data)
                        : accessResult
                    : tokenResult;

                // IstokenExpired ?? false keeps the flag a plain boolean in the response.
                return Ok(new { result.status, IstokenExpired = tokenResult.IstokenExpired ?? false, result.message, result.data });
            }
            catch (Exception ex)
            {
                // Here status is the string "Error", whereas normal responses copy result.status;
                // IstokenExpired and data are absent.
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("GetById")]
        public IActionResult GetById(OnlyId obj)
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(token);

                // Reads skip CheckAceess, and an expired token returns tokenResult in place of the
                // company.
                var result = tokenResult.IstokenExpired != true
                    ? model.GetById(obj.Id)
                    : tokenResult;

                return Ok(new { result.status, IstokenExpired = tokenResult.IstokenExpired ?? false, result.message, result.data });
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
                var token = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(token);

                var result = tokenResult.IstokenExpired != true
                    ? model.GetAll()
                    : tokenResult;

                return Ok(new { result.status, IstokenExpired = tokenResult.IstokenExpired ?? false, result.message, result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("Active")]
        public IActionResult Active(OnlyId obj)
        {
            try
            {
                // Active calls the model without reading the Authorization header, and the
                // response fixes IstokenExpired to false. The posted id is not passed to the
                // model.
                var result = model.Active();

                return Ok(new { result.status, IstokenExpired = false, result.message, result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }

        [HttpPost]
        [Route("UpdateStatus")]
        public IActionResult UpdateStatus(StatusUpdate entity)
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(token);
                var accessResult = masterModel.CheckAceess(true);

                // Same token-then-access order as Save, with the token data passed to
                // UpdateStatus.
                Ret result = tokenResult.IstokenExpired != true
                    ? accessResult.status
                        ? model.UpdateStatus(entity, tokenResult.data)
                        : accessResult
                    : tokenResult;

                return Ok(new { result.status, IstokenExpired = tokenResult.IstokenExpired ?? false, result.message, result.data });
            }
            catch (Exception ex)
            {
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });
            }
        }
    }
}
