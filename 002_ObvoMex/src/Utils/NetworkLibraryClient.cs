/*
 * Wraps a REST service for libraries, their items, item version data, attachments and extension
 * data in one async method per call. Each method builds a relative route under api/library or
 * api/extension, sends JSON or raw bytes through the HttpClient obtained at construction, and maps
 * JSON replies to Library, LibraryItem or LibraryItemAttachment values or to a bare id string.
 * Callers first get an instance from Create. All awaits use ConfigureAwait(false), so
 * continuations do not return to the caller's synchronization context.
 */
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Collections.Generic;
using ObvoMex.Common;
using System;

namespace ObvoMex.Utils
{
    public class NetworkLibraryClient
    {
        /// <summary>
        /// Set once in the constructor from LibraryHttpClient.GetInstance. Every route below is
        /// relative, so it is resolved against this client's BaseAddress.
        /// </summary>
        private HttpClient Client { get; }
        public string DatabaseName { get; }

        /// <summary>
        /// Private, so Create is the only way to build an instance. The three arguments go
        /// unchanged to LibraryHttpClient.GetInstance.
        /// </summary>
        private NetworkLibraryClient(
            string userid,
            string email,
            bool weak = true)
        {
            Client = LibraryHttpClient.GetInstance(userid, email, weak);
        }

        /// <summary>
        /// Factory that forwards its arguments to the private constructor; weak defaults to true,
        /// as it does there.
        /// </summary>
        public static NetworkLibraryClient Create(
            string userid,
            string email,
            bool weak = true)
        {
            return new NetworkLibraryClient(userid, email, weak);
        }

        /// <summary>
        /// Returns the raw response body as the name, with no JSON parsing. GetStringAsync throws
        /// HttpRequestException on a non-success status.
        /// </summary>
        public async Task<string> GetDatabaseName()
        {
            var route = $"api/library/databaseName";
            return await Client.GetStringAsync(route)
                .ConfigureAwait(false);
        }

        public async Task<IEnumerable<Library>> GetLibraries()
        {
            var route = $"api/library";
            // The body must be a JSON array of library objects; its order is kept in the returned
            // list.
            return JsonConvert.DeserializeObject<List<Library>>(
                await Client.GetStringAsync(route)
                    .ConfigureAwait(false)
                );
        }

        /// <summary>
        /// Posts {"name": name} and builds the Library from the id in the reply plus the name that
        /// was sent, not a name read back from the server.
        /// </summary>
        public async Task<Library> CreateLibrary(string name)
        {
            var route = $"api/library";
            var content = new StringContent(
                JsonConvert.SerializeObject(new { name }),
                Encoding.UTF8,
                "application/json"
            );
            // PostAsync does not throw on an error status, so the body is read and parsed whatever
            // the status was.
            var responseString = await Client.PostAsync(route, content)
                .ConfigureAwait(false);
            var contentString = await responseString.Content.ReadAsStringAsync()
                .ConfigureAwait(false);
            // The anonymous object is only a type template for DeserializeAnonymousType; its empty
            // id is never used as a value.
            var responseWithId = new { id = "" };
            var jsonRes = JsonConvert.DeserializeAnonymousType(contentString, responseWithId);

            return new Library(jsonRes.id, name);
        }

        /// <summary>
        /// Same request and reply shape as CreateLibrary, but sent with HttpClient.SendAsync on a
        /// second client built from key and secret, which is why an absolute URI is needed.
        /// </summary>
        public async Task<Library> CreateUserLibrary(string name, string key, string secret)
        {
            var route = $"api/library";
            var content = new StringContent(
                JsonConvert.SerializeObject(new { name }),
                Encoding.UTF8,
                "application/json"
            );

            // The URI joins BaseAddress and the route with no separator. If BaseAddress ends in
            // "/", "api/library" becomes the last path part; without that slash, "api" would merge
            // into the last segment.
            var request = new HttpRequestMessage() {
                Content = content,
                Method = HttpMethod.Post,
                RequestUri = new Uri($"{Client.BaseAddress}{route}")
            };

            // Sent through a client that signs in with the key and secret, so the library is the user's, not the shared client's.
            var responseString = await LibraryHttpClient.GetClient(Client.BaseAddress.OriginalString, key, secret, false).SendAsync(request)
                .ConfigureAwait(false);
            var contentString = await responseString.Content.ReadAsStringAsync()
                .ConfigureAwait(false);

            var responseWithId = new { id = "" };
            var jsonRes = JsonConvert.DeserializeAnonymousType(contentString, responseWithId);
            return new Library(jsonRes.id, name);
        }

        /// <summary>
        /// Puts {"name": name} to the library's route. The response's status and body are not read.
        /// </summary>
        public async Task UpdateLibrary(string libraryId, string name)
        {
            var route = $"api/library/{libraryId}";

            var content = new StringContent(
                JsonConvert.SerializeObject(new { name }),
                Encoding.UTF8,
                "application/json"
            );

            var _ = await Client.PutAsync(route, content)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Deletes by id. The response is assigned to a discard and not inspected.
        /// </summary>
        public async Task DeleteLibrary(string libraryId)
        {
            var route = $"api/library/{libraryId}";

            var _ = await Client.DeleteAsync(route)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Lists the items of one library, parsed from a JSON array into LibraryItem values.
        /// </summary>
        public async Task<IEnumerable<LibraryItem>> GetItems(string libraryId)
        {
            var route = $"api/library/{libraryId}/item";
            return JsonConvert.DeserializeObject<List<LibraryItem>>(
                    await Client.GetStringAsync(route)
                    .ConfigureAwait(false)
                );
        }

        /// <summary>
        /// Posts {"name": name, "type": type} and returns only the new item's id string, not a
        /// LibraryItem.
        /// </summary>
        public async Task<string> CreateItem(string libraryId, string name, string type)
        {
            var route = $"api/library/{libraryId}/item";

            var content = new StringContent(
                JsonConvert.SerializeObject(new
                {
                    name,
                    type
                }),
                Encoding.UTF8,
                "application/json"
            );

            var responseString = await Client.PostAsync(route, content).ConfigureAwait(false);
            var contentString = await responseString.Content.ReadAsStringAsync()
                .ConfigureAwait(false);
            var responseWithId = new { id = "" };
            var jsonRes = JsonConvert.DeserializeAnonymousType(contentString, responseWithId);
            return jsonRes.id;
        }

        public async Task<LibraryItem> ReadItem(string libraryId, string itemId, string name)
        {
            var route = $"api/library/{libraryId}/item/{itemId}";
            var responseStr = await Client.GetStringAsync(route).ConfigureAwait(false);
            // attributes is typed as ExpandoObject, so Json.NET fills it with whatever properties
            // the item's attributes object holds, with no fixed schema.
            var responseWithId = new { id = "", name = "", type = "", attributes = new System.Dynamic.ExpandoObject() };
            var jsonRes = JsonConvert.DeserializeAnonymousType(responseStr, responseWithId);
            // The fifth LibraryItem argument is always null here.
            return new LibraryItem(jsonRes.id, jsonRes.name, jsonRes.type, jsonRes.attributes, null);
        }

        /// <summary>
        /// attributes is a string, so it is sent as a JSON string value. When omitted, the body is
        /// {"name": name, "attributes": null}, since Json.NET writes null members by default.
        /// </summary>
        public async Task UpdateItem(string libraryId, string itemId, string name, string attributes = null)
        {
            var route = $"api/library/{libraryId}/item/{itemId}";

            var content = new StringContent(
                JsonConvert.SerializeObject(new
                {
                    name,
                    attributes
                }),
                Encoding.UTF8,
                "application/json"
            );

            var _ = await Client.PutAsync(route, content)
                .ConfigureAwait(false);
        }

        public async Task DeleteItem(string libraryId, string itemId)
        {
            var route = $"api/library/{libraryId}/item/{itemId}";

            var _ = await Client.DeleteAsync(route)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The version is part of the path, so each version is read separately; for example,
        /// libraryId "L1", itemId "I2" and version 3 give "api/library/L1/item/I2/data/3".
        /// GetByteArrayAsync throws on a non-success status.
        /// </summary>
        public async Task<byte[]> GetItemData(
            string libraryId,
            string itemId,
            int version)
        {
            var route = $"api/library/{libraryId}/item/{itemId}/data/{version}";
            return await Client.GetByteArrayAsync(route).ConfigureAwait(false);
        }

        /// <summary>
        /// Puts data as the raw body of the same versioned route that GetItemData reads.
        /// </summary>
        public async Task SetItemData(
            string libraryId,
            string itemId,
            int version,
            byte[] data)
        {
            var route = $"api/library/{libraryId}/item/{itemId}/data/{version}";

            // ByteArrayContent is sent with no Content-Type header, unlike the JSON bodies
            // elsewhere.
            var content = new ByteArrayContent(data);

            var _ = await Client.PutAsync(route, content).ConfigureAwait(false);
        }

        /// <summary>
        /// Lists one item's attachments, parsed from a JSON array into LibraryItemAttachment
        /// values.
        /// </summary>
        public async Task<IEnumerable<LibraryItemAttachment>> GetItemAttachments(string libraryId, string itemId)
        {
            var route = $"api/library/{libraryId}/item/{itemId}/attachment";
            return JsonConvert.DeserializeObject<List<LibraryItemAttachment>>(
                await Client.GetStringAsync(route)
                .ConfigureAwait(false)
            );
        }

        /// <summary>
        /// Posts {"name": name} to the item's attachment route and returns the new attachment id
        /// from the reply.
        /// </summary>
        public async Task<string> CreateItemAttachment(string libraryId, string itemId, string name)
        {
            var route = $"api/library/{libraryId}/item/{itemId}/attachment";
            var content = new StringContent(
                JsonConvert.SerializeObject(new { name }),
                Encoding.UTF8,
                "application/json"
            );

            var responseString = await Client.PostAsync(route, content).ConfigureAwait(false);
            var contentString = await responseString.Content.ReadAsStringAsync()
                .ConfigureAwait(false);
            var responseWithId = new { id = "" };
            var jsonRes = JsonConvert.DeserializeAnonymousType(contentString, responseWithId);
            return jsonRes.id;
        }

        /// <summary>
        /// Reads only id and name from the reply and returns them as a LibraryItem with an empty
        /// type and null attributes, not as a LibraryItemAttachment.
        /// </summary>
        public async Task<LibraryItem> ReadItemAttachment(string libraryId, string itemId, string attachmentId)
        {
            var route = $"api/library/{libraryId}/item/{itemId}/attachment/{attachmentId}";
            var responseStr = await Client.GetStringAsync(route).ConfigureAwait(false);
            var responseWithId = new { id = "", name = "" };
            var jsonRes = JsonConvert.DeserializeAnonymousType(responseStr, responseWithId);
            return new LibraryItem(jsonRes.id, jsonRes.name, "", null, null);
        }

        /// <summary>
        /// Renames an attachment with a {"name": name} body; the response is not inspected.
        /// </summary>
        public async Task UpdateItemAttachment(string libraryId, string itemId, string attachmentId, string name)
        {
            var route = $"api/library/{libraryId}/item/{itemId}/attachment/{attachmentId}";

            var content = new StringContent(
                JsonConvert.SerializeObject(new { name }),
                Encoding.UTF8,
                "application/json"
            );

            var _ = await Client.PutAsync(route, content)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Deletes one attachment by its id. The response is not inspected.
        /// </summary>
        public async Task DeleteItemAttachment(string libraryId, string itemId, string attachmentId)
        {
            var route = $"api/library/{libraryId}/item/{itemId}/attachment/{attachmentId}";

            var _ = await Client.DeleteAsync(route)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Attachment data has no version segment, unlike item data, so there is one byte payload
        /// per attachment.
        /// </summary>
        public async Task<byte[]> GetItemAttachmentData(
            string libraryId,
            string itemId,
            string attachmentId)
        {
            var route = $"api/library/{libraryId}/item/{itemId}/attachment/{attachmentId}/data";
            return await Client.GetByteArrayAsync(route).ConfigureAwait(false);
        }

        /// <summary>
        /// Writes the raw bytes read back by GetItemAttachmentData, with no Content-Type header.
        /// </summary>
        public async Task SetItemAttachmentData(
            string libraryId,
            string itemId,
            string attachmentId,
            byte[] data)
        {
            var route = $"api/library/{libraryId}/item/{itemId}/attachment/{attachmentId}/data";

            var content = new ByteArrayContent(data);

            var _ = await Client.PutAsync(route, content).ConfigureAwait(false);
        }

        /// <summary>
        /// The position change is carried by the route ending "up"; the body is an empty string
        /// labelled application/json.
        /// </summary>
        public async Task MoveItemUp(string libraryId, string itemId)
        {
            var route = $"api/library/{libraryId}/item/{itemId}/position/up";

            var content = new StringContent("", Encoding.UTF8, "application/json");

            var _ = await Client.PostAsync(route, content).ConfigureAwait(false);
        }

        /// <summary>
        /// Mirror of MoveItemUp with the route ending "down".
        /// </summary>
        public async Task MoveItemDown(string libraryId, string itemId)
        {
            var route = $"api/library/{libraryId}/item/{itemId}/position/down";

            var content = new StringContent("", Encoding.UTF8, "application/json");

            var _ = await Client.PostAsync(route, content).ConfigureAwait(false);
        }

        /// <summary>
        /// Reads raw bytes from the extension route, which sits outside api/library and takes a
        /// single id.
        /// </summary>
        public async Task<byte[]> GetExtensionLibraryData(string id)
        {
            var route = $"api/extension/{id}/data";

            return await Client.GetByteArrayAsync(route).ConfigureAwait(false);
        }

        /// <summary>
        /// Writes raw bytes to the same extension route that GetExtensionLibraryData reads.
        /// </summary>
        public async Task SetExtensionLibraryData(string id, byte[] data)
        {
            var route = $"api/extension/{id}/data";

            var content = new ByteArrayContent(data);

            var _ = await Client.PutAsync(route, content).ConfigureAwait(false);
        }
    }
}
