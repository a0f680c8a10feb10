// Stand-in for the virtual firewall service of one Hyper-V host, which drives the host's filter driver and the
// antivirus in its virtual machines and cannot be had here, nor can Hyper-V. It answers the SOAP 1.1 messages of
// WCF's BasicHttpBinding on http://ADDRESS:8731/VirtualFirewall and keeps everything in memory (HostService).
// Usage: VirtualFirewallHost ADDRESS HOSTFILE
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using LorreTro.VirtualFirewall.vFWWCFClient;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace LorreTro.VirtualFirewall.Stubs
{
    /// <summary>
    /// Starts one stand-in host and dispatches each SOAP request to its HostService
    /// </summary>
    public static class Program
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

        public static void Main(string[] args)
        {
            Start(args[0], args[1]).WaitForShutdown();
        }

        public static WebApplication Start(string address, string hostFile)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls(string.Format("http://{0}:8731", address));
            builder.Logging.ClearProviders();
            WebApplication app = builder.Build();
            HostService service = new HostService(hostFile);
            app.MapPost("/VirtualFirewall", (HttpContext context) => Dispatch(service, context));
            app.Start();
            return app;
        }

        private static async Task Dispatch(HostService service, HttpContext context)
        {
            XDocument request = await XDocument.LoadAsync(context.Request.Body, LoadOptions.None, context.RequestAborted);
            XElement operation = request.Root.Element(Soap + "Body").Elements().First();
            XNamespace ns = operation.Name.Namespace;
            MethodInfo method = typeof(IVirtualFirewallService).GetMethods()
                .First(m => (m.GetCustomAttribute<OperationContractAttribute>().Name ?? m.Name) == operation.Name.LocalName);
            object[] arguments = method.GetParameters()
                .Select(p => new DataContractSerializer(p.ParameterType, p.Name, ns.NamespaceName).ReadObject(operation.Element(ns + p.Name).CreateReader()))
                .ToArray();
            XElement response = new XElement(ns + (operation.Name.LocalName + "Response"));
            lock (service)
            {
                object result = method.Invoke(service, arguments);
                if (method.ReturnType != typeof(void))
                {
                    XDocument resultDocument = new XDocument();
                    using (XmlWriter writer = resultDocument.CreateWriter())
                    {
                        new DataContractSerializer(method.ReturnType, operation.Name.LocalName + "Result", ns.NamespaceName).WriteObject(writer, result);
                    }
                    response.Add(resultDocument.Root);
                }
            }
            context.Response.ContentType = "text/xml; charset=utf-8";
            await context.Response.WriteAsync(new XElement(Soap + "Envelope", new XElement(Soap + "Body", response)).ToString(SaveOptions.DisableFormatting));
        }
    }
}
