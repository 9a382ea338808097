/*
 * Serves HTTP POST endpoints that build invoice and booking-summary reports and return invoice
 * summary, service and generation data, wrapping each result in an object with status,
 * IstokenExpired, message and data. Every action reads the Authorization header and asks
 * MasterModel to check the token and then access. It calls into the report classes or the models
 * only when the token is not expired and access is granted. Invoice and BookingSummary write PDF
 * files into an Uploads/Reports folder, while PreviewInvoice keeps its image in memory and returns
 * it as Base64. Failures are caught and still answered with 200 OK, carrying an error field
 * instead of status.
 */
using DORNEVIO.Reports;
using DORNEVIO.Entities;
using DORNEVIO.Helpers;
using DORNEVIO.Models;
using FastMember;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;

namespace DORNEVIO.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ReportController : ControllerBase
    {
        /// <summary>
        /// These models are created with the controller instance, and ASP.NET Core builds a new
        /// controller for each request by default, so they are not shared across requests.
        /// InvoiceReport and PreviewInvoice create their own AppointmentModel instead of using
        /// appointmentModel.
        /// </summary>
        MasterModel masterModel = new MasterModel();
        UserGroupsModel userGroupsModel = new UserGroupsModel();
        AppointmentModel appointmentModel = new AppointmentModel();

        // The reply to a caller whose token is expired or invalid, or who has no access.
        private IActionResult Refused(Ret tokenData, Ret res)
        {
            // An expired token takes precedence: its status and message are sent even when access
            // was also denied, and otherwise the access check's status and message are used. The
            // == true comparison makes IstokenExpired false for anything but true.
            Ret refused = tokenData.IstokenExpired == true ? tokenData : res;
            return Ok(new { status = refused.status, IstokenExpired = tokenData.IstokenExpired == true, message = refused.message, data = "" });
        }

        [HttpPost]
        [Route("Invoice")]
        public IActionResult InvoiceReport(InvoiceEntity entity)
        {
            try
            {


                // Both checks run before either result is inspected, so CheckAceess is called even
                // when the token has already expired.
                string token = Request.Headers["Authorization"];
                Ret tokenData = masterModel.CheckToken(token);
                Ret res = masterModel.CheckAceess(true);
                if (tokenData.IstokenExpired == true || !res.status)
                    return Refused(tokenData, res);

                AppointmentModel model = new AppointmentModel();
                var base64Pdf = "";
                string filename = "";
                // Only an appointment for which GetAppointmentStatus returns true gets an invoice;
                // otherwise nothing is written and a status of false asks the caller to confirm
                // the appointment first.
                if (model.GetAppointmentStatus(entity.Id))
                {


                    // SaveInvoice supplies the file name through its out parameter, so it must run
                    // before any path below is built; the token's data goes in with the
                    // appointment id and invoice date.
                    model.SaveInvoice(entity.Id, tokenData.data, entity.InvoiceDate.Value, out filename);
                    // Build and save the report as a PDF file
                    Invoice report = new Invoice();
                    // GetFullPath resolves against the current working directory, and the Replace
                    // drops the literal ~ segment; on Windows with a working directory of C:\app,
                    // C:\app\~\Uploads\Reports\ becomes C:\app\Uploads\Reports\.
                    var folderPath = System.IO.Path.GetFullPath("~\\Uploads\\Reports\\").Replace("~\\", "");

                    // The indexer is used only when the report declares parameters, so a report
                    // without them is exported with no AppointmentId value.
                    if (report.Parameters.Count > 0)
                    {
                        report.Parameters["AppointmentId"].Value = entity.Id; // Set the parameter value
                    }

                    // An earlier PDF with the same name under folderPath is removed before the new
                    // one is written.
                    if (System.IO.File.Exists(System.IO.Path.Combine(folderPath, filename + ".pdf")))
                    {
                        System.IO.File.Delete(System.IO.Path.Combine(folderPath, filename + ".pdf"));
                    }
                    using (var ms = new System.IO.MemoryStream())
                    {
                        report.ExportToPdf(ms);
                        ms.Position = 0;
                        string displayPath = "Uploads/Reports";
                        // This path is relative, so WriteAllBytes resolves it against the current
                        // working directory too; it overwrites an existing file and throws if the
                        // folder does not exist, which the catch below turns into an error reply.
                        var filepath = System.IO.Path.Combine(displayPath, filename + ".pdf");
                       
                        System.IO.File.WriteAllBytes(filepath, ms.ToArray());
                        // Convert the byte array to a Base64 encoded string
                        // Convert the byte array to a base64-encoded string
                        byte[] pdfBytes = ms.ToArray();
                        base64Pdf = Convert.ToBase64String(pdfBytes);
                    }
                    // The reply carries the saved file name, not the PDF contents.
                    return Ok(new
                    {
                        status = true,
                        message = "Invoice report generated successfully!!",
                        data = filename + ".pdf"
                    });
                }
                return Ok(new
                {
                    status = false,
                    message = "Please confirm the appointment first.",
                    data = ""
                });


            }
            catch (Exception ex)
            {
                // Concatenating the exception calls its ToString, so the message includes the type
                // and stack trace of the inner exception when there is one, else of the exception
                // itself.
                return Ok(new
                {
                    error = "Error",
                    message = "Failed to generate invoice report. Error: " + (ex.InnerException ?? ex)
                });
            }
        }
        [HttpPost]
        [Route("PreviewInvoice")]
        public IActionResult PreviewInvoice(InvoiceEntity entity)
        {
            try
            {


                string token = Request.Headers["Authorization"];
                Ret tokenData = masterModel.CheckToken(token);
                Ret res = masterModel.CheckAceess(true);
                if (tokenData.IstokenExpired == true || !res.status)
                    return Refused(tokenData, res);

                AppointmentModel model = new AppointmentModel();
                var base64Pdf = "";
                string filename = "";
                // Unlike InvoiceReport, a confirmed appointment leads straight to rendering:
                // SaveInvoice is not called and nothing is written to disk.
                if (model.GetAppointmentStatus(entity.Id))
                {



                    Invoice report = new Invoice();
                    var folderPath = System.IO.Path.GetFullPath("~\\Uploads\\Reports\\").Replace("~\\", "");

                    if (report.Parameters.Count > 0)
                    {
                        report.Parameters["AppointmentId"].Value = entity.Id; // Set the parameter value
                    }

                    using (var ms = new System.IO.MemoryStream())
                    {
                        // ExportToImage writes an image, not a PDF, into the stream; its bytes are
                        // Base64-encoded and sent back in data, which makes the reply about a
                        // third larger than the raw image.
                        report.ExportToImage(ms);
                        ms.Position = 0;
                        // Convert the byte array to a Base64 encoded string
                        // Convert the byte array to a base64-encoded string
                        byte[] pdfBytes = ms.ToArray();
                        base64Pdf = Convert.ToBase64String(pdfBytes);
                    }
                    return Ok(new
                    {
                        status = true,
                        message = "Invoice report generated successfully!!",
                        data = base64Pdf
                    });
                }
                return Ok(new
                {
                    status = false,
                    message = "Please confirm the appointment first.",
                    data = ""
                });


            }
            catch (Exception ex)
            {
                return Ok(new
                {
                    error = "Error",
                    message = "Failed to generate invoice report. Error: " + (ex.InnerException ?? ex)
                });
            }
        }
        [HttpPost]
        [Route("BookingSummary")]
        public IActionResult BookingSummaryReport(OnlyId id)
        {
            try
            {
                string token = Request.Headers["Authorization"];
                Ret tokenData = masterModel.CheckToken(token);
                Ret res = masterModel.CheckAceess(true);
                if (tokenData.IstokenExpired == true || !res.status)
                    return Refused(tokenData, res);
                AppointmentModel entity = new AppointmentModel();
                // This action does not check appointment status, so it renders for any id the
                // caller sends.
                BookingSummary report = new BookingSummary();
                var folderPath = System.IO.Path.GetFullPath("~\\Uploads\\Reports\\").Replace("~\\", "");
                
               
                if (report.Parameters.Count > 0)
                {
                    report.Parameters["AppointmentId"].Value = id.Id; 
                    // IsPrinting is set to the string No for every export from this action.
                    report.Parameters["IsPrinting"].Value = "No"; // Set the parameter value
                }
                // The file name is built from the id, so id 42 maps to BookingHistory_42.pdf and a
                // later request for the same id replaces it.
                if (System.IO.File.Exists(System.IO.Path.Combine(folderPath, "BookingHistory_" + id.Id.ToString() +".pdf")))
                {
                    System.IO.File.Delete(System.IO.Path.Combine(folderPath, "BookingHistory_" + id.Id.ToString() + ".pdf"));
                }
                using (var ms = new System.IO.MemoryStream())
                {
                    report.ExportToPdf(ms);
                    ms.Position = 0;
                    string displayPath = "Uploads/Reports";
                    var filepath = System.IO.Path.Combine(displayPath, "BookingHistory_" + id.Id.ToString() + ".pdf");

                    System.IO.File.WriteAllBytes(filepath, ms.ToArray());
                }
                // Data is empty, so the caller has to derive the file name from the id it sent.
                return Ok(new
                {
                    status = true,
                    message = "BookingHistory report generated successfully!!",
                    data = ""
                });
                              


            }
            catch (Exception ex)
            {
                return Ok(new
                {
                    error = "Error",
                    message = "Failed to generate BookingHistory report. Error: " + (ex.InnerException ?? ex)
                });
            }
        }
        [HttpPost]
        [Route("GetInvoiceSummary")]
        public IActionResult GetInvoiceSummary()
        {
            try
            {


                string token = Request.Headers["Authorization"];
                Ret tokenData = masterModel.CheckToken(token);
                Ret res = masterModel.CheckAceess(true);
                // An expired token wins, then a denied access result; GetInvoiceSummary is reached
                // only when both checks pass. The next two actions follow the same pattern.
                var result = tokenData.IstokenExpired == true
               ? tokenData
               : res.status ? userGroupsModel.GetInvoiceSummary() : res;


                // Data comes from whichever Ret was chosen, so an expired or refused call returns
                // the token or access check's own data.
                return Ok(new { status = result.status, IstokenExpired = tokenData.IstokenExpired == true, message = result.message, data = result.data });


            }
            catch (Exception ex)
            {
                return Ok(new
                {
                    error = "Error",
                    message = "Failed to load data. Error: " + (ex.InnerException ?? ex)
                });
            }
        } 
        [HttpPost]
        [Route("GetInvoiceService")]
        public IActionResult GetInvoiceService()
        {
            try
            {


                string token = Request.Headers["Authorization"];
                Ret tokenData = masterModel.CheckToken(token);
                Ret res = masterModel.CheckAceess(true);
                var result = tokenData.IstokenExpired == true
               ? tokenData
               : res.status ? userGroupsModel.GetInvoiceService() : res;


                return Ok(new { status = result.status, IstokenExpired = tokenData.IstokenExpired == true, message = result.message, data = result.data });


            }
            catch (Exception ex)
            {
                return Ok(new
                {
                    error = "Error",
                    message = "Failed to load data. Error: " + (ex.InnerException ?? ex)
                });
            }
        }
        [HttpPost]
        [Route("GenerateInvoice")]
        public IActionResult GenerateInvoice(OnlyId onlyid)
        {
            try
            {


                string token = Request.Headers["Authorization"];
                Ret tokenData = masterModel.CheckToken(token);
                Ret res = masterModel.CheckAceess(true);
                // GenerateInvoice gets only the id; unlike InvoiceReport, it receives neither the
                // token's data nor a date.
                var result = tokenData.IstokenExpired == true
               ? tokenData
               : res.status ? appointmentModel.GenerateInvoice(onlyid.Id) : res;


                return Ok(new { status = result.status, IstokenExpired = tokenData.IstokenExpired == true, message = result.message, data = result.data });


            }
            catch (Exception ex)
            {
                return Ok(new
                {
                    error = "Error",
                    message = "Failed to load data. Error: " + (ex.InnerException ?? ex)
                });
            }
        }
    }
}
