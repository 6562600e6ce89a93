/*
 * Declares a chainable XML writer in which every method except SetCurrentPrefix returns XMLWriter,
 * so calls such as OpenElement(name).WriteString(text).CloseElement(name) can be strung together.
 */
namespace Oracle.Determinations.Util.Xml {
    
    public interface XMLWriter {
        
        void SetCurrentPrefix(string currentPrefix);
        
        XMLWriter WriteElement(string elementName, string data);
        
        /// <summary>
        /// Attribute names and their values come as two separate arrays.
        /// </summary>
        XMLWriter WriteElement(string elementName, string[] attributes, string[] values, string data);
        
        XMLWriter OpenElement(string elementName);
        
        XMLWriter OpenElement(string elementName, string[] attributes, string[] values);
        
        /// <summary>
        /// CloseElement takes the element name again.
        /// </summary>
        XMLWriter CloseElement(string elementName);
        
        XMLWriter WriteProcessingInstruction(string target, string data);
        
        XMLWriter WriteProlog();
        
        XMLWriter WriteString(string data);
        
        XMLWriter WriteCData(string data);
    }
}
