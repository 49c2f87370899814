/*
 * Converts between XML text and .NET values. Typed objects go through XmlSerializer, in memory or
 * to and from files. Flat `<xml>` documents are built from a sorted dictionary or from an object's
 * public properties, and one level of such a document is parsed back into a sorted dictionary.
 * XmlNode and XElement can be converted into each other. The methods share no state and can be
 * called in any order.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace System
{
    /// <summary>
    /// XML 拓展
    /// </summary>
    public static class XmlExtensions
    {
        /// <summary>
        /// XML 转对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static T FromXml<T>(this string source)
        {
            try
            {
                // The string is encoded as UTF-8 bytes, so T must be a type XmlSerializer can
                // build from the document's root element.
                using (IO.MemoryStream ms = new IO.MemoryStream(Text.Encoding.UTF8.GetBytes(source)))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                    return (T)xmlSerializer.Deserialize(ms);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 字典<string,string>转XML
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ToXml(this SortedDictionary<string, string> data)
        {
            // An empty dictionary gives an empty string rather than `<xml></xml>`.
            if (data.Count == 0) return string.Empty;
            var xml = "<xml>";
            // SortedDictionary enumerates in key order, so {b:"2", a:"1"} gives
            // `<xml><a><![CDATA[1]]></a><b><![CDATA[2]]></b></xml>`. Keys become tag names
            // unchanged.
            foreach (var pair in data)
            {
                xml += "<" + pair.Key + ">" + "<![CDATA[" + pair.Value + "]]>" + "</" + pair.Key + ">";
            }
            xml += "</xml>";
            return xml;
        }

        /// <summary>
        /// XML 节点转字典
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static SortedDictionary<string, object> FromXml(this string xml)
        {
            SortedDictionary<string, object> result = new SortedDictionary<string, object>();
            if (string.IsNullOrEmpty(xml)) return result;
            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, no external resources such as DTDs are fetched while loading.
            xmldoc.XmlResolver = null;
            xmldoc.LoadXml(xml);
            var rootNode = xmldoc.DocumentElement;//指向<xml>
            // Only the children of the root element are read; a leading XML declaration is
            // passed over.
            XmlNodeList list = rootNode.ChildNodes;//拿到<xml>下的所有子节点
            // Every child of the root must be an element. A comment or text child makes the cast
            // below throw InvalidCastException.
            foreach (XmlNode node in list)
            {
                var xe = (XmlElement)node;
                // Assigning by indexer lets a repeated tag overwrite the earlier one, so
                // `<xml><a>1</a><a>2</a></xml>` gives {a:"2"}. Nested elements are flattened into
                // their InnerText.
                result[xe.Name] = xe.InnerText;
            }
            return result;
        }

        /// <summary>
        /// 对象序列化成XML字符串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source">要序列化的对象</param>
        /// <param name="cancelDeclaration">是否取消xml声明部分</param>
        /// <param name="cancelNamespaces">是否取消命名空间</param>
        /// <returns></returns>
        public static string ToXml<T>(this T source, bool cancelDeclaration = true, bool cancelNamespaces = true) where T : class
        {
            var xml = string.Empty;
            using (IO.MemoryStream ms = new IO.MemoryStream())
            {
                var serializer = new XmlSerializer(typeof(T));
                // OmitXmlDeclaration defaults to true here, so the `<?xml ...?>` header is left
                // out unless cancelDeclaration is false.
                var settings = new XmlWriterSettings()
                {
                    NewLineChars = "",
                    Encoding = Text.Encoding.UTF8,
                    OmitXmlDeclaration = cancelDeclaration,
                };
                using (var writer = XmlWriter.Create(ms, settings))
                {
                    var xmlns = new XmlSerializerNamespaces();
                    if (cancelNamespaces)
                    {
                        // An empty prefix mapped to an empty namespace stops XmlSerializer from
                        // adding its default xsi and xsd declarations to the root.
                        xmlns.Add(string.Empty, string.Empty);
                    }
                    serializer.Serialize(writer, source, xmlns);
                    // Closing flushes the writer's buffer into the stream before the stream is
                    // read back.
                    writer.Close();
                }
                // The stream must be rewound after writing, or ReadToEnd returns nothing.
                // StreamReader detects and drops the UTF-8 byte order mark that the writer emits.
                ms.Position = 0;
                using (var sr = new IO.StreamReader(ms))
                {
                    xml = sr.ReadToEnd();
                    sr.Dispose();
                    ms.Dispose();
                }
            }
            return xml;
        }

        /// <summary>
        /// 解决XML字符串包号CDATA标志字段问题
        /// </summary>
        /// <param name="t"></param>
        /// <param name="toLower"></param>
        /// <returns></returns>
        public static string ToCDATAXml<T>(this T t, bool toLower = false) where T : class
        {
            var strBuilder = new Text.StringBuilder();
            strBuilder.Append("<xml>");
            // Properties are read from the declared type T, not the runtime type. Only int, long
            // and non-empty string values are written; nulls, empty strings and all other types
            // are skipped. For {Id=5, Name="a", Note=""} with toLower true, the result is
            // `<xml><id>5</id><name><![CDATA[a]]></name></xml>`.
            foreach (PropertyInfo prop in typeof(T).GetProperties())
            {
                var name = toLower ? prop.Name.ToLower() : prop.Name;
                object obj = prop.GetValue(t, null);
                if (obj != null)
                {
                    if (obj.GetType() == typeof(int))
                    {
                        strBuilder.AppendFormat("<{0}>{1}</{0}>", name, obj);
                    }
                    else if (obj.GetType() == typeof(long))
                    {
                        strBuilder.AppendFormat("<{0}>{1}</{0}>", name, obj);
                    }
                    else if (obj.GetType() == typeof(string))
                    {
                        string val = obj.ToString();
                        if (!string.IsNullOrEmpty(val))
                        {
                            strBuilder.AppendFormat("<{0}><![CDATA[{1}]]></{0}>", name, val);
                        }
                    }
                }
            }
            strBuilder.Append("</xml>");
            return strBuilder.ToString();
        }

        /// <summary>
        /// 将Xml写入文件
        /// </summary>
        /// <param name="data"></param>
        /// <param name="fileName"></param>
        public static void ToXmlFile(Object data, string fileName)
        {
            // FileMode.Create overwrites an existing file. The serializer uses the runtime type of
            // data, so FromXmlFile must be called with that same type.
            using (IO.FileStream fs = new IO.FileStream(fileName, IO.FileMode.Create))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(data.GetType());
                xmlSerializer.Serialize(fs, data);
            }
        }

        /// <summary>
        /// 读取Xml
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static T FromXmlFile<T>(string fileName) where T : class
        {
            using (IO.FileStream fs = new IO.FileStream(fileName, IO.FileMode.Open, IO.FileAccess.Read))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                return (T)xmlSerializer.Deserialize(fs);
            }
        }

        /// <summary>
        /// XmlNode 转 XML Element
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static XElement ToXElement(this XmlNode node)
        {
            XDocument xDoc = new XDocument();
            // Disposing the writer completes the document, so Root is read only after the using
            // block.
            using (XmlWriter xmlWriter = xDoc.CreateWriter())
                node.WriteTo(xmlWriter);
            return xDoc.Root;
        }

        /// <summary>
        /// XML Element 转 XmlNode
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static XmlNode ToXmlNode(this XElement element)
        {
            using (XmlReader xmlReader = element.CreateReader())
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(xmlReader);
                // The XmlDocument itself is returned. The copied element is its DocumentElement,
                // not the returned node.
                return xmlDoc;
            }
        }
    }
}
