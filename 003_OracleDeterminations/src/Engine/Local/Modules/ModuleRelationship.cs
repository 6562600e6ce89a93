/*
 * Holds one relationship as declared in a module's XML. Load reads and checks its names, source
 * and target entities, containment and imported flags, and type while the object is being built.
 * Later loading steps attach the metadata element, the exported flag, the model relationship, and
 * per-locale stxt elements for the forward and reverse directions, each kept in its own map keyed
 * by locale. The element passed in is kept as the core XML and returned unchanged by GetCoreXml.
 */
using System;
using Oracle.Determinations.Engine.Exceptions;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Util.Xml.Dom;

namespace Oracle.Determinations.Engine.Local.Modules
{
    sealed class ModuleRelationship
    {
        private String name;
        private String reverseName;
        private bool containment;
        private bool imported;
        private bool exported;

        private RelationshipType type;
        private readonly Module module;
        private ModuleEntity source;
        private ModuleEntity target;

        private VirtualModelRelationship modelRelationship;

        /// <summary>
        /// Keyed by locale; adding a second element for the same locale replaces the first.
        /// </summary>
        private Map forwardStxtDef = new Oracle.Determinations.Masquerade.Util.HashMap();
        private Map reverseStxtDef = new Oracle.Determinations.Masquerade.Util.HashMap();

        private XmlElement coreXml;
        private XmlElement metadataXml;

        internal ModuleRelationship( XmlElement relXml, Module module )
        {
            // module must be assigned before Load runs, because Load uses it to resolve entities
            // and to name the module in error messages.
            this.module = module;

            coreXml = relXml;

            Load( relXml );
        }

        public String GetName()
        {
            return name;
        }

        public String GetReverseName()
        {
            return reverseName;
        }

        public ModuleEntity GetSource()
        {
            return source;
        }

        public ModuleEntity GetTarget()
        {
            return target;
        }

        public bool IsContainment()
        {
            return containment;
        }

        public bool IsImported()
        {
            return imported;
        }

        public RelationshipType GetRelationshipType()
        {
            return type;
        }

        public Module GetModule()
        {
            return module;
        }

        public XmlElement GetCoreXml()
        {
            return coreXml;
        }

        public XmlElement GetMetadataXml()
        {
            return metadataXml;
        }

        public VirtualModelRelationship GetModelRelationship()
        {
            return modelRelationship;
        }

        public bool IsExported()
        {
            return exported;
        }

        internal void SetMetadataXml(XmlElement metadataXml)
        {
            this.metadataXml = metadataXml;
        }

        /// <summary>
        /// Set after construction, separately from the values Load reads from the XML.
        /// </summary>
        internal void SetExported(bool exported)
        {
            this.exported = exported;
        }

        internal void SetModelRelationship(VirtualModelRelationship modelRelationship)
        {
            this.modelRelationship = modelRelationship;
        }

        internal void AddForwardSxt(String locale, XmlElement stxtXml)
        {
            forwardStxtDef.Put(locale, stxtXml);
        }

        internal void AddReverseSxt(String locale, XmlElement stxtXml)
        {
            reverseStxtDef.Put(locale, stxtXml);
        }

        public XmlElement GetForwardStxt(String locale)
        {
            return (XmlElement)forwardStxtDef.Get(locale);
        }

        public XmlElement GetReverseStxt(String locale)
        {
            return (XmlElement)reverseStxtDef.Get(locale);
        }

        private void Load(XmlElement relXml)
        {
            // Both the forward and reverse identifiers must be non-empty; an empty value for
            // either one gives the same "no name" error.
            name = relXml.GetAttribute("relationship-id");
            if (name.Length == 0)
            {
                throw new RulebaseLoadException(
                    "module '" + module.GetName() + "' contains a relationship with no name"
                );
            }
            reverseName = relXml.GetAttribute("reverse-relationship-id");
            if (reverseName.Length == 0)
            {
                throw new RulebaseLoadException(
                    "module '" + module.GetName() + "' contains a relationship with no name"
                );
            }

            String sourceEnt = relXml.GetAttribute("source");
            if (sourceEnt.Length == 0)
            {
                throw new RulebaseLoadException(
                    "relationship '" + name + "' in module '" + module.GetName() + "' has no source entity"
                );
            }
            // The source and target names are resolved through the module, and the returned
            // entities are stored without further checks here.
            source = module.GetEntity(sourceEnt);

            String targetEnt = relXml.GetAttribute("target");
            if (targetEnt.Length == 0)
            {
                throw new RulebaseLoadException(
                    "relationship '" + name + "' in module '" + module.GetName() + "' has no target entity"
                );
            }
            target = module.GetEntity(targetEnt);

            // A flag is true only for the text true in any letter case; any other value, including
            // an empty one, leaves it false.
            containment = JavaString.EqualsIgnoreCase(relXml.GetAttribute("is-containment"), "true");
            imported = JavaString.EqualsIgnoreCase(relXml.GetAttribute("imported"), "true");

            String typeName = relXml.GetAttribute("type");
            try
            {
                type = RelationshipType.FromText( typeName );
            }
            catch( Exception )
            {
                // Any exception from parsing the type is replaced by a load error naming the
                // relationship, the module and the bad text; the original exception is not
                // attached.
                throw new RulebaseLoadException(
                    "relationship '" + name + "' in module '" + module.GetName() + "' has an invalid type: " + typeName
                );
            }
        }
    }
}
