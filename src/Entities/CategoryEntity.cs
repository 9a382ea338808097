/*
 * A category lookup row with an Arabic name. CreatedDate defaults to the local time at
 * construction, Status defaults to "Active", and a value read from the database replaces either
 * default.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class CategoryEntity
    {
        [Key]
        public int Id { get; set; }
        public string Category { get; set; }
        public string ArabicName { get; set; } 
        public int AddedBy { get; set; }
        public DateTime? CreatedDate { get; set; } = DateTime.Now;
        public DateTime? UpdatedDate { get; set; }
        public string Status { get; set; } = "Active";

    }
}
