/*
 * Configs is one key/value setting row, optionally scoped by HospitalId. ConfigKeyInfo instead
 * holds a fixed set of settings as named properties, every one a string, the SMTP port included.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class Configs
    {
        [Key]
        public int ConfigId { get; set; }
        public string? ConfigKey { get; set; }
        public string? ConfigValue { get; set; }
        public int? HospitalId { get; set; }
        public int? AddedById { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }
    /// <summary>
    /// Having no key, this type can be filled from a query but is never tracked or saved.
    /// </summary>
    [Keyless]
    public class ConfigKeyInfo
    {
        public string? SMTP_HOST { get; set; }
        public string? SMTP_PORT { get; set; }
        public string? SMTP_USERNAME { get; set; }
        public string? SMTP_PASSWORD { get; set; }
        public string? HOME_URL { get; set; }

    }
}
