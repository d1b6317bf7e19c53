/*
 * Exercises CloudStorageRepository over HTTP in three ways: a full add, query, update and delete
 * cycle against CloudStorageStandIn, the error thrown when nothing listens, and a resend after an
 * error status. Each test builds its own session and repository from a base URI on a free local
 * port, so tests never share server state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Telerik.TestStudio.Interfaces.Storage;
using Telerik.TestStudio.Shared.Storage;
using Telerik.TestStudio.Shared.Storage.Cloud;
using TestStudioServices;
using Xunit;

namespace Tests.Shared
{
    public class CloudRepositoryTests
    {
        /// <summary>
        /// Each call makes a new Guid Id, so two documents with the same title are still distinct.
        /// With no attachments the params array is empty.
        /// </summary>
        private static StorageDocument<Note> Document(string title, int rank, params IBinaryStorageDocument[] attachments)
        {
            return new StorageDocument<Note> { Data = new Note { Id = Guid.NewGuid(), Title = title, Rank = rank }, Attachments = attachments };
        }

        [Fact]
        public async Task DocumentsGoThroughTheCloudStorageService()
        {
            using (var standIn = new CloudStorageStandIn(StandInServer.FreePort()))
            {
                standIn.Start();
                var session = new CloudStorageCredentials(standIn.BaseUri).CreateStorageSession();
                var repository = new CloudStorageRepository<IStorageDocument<Note>, Note>(session, "notes", "note");
                var bytes = new byte[] { 1, 2, 3 };

                await repository.Add(Document("first", 1, new CloudBinaryStorageDocument { Filename = "a.bin", StreamData = new MemoryStream(bytes) }));
                await repository.Add(new[] { Document("second", 2), Document("third", 3) });

                // GetSingle finds the stored document. Its EntityID is then used for the lookup by
                // id, which must bring back the data and the attachment bytes 1, 2, 3.
                var first = await repository.GetSingle(x => x.Data.Title == "first");
                var read = await repository.GetById(first.EntityID.ToString());
                Assert.Equal(1, read.Data.Rank);
                var attachment = Assert.Single(read.Attachments);
                Assert.Equal("a.bin", attachment.Filename);
                var copy = new MemoryStream();
                attachment.StreamData.CopyTo(copy);
                Assert.Equal(bytes, copy.ToArray());

                // Rank > 1 matches second and third, and Title != "third" removes the latter, so
                // exactly one document is left.
                var ranked = await repository.All(x => x.Data.Rank > 1 && x.Data.Title != "third");
                Assert.Equal("second", Assert.Single(ranked).Data.Title);

                first.Data.Title = "changed";
                await repository.Update(first);
                Assert.Equal("changed", (await repository.GetById(first.EntityID.ToString())).Data.Title);

                await repository.Delete(first);
                // A deleted id gives null rather than an exception, and the other two documents
                // stay. All makes no order promise here, so the titles are sorted before
                // comparing.
                Assert.Null(await repository.GetById(first.EntityID.ToString()));
                Assert.Equal(new[] { "second", "third" }, (await repository.All()).Select(x => x.Data.Title).OrderBy(t => t));
            }
        }

        [Fact]
        public async Task AddAndUpdateWithNoServerThrowTheRequestError()
        {
            // The free port has no listener, so the connection fails and both calls surface
            // HttpRequestException to the caller.
            var session = new CloudStorageCredentials(new Uri("http://127.0.0.1:" + StandInServer.FreePort() + "/")).CreateStorageSession();
            var repository = new CloudStorageRepository<IStorageDocument<Note>, Note>(session, "notes", "note");

            await Assert.ThrowsAsync<HttpRequestException>(() => repository.Add(Document("first", 1)));
            await Assert.ThrowsAsync<HttpRequestException>(() => repository.Update(Document("first", 1)));
        }

        [Fact]
        public async Task AddRetriedAfterAnErrorStatusSendsTheAttachmentAgain()
        {
            var port = StandInServer.FreePort();
            var bodies = new List<string>();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                // A bare HttpListener answers the first request with 500 and the second with 201.
                // The test passing means Add sent a second request after the 500.
                var server = Task.Run(async () =>
                {
                    foreach (var status in new[] { 500, 201 })
                    {
                        var context = await listener.GetContextAsync();
                        bodies.Add(new StreamReader(context.Request.InputStream).ReadToEnd());
                        context.Response.StatusCode = status;
                        context.Response.Close();
                    }
                });
                var session = new CloudStorageCredentials(new Uri("http://127.0.0.1:" + port + "/")).CreateStorageSession();
                var repository = new CloudStorageRepository<IStorageDocument<Note>, Note>(session, "notes", "note");

                await repository.Add(Document("first", 1, new CloudBinaryStorageDocument { Filename = "a.txt", StreamData = new MemoryStream(Encoding.UTF8.GetBytes("attached text")) }));
                // Awaiting the server task makes sure both requests were read before the bodies
                // are checked.
                await server;
            }

            // Both bodies must hold the attachment text, so the resend reads the attachment stream
            // from its start again. A stream left at its end would make the second body fail this
            // check.
            Assert.All(bodies, body => Assert.Contains("attached text", body));
        }
    }
}
