/*
 * Returns an estimated serving time in an ApiResponse, with data holding the minutes and respCode
 * set to "00".
 */
using Howdy.Models;
using System.Net.Http;
using System.Web.Http;

namespace Howdy.Controllers
{
    public class ServingController : ApiController
    {
        [HttpGet]
        public ApiResponse GetTime(int time = 30)
        {
            // With no time given, 30 is used, giving "You Order will be serve in 30 mins."
            return new ApiResponse()
            {
                data = time,
                respDesc = "You Order will be serve in " + time + " mins.",
                respCode = "00"
            };
        }
    }
}
