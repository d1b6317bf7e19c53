/*
 * Autofac module that registers this assembly's shared services for a container. These are
 * HttpClient, the status-code-to-exception mapper, exception and communication-layer types found
 * by scanning the executing assembly, and the local and cloud storage sessions. Consumers then
 * resolve the interfaces without naming concrete types.
 */
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Autofac;
using Telerik.TestStudio.Interfaces.Storage.Local;
using Telerik.TestStudio.Shared.Communication;
using Telerik.TestStudio.Shared.Communication.Exceptions;
using Telerik.TestStudio.Shared.Communication.Interfaces;

namespace Telerik.TestStudio.Shared
{
    public class SharedModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            var thisAssembly = Assembly.GetExecutingAssembly();
            
            // Registered as itself with Autofac's default instance-per-dependency lifetime, so
            // each resolve gets a new client.
            builder.RegisterType<HttpClient>();
            builder.RegisterType<StatusCodeToExceptionMapper>().As<IStatusCodeToExceptionMapper>();
            // Every subclass in this assembly is registered under the base type, so resolving an
            // IEnumerable of ServiceExecutionException yields one of each.
            builder.RegisterAssemblyTypes(thisAssembly).Where(type => type.IsSubclassOf(typeof(ServiceExecutionException))).As<ServiceExecutionException>();
            // Communication layers are exposed only through the interfaces they implement, not as
            // their concrete types.
            builder.RegisterAssemblyTypes(thisAssembly).Where(type => type.IsSubclassOf(typeof(BaseCommunicationLayer))).AsImplementedInterfaces();

            //Local Storage
            builder.RegisterType<Telerik.TestStudio.Shared.Storage.Local.FileReaderWriterSync>().As<IFileReaderWriterSync>();
            builder.RegisterType<Telerik.TestStudio.Shared.Storage.Local.LocalStorageSession>().As<Telerik.TestStudio.Interfaces.Storage.IRepositorySession>();

            //Cloud Storage
            builder.RegisterType<Telerik.TestStudio.Shared.Storage.Cloud.CloudStorageSession>().As<Telerik.TestStudio.Interfaces.Storage.Cloud.ICloudStorageSession>();
        }
    }
}
