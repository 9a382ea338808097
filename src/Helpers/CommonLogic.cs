using DORNEVIO.Entities;
using Microsoft.EntityFrameworkCore;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace DORNEVIO.Helpers
{
    /// <summary>
    /// Shared logic of the models: uploads, config values, encryption, DataSet replies and translation.
    /// </summary>
    public class CommonLogic
    {
        /// <summary>
        /// appsettings.json of the application's base directory, as DornevioDbContext reads it.
        /// </summary>
        public static readonly IConfiguration Settings = new ConfigurationBuilder()
            .SetBasePath(AppDomain.CurrentDomain.BaseDirectory)
            .AddJsonFile("appsettings.json")
            .Build();

        private static readonly HttpClient http = new HttpClient();

        /// <summary>
        /// Writes the uploaded file at fullPath, creating its folder. False when nothing could be written.
        /// </summary>
        public bool upload(IFormFile file, string fullPath, bool overwrite)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
                using var stream = new FileStream(fullPath, FileMode.Create);
                file.CopyTo(stream);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The config values, read through the function hth_GetConfigValues (ConfigKey, ConfigValue rows).
        /// </summary>
        public ConfigKeyInfo getConfigValues()
        {
            using var db = new DornevioDbContext();
            var rows = db.hth_GetConfigValues.FromSqlRaw("SELECT * FROM hth_GetConfigValues()").ToList();
            var info = new ConfigKeyInfo();
            foreach (var property in typeof(ConfigKeyInfo).GetProperties())
                property.SetValue(info, rows.FirstOrDefault(x => x.ConfigKey == property.Name)?.ConfigValue);
            return info;
        }

        private static Aes CreateAes()
        {
            var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(Settings["Encryption:Key"]);
            aes.IV = Encoding.UTF8.GetBytes(Settings["Encryption:IV"]);
            return aes;
        }

        /// <summary>
        /// Base64 of the text encrypted with the key in appsettings.json; the same text always gives the same value.
        /// </summary>
        public static string Encrypt(string text)
        {
            using var aes = CreateAes();
            var bytes = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
        }

        public static string DecryptStringFromBytes(byte[] cipher)
        {
            using var aes = CreateAes();
            return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
        }

        /// <summary>
        /// The rows of the first table, each as column name and value.
        /// </summary>
        public static object GetJsonObject(DataSet ds)
        {
            var table = ds.Tables[0];
            return table.Rows.Cast<DataRow>()
                .Select(row => table.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => row[c] == DBNull.Value ? null : row[c]))
                .ToList();
        }

        /// <summary>
        /// The first table holds JSON text in its first column, possibly split over rows: the parsed JSON.
        /// </summary>
        public static object GetSQLJsonObject(DataSet ds)
        {
            var json = string.Concat(ds.Tables[0].Rows.Cast<DataRow>().Select(row => row[0].ToString()));
            return JsonNode.Parse(json);
        }

        /// <summary>
        /// Posts the text to the translation service (Translation:Url) and returns its Arabic text.
        /// </summary>
        public static string TranslateText(string text)
        {
            var body = new StringContent(JsonSerializer.Serialize(new { text, target = "ar" }), Encoding.UTF8, "application/json");
            var response = http.PostAsync(Settings["Translation:Url"], body).Result;
            response.EnsureSuccessStatusCode();
            return JsonNode.Parse(response.Content.ReadAsStringAsync().Result)["translatedText"].ToString();
        }
    }
}
