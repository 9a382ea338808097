/*
 * A link row keyed by its own id; each row pairs one user with one portfolio.
 */
using System.ComponentModel.DataAnnotations;

namespace DORNEVIO.Entities
{
    public class ClinicianPortfolioEntity
    {
        [Key]
        public int ClinicianPortfolioId { get; set; }
        public int UserId { get; set; }
        public int PortfolioId { get; set; }
    }
}
