/*
 * Holds one order with optional table number, total and timestamp, plus its order lines.
 */
using System;
using System.Collections.Generic;

namespace Howdy.Models
{
    public class Order
    {
        public Order()
        {
            this.Ordered_Product = new HashSet<Ordered_Product>();
        }
    
        public int Order_id { get; set; }
        public Nullable<int> Table_No { get; set; }
        /// <summary>
        /// Nullable, so an order can exist before a total is set.
        /// </summary>
        public Nullable<int> Total_Bill { get; set; }
        public Nullable<System.DateTime> Date_Time { get; set; }
        public virtual ICollection<Ordered_Product> Ordered_Product { get; set; }
    }
}
