// Stands in for the hospital server: starts the SOAP endpoint that NurEmrMaintain's DocServComm proxy calls.
using SoapCore;

namespace HospitalServer
{
    public class Program
    {
        // The path of the endpoint; the client's WebServiceUrl is http://127.0.0.1:<port> + this.
        public const string EndpointPath = "/DocServComm.asmx";

        public static void Main(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = args,
                ContentRootPath = AppContext.BaseDirectory
            });
            string folder = builder.Configuration["DataFolder"];
            if (string.IsNullOrEmpty(folder))
            {
                folder = "data";
            }
            folder = Path.GetFullPath(folder, AppContext.BaseDirectory);
            Store store = Store.Open(folder, Path.Combine(AppContext.BaseDirectory, "seed"));

            builder.Services.AddSingleton(store);
            builder.Services.AddSingleton<Methods>();
            builder.Services.AddSingleton<IDocServComm, DocServCommService>();
            builder.Services.AddSoapCore();

            WebApplication app = builder.Build();
            ((IApplicationBuilder)app).UseSoapEndpoint<IDocServComm>(EndpointPath, new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
            app.Run();
        }
    }
}
