/*
 * Writes an object the way DataContractSerializer does, but adds extra xmlns prefix declarations
 * to its root element.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;

namespace BelviNia.Utils
{
    public static class SerializerExtensions
    {
        public static void WriteObject(this DataContractSerializer serializer, XmlWriter stream, object graph, Dictionary<string, string> namespaces)
        {
            serializer.WriteStartObject(stream, graph);
            foreach (var ns in namespaces)
                stream.WriteAttributeString("xmlns", ns.Key, null, ns.Value);
            serializer.WriteObjectContent(stream, graph);
            serializer.WriteEndObject(stream);
        }
    }
}
