/*
 * Adds one line to the newest order. That order is taken as the highest Order_id, so PlaceOrder
 * must run before the lines for that order are sent.
 */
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
            // Max throws when there are no orders yet.
            int order_Number = db.Orders.Max(x=>x.Order_id);
      

            Ordered_Product orderedProduct = new Ordered_Product();
            orderedProduct.Order_id = order_Number;
            orderedProduct.Product_Name = name;
            orderedProduct.Quantity = qty;
            orderedProduct.Price = price.ToString();
          
           
           
            // SingleOrDefault throws if two items share the name; no match answers 404 and nothing
            // is saved.
            Item item = db.Items.SingleOrDefault(x => x.Name == name);
            if (item == null) throw new HttpResponseException(System.Net.HttpStatusCode.NotFound);
            orderedProduct.Product_id = item.Product_id;
            db.Ordered_Product.Add(orderedProduct);
           
            db.SaveChanges();
            
            return "OK";
        }
    }
}
