/*
 * Removes XML namespaces from an element tree in place, so elements and attributes can be matched
 * by local name alone. The same root element is returned.
 */
using System.Linq;
using System.Xml.Linq;

namespace TalreLio.Utils
{
    public static class LinqHelper
    {
        public static XElement StripNamespaces(XElement rootElement)
        {
            // Elements are renamed while DescendantsAndSelf is being enumerated. Only names and
            // attributes change, never the tree structure.
            foreach (var currentElement in rootElement.DescendantsAndSelf())
            {
                // strip elements namespace
                if (currentElement.Name.Namespace != XNamespace.None)
                    currentElement.Name = XNamespace.None.GetName(currentElement.Name.LocalName);

                // strip attributes namespace
                if (currentElement.Attributes().Any(attribute => attribute.IsNamespaceDeclaration || attribute.Name.Namespace != XNamespace.None && attribute.Name.Namespace != XNamespace.Xml))
                {
                    // Namespace declarations (xmlns) are dropped, and prefixed attributes are
                    // renamed to their local name. Attributes in the xml namespace, such as
                    // xml:lang, are kept. If two attributes end up with the same local name,
                    // ReplaceAttributes throws.
                    var attributes = currentElement.Attributes()
                                      .Where(attribute => !attribute.IsNamespaceDeclaration)
                                      .Select(attribute => attribute.Name.Namespace != XNamespace.None && attribute.Name.Namespace != XNamespace.Xml ? new XAttribute(XNamespace.None.GetName(attribute.Name.LocalName), attribute.Value) : attribute);

                    // ReplaceAttributes takes a snapshot of the lazy query before it removes the
                    // old attributes, so the query still sees them.
                    currentElement.ReplaceAttributes(attributes);
                }
            }

            return rootElement;
        }
    }
}
