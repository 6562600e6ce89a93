using System;

using Oracle.Determinations.Masquerade.Util;

using XmlDocument = Oracle.Determinations.Util.Xml.Dom.XmlDocument;
using XmlElement = Oracle.Determinations.Util.Xml.Dom.XmlElement;
using XmlNode = Oracle.Determinations.Util.Xml.Dom.XmlNode;

namespace Oracle.Determinations.Engine.Local.Modules {
    /// <summary>
    /// Creates rulebase-metadata XML elements based on a <seealso cref="VirtualRulebaseModel"/>.
    /// 
    /// <para>
    /// Metadata XML elements are used to compile rulebases.
    /// 
    /// </para>
    /// </summary>
    /// <seealso cref= VirtualRulebaseModel </seealso>
    internal static class VirtualRulebaseMetadataWriter {
        /// <summary>
        /// The key for the RB "display name" property. </summary>
        public const string RB_NAME_PROP = "__ProjectName";

        /// <summary>
        /// Creates a new <seealso cref="XmlDocument"/> representing the metadata for the
        /// given entity model.
        /// </summary>
        /// <param name="vModel"> the model for which to write metadata </param>
        /// <returns> a new XML document representing the given module </returns>
        public static XmlDocument CreateMetadata(VirtualRulebaseModel vModel) {

            XmlDocument metadata = new XmlDocument();

            // The new root element is written with schema version 2 regardless of the root
            // module's own version.
            XmlElement metadataEl = metadata.AppendChild(metadata.CreateElement("rulebase-metadata"));
            metadataEl.SetAttribute(MetadataLoader.QNAME_SCHEMA_VERSION.GetLocalPart(), "2");

            // Build time, build number and version are copied from the root module's metadata, so
            // the combined model reports the root module's build.
            XmlElement rootMetaDataEl = vModel.GetRootModule().GetMetaDataFile().SelectSingleElement("rulebase-metadata");

            String time = MetadataLoader.QNAME_BUILD_TIME.GetLocalPart();
            string timeValue = rootMetaDataEl.GetAttribute(time);
            // Build time is copied unconditionally, while build number is copied only when
            // present, so a missing number leaves no attribute.
            metadataEl.SetAttribute(time, timeValue);    
            String num = MetadataLoader.QNAME_BUILD_NUMBER.GetLocalPart();
            if (rootMetaDataEl.HasAttribute(num)) {
                metadataEl.SetAttribute(num, rootMetaDataEl.GetAttribute(num));
            }    
            String opmVersion = MetadataLoader.QNAME_OPM_VERSION.GetLocalPart();
            metadataEl.SetAttribute(opmVersion, rootMetaDataEl.GetAttribute(opmVersion));
            // Properties are written before any entity or relationship, keeping the properties
            // list the first child.
            AddRBProperties(metadataEl, vModel.GetRootModule());

            Masquerade.Util.Iterator entIter = vModel.GetEntities().Iterator();
            while (entIter.HasNext()) {
                AddEntity(metadataEl, (VirtualModelEntity) entIter.Next());
            }

            Masquerade.Util.Iterator relIter = vModel.GetRelationships().Iterator();
            while (relIter.HasNext()) {
                AddRelationship(metadataEl, (VirtualModelRelationship) relIter.Next());
            }

            return metadata;
        }

        /// <summary>
        /// Copies metadata properties from a rulebase module. 
        /// </summary>
        private static void AddRBProperties(XmlElement parentEl, Module rootModule) {
            // Only the display-name property is written; other root-module properties are not
            // copied here.
            XmlElement propsEl = parentEl.CreateChildElement("properties-list");
            XmlElement propEl = propsEl.CreateChildElement("property");
            propEl.SetAttribute("key", RB_NAME_PROP);
            propEl.SetTextContent(rootModule.GetName());
        }

        /// <summary>
        /// Adds a new entity element with the proper metadata.
        /// </summary>
        private static void AddEntity(XmlElement parentEl, VirtualModelEntity vEnt) {
            ModuleEntity master = vEnt.GetMaster();

            // Shallow import copies the master's element and attributes but none of its children,
            // so only the properties list and the attributes added below end up inside.
            XmlElement entEl = (XmlElement) parentEl.GetOwnerDocument().ImportNode(master.GetMetadataXml(), false);
            parentEl.AppendChildElement(entEl);
            // The name is overwritten with the model name, which can differ from the master's own
            // name.
            entEl.SetAttribute("name", vEnt.GetModelName());

            // Preserve entity properties in the virtual model XML
            XmlElement propListEl = vEnt.GetMaster().GetMetadataXml().SelectSingleElement("properties-list");
            if (propListEl != null) {
                entEl.AppendChildElement((XmlElement) entEl.GetOwnerDocument().ImportNode(propListEl, true));
            }

            Masquerade.Util.Iterator vAttIter = vEnt.GetAttributes().Iterator();
            while (vAttIter.HasNext()) {
                VirtualModelAttribute vAtt = (VirtualModelAttribute) vAttIter.Next();
                ModuleAttribute att = vAtt.GetMaster();
                XmlElement attEl = (XmlElement) entEl.GetOwnerDocument().ImportNode(att.GetMetadataXml(), true);
                entEl.AppendChildElement(attEl);
                // Each attribute keeps the master's metadata but is renamed to its name in the
                // combined model.
                attEl.SetAttribute("name", vAtt.GetModelName());
            }
        }

        /// <summary>
        /// Adds a new relationship element with the proper metadata.
        /// </summary>
        private static void AddRelationship(XmlElement parentEl, VirtualModelRelationship vRel) {
            ModuleRelationship master = vRel.GetMaster();
            // Deep import keeps all child content of the master relationship; only the id, source
            // and target are replaced with model names.
            XmlElement relEl = (XmlElement) parentEl.GetOwnerDocument().ImportNode(master.GetMetadataXml(), true);
            parentEl.AppendChildElement(relEl);
            relEl.SetAttribute("relationship-id", vRel.GetModelName());
            relEl.SetAttribute("source", vRel.GetModelSource().GetModelName());
            relEl.SetAttribute("target", vRel.GetModelTarget().GetModelName());
        }

    }
}
