using System;
using System.Linq;
using System.Net.Http;
using System.Web.Http;

using Howdy.Models;

namespace Howdy.Controllers
{
    public class productController : ApiController
    {
        HowdyEntities db = new HowdyEntities();
        [HttpGet]
        public String ProductOrder(String name, int qty,int price)
        {
            int order_Number = db.Orders.Max(x=>x.Order_id);
      

            Ordered_Product order1 = new Ordered_Product();
            order1.Order_id = order_Number;
            order1.Product_Name = name;
            order1.Quantity = qty;
            order1.Price = (price).ToString();
          
           
           
            Item k = new Item();
           
            k = db.Items.SingleOrDefault(x => x.Name == name);
            if (k == null) throw new HttpResponseException(System.Net.HttpStatusCode.NotFound);
            order1.Product_id = k.Product_id;
            db.Ordered_Product.Add(order1);
           
            db.SaveChanges();
            
            return "OK";
        }
    }
}
