/*
 * Collects XML element and attribute names as string constants. Constants ending in El name
 * elements, those ending in Attr name attributes, and those ending in RootEl name root elements.
 * Some strings appear twice, such as "entity" for EntEl and EntAttr and "text" for TextEl and
 * TextAttr, because the same word serves as both an element name and an attribute name.
 */
namespace Oracle.Determinations.Engine.Local.Modules {
    using System.Resources;
    using Oracle.Determinations.Util.Xml;
    using Oracle.Determinations.Engine.Local.Language;
    using Oracle.Determinations.Masquerade.Util;
    using Oracle.Determinations.Masquerade.IO;
    
    internal static class XmlConstants {

        public const string STXTRootEl = "sentence-text";

        public const string RBCoreRootEl = "rulebase";

        public const string MetaDataRootEl = "rulebase-metadata";

        public const string XFaceRootEl = "root";

        public const string ESXRootEl = "interactive-components";

        /// <summary>
        /// AttrEl is the element named attribute. On the other constants the Attr suffix marks an
        /// XML attribute, not a rulebase attribute.
        /// </summary>
        public const string AttrEl = "attribute";

        public const string EntEl = "entity";

        public const string EntitiesEl = "entities";

        public const string RelationshipsEl = "relationships";

        public const string RelEl = "relationship";

        public const string RulesEl = "rules";

        /// <summary>
        /// Conclusions come in plain and table forms, both for values (conclude, table-conclude)
        /// and for instances (conclude-instance, table-conclude-instance).
        /// </summary>
        public const string ConcludeEl = "conclude";

        public const string TblConcludeEl = "table-conclude";

        public const string ConcludeInstEl = "conclude-instance";

        public const string TblConclueInstEl = "table-conclude-instance";

        public const string ExistsInEl = "exists-in";

        public const string ConclueRelEl = "conclude-rel";

        public const string ScopeForEl = "scope-for";

        public const string SelectEl = "select";

        public const string EventEl = "event";

        public const string PropsListEl = "properties-list";

        public const string PropEl = "property";

        public const string PositiveEl = "positive";

        public const string NegativeEl = "negative";

        public const string QuestionEl = "question";

        public const string UncertainEl = "uncertain";

        public const string UnknownEl = "unknown";

        public const string TextEl = "text";

        public const string EventTxtEl = "event-text";

        public const string RefAttr = "ref";

        public const string PubNameAttr = "public-name";

        public const string PubIdAttr = "public-id";

        /// <summary>
        /// Forward and reverse names come in pairs: public-id with reverse-public-id,
        /// relationship-id with reverse-relationship-id, and relationship-text with reverse-text.
        /// </summary>
        public const string RevPubIdAttr = "reverse-public-id";

        /// <summary>
        /// xml:lang is the attribute the XML specification reserves for the language of an
        /// element's content. Its xml prefix is bound by definition, so it needs no namespace
        /// declaration.
        /// </summary>
        public const string LangAttr = "xml:lang";

        public const string AttrIdAttr = "attr-id";

        public const string EntAttr = "entity";

        public const string VersionAttr = "product-version";

        public const string RegionAttr = "region";

        public const string GenderRefAttr = "gender-ref";

        public const string GenderDefaultAttr = "gender-default";

        public const string ModuleAttr = "module";

        public const string NameAttr = "name";

        public const string TextAttr = "text";

        public const string IdAttrAttr = "identifying-attribute-name";

        public const string RelIdAttr = "relationship-id";

        public const string RelTextAttr = "relationship-text";

        public const string RevRelIdAttr = "reverse-relationship-id";

        public const string RevTextAttr = "reverse-text";

        public const string SourceAttr = "source";

        public const string TargetAttr = "target";

        public const string TypeAttr = "type";

        public const string ContainmentAttr = "is-containment";

        public const string ContainmentRelAttr = "containment-relationship-id";

        public const string ContainmentEntAttr = "containment-parent-id";

        public const string ImportedAttr = "imported";

        public const string ComputedAttr = "is-computed";

        public const string BaseAttr = "is-base";

        public const string ScopeEntIdAttr = "scope-entity-id";

        public const string EntIdAttr = "entity-id";

        public const string TargetEntIdAttr = "target-entity-id";

        public const string KeyAttr = "key";

        /// <summary>
        /// Visibility uses a bare invisible attribute plus six conditional forms: true, false,
        /// certain, uncertain, unknown and known. The silent family below repeats the same six
        /// conditions after its own bare silent attribute.
        /// </summary>
        public const string InvisibleAttr = "invisible";

        public const string InvisibleTrueAttr = "invisible-if-true";

        public const string InvisibleFalseAttr = "invisible-if-false";

        public const string InvisibleCertainAttr = "invisible-if-certain";

        public const string InvisibleUncertainAttr = "invisible-if-uncertain";

        public const string InvisibleUnknownAttr = "invisible-if-unknown";

        public const string InvisibleKnownAttr = "invisible-if-known";

        public const string SilentAttr = "silent";

        public const string SilentTrueAttr = "silent-if-true";

        public const string SilentFalseAttr = "silent-if-false";

        public const string SilentCertainAttr = "silent-if-certain";

        public const string SilentUncertainAttr = "silent-if-uncertain";

        public const string SilentUnknownAttr = "silent-if-unknown";

        public const string SilentKnownAttr = "silent-if-known";
    }
}
