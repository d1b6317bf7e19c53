/*
 * Checks that SharedModule, with a serializer added, lets the container resolve the mapper, the
 * exception list, each communication layer, file access and both storage session types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Telerik.TestStudio.Interfaces.Serialization;
using Telerik.TestStudio.Interfaces.Storage;
using Telerik.TestStudio.Interfaces.Storage.Cloud;
using Telerik.TestStudio.Interfaces.Storage.Local;
using Telerik.TestStudio.Shared;
using Telerik.TestStudio.Shared.Communication.Exceptions;
using Telerik.TestStudio.Shared.Communication.Interfaces;
using Xunit;

namespace Tests.Shared
{
    public class SharedModuleTests
    {
        [Fact]
        public void ContainerResolvesTheLibrarysServices()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<SharedModule>();
            builder.RegisterInstance(new NoteSerializer()).As<ISerializerService>();
            // The using disposes the container and the instances it owns at the end.
            using (var container = builder.Build())
            {
                // The same Uri parameter is passed to every layer and to the cloud session, and
                // each must report back that value.
                var endpoint = new TypedParameter(typeof(Uri), new Uri("http://127.0.0.1:9/"));

                Assert.NotNull(container.Resolve<IStatusCodeToExceptionMapper>());
                // Resolving IEnumerable returns every registered ServiceExecutionException, and
                // the list must include ResourceNotFoundException.
                Assert.Contains(container.Resolve<IEnumerable<ServiceExecutionException>>(), e => e is ResourceNotFoundException);
                Assert.Equal(endpoint.Value, container.Resolve<IExecutionManagerCommunicationLayer>(endpoint).Uri);
                Assert.Equal(endpoint.Value, container.Resolve<IProcessManagerCommunicationLayer>(endpoint).Uri);
                Assert.Equal(endpoint.Value, container.Resolve<IProfilerCommunicationLayer>(endpoint).Uri);
                Assert.NotNull(container.Resolve<IFileReaderWriterSync>());
                // IRepositorySession resolves without any URI, while the cloud session uses the
                // parameter as its RepositoryUri string.
                Assert.NotNull(container.Resolve<IRepositorySession>());
                Assert.Equal("http://127.0.0.1:9/", container.Resolve<ICloudStorageSession>(endpoint).RepositoryUri);
            }
        }
    }
}
