/*
 * Three keyless lab test shapes: the full record, a trimmed id, name and cost row for pick lists,
 * and a single cost value. None of them can be tracked or updated by key in Entity Framework Core.
 */
using Microsoft.EntityFrameworkCore;

namespace DORNEVIO.Entities
{
	[Keyless]
	public class LabTestInfo
    {
		public int LabTestId { get; set; }
		public string LabTestName { get; set; }
		public decimal? Cost { get; set; }
		public string SampleRequired { get; set; }
		public string MinValueRange { get; set; }
		public string MaxValueRange { get; set; }
		public string Comments { get; set; }

		public int? LabId { get; set; }
		public int? AddedBy { get; set; }
		/// <summary>
		/// A new instance starts as "Active" and is stamped with the local time when it is
		/// constructed.
		/// </summary>
		public string Status { get; set; } = "Active";
        public DateTime CreatedDate { get; set; } = DateTime.Now;
        public DateTime UpdatedDate { get; set; }

    }

	[Keyless]
	public class LabTestDropDown
	{
		public int LabTestId { get; set; }
		public string LabTestName { get; set; }
		public decimal? Cost { get; set; }
	}

	[Keyless]
	public class LabTestCost
	{
		public decimal Cost { get; set; }
	}
}
