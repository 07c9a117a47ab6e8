/*
 * Holds one customer review with free-text ratings for food, environment, service and overall
 * experience, plus an optional timestamp.
 */
using System;

namespace Howdy.Models
{
    public class Review
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public string Food { get; set; }
        public string Environment { get; set; }
        public string Service { get; set; }
        public string Experience { get; set; }
        public string Suggestions { get; set; }
        public Nullable<System.DateTime> DateTime { get; set; }
    }
}
