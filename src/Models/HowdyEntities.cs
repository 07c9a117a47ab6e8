/*
 * Entity Framework context over the six tables, connecting through the HowdyEntities connection
 * string from configuration. Each controller creates its own instance.
 */
namespace Howdy.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    public partial class HowdyEntities : DbContext
    {
        public HowdyEntities()
            : base("name=HowdyEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The model comes from the mapping named in configuration, so reaching Code First
            // model building stops here with an exception.
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<Admin> Admins { get; set; }
        public virtual DbSet<Category> Categories { get; set; }
        public virtual DbSet<Item> Items { get; set; }
        public virtual DbSet<Order> Orders { get; set; }
        public virtual DbSet<Ordered_Product> Ordered_Product { get; set; }
        public virtual DbSet<Review> Reviews { get; set; }
    }
}
