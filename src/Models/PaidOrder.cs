/*
 * Field-only containers for a table's bill and the items placed at it.
 */
using System.Collections.Generic;

namespace Howdy.Models
{
    public class PaidOrder
    {
        public int table_no;
        public int t_bill;
        public List<placedItems> pi;
    }
    public class placedItems
    {
        public string item_name;
        public int item_qty;
        public int qty_price;
        public int item_id;
    }
}
