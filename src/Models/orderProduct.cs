/*
 * Groups an order id and optional table number with its order lines.
 */
using System.Collections.Generic;

namespace Howdy.Models
{
    public class orderProduct
    {
        public int order_id { get; set; }
        public int? Table_no { get; set; }

        public List<Ordered_Product> products { get; set; }
    }
}
