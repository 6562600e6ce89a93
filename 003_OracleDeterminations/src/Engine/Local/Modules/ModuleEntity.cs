/*
 * Holds one entity read from a module's XML. Load copies the entity's name, text, identifying
 * attribute name and imported flag into fields, and turns each child attribute element into a
 * ModuleAttribute keyed by its name. It throws RulebaseLoadException when the name or text is
 * empty. The parent link, children list, metadata XML, exported flag and virtual model entity
 * start unset. They stay null, empty or false until loading code calls the internal setters.
 */
using Oracle.Determinations.Engine.Exceptions;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Util.Xml.Dom;

namespace Oracle.Determinations.Engine.Local.Modules
{
    internal sealed class ModuleEntity
    {
        public const string GLOBAL_ENT_ID = "global";
        private string name;
        private string text;
        private Masquerade.Util.Map attrs;
        private bool imported;
        private bool exported;
        private readonly Module module;
        private string idAttr;

        // Computed once model is loaded.
        private ModuleEntity parent;
        /// <summary>
        /// Nothing here adds to this list directly; it grows only when a child entity calls
        /// SetParent with this entity.
        /// </summary>
        private readonly List children = new ArrayList();

        // XML from the core and metadata xml files are stored here.
        private XmlElement coreXml;
        private XmlElement metadataXml;
        private VirtualModelEntity modelEntity;

        internal ModuleEntity(XmlElement entXml, Module module)
        {
            this.module = module;
            this.coreXml = entXml;
            Load(entXml);
        }

        public bool IsGlobal()
        {
            // Load runs in the constructor and rejects an empty name, so name is set and non-empty
            // by the time this is called.
            return name.Equals(GLOBAL_ENT_ID);
        }

        public string GetName()
        {
            return name;
        }

        public string GetIdentifyingAttr()
        {
            return idAttr;
        }

        public string GetText()
        {
            return text;
        }

        public Masquerade.Util.Map GetAllAttributes()
        {
            return attrs;
        }

        public ModuleAttribute GetAttribute(string attrName)
        {
            // The cast holds because Load only puts ModuleAttribute values into attrs.
            return (ModuleAttribute) attrs.Get(attrName);
        }

        public bool IsImported()
        {
            return imported;
        }

        public Module GetModule()
        {
            return module;
        }

        public VirtualModelEntity GetModelEntity()
        {
            return modelEntity;
        }

        public ModuleEntity GetParent()
        {
            return parent;
        }

        public List GetChildren()
        {
            return children;
        }

        public bool IsExported()
        {
            return exported;
        }

        public XmlElement GetCoreXml()
        {
            return coreXml;
        }

        public XmlElement GetMetadataXml()
        {
            return metadataXml;
        }

        internal void SetMetadataXml(XmlElement metadataXml)
        {
            this.metadataXml = metadataXml;
        }

        internal void SetExported(bool exported)
        {
            this.exported = exported;
        }

        internal void SetModelEntity(VirtualModelEntity modelEntity)
        {
            this.modelEntity = modelEntity;
        }

        internal void SetParent(ModuleEntity parent)
        {
            this.parent = parent;
            // The child adds itself to the parent's list, so both links are set in one call.
            // Calling it twice with the same parent lists the child twice.
            parent.children.Add(this);
        }

        private void Load(XmlElement entXml)
        {
            name = entXml.GetAttribute("name");
            if (name.Length == 0)
            {
                throw new RulebaseLoadException("module " + module.GetName() +
                                              " contains an entity with no name");
            }

            text = entXml.GetAttribute("text");
            if (text.Length == 0)
            {
                throw new RulebaseLoadException("module " + module.GetName() + " contains an entity with no text");
            }

            idAttr = entXml.GetAttribute("identifying-attribute-name");
            // Only the value "true", in any letter case, sets the flag; every other value leaves
            // it false.
            imported = JavaString.EqualsIgnoreCase(entXml.GetAttribute("imported"), "true");

            var attrList = entXml.SelectElements("attribute");
            // The map is sized to the element count. Put overwrites, so a later attribute element
            // with the same name replaces the earlier one.
            attrs = new HashMap(attrList.Size());
            for (var i = 0; i < attrList.Size(); i++)
            {
                var attrXml = (XmlElement) attrList.Get(i);
                // Each attribute gets this entity as its owner, so its later lookups can reach the
                // entity and, through it, the module.
                var attr = new ModuleAttribute(attrXml, this);
                attrs.Put(attr.GetName(), attr);
            }
        }
    }
}
