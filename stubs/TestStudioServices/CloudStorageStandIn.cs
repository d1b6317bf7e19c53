// Stand-in: the cloud storage service that CloudStorageSession and CloudStorageRepository speak to
// (collections of JSON documents by name, with their attachments, kept in memory).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TestStudioServices
{
    /// <summary>
    /// Serves /{collection} and /{collection}/{id}; each document is { EntityID, Created, Modified,
    /// Data }, its attachments kept beside it.
    /// </summary>
    public class CloudStorageStandIn : StandInServer
    {
        private class Stored
        {
            public JObject Document;
            public List<Tuple<string, byte[]>> Attachments = new List<Tuple<string, byte[]>>();
        }

        private static readonly Dictionary<string, Func<int, bool>> _operators = new Dictionary<string, Func<int, bool>>
        {
            { "$eq", order => order == 0 }, { "$ne", order => order != 0 }, { "$lt", order => order < 0 },
            { "$lte", order => order <= 0 }, { "$gt", order => order > 0 }, { "$gte", order => order >= 0 },
        };

        private readonly Dictionary<string, List<Stored>> _collections = new Dictionary<string, List<Stored>>();

        public CloudStorageStandIn(int port)
            : base(port)
        {
        }

        protected override bool Handle(HttpListenerContext context, string method, string[] segments)
        {
            if (segments.Length == 0 || segments.Length > 2)
            {
                return false;
            }
            if (method != "GET" && context.Request.QueryString["schema"] == null)
            {
                // A document is written in the schema that the writer names.
                Answer(context, HttpStatusCode.BadRequest);
                return true;
            }
            lock (_collections)
            {
                List<Stored> collection;
                if (!_collections.TryGetValue(segments[0], out collection))
                {
                    _collections[segments[0]] = collection = new List<Stored>();
                }
                if (segments.Length == 1)
                {
                    return HandleCollection(context, method, collection);
                }

                var stored = collection.FirstOrDefault(s => (string)s.Document["EntityID"] == segments[1]);
                if (stored == null)
                {
                    return false;
                }
                switch (method)
                {
                    case "GET":
                        AnswerDocument(context, stored);
                        return true;
                    case "PUT":
                        stored.Document["Data"] = ReadData(context, stored);
                        stored.Document["Modified"] = DateTime.UtcNow;
                        AnswerDocument(context, stored);
                        return true;
                    case "DELETE":
                        collection.Remove(stored);
                        Answer(context, HttpStatusCode.OK);
                        return true;
                }
                return false;
            }
        }

        private static bool HandleCollection(HttpListenerContext context, string method, List<Stored> collection)
        {
            if (method == "POST")
            {
                var first = new Stored();
                var data = ReadData(context, first);
                if (data is JArray)
                {
                    // The bulk add: each element becomes a document of its own.
                    Answer(context, HttpStatusCode.MultiStatus, data.Select(d => Store(collection, new Stored(), d).Document).ToList());
                }
                else
                {
                    Answer(context, HttpStatusCode.Created, Store(collection, first, data).Document);
                }
                return true;
            }
            if (method != "GET")
            {
                return false;
            }

            var query = context.Request.Headers["Query"];
            var filter = query == null ? null : JObject.Parse(query);
            var found = collection.Select(s => s.Document).Where(d => filter == null || Matches(d, filter));
            var fields = context.Request.Headers["fields"];
            if (fields != null)
            {
                found = found.Select(d => new JObject(d.Properties().Where(p => fields.Split(',').Contains(p.Name))));
            }
            int take;
            if (int.TryParse(context.Request.QueryString["take"], out take) && take > 0)
            {
                found = found.Take(take);
            }
            Answer(context, HttpStatusCode.OK, found.ToList());
            return true;
        }

        private static Stored Store(List<Stored> collection, Stored stored, JToken data)
        {
            var now = DateTime.UtcNow;
            stored.Document = new JObject { { "EntityID", Guid.NewGuid().ToString() }, { "Created", now }, { "Modified", now }, { "Data", data } };
            collection.Add(stored);
            return stored;
        }

        /// <summary>
        /// Reads the document's data: a JSON body, or multipart/mixed with the JSON first and the
        /// attachments after it (which then replace the stored ones).
        /// </summary>
        private static JToken ReadData(HttpListenerContext context, Stored stored)
        {
            var content = new StreamContent(context.Request.InputStream);
            content.Headers.ContentType = MediaTypeHeaderValue.Parse(context.Request.ContentType);
            if (!content.IsMimeMultipartContent())
            {
                return JToken.Parse(content.ReadAsStringAsync().Result);
            }

            var parts = content.ReadAsMultipartAsync().Result.Contents;
            stored.Attachments = parts.Skip(1)
                .Select(p => Tuple.Create(p.Headers.ContentDisposition.FileName.Trim('"'), p.ReadAsByteArrayAsync().Result))
                .ToList();
            return JToken.Parse(parts[0].ReadAsStringAsync().Result);
        }

        /// <summary>
        /// The document as JSON, or multipart/mixed with the JSON first when it has attachments.
        /// </summary>
        private static void AnswerDocument(HttpListenerContext context, Stored stored)
        {
            if (stored.Attachments.Count == 0)
            {
                Answer(context, HttpStatusCode.OK, stored.Document);
                return;
            }

            var multipart = new MultipartContent("mixed");
            multipart.Add(new StringContent(stored.Document.ToString(Formatting.None), Encoding.UTF8, "application/json"));
            foreach (var attachment in stored.Attachments)
            {
                var part = new ByteArrayContent(attachment.Item2);
                part.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                part.Headers.ContentDisposition = ContentDispositionHeaderValue.Parse("attachment; filename=\"" + attachment.Item1 + "\"");
                multipart.Add(part);
            }
            WriteBody(context, multipart.Headers.ContentType.ToString(), multipart.ReadAsByteArrayAsync().Result);
            context.Response.Close();
        }

        /// <summary>
        /// Whether a document meets a query: { "key" : value }, { "key" : { $op : value } } or
        /// { $and : [ q1, q2 ] }, a key being a member path with a leading dot.
        /// </summary>
        private static bool Matches(JObject document, JObject query)
        {
            return query.Properties().All(clause => clause.Name == "$and"
                ? clause.Value.All(q => Matches(document, (JObject)q))
                : Meets(document.SelectToken(clause.Name.TrimStart('.')) as JValue, clause.Value));
        }

        private static bool Meets(JValue member, JToken condition)
        {
            var comparison = condition is JObject ? ((JObject)condition).Properties().First() : new JProperty("$eq", condition);
            return member != null && _operators[comparison.Name](member.CompareTo((JValue)comparison.Value));
        }
    }
}
