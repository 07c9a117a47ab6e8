/*
 * Serves the admin web pages. A session check gates every action except sign-in and sign-out, and
 * ApproveLogin sets that session and sends the user to a page chosen by role. The other actions
 * list, add, edit and delete categories, products, orders and reviews through one HowdyEntities
 * context per controller instance. Category and product uploads pass through CheckImage, are
 * written under ~/images, and their web path is stored on the entity. Form fields are read
 * straight from Request, and a product's category is picked by name, with Cat_Name copied from it
 * at save time.
 */
using Howdy.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.IO;
using System.Web.Mvc;

namespace Howdy.Controllers
{
    public class HomeController : Controller
    {
        HowdyEntities db = new HowdyEntities();
        static readonly string[] imageTypes = { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".webp" };

        /// <summary>
        /// Takes the extension case-insensitively and rejects any that is not in imageTypes. For
        /// example, "menu.JPG" gives ".jpg" and passes, while "menu.txt" or a name with no
        /// extension throws ArgumentException. The callers don't catch it, so the request fails
        /// before the file is saved.
        /// </summary>
        static void CheckImage(string pic)
        {
            if (!imageTypes.Contains(System.IO.Path.GetExtension(pic).ToLowerInvariant())) throw new ArgumentException("Only images can be uploaded.");
        }

        // Every page but signing in and out needs a signed-in user.
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            string action = filterContext.ActionDescriptor.ActionName;
            // Setting Result stops the requested action from running. Login, ApproveLogin and
            // Logout stay reachable so a user can get a session in the first place.
            if (Session["name"] == null && action != "Login" && action != "ApproveLogin" && action != "Logout")
            {
                filterContext.Result = RedirectToAction("Login");
            }
        }

        // GET: Home
        [HttpGet]
        public ActionResult Login()
        {
            return View();
        }
        [HttpGet]
        public ActionResult ManagerOrder()
        {
            // Newest 20 orders by Date_Time, the same list the Order action shows.
            List<Order> orders = db.Orders.OrderByDescending(s => s.Date_Time).Take(20).ToList();
            return View(orders);
        }

        [HttpGet]
        public ActionResult Welcome()
        {
            return View();
        }
        [HttpGet]
        public ActionResult Product()
        {
            return View(db.Categories.ToList());
        }

        [HttpGet]
        public ActionResult Category()
        {
            return View();
        }
         /// <summary>
         /// The list comes only from model binding of the request; CheckProduct renders the same
         /// view with an order's lines loaded from the database.
         /// </summary>
         [HttpGet]
        public ActionResult OrderItems(List<Ordered_Product> arr)
        {
            return View(arr);
        }
        [HttpGet]
        public ActionResult Order()
        {
            List<Order> orders = db.Orders.OrderByDescending(s=>s.Date_Time).Take(20).ToList();
           
            return View(orders);
        }
        [HttpGet]
        public ActionResult Reviews()
        {
            return View(db.Reviews.ToList());
        }
        [HttpGet]
        public ActionResult AllCategories()
        {
            return View(db.Categories.ToList());
        }
        [HttpGet]
        public ActionResult AllProducts()
        {
            return View(db.Items.ToList());
        }
        [HttpGet]
        public ActionResult UpdateProduct(int id)
        {
            // First throws when no product has this id.
            Item product = db.Items.First(it=>it.Product_id==id);
            ViewBag.id = product.Product_id;
            return View(product);
        }

        
        [HttpGet]
        public ActionResult UpdateCategory(int id)
        {
            Category category=db.Categories.First(it=>it.Cat_Id==id);
            ViewBag.id=category.Cat_Id;
            return View(category);
        }
        public ActionResult Logout()
        {
            Session.Clear();
            return RedirectToAction("Login");
        }
        [HttpPost]
        public ActionResult ApproveLogin()
        {
            try{
            String username=Request["user"];
            String password=Request["pass"];

            // First throws when no admin has both this username and this password, and the catch
            // below turns that into a redirect back to Login.
            Admin a = db.Admins.First(x => x.Username == username & x.Password == password);

            if (a != null)
            {
                // The name is stored before the password is checked for a role, and the redirect
                // to Login further down leaves that session in place.
                Session["name"] = username;
                // The page is picked by the password text: "Admin" renders Welcome directly and
                // "Manager" goes to ManagerOrder.
                if (password == "Admin")
                {
                    
                    return View("Welcome");
                }
                else if(password=="Manager")
                {
                    
                    return RedirectToAction("ManagerOrder");
                }
                else
                {
                    return RedirectToAction("Login");
                }
            }
            else
            {
                return RedirectToAction("Login");
            }
            }
            catch (Exception){
                return RedirectToAction("Login");
            }
        }
        [HttpPost]
        public ActionResult add_cat(HttpPostedFileBase file)
        {
            Category c = new Category();

            if (file != null)
            {
                // GetFileName drops any folders sent by the client, so the file is stored under
                // its bare uploaded name.
                string pic = System.IO.Path.GetFileName(file.FileName);
                CheckImage(pic);

                string path = System.IO.Path.Combine(
                                       Server.MapPath("~/images/Categories"), pic);

                file.SaveAs(path);
                // Stored as a backslash web path relative to the site root, not the disk path used
                // for saving.
                c.Cat_Image = "\\images\\Categories\\" + pic;
            }
            
            else
            {
                // With no upload, an empty string is stored rather than null.
                c.Cat_Image = "";
            }
            String name = Request["cname"];
            // int.Parse throws on a missing or non-numeric code, and by then any uploaded image
            // has already been written to disk.
            int c_id =  int.Parse(Request["code"]);
            c.Cat_Id = c_id;
            c.Cat_Name = name;
            db.Categories.Add(c);
            db.SaveChanges();
            // Renders the Category form again instead of redirecting.
            return View("Category");
        }

        [HttpPost]
        public ActionResult add_product(HttpPostedFileBase file)
        {
            Item product;

            product = new Item();

            if (file != null)
            {
                string pic = System.IO.Path.GetFileName(file.FileName);
                CheckImage(pic);

                string path = System.IO.Path.Combine(
                                       Server.MapPath("~/images/products"), pic);

                file.SaveAs(path);
                product.image = "\\images\\products\\"+pic;
            }
 
            else
            {
                product.image = "";
            }

           
            
            String name = Request["pname"];
            
            String desc = Request["desc"];
            
            int cost = int.Parse(Request["pcost"]);
            
            int discount = int.Parse( Request["dis"]);
                
            
            var option = Request["option"];

            // The category is matched by its name from the form's option field, and First throws
            // when no category has that name.
            Category category = db.Categories.First(x => x.Cat_Name == option);
            product.Cat_Id = category.Cat_Id;
            
            // The name is copied as well as the id, so the item keeps its own Cat_Name.
            product.Cat_Name = category.Cat_Name;
            
            product.Name = name;
            product.Description = desc;
            product.Price = cost;
            product.Discount = discount;

            db.Items.Add(product);

            db.SaveChanges();

            return RedirectToAction("Product");
        }

        public ActionResult DeleteProduct(Int32 id)
        {
            Item product = db.Items.First(it => it.Product_id == id);
            db.Items.Remove(product);
            db.SaveChanges();
            return RedirectToAction("AllProducts", db.Items.ToList());
        }

        public ActionResult DeleteCategory(Int32 id)
        {
            Category category= db.Categories.First(it => it.Cat_Id == id);
            // Items in the category are marked for removal first, and the single SaveChanges below
            // commits them together with the category, so no item is left with the Cat_Id of a
            // removed category.
            List<Item> items = db.Items.Where(q => q.Cat_Id == id).ToList();
            foreach (Item item in items)
            {
                db.Items.Remove(item);
            }
            
           
           db.Categories.Remove(category);
            
            db.SaveChanges();
            return RedirectToAction("AllCategories",db.Categories.ToList());
        }
        [HttpPost]
        public ActionResult UpdateProduct(int code, HttpPostedFileBase file)
        {
            Item product;

            // Find returns null for an unknown code, and the image handling below then throws.
            product = db.Items.Find(code);

            // Without a new upload the current image path is kept, and only a null path is
            // replaced by an empty string.
            if (file != null)
            {
                string pic = System.IO.Path.GetFileName(file.FileName);
                CheckImage(pic);

                string path = System.IO.Path.Combine(
                                       Server.MapPath("~/images/products"), pic);

                file.SaveAs(path);
                product.image = "\\images\\products\\"+pic;
            }
 
            else if (product.image == null)
            {
                product.image = "";
            }

           
            
            String name = Request["pname"];
            
            String desc = Request["desc"];
            
            int cost = int.Parse(Request["pcost"]);
            
            int discount = int.Parse( Request["dis"]);
                
            
            var option = Request["option"];

            Category category = db.Categories.First(x => x.Cat_Name == option);
            product.Cat_Name = category.Cat_Name;
            product.Cat_Id = category.Cat_Id;
            product.Name = name;
            product.Description = desc;
            product.Price = cost;
            product.Discount = discount;

            db.SaveChanges();

            // Renders AllProducts with a fresh list instead of redirecting, so the browser stays
            // on the POST URL.
            return View("AllProducts", db.Items.ToList());
        }

        [HttpPost]
        public ActionResult Update_Category(HttpPostedFileBase file, int id)
        {
            // Find returns null for an unknown id, which makes the image handling below throw.
            Category c = db.Categories.Find(id);
            
            if (file != null)
            {
                string pic = System.IO.Path.GetFileName(file.FileName);
                CheckImage(pic);

                string path = System.IO.Path.Combine(
                                       Server.MapPath("~/images/Categories"), pic);

                file.SaveAs(path);
                c.Cat_Image =  "\\images\\Categories\\" + pic;
            }
            
            else if (c.Cat_Image == null)
            {
                c.Cat_Image = "";
            }
            // Only the name and image change; Cat_Id stays as it was, so the items that point at
            // it still match.
            String name = Request["cname"];
            c.Cat_Name = name;
            
            db.SaveChanges();
            
            
            return View("AllCategories",db.Categories.ToList());
        }
        [HttpGet]
        public ActionResult CheckProduct(int id)
        {
            
            // The lines belonging to one order, shown with the view that OrderItems uses.
            List<Ordered_Product> lines = db.Ordered_Product.Where(x => x.Order_id == id).ToList();
            
            return View("OrderItems", lines);

        }
    }
}
