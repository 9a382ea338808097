/*
 * Exposes category records over HTTP POST under api/Category, handing each call to a CategoryModel
 * and wrapping the returned Ret in one JSON shape. Most actions read the Authorization header and
 * pass it to MasterModel.CheckToken, and the write actions also consult CheckAceess before the
 * model is called. The result is chosen in a fixed order: an expired token wins, then a failed
 * access check, then the model's own answer. Every action replies with HTTP 200, so callers must
 * read Success and TokenExpired in the body rather than the status code.
 */
using DORNEVIO.Helpers;
using DORNEVIO.Entities;
using DORNEVIO.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using System;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class CategoryController : ControllerBase
    {
        /// <summary>
        /// Both models are created along with each controller object rather than injected, so each
        /// action works through these two instances.
        /// </summary>
        CategoryModel model = new CategoryModel();
        MasterModel masterModel = new MasterModel();

       



        /// <summary>
        /// this method use to save data
        /// </summary>
        /// <param name="entity">"Model Should have [{AccountId},{}]"</param>
        /// <returns></returns>
        [HttpPost]
        [Route("Save")]
        public IActionResult Save(CategoryEntity entity)
        {
            try
            {
              
                // A missing header becomes null through the StringValues cast, and several header
                // values would arrive joined with commas; either way the string goes to CheckToken
                // unchanged.
                string token = (string)Request.Headers["Authorization"];
                Ret tokenStatus = masterModel.CheckToken(token);
                // The access check runs even when the token turns out to be expired; in that case
                // its result is simply ignored.
                Ret accessStatus = masterModel.CheckAceess(true);
                // A null IstokenExpired counts as not expired. For example, an expired token
                // returns tokenStatus; a live token with accessStatus.status false returns
                // accessStatus; only when both pass does model.Save run, receiving the entity plus
                // tokenStatus.data.
                Ret res = (tokenStatus.IstokenExpired ?? false) == false
                    ? accessStatus.status ? model.Save(entity, tokenStatus.data) : accessStatus : tokenStatus;

                // TokenExpired applies the same null-as-false rule, so a client can tell a refused
                // session from a failed save.
                return Ok(new { Success = res.status, TokenExpired = tokenStatus.IstokenExpired ?? false, Message = res.message, Data = res.data });
            }
            catch (Exception e)
            {
                // On any exception Success becomes the string "Error" instead of a bool, the
                // message carries the inner exception if there is one and otherwise the exception
                // itself as text, and no TokenExpired field is sent.
                return Ok(new { Success = "Error", Message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }


        /// <summary>
        /// this method use to get single object
        /// </summary>
        /// <param name="obj">"Model Should have [{Id}]"</param>
        /// <returns></returns>
        [HttpPost]
        [Route("GetById")]
        public IActionResult GetById(OnlyId obj)
        {
            try
            {
                string token = (string)Request.Headers["Authorization"];
                Ret tokenStatus = masterModel.CheckToken(token);
                // Reads need only a token that is not expired; CheckAceess is not consulted here.
                Ret res = (tokenStatus.IstokenExpired ?? false) == false ? model.GetById(obj.Id) : tokenStatus;
  
                return Ok(new { Success = res.status, TokenExpired = tokenStatus.IstokenExpired ?? false, Message = res.message, Data = res.data });
            }
            catch (Exception e)
            {
                return Ok(new { Success = "Error", Message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }
        /// <summary>
        ///  /// this method use to get all list
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Route("GetAll")]
        public IActionResult GetAll()
        {
            try
            {
                string token = (string)Request.Headers["Authorization"];
                Ret tokenStatus = masterModel.CheckToken(token);
                Ret res = (tokenStatus.IstokenExpired ?? false) == false ? model.GetAll() : tokenStatus;

                return Ok(new { Success = res.status, TokenExpired = tokenStatus.IstokenExpired ?? false, Message = res.message, Data = res.data });
            }
            catch (Exception e)
            {
                return Ok(new { Success = "Error", Message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }
        /// <summary>
        /// /// this method use to get all active list
        /// </summary>
        /// <param name="obj"> obj Should be anything not null</param>
        /// <returns></returns>
        [HttpPost]
        [Route("Active")]
        public IActionResult Active(OnlyId obj)
        {
            try
            {
               
                // Active never reads the Authorization header, so it answers without any token,
                // and its response always reports TokenExpired as false.
                Ret res = model.Active();
                return Ok(new { Success = res.status, TokenExpired = false, Message = res.message, Data = res.data });
            }
            catch (Exception e)
            {
                return Ok(new { Success = "Error", Message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }


        /// <summary>
        /// /// this method use to update status
        /// </summary>
        /// <param name="entity">"Model Should have [{id,status}]" status('A'/'I')</param>
        /// <returns></returns>
        [HttpPost]
        [Route("UpdateStatus")]
        public IActionResult UpdateStatus(StatusUpdate entity)
        {
            try
            {

                string token = (string)Request.Headers["Authorization"];
                Ret tokenStatus = masterModel.CheckToken(token);
                Ret accessStatus = masterModel.CheckAceess(true);
                // Same decision chain as Save, with tokenStatus.data passed to UpdateStatus
                // alongside the id and status pair.
                Ret res = (tokenStatus.IstokenExpired ?? false) == false
                    ? accessStatus.status ? model.UpdateStatus(entity, tokenStatus.data) : accessStatus : tokenStatus;

                return Ok(new { Success = res.status, TokenExpired = tokenStatus.IstokenExpired ?? false, Message = res.message, Data = res.data });
            }
            catch (Exception e)
            {
                return Ok(new { Success = "Error", Message = "Failed to load data. Error: " + (e.InnerException ?? e) });
            }
        }
    }
}
