/*
 * Response envelope with a code, a description and an integer payload.
 */
using System.Web;
using System.Web.Http;

namespace Howdy.Models
{
    public class ApiResponse
    {
        public ApiResponse()
        {
        }

        /// <summary>
        /// Leaves data at 0.
        /// </summary>
        public ApiResponse(string respCode, string respDesc)
        {
            this.respCode = respCode;
            this.respDesc = respDesc;
        }

        public string respCode { get; set; }
        public string respDesc { get; set; }
        public int data { get; set; }
    }
}
