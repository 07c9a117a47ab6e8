/*
 * Category row with its items. The constructor gives each new instance an empty Items set, so
 * Items is never null before loading.
 */
namespace Howdy.Models
{
    using System.Collections.Generic;
    
    public partial class Category
    {
        public Category()
        {
            this.Items = new HashSet<Item>();
        }
    
        public int Cat_Id { get; set; }
        public string Cat_Name { get; set; }
        public string Cat_Image { get; set; }
    
        public virtual ICollection<Item> Items { get; set; }
    }
}
