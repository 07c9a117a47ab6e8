/*
 * Sets up the default Web API route and makes JSON, configured for object cycles, the only
 * response format.
 */
using System.Web.Http;
using System.Net.Http.Formatting;

namespace Howdy
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Web API routes
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
			var json = config.Formatters.JsonFormatter;
			// Writes $id/$ref markers so cyclic objects, such as an order and its lines, serialize
			// without repeating.
			json.SerializerSettings.PreserveReferencesHandling = Newtonsoft.Json.PreserveReferencesHandling.Objects;
			// With XML gone, clients asking for XML still get JSON.
			config.Formatters.Remove(config.Formatters.XmlFormatter);
			json.SerializerSettings.ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore;
        }
    }
}
