/*
 * A keyless shape with five string fields whose names are all lowercase. EF Core can fill it from
 * query results or a caller can bind it, but it is never saved.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    [Keyless]
    public class MidatiaServiceEntity
    {
        public string fullname { get; set; }
        public string mobile { get; set; }
        public string email { get; set; }
        public string service { get; set; }
        public string buildingno { get; set; }
    }
}
