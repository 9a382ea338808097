/*
 * A request body carrying several supply requests in one list, null until assigned.
 */
using System.Collections.Generic;

namespace DORNEVIO.Entities
{
    public class SupplyRequestInfo
    {
        public List<SupplyRequestEntity> supplyRequestEntities { get; set; }
    }
}
