/*
 * Web API endpoint that lists categories as plain copies holding only id, name and image, so the
 * related Items are not serialized.
 */
using Howdy.Models;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;


namespace Howdy.Controllers
{
    public class HowdyController : ApiController
    {
        HowdyEntities db = new HowdyEntities();

        //api/GetCategories
        public List<Category> GetCategories()
        {

            List<Category> reducedArr = new List<Category>();

            List<Category> categories = db.Categories.ToList();
            for (int i = 0; i < categories.Count; i++)
            {
                categories[i].Items = null;
            }
            // Each copy comes from new Category(), whose constructor sets Items to an empty set,
            // so the response shows empty Items instead of the loaded ones.
            Category temp;
            for (int i = 0; i < categories.Count; i++)
            {
                temp = new Category();
                temp.Cat_Id = categories[i].Cat_Id;
                temp.Cat_Image = categories[i].Cat_Image;
                temp.Cat_Name = categories[i].Cat_Name;
                reducedArr.Add(temp);
            }
            return reducedArr;
        }
        public void Put(int id, [FromBody]string value)
        {
        }

        // DELETE: api/Howdy/5
        public void Delete(int id)
        {
        }




    }
}
