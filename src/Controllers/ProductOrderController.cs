/*
 * Web API controller that returns every product as a detached copy and stores an order posted in
 * the request body.
 */
using Howdy.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;

namespace Howdy.Controllers
{
    public class ProductOrderController : ApiController
    {
        HowdyEntities db = new HowdyEntities();

        public List<Item> Get()
        {
            List<Item> reducedArr = new List<Item>();

            List<Item> products = db.Items.ToList();
            for (int i = 0; i < products.Count; i++)
            {
                products[i].Ordered_Product = null;
            }
            Item temp;
            // Eight scalar fields are copied into new Item objects, leaving out the
            // Ordered_Product navigation, so the response holds products only.
            for (int i = 0; i < products.Count; i++)
            {
                temp = new Item();
                temp.Cat_Id = products[i].Cat_Id;
                temp.Cat_Name = products[i].Cat_Name;
                temp.Description = products[i].Description;
                temp.Discount = products[i].Discount;
                temp.image = products[i].image;
                temp.Name = products[i].Name;
                temp.Price = products[i].Price;
                temp.Product_id = products[i].Product_id;
                reducedArr.Add(temp);
            }
            return reducedArr;
        }

        public String Get(int id)
        {
            return "value";
        }

        public void Post([FromBody]Order value)
        {
            // The Order is built from the JSON body. Add also adds any related entities attached
            // to it, and SaveChanges writes them all in one call.
            db.Orders.Add(value);
            db.SaveChanges();
        }

        public void Put(int id, [FromBody]string value)
        {
        }

        public void Delete(int id)
        {
        }


    }
}
