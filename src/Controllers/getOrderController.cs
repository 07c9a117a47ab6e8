/*
 * Web API action that returns the newest 18 orders by Order_id, each with its table number and its
 * ordered lines. The orders are first reduced to id and table number. Then one query per order
 * loads its Ordered_Product rows, so a full result takes up to 19 queries, newest order first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;

using Howdy.Models;

namespace Howdy.Controllers
{
    public class getOrderController : ApiController
    {
        HowdyEntities db = new HowdyEntities();
        // GET: getOrder
        [HttpGet]
        public List<orderProduct> Get()
        {

            List<Order> reduced_ordersArr=new List<Order>();
            
            List<Order> orders_arr = db.Orders.OrderByDescending(s => s.Order_id).Take(18).ToList();

            foreach (Order o in orders_arr)
            {
                o.Ordered_Product = null;
            }
            Order temp;
            for (int i = 0; i < orders_arr.Count; i++)
            {
                temp = new Order();
                temp.Order_id = orders_arr[i].Order_id;
                temp.Table_No = orders_arr[i].Table_No;
                reduced_ordersArr.Add(temp);
            }
            List<Ordered_Product> products;
            List<orderProduct> orderedProductList = new List<orderProduct>();
            orderProduct Op;
            int id;
          foreach (Order ord in reduced_ordersArr)
          {
               id=ord.Order_id;
                products = db.Ordered_Product.Where(x => x.Order_id == id).ToList();
                Op = new orderProduct();
                Op.order_id = ord.Order_id;
                Op.Table_no = ord.Table_No;
                Op.products = products;
                orderedProductList.Add(Op);
            }
            return orderedProductList;
            

        }

       
    }
}
