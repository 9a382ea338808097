/*
 * Two minimal lookup rows, countries and languages, each holding only an integer key and a
 * nullable name.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class CountryEntity
    {
        [Key]
        public int CountryId { get; set; }
        public string? CountryName { get; set; }
    }

    public class LanguageEntity
    {
        [Key]
        public int LanguageId { get; set; }
        public string? LanguageName { get; set; }
    }
}
