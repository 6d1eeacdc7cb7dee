using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace eltaVex.WebApi.Controllers
{
    /// <summary>
    /// Hosts the controllers. The JSON body of a request comes in through Newtonsoft, so an
    /// action that takes object gets the JSON as the helpers serialize it.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            builder.Services.AddControllers().AddNewtonsoftJson();
            WebApplication app = builder.Build();
            app.MapControllers();
            app.Run();
        }
    }
}
