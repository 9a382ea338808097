/*
 * Serves supply requests through POST endpoints that check the Authorization token with
 * MasterModel before calling SupplyRequestModel. Save, AddSupplyRequest, UpdateSupplyRequest and
 * UpdateStatus also need CheckAceess to succeed, and they pass the token check's data to the
 * model. GetById and GetAll are decided only by whether the token has expired. Results are
 * returned as HTTP 200 with status, IstokenExpired, message and data. No endpoint here catches
 * exceptions, so an exception leaves the method and the framework handles it.
 */
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Mvc;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class SupplyRequestController : Controller
    {
        /// <summary>
        /// The default per-request controller lifetime gives each request its own instances of both
        /// models.
        /// </summary>
        private MasterModel masterModel = new MasterModel();
        private SupplyRequestModel model = new SupplyRequestModel();

        [HttpPost]
        [Route("Save")]
        public IActionResult Save(SupplyRequestInfo collection)
        {
            var userToken = Request.Headers["Authorization"];
            Ret retThelper = masterModel.CheckToken(userToken);
            Ret accessChecker = masterModel.CheckAceess(true);
            // An expired token returns the token check itself. Otherwise a failing access check is
            // returned as it is, and only a passing one calls model.Save with the token check's
            // data.
            Ret ret = retThelper.IstokenExpired == true ? retThelper : accessChecker.status == true ? model.Save(collection, retThelper.data) : accessChecker;

            return Ok(new { status = ret.status, IstokenExpired = retThelper.IstokenExpired == true ? true : false, message = ret.message, data = ret.data });

        }
        [HttpPost]
        [Route("AddSupplyRequest")]
        public IActionResult AddSupplyRequest(SupplyRequestInfo collection)
        {
            var userToken = Request.Headers["Authorization"];
            Ret retThelper = masterModel.CheckToken(userToken);
            Ret accessChecker = masterModel.CheckAceess(true);
            // This uses the same decision chain as Save, but sends the posted SupplyRequestInfo to
            // AddSupplyRequest.
            Ret ret = retThelper.IstokenExpired == true ? retThelper : accessChecker.status == true ? model.AddSupplyRequest(collection, retThelper.data) : accessChecker;

            return Ok(new { status = ret.status, IstokenExpired = retThelper.IstokenExpired == true ? true : false, message = ret.message, data = ret.data });

        }
        [HttpPost]
        [Route("UpdateSupplyRequest")]
        public IActionResult UpdateSupplyRequest(SupplyRequestEntity entity)
        {
            var userToken = Request.Headers["Authorization"];
            Ret retThelper = masterModel.CheckToken(userToken);
            Ret accessChecker = masterModel.CheckAceess(true);
            // The chain matches Save, but this endpoint takes a SupplyRequestEntity instead of a
            // SupplyRequestInfo.
            Ret ret = retThelper.IstokenExpired == true ? retThelper : accessChecker.status == true ? model.UpdateSupplyRequest(entity, retThelper.data) : accessChecker;

            return Ok(new { status = ret.status, IstokenExpired = retThelper.IstokenExpired == true ? true : false, message = ret.message, data = ret.data });

        }
        [HttpPost]
        [Route("GetById")]
        public IActionResult GetById(OnlyId onlyid)
        {
            var userToken = Request.Headers["Authorization"];
            Ret retThelper = masterModel.CheckToken(userToken);
            Ret accessChecker = masterModel.CheckAceess(true);
            // Token expiry alone chooses between returning the token result and looking up the Id
            // in the model.
            var ret = retThelper.IstokenExpired == true ? retThelper : model.GetById(onlyid.Id);

            return Ok(new { status = ret.status, IstokenExpired = retThelper.IstokenExpired == true ? true : false, message = ret.message, data = ret.data });
        }
        [HttpPost]
        [Route("GetAll")]
        public IActionResult GetAll()
        {
            var userToken = Request.Headers["Authorization"];
            Ret retThelper = masterModel.CheckToken(userToken);
            Ret accessChecker = masterModel.CheckAceess(true);
            // As in GetById, an unexpired token is enough to reach the full listing.
            var ret = retThelper.IstokenExpired == true ? retThelper : model.GetAll();

            return Ok(new { status = ret.status, IstokenExpired = retThelper.IstokenExpired == true ? true : false, message = ret.message, data = ret.data });
        }
        [HttpPost]
        [Route("UpdateStatus")]
        public IActionResult UpdateStatus(DORNEVIO.Entities.StatusUpdate entity)
        {
            var userToken = Request.Headers["Authorization"];
            Ret retThelper = masterModel.CheckToken(userToken);
            Ret accessChecker = masterModel.CheckAceess(true);
            // The model gets the Id and Status as separate values instead of the whole
            // StatusUpdate, together with the token check's data.
            Ret ret = retThelper.IstokenExpired == true ? retThelper : accessChecker.status == true ? model.UpdateStatus(entity.Id, entity.Status, retThelper.data) : accessChecker;

            // Any IstokenExpired value other than true becomes false, so clients always see a
            // plain boolean.
            return Ok(new { status = ret.status, IstokenExpired = retThelper.IstokenExpired == true ? true : false, message = ret.message, data = ret.data });

        }
    }
}
