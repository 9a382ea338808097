using DORNEVIO.Entities;
using DORNEVIO.Helpers.JWT;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Text;

namespace DORNEVIO.Helpers
{
    /// <summary>
    /// Base of every model: the token and access checks and the reply messages.
    /// </summary>
    public class MasterModel
    {
        // The user whose token CheckToken validated last on this instance; CheckAceess answers for it.
        private JwtStatus tokenUser;

        /// <summary>
        /// Validates the Authorization header's JWT ("Bearer " optional) with the key in appsettings.json.
        /// A missing, malformed, wrongly signed or expired token is answered as expired.
        /// </summary>
        public Ret CheckToken(string token)
        {
            tokenUser = null;
            try
            {
                var jwt = (token ?? "").Replace("Bearer ", "").Trim();
                var parameters = new TokenValidationParameters
                {
                    ValidateIssuer = false,
                    ValidateAudience = false,
                    ValidateLifetime = true,
                    ClockSkew = TimeSpan.Zero,
                    IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(CommonLogic.Settings["Jwt:Key"]))
                };
                var principal = new JwtSecurityTokenHandler().ValidateToken(jwt, parameters, out _);
                tokenUser = new JwtStatus { UserId = Convert.ToInt32(principal.FindFirst("UserId").Value) };
                return new Ret { status = true, message = "Valid token", data = tokenUser, IstokenExpired = false };
            }
            catch
            {
                return new Ret { status = false, message = "Token expired or invalid", IstokenExpired = true };
            }
        }

        /// <summary>
        /// Grants access when the user of the token validated on this instance is Active.
        /// </summary>
        public Ret CheckAceess(bool access = true)
        {
            using var db = new DornevioDbContext();
            if (tokenUser != null && db.Users.Any(x => x.UserId == tokenUser.UserId && x.Status == "Active"))
                return new Ret { status = true, message = "Access granted" };
            return new Ret { status = false, message = "Unauthorized access!" };
        }

        public string SaveSuccessMessage(int id, string what)
        {
            return id == 0 ? what + " saved successfully" : what + " updated successfully";
        }

        public string FailedSaveMessage()
        {
            return "Failed to save data";
        }

        public string FetchMessage(object data, string what)
        {
            bool empty = data == null || (data is System.Collections.ICollection list && list.Count == 0);
            return empty ? "No " + what + " data found" : what + " data loaded successfully";
        }

        public string NoDataMessage()
        {
            return "No data found";
        }

        public string UpdateStatusMessage(string what)
        {
            return what + " status updated successfully";
        }

        public string LoadSuccessMessage(string what)
        {
            return what + " loaded successfully";
        }

        /// <summary>
        /// Writes one unread Notifications row for the user.
        /// </summary>
        public void SaveNotifications(string type, string content, string adminContent, int userId, string path)
        {
            using var db = new DornevioDbContext();
            db.Notifications.Add(new NotificationsEntity { Type = type, Content = content, AdminContent = adminContent, UserId = userId, FilePath = path, IsRead = "No" });
            db.SaveChanges();
        }
    }
}
