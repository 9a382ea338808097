using DORNEVIO.Entities;
using DORNEVIO.Helpers.JWT;

namespace DORNEVIO.Models
{
    // TEMPORARY: the AppointmentModel methods the controllers call and no file holds yet, so that the
    // controllers compile. Each issue moves its group into a real implementation and deletes it here.
    public partial class AppointmentModel
    {
        // == issue 7: book and browse ==

        // == issue 8: service-booking flow and calendars ==

        // == issue 9: allocate, track, cancel, reschedule ==

        // == issue 10: clinical data ==

        // == issue 11: payments and revenue ==

        // == issue 12: reports ==
    }
}
