using System.Xml;

namespace PrivaLin.OutlookFritzBox
{
    /// <summary>
    /// Steps through the FritzBox phone book element by element, passing over white space, text
    /// and end tags.
    /// </summary>
    public static class XmlReaderExtensions
    {
        /// <summary>
        /// Moves to the next start element; false at the end of the file.
        /// </summary>
        public static bool ReadNextElement(this XmlReader reader)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves to the next start element below the element at depth, and is false once the reader
        /// has left that element: it then stands on the element that follows, such as the next
        /// contact. The first call starts on the element itself; a later one may find the reader
        /// already past it, where a previous read ran out of the element.
        /// </summary>
        public static bool ReadNextElementInDepth(this XmlReader reader, int depth, ref bool first)
        {
            if (!first && reader.NodeType == XmlNodeType.Element && reader.Depth <= depth)
            {
                return false;
            }
            first = false;
            return reader.ReadNextElement() && reader.Depth > depth;
        }

        /// <summary>
        /// Reads the text of the current element and moves past its end tag and any white space;
        /// endReached tells that the reader then stands on the next start element already.
        /// </summary>
        public static string ReadElementContentAndNextNode(this XmlReader reader, ref bool endReached)
        {
            var content = reader.ReadElementContentAsString();
            endReached = reader.MoveToContent() == XmlNodeType.Element;
            return content;
        }
    }
}
