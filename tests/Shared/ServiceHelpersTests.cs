/*
 * Unit checks of shared helpers with no server running. They cover status code to exception
 * mapping, AsyncSemaphore queueing, the cloud storage entitlement rule, the JSON formatter's
 * required members, the storage JSON converters and session creation.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Telerik.TestStudio.Shared;
using Telerik.TestStudio.Shared.Communication;
using Telerik.TestStudio.Shared.Communication.Exceptions;
using Telerik.TestStudio.Shared.Serialization;
using Telerik.TestStudio.Shared.Storage;
using Telerik.TestStudio.Shared.Storage.Cloud;
using Telerik.TestStudio.Shared.Storage.Converters;
using Xunit;

namespace Tests.Shared
{
    public class ServiceHelpersTests
    {
        [Fact]
        public async Task MapperTurnsAKnownStatusCodeIntoItsException()
        {
            // The mapper is built from exception instances. A 404 picks ResourceNotFoundException
            // and takes its message from the body's Message field.
            var mapper = new StatusCodeToExceptionMapper(new ServiceExecutionException[] { new ResourceNotFoundException() });
            var notFound = new HttpResponseMessage(HttpStatusCode.NotFound)
            {
                Content = new StringContent("{\"Message\":\"no such job\"}", Encoding.UTF8, "application/json")
            };

            var exception = await mapper.GetExceptionFromResponse(notFound);

            Assert.IsType<ResourceNotFoundException>(exception);
            Assert.Equal("no such job", exception.Message);
            // A status with no registered exception, here 409, yields null instead of an
            // exception.
            Assert.Null(await mapper.GetExceptionFromResponse(new HttpResponseMessage(HttpStatusCode.Conflict)));
        }

        [Fact]
        public async Task SemaphoreLetsWaitersInFirstInFirstOut()
        {
            var semaphore = new AsyncSemaphore(1);
            var order = new List<int>();
            // The single slot is taken at once, so the next two waits queue.
            await semaphore.WaitOne();
            // ExecuteSynchronously runs each order.Add as its wait completes, so the list records
            // completion order.
            var first = semaphore.WaitOne().ContinueWith(t => order.Add(1), TaskContinuationOptions.ExecuteSynchronously);
            var second = semaphore.WaitOne().ContinueWith(t => order.Add(2), TaskContinuationOptions.ExecuteSynchronously);
            Assert.Equal(2, semaphore.TasksWaitingForResource);

            // One Release wakes only the oldest waiter; the second stays pending until the next
            // Release.
            semaphore.Release();
            await first;
            Assert.False(second.IsCompleted);
            semaphore.Release();
            await second;

            Assert.Equal(new[] { 1, 2 }, order);
            // A count of zero is rejected at construction.
            Assert.Throws<ArgumentOutOfRangeException>(() => new AsyncSemaphore(0));
        }

        [Fact]
        public void CloudStorageNeedsItsEntitlement()
        {
            // Entitlement id 1 grants cloud storage and other ids do not. An account with no
            // entitlements set is refused.
            Assert.True(new CloudAccount { Entitlements = new List<EntitlementObject> { new EntitlementObject { EntitlementId = 1 } } }.IsAuthorizedForCloudStorage());
            Assert.False(new CloudAccount { Entitlements = new List<EntitlementObject> { new EntitlementObject { EntitlementId = 7 } } }.IsAuthorizedForCloudStorage());
            Assert.False(new CloudAccount().IsAuthorizedForCloudStorage());
        }

        /// <summary>
        /// Marks only a member named Title as required.
        /// </summary>
        private class RequiredTitle : IRequiredMemberSelector
        {
            public bool IsRequiredMember(MemberInfo member)
            {
                return member.Name == "Title";
            }
        }

        [Fact]
        public async Task FormatterWritesRequiredMembersEvenWhenNull()
        {
            var formatter = new TelerikJsonMediaTypeFormatter { RequiredMemberSelector = new RequiredTitle() };
            // Ignoring nulls would drop every null member, but the selector keeps Title, so it is
            // written as null.
            formatter.SerializerSettings.NullValueHandling = NullValueHandling.Ignore;

            var json = await new ObjectContent<Note>(new Note(), formatter).ReadAsStringAsync();

            Assert.Contains("\"Title\":null", json);
            Assert.DoesNotContain("Id\":null", json);
        }

        [Fact]
        public void ConvertersReadDocumentsAndMetadata()
        {
            // The converter picks the concrete StorageDocument<Note> when asked for the interface
            // type.
            var document = JsonConvert.DeserializeObject<Telerik.TestStudio.Interfaces.Storage.IStorageDocument<Note>>(
                "{\"Data\":{\"Title\":\"t\"}}", new StorageDocumentConverter<StorageDocument<Note>, Note>());
            var metadata = JsonConvert.DeserializeObject<StorageMetadata>(
                "{\"Schema\":\"s\",\"Deleted\":true}", new StorageMetadataConverter<StorageMetadata>());

            Assert.Equal("t", Assert.IsType<StorageDocument<Note>>(document).Data.Title);
            Assert.Equal("s", metadata.Schema);
            Assert.True(metadata.Deleted);
        }

        [Fact]
        public void CredentialsCreateASessionForTheirUri()
        {
            var session = new CloudStorageCredentials(new Uri("http://127.0.0.1:9/store")).CreateStorageSession();

            // RepositoryUri keeps the URI text as given, including its path.
            Assert.Equal("http://127.0.0.1:9/store", session.RepositoryUri);
        }
    }
}
