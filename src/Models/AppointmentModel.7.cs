using DORNEVIO.Entities;
using DORNEVIO.Helpers;

namespace DORNEVIO.Models
{
    public partial class AppointmentModel : MasterModel
    {
    }
}
