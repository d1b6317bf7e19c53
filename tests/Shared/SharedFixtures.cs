using System;
using Newtonsoft.Json;
using Telerik.TestStudio.Interfaces.Serialization;
using Telerik.TestStudio.Interfaces.Storage;
using Telerik.TestStudio.Interfaces.Storage.Local;
using Telerik.TestStudio.Shared.Storage.Converters;
using Telerik.TestStudio.Shared.Storage.Local;

namespace Tests.Shared
{
    /// <summary>
    /// The data type that the tests store, as a caller of the library defines it.
    /// </summary>
    public class Note : IDataTransport
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        public int Rank { get; set; }
    }

    /// <summary>
    /// The caller's serializer service: Json.NET, reading the document interface through the
    /// library's converter when asked to.
    /// </summary>
    public class NoteSerializer : ISerializerService
    {
        public JsonSerializerSettings SerializerSettings { get; } = new JsonSerializerSettings();

        public T DeserializeFromJSON<T>(string json, bool useConverters)
        {
            var settings = new JsonSerializerSettings();
            if (useConverters)
            {
                settings.Converters.Add(new StorageDocumentConverter<IStorageDocument<Note>, Note>());
            }
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }

    /// <summary>
    /// One file per note: {root}/notes/{id}.json.
    /// </summary>
    public class FlatNotes : LocalSimplePathBuilder
    {
        public FlatNotes(IFileReaderWriterSync fileReaderWriter, string root) : base(fileReaderWriter, root) { }
        protected override string CollectionPathFormat { get { return "{0}/notes"; } }
        protected override string FilenameFormat { get { return "{0}.json"; } }
    }

    /// <summary>
    /// A folder per note: {root}/notes/{id}/{id}.note.
    /// </summary>
    public class FolderNotes : LocalComplexPathBuilder
    {
        public FolderNotes(IFileReaderWriterSync fileReaderWriter, string root) : base(fileReaderWriter, root) { }
        protected override string CollectionPathFormat { get { return "{0}/notes"; } }
        protected override string FilenameFormat { get { return "{0}.note"; } }
    }
}
