/*
 * Runs LocalStorageRepository against a temporary folder unique to each test instance, using two
 * path builders that lay files out differently. It also checks the case where the collection is
 * missing. Dispose deletes the folder afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Telerik.TestStudio.Interfaces.Storage;
using Telerik.TestStudio.Shared.Storage;
using Telerik.TestStudio.Shared.Storage.Local;
using Xunit;

namespace Tests.Shared
{
    public class LocalStorageTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "local-storage-" + Guid.NewGuid());

        public void Dispose()
        {
            // The folder may never have been created, as in the missing-collection test, so its
            // existence is checked first.
            if (Directory.Exists(_root))
            {
                Directory.Delete(_root, true);
            }
        }

        private static StorageDocument<Note> NewNote(string title, int rank)
        {
            return new StorageDocument<Note> { Data = new Note { Id = Guid.NewGuid(), Title = title, Rank = rank } };
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task RepositoryAddsReadsUpdatesAndDeletes(bool folderPerItem)
        {
            var files = new FileReaderWriterSync();
            IStoragePathBuilder builder = folderPerItem ? new FolderNotes(files, _root) : new FlatNotes(files, _root);
            // The serializer is passed as a factory, so the repository gets a new NoteSerializer
            // each time it calls it.
            var repository = new LocalStorageRepository<IStorageDocument<Note>, Note>(files, builder, () => new NoteSerializer());
            var first = NewNote("first", 1);
            var second = NewNote("second", 2);

            await repository.Add(new[] { first, second });

            var id = first.Data.Id.ToString();
            // For an id X, the per-item builder expects notes/X/X.note under the root, and the
            // flat builder expects notes/X.json.
            var expectedFile = folderPerItem
                ? Path.Combine(_root, "notes", id, id + ".note")
                : Path.Combine(_root, "notes", id + ".json");
            Assert.True(File.Exists(expectedFile));
            Assert.Equal("first", (await repository.GetById(id)).Data.Title);
            Assert.Equal(2, (await repository.All()).Count());
            Assert.Equal("second", (await repository.All(d => d.Data.Rank > 1)).Single().Data.Title);
            Assert.Equal(first.Data.Id, (await repository.GetSingle(d => d.Data.Title == "first")).Data.Id);

            first.Data.Title = "renamed";
            await repository.Update(first);
            Assert.Equal("renamed", (await repository.GetById(id)).Data.Title);

            await repository.Delete(first);
            // Delete removes the file itself, and the other document stays readable.
            Assert.False(File.Exists(expectedFile));
            Assert.Null(await repository.GetById(id));
            Assert.Equal("second", (await repository.All()).Single().Data.Title);
        }

        [Fact]
        public async Task MissingCollectionGivesNoDocuments()
        {
            var files = new FileReaderWriterSync();
            // No serializer factory is passed and nothing has been written, so the collection
            // folder does not exist.
            var repository = new LocalStorageRepository<StorageDocument<Note>, Note>(files, new FlatNotes(files, _root));

            Assert.Empty(await repository.All());
            Assert.Null(await repository.GetById(Guid.NewGuid().ToString()));
            // Reading a missing file gives null rather than throwing.
            Assert.Null(await files.SaveFileToStreamAsync(Path.Combine(_root, "missing.bin")));
        }
    }
}
