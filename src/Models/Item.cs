/*
 * Describes a product with nullable price, discount and category fields, linked to one category
 * and to the order lines referencing it.
 */
using System;
using System.Collections.Generic;

namespace Howdy.Models
{
    public class Item
    {
        public Item()
        {
            // Starts with an empty set so order lines can be added without a null check.
            this.Ordered_Product = new HashSet<Ordered_Product>();
        }
    
        public int Product_id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Nullable<int> Price { get; set; }
        public Nullable<int> Discount { get; set; }
        public string image { get; set; }
        public Nullable<int> Cat_Id { get; set; }
        public string Cat_Name { get; set; }
        public virtual Category Category { get; set; }
        public virtual ICollection<Ordered_Product> Ordered_Product { get; set; }
    }
}
