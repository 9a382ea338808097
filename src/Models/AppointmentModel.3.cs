/*
 * Lists the appointment payments that belong to the user identified by a decoded token, each
 * paired with the name of the service it was for. The result is wrapped in a Ret whose status
 * tells callers whether the read worked. Any exception is logged and turned into a generic failure
 * message.
 */
using DORNEVIO.Entities;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using RestSharp;
using Serilog;
using System;
using System.ComponentModel.DataAnnotations;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Net.Mime;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using static System.Net.WebRequestMethods;

namespace DORNEVIO.Models
{
    public partial class AppointmentModel : Helpers.MasterModel
    {
        /// <summary>
        /// Despite the name, no payment or appointment id is taken; the only filter is
        /// jwData.UserId, so every payment row for that user is returned.
        /// </summary>
        public Ret GetAppointmentPaymentById(Helpers.JWT.JwtStatus jwData)
        {
            try
            {
                // The from/Where/DefaultIfEmpty pattern is a left join, so a payment whose
                // ServiceId matches no Service row is still listed, with a null ServiceName.
                var data = (from a in db.AppointmentPayment
                            from x in db.Service.Where(x => a.ServiceId == x.ServiceId).DefaultIfEmpty()
                            where a.UserId == jwData.UserId
                            select new
                            {
                                Id = a.Id,
                                AppointmentId = a.AppointmentId,
                                Amount = a.Amount,
                                TransactionId = a.TransactionId,
                                Status = a.Status,
                                Response = a.Response,
                                CreatedDate = a.CreatedDate,
                                UserId = a.UserId,
                                ZohoPaymentId = a.ZohoPaymentId,
                                ServiceId = a.ServiceId,
                                InvoiceNumber = a.InvoiceNumber,
                                PaymentAmount = a.PaymentAmount,
                                Date = a.Date,
                                Type = a.Type,
                                ServiceName = x.ServiceName,
                            }).ToList();

                if (data is null)
                {
                    return new Ret
                    {
                        status = false,
                        data = data,
                        message = "Failed to get data."
                    };
                }

                // A user with no payments gets status true and an empty list, not a failure.
                return new Ret
                {
                    status = true,
                    data = data,
                    message = "Data loded successfully."
                };
            }
            catch (Exception ex)
            {
                // Only ex.Message is logged, without the stack trace, and the returned Ret carries
                // no data.
                Log.Information("getall Patient at " + DateTime.Now + " message " + ex.Message);
                return new Ret
                {
                    status = false,
                    message = "Something went wrong. Please try again later!!"
                };
            }
            
        }
    }
}
