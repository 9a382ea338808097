/*
 * A specialist type placed under one speciality through a required SpecialityId. The name is
 * nullable, and CreatedDate defaults to the local time at construction.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class SpecialistTypeEntity
    {
        [Key]
        public int SpecialistTypeId { get; set; }
        public int SpecialityId { get; set; }
        public string? SpecialistTypeName { get; set; }
        public DateTime? CreatedDate { get; set; } = DateTime.Now;
        public int? AddedBy { get; set; }
    }
}
