/*
 * Exposes driver save, lookup and listing through DriverModel, each preceded by MasterModel's
 * token check and CheckAceess, so even reads need access status true. Responses are always HTTP
 * 200 with status, IstokenExpired, message and data. Save, GetById and GetAll log exception
 * messages with Serilog before replying; GetAllDrivers replies without logging.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Mvc;
using Serilog;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class DriverController : Controller
    {

        MasterModel masterModel = new MasterModel();
        private readonly DriverModel model = new DriverModel();

        [HttpPost]
        [Route("Save")]
        public IActionResult Save(DriverEntity entity)
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(token);
                var accessResult = masterModel.CheckAceess(true);
                // An expired token returns tokenResult, and a valid token with access status false
                // returns accessResult. Otherwise Save gets the entity and the token's data.
                // IstokenExpired null counts as valid.
                Ret result = tokenResult.IstokenExpired != true
                    ? accessResult.status
                        ? model.Save(entity, tokenResult.data)
                        : accessResult
                    : tokenResult;


                return Ok(new { result.status, IstokenExpired = tokenResult.IstokenExpired ?? false, result.message, result.data });
            }
            catch (Exception ex)
            {
                // Logs at Information level with the current local time and ex.Message only; the
                // inner exception appears only in the response.
                Log.Information("SaveEmployeeEducation at " + DateTime.Now.ToString() + " message " + ex.Message);
                // Status becomes the string "Error" instead of the usual result.status, and
                // IstokenExpired and data are left out.
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });

            }

        }
        [HttpPost]
        [Route("GetById")]
        public IActionResult GetById(OnlyId onlyid)
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(token);
                var accessResult = masterModel.CheckAceess(true);

                // Reads here also require access, and false access returns accessResult instead of
                // the driver.
                Ret result = tokenResult.IstokenExpired != true
                    ? accessResult.status
                        ? model.GetById(onlyid.Id)
                        : accessResult
                    : tokenResult;


                return Ok(new { result.status, IstokenExpired = tokenResult.IstokenExpired ?? false, result.message, result.data });
            }
            catch (Exception ex)
            {
                Log.Information("GetById at " + DateTime.Now.ToString() + " message " + ex.Message);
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
                var accessResult = masterModel.CheckAceess(true);

                // GetAll takes no filter, while GetAllDrivers below passes the posted Id to the
                // model.
                Ret result = tokenResult.IstokenExpired != true
                    ? accessResult.status
                        ? model.GetAll()
                        : accessResult
                    : tokenResult;


                return Ok(new { result.status, IstokenExpired = tokenResult.IstokenExpired ?? false, result.message, result.data });
            }
            catch (Exception ex)
            {
                Log.Information("GetAll at " + DateTime.Now.ToString() + " message " + ex.Message);
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });

            }

        }

        [HttpPost]
        [Route("GetAllDrivers")]
        public IActionResult GetAllDrivers(OnlyId onlyid)
        {
            try
            {
                var token = (string)Request.Headers["Authorization"];
                var tokenResult = masterModel.CheckToken(token);
                var accessResult = masterModel.CheckAceess(true);

                // The posted Id reaches GetAllDrivers only after token and access both pass. For
                // example, an expired token returns tokenResult with IstokenExpired true.
                Ret result = tokenResult.IstokenExpired != true
                    ? accessResult.status
                        ? model.GetAllDrivers(onlyid.Id)
                        : accessResult
                    : tokenResult;


                return Ok(new { result.status, IstokenExpired = tokenResult.IstokenExpired ?? false, result.message, result.data });
            }
            catch (Exception ex)
            {
                // No Serilog entry is written for failures in this action.
                return Ok(new { status = "Error", message = "Failed to load data. Error: " + (ex.InnerException ?? ex) });

            }

        }

    }
}
