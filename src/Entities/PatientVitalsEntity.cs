/*
 * Keyed vitals reading for one patient id, timestamped with the local time at construction.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class PatientVitalsEntity
    {
		[Key]
        public int Id { get; set; }
        public int PatientId { get; set; }
        public string? BP { get; set; }
        public string? Height { get; set; }
        /// <summary>
        /// Alongside the BP text, BPValue and BMI hold numeric forms; this class does not compute
        /// either of them from the other fields.
        /// </summary>
        public int? BPValue { get; set; }
        public decimal? BMI { get; set; }
        public string? Weight { get; set; }
        public string? Temperature { get; set; }
        public string? Respiratory { get; set; }
        public string? Pulse { get; set; }
        public string? Sugar { get; set; }
        public DateTime? CreatedDate { get; set; } = DateTime.Now;

    }
}
