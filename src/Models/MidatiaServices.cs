/*
 * Posts lead and contact records to an external CRM over HTTP as JSON, with one static method per
 * endpoint. Each call serializes an anonymous object carrying the shared apiKey and the person's
 * fields. It sends that object with a new HttpClient that is disposed afterwards. Exceptions from
 * the post are swallowed and non-success responses are ignored. Callers therefore cannot tell from
 * the returned Task whether the CRM accepted anything. Lead calls send the service name and
 * contact calls send the building number.
 */
namespace DORNEVIO.Models
{
    using System;
    using System.Net.Http;
    using System.Text;
    using System.Text.Json;
    using System.Threading.Tasks;

    public class MidatiaServices
    {
        /// <summary>
        /// Sent as the key property of every request body, and static, so all four methods share
        /// it.
        /// </summary>
        private static string apiKey = "YOUR_API_KEY";

        /// <summary>
        /// Awaiting this completes normally even when the request fails, because errors from the
        /// post are caught and dropped.
        /// </summary>
        public static async Task AddLead(string FullName, string Email, string Mobile, string ServiceName, string BuildingNo)
        {
            string apiUrl = "https://crm.example/api/addLead.php";

            // Mapping object to request body
            string jsonData = JsonSerializer.Serialize(new { key = apiKey, fullname = FullName, mobile = Mobile, email = Email, service = ServiceName });

            // A fresh client is created per call and disposed when the using block ends, after any
            // response has been read.
            using (HttpClient client = new HttpClient())
            {
                // The body goes out as UTF-8 with content type application/json, and null
                // arguments serialize as JSON null.
                var content = new StringContent(jsonData, Encoding.UTF8, "application/json");

                try
                {
                    HttpResponseMessage response = await client.PostAsync(apiUrl, content);

                    // Non-success status codes fall through without any signal to the caller.
                    if (response.IsSuccessStatusCode)
                    {
                        string responseBody = await response.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Uses the same payload shape as AddLead (key, fullname, mobile, email and service),
        /// posted to the update-lead endpoint.
        /// </summary>
        public static async Task UpdateLead(string FullName, string Email, string Mobile, string ServiceName, string BuildingNo)
        {
            string apiUrl = "https://crm.example/api/updateLead.php";

            // Mapping object to request body
            string jsonData = JsonSerializer.Serialize(new { key = apiKey, fullname = FullName, mobile = Mobile, email = Email, service = ServiceName });

            using (HttpClient client = new HttpClient())
            {
                var content = new StringContent(jsonData, Encoding.UTF8, "application/json");

                try
                {
                    HttpResponseMessage response = await client.PostAsync(apiUrl, content);

                    if (response.IsSuccessStatusCode)
                    {
                        string responseBody = await response.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Contact payloads carry buildingno in place of service and are posted to the add-contact
        /// endpoint.
        /// </summary>
        public static async Task AddContact(string FullName, string Email, string Mobile, string ServiceName, string BuildingNo)
        {
            string apiUrl = "https://crm.example/api/addContact.php";

            // Mapping object to request body
            string jsonData = JsonSerializer.Serialize(new { key = apiKey, fullname = FullName, mobile = Mobile, email = Email, buildingno = BuildingNo });

            using (HttpClient client = new HttpClient())
            {
                var content = new StringContent(jsonData, Encoding.UTF8, "application/json");

                try
                {
                    // Network errors and timeouts thrown by PostAsync are caught below and
                    // dropped.
                    HttpResponseMessage response = await client.PostAsync(apiUrl, content);

                    if (response.IsSuccessStatusCode)
                    {
                        string responseBody = await response.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Mirrors AddContact against the update-contact endpoint, with the same payload and the
        /// same discarded failures.
        /// </summary>
        public static async Task UpdateContact(string FullName, string Email, string Mobile, string ServiceName, string BuildingNo)
        {
            string apiUrl = "https://crm.example/api/updateContact.php";

            // Mapping object to request body
            string jsonData = JsonSerializer.Serialize(new { key = apiKey, fullname = FullName, mobile = Mobile, email = Email, buildingno = BuildingNo });

            using (HttpClient client = new HttpClient())
            {
                var content = new StringContent(jsonData, Encoding.UTF8, "application/json");

                try
                {
                    HttpResponseMessage response = await client.PostAsync(apiUrl, content);

                    if (response.IsSuccessStatusCode)
                    {
                        string responseBody = await response.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
