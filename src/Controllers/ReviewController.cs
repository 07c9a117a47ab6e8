/*
 * Web API action that saves one review from query string values, stamping it with the current UTC
 * time.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using Howdy.Models;

namespace Howdy.Controllers
{
    public class ReviewController : ApiController
    {
        HowdyEntities db = new HowdyEntities();

        [HttpGet]
        public void AddReviews(String Username = "Jordan", String food = "Good", String env = "Excellent", String service = "Poor", String experience = "Good", String suggestions = "No Suggestions") {

            Review review = new Review();
            review.Username = Username;
            review.Food = food;
            review.Environment = env;
            review.Service = service;
            review.Suggestions = suggestions;
            review.Experience = experience;
            review.DateTime = DateTime.UtcNow;
            db.Reviews.Add(review);
            db.SaveChanges();

        }
                

    }
}
