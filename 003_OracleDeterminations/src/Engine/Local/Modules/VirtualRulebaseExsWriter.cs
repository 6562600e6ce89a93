using Oracle.Determinations.Engine.Local.Modules;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;

using Collection = Oracle.Determinations.Masquerade.Util.Collection;
using Oracle.Determinations.Util.Xml;
using Oracle.Determinations.Util.Xml.Dom;

namespace Oracle.Determinations.Engine.Local.Modules
{
   /// <description>
   /// This class generates the documentation and attribute original text per module and language
   /// for a given virtual rulebase.
   /// </description>
   /// @since   8.1.2
   internal static class VirtualRulebaseExsWriter
   {
      /// <summary>
      /// Create the exsxml document for the virtual rulebase at a given locale
      /// </summary>
      /// <param name="vModel">- The Current Virtual Rulebase</param>
      /// <param name="rootModule">- Main module</param>
      /// <param name="locale"> Locale.</param>
      /// <returns>XML document repstesenting VRB ExsXML.</returns>
      internal static XmlDocument CreateExs(VirtualRulebaseModel vModel, Module rootModule, string locale)
      {
         // Only rootModule and locale are used to produce the document; vModel is not read.
         return rootModule.GetExsFile(locale);
      }
   }
}
