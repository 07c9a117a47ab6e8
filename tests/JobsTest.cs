/*
 * These are end-to-end tests that drive the running site over HTTP. The Site fixture launches the
 * site through start.sh, waits until it answers and signs in once. Every test then shares that
 * fixture's client, whose cookies carry the session. Tests create their own categories, items,
 * orders and reviews under codes taken from a clock-seeded shared counter, then check the JSON
 * APIs and admin pages for the results.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Howdy.Tests
{
    // Starts the site with start.sh, as its users do, on port 8090, signs in as the admin, and stops the site after the tests.
    public class Site : IDisposable
    {
        /// <summary>
        /// Redirects are not followed, so tests can read each redirect's Location header. The
        /// handler keeps cookies by default, so the session set by SignIn lasts for every request
        /// through this client.
        /// </summary>
        public readonly HttpClient Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri("http://127.0.0.1:8090/") };
        readonly Process start;

        public Site()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries' folder, one parent at a time, until it reaches the
            // folder that holds start.sh. The script then runs in that folder.
            while (!File.Exists(Path.Combine(root, "start.sh")))
            {
                root = Path.GetDirectoryName(root);
            }
            var info = new ProcessStartInfo("bash", "start.sh") { WorkingDirectory = root, UseShellExecute = false };
            info.EnvironmentVariables["PORT"] = "8090";
            start = Process.Start(info);
            // Polls about once a second, for up to 120 tries. A refused connection surfaces from
            // .Result as an AggregateException and is swallowed, and a non-success status also
            // retries, so the site has roughly two minutes to come up.
            for (int i = 0; i < 120; i++)
            {
                try
                {
                    if (Client.GetAsync("api/Serving").Result.IsSuccessStatusCode)
                    {
                        SignIn();
                        return;
                    }
                }
                catch (AggregateException) { }
                Thread.Sleep(1000);
            }
            throw new TimeoutException("The site did not start.");
        }

        public void SignIn()
        {
            Client.PostAsync("Home/ApproveLogin", new StringContent("user=admin&pass=Admin", Encoding.ASCII, "application/x-www-form-urlencoded")).Result.EnsureSuccessStatusCode();
        }

        public void Dispose()
        {
            // Sends kill's default TERM signal to the bash process running start.sh, waits for
            // kill itself to finish, then waits for that process to exit.
            Process.Start("kill", start.Id.ToString()).WaitForExit();
            start.WaitForExit();
        }
    }

    /// <summary>
    /// IClassFixture gives every test in this class the same Site instance, so the site starts only
    /// once and all tests share its signed-in client.
    /// </summary>
    public class JobsTest : IClassFixture<Site>
    {
        /// <summary>
        /// Whole seconds modulo 10,000,000, times ten. For example, a remainder of 1234567 gives
        /// 12345670, so the first code is 12345671. The largest possible seed, 99999990, fits in an
        /// int.
        /// </summary>
        static int next = (int)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond % 10000000) * 10;
        readonly HttpClient client;
        readonly Site site;

        public JobsTest(Site site)
        {
            this.site = site;
            client = site.Client;
        }

        string Get(string path)
        {
            return client.GetStringAsync(path).Result;
        }

        // Posts a form; a field named "file" uploads a small file of that name.
        HttpResponseMessage Post(string path, params object[] fields)
        {
            var form = new MultipartFormDataContent();
            // Fields come as name/value pairs, so an odd count throws on the missing value. Each
            // value is sent through ToString.
            for (int i = 0; i < fields.Length; i += 2)
            {
                // Every uploaded file holds the five ASCII bytes of "image", which the menu test
                // later reads back from the served path.
                if ((string)fields[i] == "file")
                    form.Add(new ByteArrayContent(Encoding.ASCII.GetBytes("image")), "file", (string)fields[i + 1]);
                else
                    form.Add(new StringContent(fields[i + 1].ToString()), (string)fields[i]);
            }
            return client.PostAsync(path, form).Result;
        }

        // Adds a category (with an image) and an item in it through the admin site; both names end in the category's code.
        int AddProduct()
        {
            // Interlocked keeps each code unique. The item is placed in its category by the
            // category's name (the option field), not by its code.
            int code = Interlocked.Increment(ref next);
            Assert.Equal(HttpStatusCode.OK, Post("Home/add_cat", "cname", "Cat" + code, "code", code, "file", "c" + code + ".png").StatusCode);
            var added = Post("Home/add_product", "pname", "Item" + code, "desc", "fresh", "pcost", 300, "dis", 5, "option", "Cat" + code, "file", "p" + code + ".png");
            // A successful add answers with a redirect to the product page. The test can read that
            // redirect because the client does not follow it.
            Assert.Equal("/Home/Product", added.Headers.Location.OriginalString);
            return code;
        }

        JToken Find(string path, string field, object value)
        {
            // Compares string forms, so numeric and text values match alike. Returns null when
            // nothing matches, and the deletion checks rely on that.
            return JArray.Parse(Get(path)).FirstOrDefault(t => t[field].ToString() == value.ToString());
        }

        [Fact]
        public void ServingTimeAnswersTheMessage()
        {
            // A given time is echoed in data with respCode 00, and a request with no time is
            // expected to report 30.
            var answer = JObject.Parse(Get("api/Serving?time=20"));
            Assert.Equal("00", (string)answer["respCode"]);
            Assert.Equal(20, (int)answer["data"]);
            Assert.Contains(" 20 mins", (string)answer["respDesc"]);
            Assert.Equal(30, (int)JObject.Parse(Get("api/Serving"))["data"]);
        }

        [Fact]
        public void AddedCategoriesAndProductsReachTheMenu()
        {
            int code = AddProduct();
            Assert.Equal("\\images\\Categories\\c" + code + ".png", (string)Find("api/Howdy", "Cat_Id", code)["Cat_Image"]);
            // A negative code combined with an .aspx file is expected to fail with 500 and to
            // leave no category under that code.
            Assert.Equal(HttpStatusCode.InternalServerError, Post("Home/add_cat", "cname", "Bad" + code, "code", -code, "file", "c" + code + ".aspx").StatusCode);
            Assert.Null(Find("api/Howdy", "Cat_Id", -code));
            Assert.Equal("image", Get("images/Categories/c" + code + ".png"));
            var item = Find("api/ProductOrder", "Name", "Item" + code);
            Assert.Equal(new object[] { 300, 5, code, "Cat" + code }, new object[] { (int)item["Price"], (int)item["Discount"], (int)item["Cat_Id"], (string)item["Cat_Name"] });
            Assert.Contains("<option>Cat" + code + "</option>", Get("Home/Product"));
            Assert.Contains("Cat" + code, Get("Home/AllCategories"));
            Assert.Contains("Item" + code, Get("Home/AllProducts"));
        }

        [Fact]
        public void UpdatesAndDeletesChangeTheMenu()
        {
            int code = AddProduct(), other = AddProduct();
            int id = (int)Find("api/ProductOrder", "Name", "Item" + code)["Product_id"];
            Assert.Contains("value=\"Item" + code + "\"", Get("Home/UpdateProduct/" + id));
            // No file is posted, so the check below expects the item to move to the other category
            // while keeping its original image.
            Post("Home/UpdateProduct", "code", id, "pname", "New" + code, "desc", "d", "pcost", 400, "dis", 0, "option", "Cat" + other);
            var updated = Find("api/ProductOrder", "Product_id", id);
            Assert.Equal(other + " \\images\\products\\p" + code + ".png", updated["Cat_Id"] + " " + updated["image"]);
            Assert.Contains("value=\"Cat" + code + "\"", Get("Home/UpdateCategory/" + code));
            Assert.Contains("Renamed" + code, Post("Home/Update_Category", "id", code, "cname", "Renamed" + code).Content.ReadAsStringAsync().Result);
            var renamed = Find("api/Howdy", "Cat_Id", code);
            Assert.Equal("Renamed" + code + " \\images\\Categories\\c" + code + ".png", renamed["Cat_Name"] + " " + renamed["Cat_Image"]);

            // Deletes go through GET and answer with a redirect. Deleting the other category is
            // expected to remove its item as well.
            Assert.Equal(HttpStatusCode.Redirect, client.GetAsync("Home/DeleteProduct/" + id).Result.StatusCode);
            Assert.Null(Find("api/ProductOrder", "Product_id", id));
            Assert.Equal(HttpStatusCode.Redirect, client.GetAsync("Home/DeleteCategory/" + other).Result.StatusCode);
            Assert.Null(Find("api/Howdy", "Cat_Id", other));
            Assert.Null(Find("api/ProductOrder", "Name", "Item" + other));
        }

        [Fact]
        public void OrdersReachTheKitchenListAndTheAdminPages()
        {
            int code = AddProduct();
            // Opens an order for the table numbered by the code. Adding an item by name then
            // answers "OK", and an unknown name gives 404.
            Get("api/PlaceOrder?tableNo=" + code + "&total_bil=600");
            Assert.Equal("\"OK\"", Get("api/product?name=Item" + code + "&qty=2&price=600"));
            Assert.Equal(HttpStatusCode.NotFound, client.GetAsync("api/product?name=None" + code + "&qty=1&price=1").Result.StatusCode);
            var placed = Find("api/getOrder", "Table_no", code);
            Assert.Contains("\"Quantity\": 2", placed["products"].ToString());

            // This order for the next table lists the same item twice, and the check below expects
            // both lines to be kept separately.
            string order = "{\"Table_No\":" + (code + 1) + ",\"Total_Bill\":900,\"Ordered_Product\":[{\"Product_Name\":\"Item" + code
                + "\",\"Quantity\":1,\"Price\":\"300\"},{\"Product_Name\":\"Item" + code + "\",\"Quantity\":2,\"Price\":\"600\"}]}";
            client.PostAsync("api/ProductOrder", new StringContent(order, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
            Assert.Equal(2, Find("api/getOrder", "Table_no", code + 1)["products"].Count());

            Assert.Contains("CheckProduct/" + placed["order_id"], Get("Home/Order"));
            Assert.Contains("CheckProduct/" + placed["order_id"], Get("Home/ManagerOrder"));
            Assert.Contains("<td>Item" + code + "</td><td>2</td><td>600</td>", Get("Home/CheckProduct/" + placed["order_id"]));
        }

        [Fact]
        public void ReviewsAreSavedWithDefaultsForMissingFields()
        {
            int code = Interlocked.Increment(ref next);
            Get("api/Review?Username=Guest" + code + "&food=Tasty&env=Calm&service=Quick&experience=Nice&suggestions=More");
            Assert.Contains("<td>Guest" + code + "</td><td>Tasty</td><td>Calm</td><td>Quick</td><td>Nice</td><td>More</td>", Get("Home/Reviews"));
            // Splitting on the default name's cell yields one more piece than there are matches.
            // The count must grow by exactly one, so a review sent with no fields adds one row
            // filled with defaults.
            int before = Get("Home/Reviews").Split(new[] { "<td>Jordan</td>" }, StringSplitOptions.None).Length;
            Get("api/Review");
            Assert.Equal(before + 1, Get("Home/Reviews").Split(new[] { "<td>Jordan</td>" }, StringSplitOptions.None).Length);
        }

        [Fact]
        public void SignInLeadsByPassword()
        {
            // Only a matching user/password pair signs in. The manager is redirected to its orders
            // page, and any mismatch is sent back to the root.
            Assert.Contains("Welcome", Post("Home/ApproveLogin", "user", "admin", "pass", "Admin").Content.ReadAsStringAsync().Result);
            Assert.Equal("/Home/ManagerOrder", Post("Home/ApproveLogin", "user", "manager", "pass", "Manager").Headers.Location.OriginalString);
            Assert.Equal("/", Post("Home/ApproveLogin", "user", "admin", "pass", "Manager").Headers.Location.OriginalString);
            Assert.Equal("/", Post("Home/ApproveLogin", "user", "nobody", "pass", "Admin").Headers.Location.OriginalString);
            Assert.Equal("/", client.GetAsync("Home/Logout").Result.Headers.Location.OriginalString);
            Assert.Contains("name=\"pass\"", Get(""));
            Assert.Equal("/", client.GetAsync("Home/AllProducts").Result.Headers.Location.OriginalString);
            // Signs back in because the other tests share this client's session.
            site.SignIn();
        }

        [Fact]
        public void ActionErrorsShowTheErrorView()
        {
            // Product id 0 makes the action fail, and the site answers 500 with the Error view.
            var answer = client.GetAsync("Home/UpdateProduct/0").Result;
            Assert.Equal(HttpStatusCode.InternalServerError, answer.StatusCode);
            Assert.Contains("<h2>Error</h2>", answer.Content.ReadAsStringAsync().Result);
        }
    }
}
