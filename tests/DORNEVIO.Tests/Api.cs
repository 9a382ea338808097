using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using DORNEVIO.Entities;
using DORNEVIO.Helpers;

namespace DORNEVIO.Tests
{
    /// <summary>
    /// The program as it runs, with its routes, over the database that setup.sh prepared.
    /// Tokens are minted as stubs/signin.py mints them.
    /// </summary>
    public class Api : WebApplicationFactory<Program>
    {
        public static string Token(int userId, int seconds = 3600, string key = null)
        {
            var credentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(key ?? CommonLogic.Settings["Jwt:Key"])), SecurityAlgorithms.HmacSha256);
            var now = DateTime.UtcNow;
            var jwt = new JwtSecurityToken(claims: new[] { new Claim("UserId", userId.ToString()) },
                notBefore: now.AddSeconds(Math.Min(seconds, 0) - 60), expires: now.AddSeconds(seconds), signingCredentials: credentials);
            return new JwtSecurityTokenHandler().WriteToken(jwt);
        }

        /// <summary>POSTs the body as JSON to api/ROUTE with the token (admin user 1 unless told) and reads the reply.</summary>
        public JsonElement Post(string route, object body = null, string token = "admin")
        {
            var request = new HttpRequestMessage(HttpMethod.Post, "api/" + route) { Content = JsonContent.Create(body ?? new { }, options: new JsonSerializerOptions()) };
            if (token != null) request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + (token == "admin" ? Token(1) : token));
            var response = CreateClient().SendAsync(request).Result;
            return JsonDocument.Parse(response.Content.ReadAsStringAsync().Result).RootElement;
        }

        /// <summary>POSTs a multipart form (field name to string or file bytes) and reads the reply.</summary>
        public JsonElement PostForm(string route, Dictionary<string, object> fields, string token = "admin")
        {
            var form = new MultipartFormDataContent();
            foreach (var (name, value) in fields)
            {
                if (value is byte[] bytes) form.Add(new ByteArrayContent(bytes), name, name + ".txt");
                else form.Add(new StringContent(value.ToString()), name);
            }
            var request = new HttpRequestMessage(HttpMethod.Post, "api/" + route) { Content = form };
            if (token != null) request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + (token == "admin" ? Token(1) : token));
            var response = CreateClient().SendAsync(request).Result;
            return JsonDocument.Parse(response.Content.ReadAsStringAsync().Result).RootElement;
        }

        /// <summary>
        /// Stands a folder where an upload under Uploads/FOLDER would write NAME (by default each
        /// yyyyMMddHHmmss.txt name of the next ten seconds, from a second no file has used yet), so
        /// that writing the file fails. A file an earlier run left there goes first.
        /// </summary>
        public static IDisposable Block(string folder, string name = null)
        {
            if (name == null) Thread.Sleep(1000 - DateTime.Now.Millisecond);
            var paths = (name != null ? new[] { name } : Enumerable.Range(0, 10).Select(s => DateTime.Now.AddSeconds(s).ToString("yyyyMMddHHmmss") + ".txt"))
                .Select(n => Path.GetFullPath("Uploads/" + folder + "/" + n)).ToList();
            paths.ForEach(p => { if (File.Exists(p)) File.Delete(p); Directory.CreateDirectory(p); });
            return new Unblock(() => paths.ForEach(p => Directory.Delete(p)));
        }
        private sealed record Unblock(Action Dispose) : IDisposable { void IDisposable.Dispose() => Dispose(); }

        /// <summary>A name no other test or run has used.</summary>
        public static string Unique(string prefix) => prefix + "-" + Guid.NewGuid().ToString("N")[..8];

        /// <summary>Saves a row straight into the database, for setup that other tests cover through the routes.</summary>
        public static T Insert<T>(T row) where T : class
        {
            using var db = new DornevioDbContext();
            db.Add(row);
            db.SaveChanges();
            return row;
        }

        /// <summary>A user of the role saved straight into the database, the email encrypted as Users keeps it.</summary>
        public static UserEntity NewUser(int roleId, string status = "Active", string email = null) =>
            Insert(new UserEntity { UserName = Unique("user"), Email = email == null ? null : CommonLogic.Encrypt(email), RoleId = roleId, Status = status, AddedBy = 1, CreatedDate = DateTime.Now });
    }

    [CollectionDefinition("api")]
    public class ApiCollection : ICollectionFixture<Api> { }
}
