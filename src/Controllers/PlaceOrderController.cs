/*
 * Web API action that records a new order from a table number and a total bill, stamped with the
 * current UTC time. productController then attaches lines to the newest order id.
 */
using System;
using System.Net.Http;
using System.Web.Http;

using Howdy.Models;

namespace Howdy.Controllers
{
    public class PlaceOrderController : ApiController
    {
        HowdyEntities db = new HowdyEntities();
        // GET: PlaceOrder
        [HttpGet]
        public void PlaceOrder(int tableNo, int total_bil)
        {
        
       
            Order order = new Order();

            order.Table_No = tableNo;
            order.Total_Bill = total_bil;
            order.Date_Time = DateTime.UtcNow;
            db.Orders.Add(order);
            db.SaveChanges();
        }
        

       
    }
}
