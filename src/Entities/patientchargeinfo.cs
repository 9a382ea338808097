/*
 * Keyless row for one charge line on a patient bill: sequence numbers linking care team,
 * diagnosis, procedure and information entries, the product or service code, quantity, unit price,
 * factor and net amount.
 */
using Microsoft.EntityFrameworkCore;

namespace DORNEVIO.Entities
{
	[Keyless]
	public class PatientChargeInfo
	{
		public int? Sequence { get; set; }

		public string? careTeamSequence { get; set; }
		public string? diagnosisSequence { get; set; }
		public string? procedureSequence { get; set; }
		public string? informationSequence { get; set; }
		public int? revenue { get; set; }
		public string? category { get; set; }
		public string? productOrService { get; set; }
		public int? modifier { get; set; }
		public string? programCode { get; set; }
		public string? servicedDate { get; set; }
		public string? servicedPeriod { get; set; }
		public string? locationCodeableConcept { get; set; }
		public string? locationAddress { get; set; }
		public string? locationReference { get; set; }
		public int? Quantity { get; set; }
		public decimal? unitPrice { get; set; }
		/// <summary>
		/// factor is text while unitPrice and net are decimals, and net is stored as given rather
		/// than computed here from Quantity, unitPrice and factor.
		/// </summary>
		public string? factor { get; set; }
		public decimal? net { get; set; }
		public int? udi { get; set; }
		public string? bodySite { get; set; }
		public string? subSite { get; set; }
		public int? encounter { get; set; }
	}
}
