/*
 * One order line, tying a product and quantity to an order through nullable keys.
 */
using System;

namespace Howdy.Models
{
    public class Ordered_Product
    {
        public int Id { get; set; }
        public Nullable<int> Product_id { get; set; }
        public string Product_Name { get; set; }
        public Nullable<int> Quantity { get; set; }
        /// <summary>
        /// Price is text here, unlike the integer prices on Item.
        /// </summary>
        public string Price { get; set; }
        public Nullable<int> Order_id { get; set; }
        public virtual Item Item { get; set; }
        public virtual Order Order { get; set; }
    }
}
