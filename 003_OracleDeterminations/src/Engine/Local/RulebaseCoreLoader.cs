/*
 * Builds an in-memory LocalRulebase from rulebase XML in a single forward pass over StAX events.
 * LoadFromXml and LoadRulebase wrap a stream or reader, give a fresh loader the custom function
 * map, and call Load. Load checks the root element and the product version, then sends each
 * top-level entity, relationship and rules child to its parser. Rule parsers create a rule object
 * and an EntityContext that tracks the current entity and its scope labels, and ParseRuleElement
 * turns nested expression elements into an Expression tree by recursion. Entities and
 * relationships must come before the rules that refer to them, because lookups by id throw when
 * nothing is found. After the last element, the rulebase is checked for a sound hierarchy and
 * relationship pairs, its rules are ordered, and a containment model is attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Oracle.Determinations.Engine.Exceptions;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Text;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Namespace;
using Oracle.Determinations.Masqueradex.Xml.Stream;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;
using Oracle.Determinations.Util;
using Oracle.Determinations.Util.Xml;

using Attribute = Oracle.Determinations.Engine.Local.Eval.ExpressionAttributeRef;
using HashMap = Oracle.Determinations.Masquerade.Util.HashMap;
using EventHandler = Oracle.Determinations.Engine.Local.EventHandler;
using Object = System.Object;
using String = System.String;

using Oracle.Determinations.Engine.Local.Eval;

namespace Oracle.Determinations.Engine.Local
{
    using RBAttr = Oracle.Determinations.Masqueradex.Xml.Stream.Events.RBAttr;

    /// <summary>
    /// Load Rulebase from XML resource.
    ///
    /// </summary>
    public sealed class RulebaseCoreLoader
    {

        /// <summary>
        /// Qualified attribute names read from rulebase elements, built once and shared by every
        /// load. GetAttributeByName returns null for an absent attribute, and the code tests for
        /// that null throughout. For the silent, invisible and display names, the presence of the
        /// attribute is the only thing that counts.
        /// </summary>
        private static readonly QName QNAME_NAME = QName.ValueOf("name");
        private static readonly QName QNAME_SOURCE = QName.ValueOf("source");
        private static readonly QName QNAME_TARGET = QName.ValueOf("target");
        private static readonly QName QNAME_TYPE = QName.ValueOf("type");
        private static readonly QName QNAME_IS_CONDITION = QName.ValueOf("condition");
        private static readonly QName QNAME_DISPLAY_UNFORMATTED = QName.ValueOf("display-unformatted");
        private static readonly QName QNAME_DISPLAY_SECONDS = QName.ValueOf("display-seconds");
        private static readonly QName QNAME_GENDER_REF = QName.ValueOf("gender-ref");
        private static readonly QName QNAME_GENDER_DEFAULT = QName.ValueOf("gender-default");
        private static readonly QName QNAME_ATTRIBUTE_ID = QName.ValueOf("attr-id");
        private static readonly QName QNAME_ENTITY_ID = QName.ValueOf("entity-id");
        private static readonly QName QNAME_RELATIONSHIP_ID = QName.ValueOf("relationship-id");
        private static readonly QName QNAME_REVERSE_RELATIONSHIP_ID = QName.ValueOf("reverse-relationship-id");
        private static readonly QName QNAME_CONTAINMENT_RELATIONSHIP = QName.ValueOf("is-containment");
        private static readonly QName QNAME_TARGET_ENTITY_ID = QName.ValueOf("target-entity-id");
        private static readonly QName QNAME_RETURN_TYPE = QName.ValueOf("return-type");
        private static readonly QName QNAME_ACTION = QName.ValueOf("action");
        private static readonly QName QNAME_TEXT = QName.ValueOf("text");
        private static readonly QName QNAME_IDENTIFYING_ATTRIBUTE_NAME =  QName.ValueOf("identifying-attribute-name");
        private static readonly QName QNAME_MODULE =  QName.ValueOf("module");
        private static readonly QName QNAME_RELATIONSHIP_TEXT = QName.ValueOf("relationship-text");
        private static readonly QName QNAME_REVERSE_RELATIONSHIP_TEXT = QName.ValueOf("reverse-relationship-text");
        private static readonly QName QNAME_HEURISTIC = QName.ValueOf("heuristic");
        private static readonly QName QNAME_SILENT = QName.ValueOf("silent");
        private static readonly QName QNAME_SILENT_IF_TRUE = QName.ValueOf("silent-if-true");
        private static readonly QName QNAME_SILENT_IF_FALSE = QName.ValueOf("silent-if-false");
        private static readonly QName QNAME_SILENT_IF_CERTAIN = QName.ValueOf("silent-if-certain");
        private static readonly QName QNAME_SILENT_IF_UNCERTAIN = QName.ValueOf("silent-if-uncertain");
        private static readonly QName QNAME_SILENT_IF_UNKNOWN = QName.ValueOf("silent-if-unknown");
        private static readonly QName QNAME_SILENT_IF_KNOWN = QName.ValueOf("silent-if-known");
        private static readonly QName QNAME_INVISIBLE = QName.ValueOf("invisible");
        private static readonly QName QNAME_INVISIBLE_IF_TRUE = QName.ValueOf("invisible-if-true");
        private static readonly QName QNAME_INVISIBLE_IF_FALSE = QName.ValueOf("invisible-if-false");
        private static readonly QName QNAME_INVISIBLE_IF_CERTAIN = QName.ValueOf("invisible-if-certain");
        private static readonly QName QNAME_INVISIBLE_IF_UNCERTAIN = QName.ValueOf("invisible-if-uncertain");
        private static readonly QName QNAME_INVISIBLE_IF_UNKNOWN =QName.ValueOf("invisible-if-unknown");
        private static readonly QName QNAME_INVISIBLE_IF_KNOWN =QName.ValueOf("invisible-if-known");
        private static readonly QName QNAME_SCOPE_ID = QName.ValueOf("scope-id");
        private static readonly QName QNAME_SCOPE_REF = QName.ValueOf("scope-ref");
        /// <summary>
        /// Read only by the exists-in expression, which takes its value as the id of the
        /// relationship's source entity. "scope-is-source" on the next line decides whether that id
        /// is used at all.
        /// </summary>
        private static readonly QName QNAME_SOURCE_ENTITY_ID = QName.ValueOf("scope-entity-id");
        private static readonly QName QNAME_SOURCE_IS_SCOPE_REF = QName.ValueOf("scope-is-source");
        private static readonly QName QNAME_SOURCE_SCOPE_ID = QName.ValueOf("source-scope-id");
        private static readonly QName QNAME_TARGET_SCOPE_ID = QName.ValueOf("target-scope-id");
        private static readonly QName QNAME_SORT = QName.ValueOf("sort");
        private static readonly QName QNAME_ORDER_ID = QName.ValueOf("order-id");
        private static readonly QName QNAME_ID = QName.ValueOf("id");
        private static readonly QName QNAME_REGION = QName.ValueOf("region");
        private static readonly QName QNAME_PRODUCT_VERSION = QName.ValueOf("product-version");

        /// <summary>
        /// DecimalFormat pattern for number-value text. It is always paired with US format symbols,
        /// so '.' is the decimal separator whatever the machine locale is, and "12.5" is read as
        /// 12.5 everywhere.
        /// </summary>
        private static String NUM_FORMAT = "0.0########################";
        /// <summary>
        /// Size in bytes of the buffer that LoadFromXml wraps around the caller's input stream
        /// before building the event reader.
        /// </summary>
        private const int BUFFER_SIZE = 8192;

        /// <summary>
        /// Maps a function name to its CustomFunctionDeclaration. It is set through
        /// SetCustomFunctions before Load runs. Load copies every value into the new rulebase, and
        /// the custom-function expression branch resolves named functions through it. Load reads it
        /// without a null check, so it has to be set first. The File overload of LoadFromXml passes
        /// an empty map.
        /// </summary>
        private Map m_CustomFunctions;
        
        /// <summary>
        /// Holds no state of its own until SetCustomFunctions is called. LoadRulebase creates one
        /// loader per load, so nothing carries over from one rulebase to the next.
        /// </summary>
        public RulebaseCoreLoader()
        {
        }

        /// <summary>
        /// Drives the whole parse. It checks the root element and the version, creates the
        /// rulebase, copies in the custom functions, and sends each top-level child to its parser.
        /// It then closes the reader and runs the checks and finishing steps that need the complete
        /// model. Every child parser must leave the reader just past its own element's closing tag,
        /// so that the next NextTag call lands on a sibling or on the rulebase closing tag.
        /// </summary>
        private LocalRulebase Load(XMLEventReader reader)
        {

            // Peek leaves the event in place. If the stream does not start with a StartDocument
            // event, the root start tag is still there for NextStartTag to read.
            XMLEvent header = reader.Peek();
            if (header.IsStartDocument())
            {
                reader.NextEvent();
            }

            // The first start element must be the root. Any other local name means the input is
            // not rulebase XML, and loading stops with RulebaseLoadException.
            StartElement rulebaseEl = StAXUtilities.NextStartTag(reader);
            if (!rulebaseEl.GetName().GetLocalPart().Equals("rulebase"))
            {
                throw new RulebaseLoadException(
                  "The source does not contain rulebase XML");
            }

            String[] pieces = StringUtils.Split(XMLUtilities.GetAttributeValue(rulebaseEl, QNAME_PRODUCT_VERSION, ""), ".");
            if (pieces.Length != 4)
            {
                throw new RulebaseLoadException(
                  "Rulebase contains invalid product version.");
            }
            if (!pieces[0].Equals("10") || !pieces[1].Equals("4"))
            {
                throw new UnsupportedRulebaseVersionException(
                  pieces[0], pieces[1]);
            }

            // region is optional. A missing attribute passes null straight to SetRegion.
            String region = XMLUtilities.GetAttributeValue(rulebaseEl, QNAME_REGION, null);
            LocalRulebase rulebase = new LocalRulebase();
            rulebase.SetRegion(region);

            // All declarations from the caller's map are registered before any rule is parsed.
            // Named custom-function expressions are still looked up in m_CustomFunctions itself,
            // not in the rulebase.
            Iterator customFunctionIterator = m_CustomFunctions.Values().Iterator();
            while (customFunctionIterator.HasNext())
            {
                rulebase.AddCustomFunction((CustomFunctionDeclaration) customFunctionIterator.Next());
            }

            // NextTag moves to the next start or end element. The loop ends at the first end
            // element, which is the rulebase closing tag only if each branch below consumed its
            // child completely.
            for (XMLEvent ev = reader.NextTag(); ev.IsStartElement(); ev = reader.NextTag())
            {
                StartElement thisEvt = ev.AsStartElement();
                String localName = thisEvt.GetName().GetLocalPart();
                if ("entity".Equals(localName))
                {
                    ParseEntity(reader, rulebase, thisEvt);
                }
                else if ("relationship".Equals(localName))
                {
                    ParseRelationship(reader, rulebase, thisEvt);
                }
                else if ("rules".Equals(localName))
                {
                    // module is optional. A rules element without it gives null, and that null
                    // becomes the module id of every rule parsed inside that element.
                    RBAttr module = thisEvt.GetAttributeByName(QNAME_MODULE);
                    String moduleValue = module == null ? null : module.GetValue();
                    ParseRules(reader, rulebase, moduleValue);
                }
                else
                {
                    // Any other top-level child stops the load. LoadRulebase turns this
                    // XMLStreamException into a RulebaseLoadException.
                    throw new XMLStreamException(
                      "Unexpected element encountered when parsing rulebase "
                                                 + localName);
                }
            }
            // The reader is closed once the root end tag has been read. The steps after this work
            // only on the in-memory rulebase.
            reader.Close();
            // These checks run only after every element has been read, because a containment
            // relationship or a proving rule may appear after the entity or relationship it
            // completes. Any failure throws, and no rulebase is returned.
            VerifyEntityHierarchy(rulebase);
            VerifyRelationshipPairs(rulebase);
            VerifyInferedRelationships(rulebase);
            // Rules are ordered only after all rule elements, including conclude rules nested
            // inside expressions, have been added. The containment model is built last from the
            // finished rulebase.
            rulebase.OrderRules();
            rulebase.SetContainmentModel(new ContainmentModel(rulebase));
            return rulebase;
        }

        /// <summary>
        /// Reads one entity element and its attribute and order children into a LocalEntity. The
        /// entity name is required, since GetValue is called on the lookup result without a null
        /// check. The name "global" reuses the rulebase's existing global entity, and any other
        /// name adds a new entity. Gender references are resolved in a second pass after all
        /// children have been read.
        /// </summary>
        private static void ParseEntity(XMLEventReader reader,
            LocalRulebase rulebase, 
            StartElement entity)
        {
            String entityName = entity.GetAttributeByName(QNAME_NAME).GetValue();
            RBAttr textAttr = entity.GetAttributeByName(QNAME_TEXT);
            String text = textAttr != null ? textAttr.GetValue() : null;
            RBAttr identifyingAttr = entity.GetAttributeByName(QNAME_IDENTIFYING_ATTRIBUTE_NAME);
            String identifyingAttributeName = identifyingAttr != null ? identifyingAttr.GetValue(): null;
            // Collects attribute name to gender-attribute name pairs. An attribute may name a
            // gender attribute declared later in the same entity, so resolution waits until the
            // loop ends.
            Map genderAttrNamesByAttrName = new HashMap();
            LocalEntity localEntity;

            if ("global".Equals(entityName))
            {
                localEntity = (LocalEntity) rulebase.GetGlobalEntity();
            }
            else
            {
                localEntity = rulebase.AddEntity(entityName);
            }
            // Entity text is set only when the element provides it, so an entity without a text
            // attribute keeps whatever text it already has.
            if (text != null)
            {
                localEntity.SetText(text);
            }

            // Each child must be an attribute or an order element. The loop ends on the entity's
            // closing tag, because NextEndTag below consumes each child's own closing tag.
            for (XMLEvent ev = reader.NextTag(); ev.IsStartElement(); ev = reader.NextTag())
            {

                StartElement thisEvt = ev.AsStartElement();
                String localName = thisEvt.GetName().GetLocalPart();

                if ("attribute".Equals(localName))
                {
                    String attrName = thisEvt.GetAttributeByName(QNAME_NAME).GetValue();
                    String attrType = thisEvt.GetAttributeByName(QNAME_TYPE).GetValue();

                    // Both name and type are required. The type string is converted through
                    // HaleyType.FromString before the attribute is added to the entity.
                    LocalAttribute attr = LocalRulebase.AddAttribute(localEntity, attrName, HaleyType.FromString(attrType));

                    RBAttr genderAttributeRef = thisEvt.GetAttributeByName(QNAME_GENDER_REF);
                    RBAttr genderDefault = thisEvt.GetAttributeByName(QNAME_GENDER_DEFAULT);
                    
                    // Only presence counts: display-unformatted="false" still turns the flag on,
                    // because the attribute's value is never read.
                    RBAttr displayUnformatted = thisEvt.GetAttributeByName(QNAME_DISPLAY_UNFORMATTED);
                    if (displayUnformatted != null)
                    {
                        attr.SetDisplayUnformatted(true);
                    }
                    RBAttr displaySeconds = thisEvt.GetAttributeByName(QNAME_DISPLAY_SECONDS);
                    if (displaySeconds != null)
                    {
                        attr.SetDisplaySeconds(true);
                    }

                    // With no gender-default the attribute uses GENERIC. Otherwise the attribute's
                    // value chooses the gender through GenderType.GetGender.
                    GenderType gender;
                    if (genderDefault == null)
                    {
                        gender = GenderType.GENERIC;
                    }
                    else
                    {
                        gender = GenderType.GetGender(genderDefault.GetValue());
                    }
                    // The default handler is always set first. If a gender-ref resolves in the
                    // second pass, a handler built on the referenced attribute replaces it.
                    attr.SetGenderHandler(GenderHandler.GetDefaultGenderHandler(gender));
                    if (genderAttributeRef != null)
                    {
                        genderAttrNamesByAttrName.Put(attrName, genderAttributeRef.GetValue());
                    }
                    // A single reference to the new attribute, shared by every silent and
                    // invisible premise built for it.
                    Oracle.Determinations.Engine.Local.Eval.Expression attributeRef = new ExpressionAttributeRef(attr);
                    // Builds the silent conditions. A plain silent attribute makes the attribute
                    // always silent and overrides the other flags. Otherwise, if-unknown and
                    // if-uncertain each add a premise. if-certain excludes if-true and if-false.
                    // For example, silent-if-unknown with silent-if-true gives [unknown(a), a].
                    List silentList = new ArrayList(4);
                    if (thisEvt.GetAttributeByName(QNAME_SILENT) != null)
                    {
                        silentList.Add(PremiseConstant.TRUE_VALUE);
                    } 
                    else
                    {
                        if (thisEvt.GetAttributeByName(QNAME_SILENT_IF_UNKNOWN) != null)
                        {
                            silentList.Add(new PremiseUnknown(attributeRef));
                        }
                        if (thisEvt.GetAttributeByName(QNAME_SILENT_IF_UNCERTAIN) != null)
                        {
                            silentList.Add(new PremiseUncertain(attributeRef));
                        }
                        if (thisEvt.GetAttributeByName(QNAME_SILENT_IF_CERTAIN) != null)
                        {
                            silentList.Add(new PremiseCertain(attributeRef));
                        }
                        else
                        {
                            if (thisEvt.GetAttributeByName(QNAME_SILENT_IF_TRUE) != null)
                            {
                                silentList.Add(attributeRef);
                            }
                            if (thisEvt.GetAttributeByName(QNAME_SILENT_IF_FALSE) != null)
                            {
                                silentList.Add(new PremiseNot(attributeRef));
                            }
                        }
                    }
                    // The list becomes one expression. More than one entry gives an OR of all of
                    // them, one entry is used as it is, and an empty list gives null, which leaves
                    // the attribute without a silent expression from this element.
                    Oracle.Determinations.Engine.Local.Eval.Expression silentResult;
                    int silentListSize = silentList.Size();
                    if (silentListSize > 1)
                    {
                        Oracle.Determinations.Engine.Local.Eval.Expression[] silentArray =
                          new Oracle.Determinations.Engine.Local.Eval.Expression[silentListSize];
                        silentList.ToArray(silentArray);
                        silentResult = new PremiseAndOr(PremiseAndOr.OR, silentArray);
                    }
                    else if (silentListSize == 1)
                    {
                        silentResult = (Oracle.Determinations.Engine.Local.Eval.Expression) silentList.Get(0);
                    }
                    else
                    {
                        silentResult = null;
                    }

                    // The invisible conditions follow the same precedence as the silent ones:
                    // invisible overrides everything, if-unknown and if-uncertain add premises,
                    // and if-certain excludes if-true and if-false.
                    List invisibleList = new ArrayList(4);
                    if (thisEvt.GetAttributeByName(QNAME_INVISIBLE) != null)
                    {
                        invisibleList.Add(PremiseConstant.TRUE_VALUE);
                    }
                    else
                    {
                        if (thisEvt.GetAttributeByName(QNAME_INVISIBLE_IF_UNKNOWN) != null)
                        {
                            invisibleList.Add(new PremiseUnknown(attributeRef));
                        }
                        if (thisEvt.GetAttributeByName(QNAME_INVISIBLE_IF_UNCERTAIN) != null)
                        {
                            invisibleList.Add(new PremiseUncertain(attributeRef));
                        }
                        if (thisEvt.GetAttributeByName(QNAME_INVISIBLE_IF_CERTAIN) != null)
                        {
                            invisibleList.Add(new PremiseCertain(attributeRef));
                        }
                        else
                        {
                            if (thisEvt.GetAttributeByName(QNAME_INVISIBLE_IF_TRUE) != null)
                            {
                                invisibleList.Add(attributeRef);
                            }
                            if (thisEvt.GetAttributeByName(QNAME_INVISIBLE_IF_FALSE) != null)
                            {
                                invisibleList.Add(new PremiseNot(attributeRef));
                            }
                        }
                    }
                    // The list collapses the same way: several entries are OR-ed, a single entry
                    // is used directly, and an empty list gives null.
                    Oracle.Determinations.Engine.Local.Eval.Expression invisibleResult;
                    int invisibleListSize = invisibleList.Size();
                    if (invisibleListSize > 1)
                    {
                        Oracle.Determinations.Engine.Local.Eval.Expression[] invisibleArray =
                          new Oracle.Determinations.Engine.Local.Eval.Expression[invisibleListSize];
                        invisibleList.ToArray(invisibleArray);
                        invisibleResult = new PremiseAndOr(PremiseAndOr.OR, invisibleArray);
                    }
                    else if (invisibleListSize == 1)
                    {
                        invisibleResult = (Oracle.Determinations.Engine.Local.Eval.Expression) invisibleList.Get(0);
                    }
                    else
                    {
                        invisibleResult = null;
                    }

                    // The setters are called only for non-null results, so an attribute with no
                    // silent or invisible flags keeps whatever expressions it already has.
                    if (silentResult != null)
                    {
                        attr.SetSilentExpression(silentResult);
                    }
                    if (invisibleResult != null)
                    {
                        attr.SetInvisibleExpression(invisibleResult);
                    }
                    // When the entity has no identifying-attribute-name, the comparison is with
                    // null and never matches, so no identifying attribute is set.
                    if (attrName.Equals(identifyingAttributeName))
                    {
                        localEntity.SetIdentifyingAttribute(attr);
                    }
                }
                else if ("order".Equals(localName))
                {
                    // Orders are registered by name only. The order-conclude rules later look them
                    // up through entity.GetOrder.
                    String orderName = thisEvt.GetAttributeByName(QNAME_NAME).GetValue();

                    LocalRulebase.AddOrder(localEntity, orderName);
                }
                else
                {
                    // Any other child stops the load. LoadRulebase wraps this
                    // IllegalArgumentException with the "Error in rulebase" prefix.
                    throw new IllegalArgumentException(MessageFormat.Format("Unexpected element {0} inside entity element", localName));
                }
                // Consumes the closing tag of the attribute or order element, so the next NextTag
                // returns the following sibling or the entity's closing tag.
                StAXUtilities.NextEndTag(reader);
            }

            // Second pass over the deferred gender references. If the named gender attribute does
            // not exist in this entity, the attribute keeps the default handler set earlier.
            // Otherwise a handler is built from the attribute's default gender and the referenced
            // attribute.
            if (!genderAttrNamesByAttrName.IsEmpty())
            {
                Iterator entryIterator = genderAttrNamesByAttrName.EntrySet().Iterator();
                while (entryIterator.HasNext())
                {
                    MapEntry entry = (MapEntry) entryIterator.Next();
                    String attrName = (String) entry.GetKey();
                    String genderAttrName = (String) entry.GetValue();
                    LocalAttribute attr = localEntity.GetLocalAttribute(attrName);
                    LocalAttribute genderAttr = localEntity.GetLocalAttribute(genderAttrName);
                    if (genderAttr != null)
                    {
                        GenderHandler genderHandler = new GenderHandler(attr.GetDefaultGender(), genderAttr);
                        attr.SetGenderHandler(genderHandler);
                    }
                }
            }
        }

        /// <summary>
        /// Reads one relationship element and registers a forward and reverse relationship pair
        /// between two entities that are already defined. relationship-id, source, target and type
        /// are required, because their lookups are dereferenced directly. The same silent and
        /// invisible flags are applied to both directions. Containment relationships also link the
        /// target to its parent.
        /// </summary>
        private static void ParseRelationship(XMLEventReader reader,LocalRulebase rulebase, StartElement element)
        {
            String relId = element.GetAttributeByName(QNAME_RELATIONSHIP_ID).GetValue();
            RBAttr reverseRelId = element.GetAttributeByName(QNAME_REVERSE_RELATIONSHIP_ID);
            String sourceEntity = element.GetAttributeByName(QNAME_SOURCE).GetValue();
            String targetEntity = element.GetAttributeByName(QNAME_TARGET).GetValue();
            String type = element.GetAttributeByName(QNAME_TYPE).GetValue();
            RBAttr relText = element.GetAttributeByName(QNAME_RELATIONSHIP_TEXT);
            String relIntelligentText = relText != null ?
                                      relText.GetValue() : null;
            RBAttr reverseRelText = element.GetAttributeByName(QNAME_REVERSE_RELATIONSHIP_TEXT);
            String reverseIntelligentText = reverseRelText != null ?
                                          reverseRelText.GetValue() : null;
            RBAttr containmentRel = element.GetAttributeByName(QNAME_CONTAINMENT_RELATIONSHIP);

            // An empty relationship id stops the load before any entity lookup.
            if (relId == null || relId.Length == 0)
            {
                throw new IllegalArgumentException("No id for relationship");
            }

            // Only the exact string "true" marks containment. Any other value, including "TRUE",
            // leaves the relationship as non-containment.
            bool isContainmentRel = false;
            if (containmentRel != null)
            {
                isContainmentRel = "true".Equals(containmentRel.GetValue());
            }

            // A reverse id is mandatory. A missing or empty reverse-relationship-id throws,
            // because every relationship is created with a symmetric partner.
            String reverseRelIdValue = null;
            if (reverseRelId != null)
            {
                reverseRelIdValue = reverseRelId.GetValue();
            }
            if (reverseRelIdValue == null || reverseRelIdValue.Length == 0)
            {
                throw new IllegalArgumentException(
                  "No reverse id for relationship " + relId);
            }

            // Source and target names must match entities from earlier entity elements. An unknown
            // name throws here, with a message that gives the relationship id.
            LocalEntity sourceEnt = (LocalEntity)rulebase.GetEntity(sourceEntity);
            LocalEntity targetEnt = (LocalEntity)rulebase.GetEntity(targetEntity);
            if (sourceEnt == null)
            {
                throw new IllegalArgumentException(
                  "Null Entity name in relationship " + relId);
            }
            if (targetEnt == null)
            {
                throw new IllegalArgumentException(
                  "Null Entity name in relationship " + relId);
            }

            // An entity can be contained by at most one relationship. A second containment
            // relationship that targets the same entity is rejected.
            if (isContainmentRel && targetEnt.GetContainingRelationship() != null)
            {
                throw new IllegalArgumentException(
                  "Multiple containment relationships defined for entity "
                  + targetEntity);
            }

            // The type must be one of four exact, case-sensitive strings. "onetomany", for
            // example, falls through to the unknown-type error.
            RelationshipType relationshipType;
            if ("OneToOne".Equals(type))
            {
                relationshipType = RelationshipType.ONE_TO_ONE;
            }
            else if ("ManyToOne".Equals(type))
            {
                relationshipType = RelationshipType.MANY_TO_ONE;
            }
            else if ("OneToMany".Equals(type))
            {
                relationshipType = RelationshipType.ONE_TO_MANY;
            }
            else if ("ManyToMany".Equals(type))
            {
                relationshipType = RelationshipType.MANY_TO_MANY;
            }
            else
            {
                throw new IllegalArgumentException("Unknown relationship type: "
                                                 + type + " for relationship " + relId);
            }

            // Receives both ids and both texts. The reverse relationship is reached afterwards
            // through GetSymmetricRelationship on the returned forward relationship.
            LocalRelationship forwardRel = rulebase.AddRelationship(
              sourceEnt, targetEnt, relationshipType, relIntelligentText, relId,
              reverseIntelligentText, reverseRelIdValue, isContainmentRel);

            // A containment relationship makes the source the parent of the target.
            // VerifyEntityHierarchy later checks for exactly this parent and containing
            // relationship on every non-global entity.
            if (isContainmentRel)
            {
                targetEnt.SetContainingRelationship(forwardRel);
                sourceEnt.AddChildEntity(targetEnt);
            }

            // Each direction gets its own expressions, built on its own RelationshipRef, from the
            // same element's silent and invisible attributes.
            ParseSilentInvisibleRel(element, forwardRel);
            LocalRelationship backwardRel = (LocalRelationship) forwardRel.GetSymmetricRelationship();
            ParseSilentInvisibleRel(element, backwardRel);
            // Consumes the relationship element's closing tag, so Load's loop resumes at the next
            // top-level child.
            StAXUtilities.NextEndTag(reader);
        }

        /// <summary>
        /// Builds at most one silent and one invisible premise for a relationship, with first-match
        /// precedence. The plain flag wins over if-unknown, which wins over if-known. Unlike
        /// attributes, several flags are never OR-ed together. For example, silent-if-unknown plus
        /// silent-if-known gives only unknown(rel). A null result leaves the relationship's current
        /// expression unchanged.
        /// </summary>
        private static void ParseSilentInvisibleRel(StartElement element,
            LocalRelationship relationship)
        {
            Oracle.Determinations.Engine.Local.Eval.Expression relRef = new RelationshipRef(relationship);
            Oracle.Determinations.Engine.Local.Eval.Expression silentRel;
            if (element.GetAttributeByName(QNAME_SILENT) != null)
            {
                silentRel = PremiseConstant.TRUE_VALUE;
            }
            else if (element.GetAttributeByName(QNAME_SILENT_IF_UNKNOWN) != null)
            {
                silentRel = new PremiseUnknown(relRef);
            }
            else if (element.GetAttributeByName(QNAME_SILENT_IF_KNOWN) != null)
            {
                silentRel = new PremiseKnown(relRef);
            }
            else
            {
                silentRel = null;
            }

            Oracle.Determinations.Engine.Local.Eval.Expression invisibleRel;
            if (element.GetAttributeByName(QNAME_INVISIBLE) != null)
            {
                invisibleRel = PremiseConstant.TRUE_VALUE;
            }
            else if (element.GetAttributeByName(QNAME_INVISIBLE_IF_UNKNOWN) != null)
            {
                invisibleRel = new PremiseUnknown(relRef);
            }
            else if (element.GetAttributeByName(QNAME_INVISIBLE_IF_KNOWN) != null)
            {
                invisibleRel = new PremiseKnown(relRef);
            }
            else
            {
                invisibleRel = null;
            }

            if (silentRel != null)
            {
                relationship.SetSilentExpression(silentRel);
            }
            if (invisibleRel != null)
            {
                relationship.SetInvisibleExpression(invisibleRel);
            }
        }

        /// <summary>
        /// Sends each child of a rules element to its rule parser and passes along the module id,
        /// which may be null. Every parser consumes its rule element through the closing tag, so
        /// the loop ends on the rules closing tag.
        /// </summary>
        private void ParseRules(XMLEventReader reader,
          LocalRulebase rulebase, String module)
        {
            for (XMLEvent ev = reader.NextTag(); ev.IsStartElement();
                  ev = reader.NextTag())
            {

                StartElement thisEvt = ev.AsStartElement();
                String localName = thisEvt.GetName().GetLocalPart();

                if ("conclude".Equals(localName))
                {
                    ParseConclude(reader, rulebase, thisEvt, module);
                }
                else if ("table-conclude".Equals(localName))
                {
                    ParseTableConclude(reader, rulebase, thisEvt, module);
                }
                else if ("event".Equals(localName))
                {
                    ParseEvent(reader, rulebase, thisEvt, module);
                }
                else if ("conclude-rel".Equals(localName))
                {
                    ParseConcludeRel(reader, rulebase, thisEvt, module);
                }
                else if ("conclude-instance".Equals(localName))
                {
                    ParseConcludeInstance(reader, rulebase, thisEvt, module);
                }
                else if ("table-conclude-instance".Equals(localName))
                {
                    ParseTableConcludeInstance(reader, rulebase, thisEvt, module);
                }
                else if ("order-conclude".Equals(localName))
                {
                    ParseOrderConclude(reader, rulebase, thisEvt, module);
                }
                else
                {
                    // An unknown rule element aborts the load, and the message gives its local
                    // name.
                    throw new XMLStreamException(
                      "Unexpected element encountered when parsing rules "
                                                 + localName);
                }
            }
        }

        /// <summary>
        /// Builds an OrderRule for an order that the entity declared earlier. order-id and
        /// entity-id are required. Each attribute child adds one sort key, in document order, to
        /// the rule. A key is descending only for sort="descending" and ascending in every other
        /// case. The rule is added to the rulebase only after all of its keys have been read.
        /// </summary>
        private void ParseOrderConclude(XMLEventReader reader, LocalRulebase rulebase, StartElement ruleElement, string module)
        {
            String orderId = ruleElement.GetAttributeByName(QNAME_ORDER_ID).GetValue();
            String entityId = ruleElement.GetAttributeByName(QNAME_ENTITY_ID)
                                         .GetValue();

            LocalEntity entity = (LocalEntity)rulebase.GetEntity(entityId);
            if (entity == null)
            {
                throw new IllegalArgumentException("Unknown entity " + entityId);
            }
            // The order must have been declared by an order child of this entity's element.
            // Otherwise loading stops with the entity id in the message.
            LocalOrder order = (LocalOrder)entity.GetOrder(orderId);
            if (order == null)
            {
                throw new IllegalArgumentException("Unknown order " + orderId
                                                 + " on entity " + entityId);
            }

            OrderRule rule = new OrderRule(order);
            rule.SetModuleID(module);

            for (XMLEvent ev = reader.NextTag(); ev.IsStartElement();
                  ev = reader.NextTag())
            {
                StartElement thisEvt = ev.AsStartElement();
                String localName = thisEvt.GetName().GetLocalPart();

                if ("attribute".Equals(localName))
                {
                    String attributeId = thisEvt.GetAttributeByName(QNAME_ATTRIBUTE_ID).GetValue();
                    RBAttr sortAttr = thisEvt.GetAttributeByName(QNAME_SORT);
                    bool isDescending = false;

                    // The sort key must be an attribute of the rule's own entity. Attributes of
                    // related entities are not resolved here.
                    LocalAttribute attribute = entity.GetLocalAttribute(attributeId);
                    if (attribute == null)
                    {
                        throw new IllegalArgumentException("Unknown attribute " + attributeId);
                    }
                    if (sortAttr != null)
                    {
                        isDescending = "descending".Equals(sortAttr.GetValue());
                    }
                    // A boolean attribute cannot be a sort key. The check runs after the lookup,
                    // so an unknown name reports "Unknown attribute" first.
                    if (attribute.GetValueType() == HaleyType.BOOLEAN)
                    {
                        throw new XMLStreamException("Ordering cannot be performed on boolean attributes");
                    }
                    rule.MarkUsedAttribute(attribute, isDescending);
                }
                else
                {
                    throw new XMLStreamException(
                      "Unexpected element encountered when parsing order rule "
                                                 + localName);
                }
                StAXUtilities.NextEndTag(reader);
            }
            rulebase.AddRule(rule);
        }

        /// <summary>
        /// Builds a RelationshipRule that concludes a relationship starting at the source entity.
        /// The rule's condition is parsed in a context that has the relationship pushed as a node.
        /// source-scope-id and target-scope-id are both required.
        /// </summary>
        private void ParseConcludeRel(XMLEventReader reader,
           LocalRulebase rulebase, StartElement ruleElement, String module)
        {

            RelationshipRule rule;

            String relId = ruleElement.GetAttributeByName(QNAME_RELATIONSHIP_ID).GetValue();
            String sourceId = ruleElement.GetAttributeByName(QNAME_SOURCE).GetValue();

            LocalEntity entity = (LocalEntity)rulebase.GetEntity(sourceId);
            if (entity == null)
            {
                throw new IllegalArgumentException("Unknown entity " + sourceId);
            }
            // The relationship is looked up by id on the source entity. An id that the entity does
            // not return throws, with both ids in the message.
            LocalRelationship relationship =
              (LocalRelationship)entity.GetRelationship(relId);
            if (relationship == null)
            {
                throw new IllegalArgumentException("Unknown relationship " + relId
                                                 + " on entity " + sourceId);
            }

            rule = new RelationshipRule(relationship);
            rule.SetModuleID(module);

            String sourceScopeIdentifier = ruleElement.GetAttributeByName(QNAME_SOURCE_SCOPE_ID).GetValue();
            String targetScopeIdentifier = ruleElement.GetAttributeByName(QNAME_TARGET_SCOPE_ID).GetValue();

            rule.SetSourceScopeId(sourceScopeIdentifier);
            rule.SetTargetScopeId(targetScopeIdentifier);

            // The context starts at the source entity. The first scope id is applied before the
            // relationship node is pushed and the second after it, so each id labels a different
            // level, and scope-ref expressions in the condition can name either one.
            EntityContext ctx = new EntityContext(entity);

            ctx.SetCurrentScopeId(sourceScopeIdentifier);
            ctx.AddNode(relationship);
            ctx.SetCurrentScopeId(targetScopeIdentifier);

            for (XMLEvent ev = reader.NextTag(); ev.IsStartElement();
                  ev = reader.NextTag())
            {
                StartElement thisEvt = ev.AsStartElement();
                String localName = thisEvt.GetName().GetLocalPart();

                // Only condition children are allowed. If several appear, each SetCondition
                // replaces the previous one, so the last one wins.
                if ("condition".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression condition =
                      ParseRuleElement(reader, rule, ctx);
                    rule.SetCondition(condition);
                }
                else
                {
                    throw new XMLStreamException(
                       "Unexpected element encountered when parsing relationship rule "
                                                 + localName);
                }
                StAXUtilities.NextEndTag(reader);
            }

            rulebase.AddRule(rule);
        }

        /// <summary>
        /// Builds an EntityInstanceRule with a single option from condition and identity children.
        /// The relationship's target entity must have an identifying attribute, or loading stops.
        /// source-scope-id is optional and, when present, becomes both the rule's scope id and the
        /// context's current scope label.
        /// </summary>
        private void ParseConcludeInstance(XMLEventReader reader, LocalRulebase rulebase, StartElement ruleElement, String module)
        {
            String relId = ruleElement.GetAttributeByName(QNAME_RELATIONSHIP_ID).GetValue();
            String sourceId = ruleElement.GetAttributeByName(QNAME_SOURCE).GetValue();

            LocalEntity entity = (LocalEntity)rulebase.GetEntity(sourceId);
            if (entity == null)
            {
                throw new IllegalArgumentException("Unknown entity " + sourceId);
            }
            LocalRelationship sourceRelationship =
              (LocalRelationship)entity.GetRelationship(relId);
            if (sourceRelationship == null)
            {
                throw new IllegalArgumentException("Unknown relationship " + relId
                                                 + " on entity " + sourceId);
            }

            LocalAttribute identityAttribute = (LocalAttribute)sourceRelationship.GetTargetEntity().GetIdentifyingAttribute();
            if (identityAttribute == null)
            {
                throw new IllegalArgumentException("No identifying attribute for target entity "
                                                 + sourceRelationship.GetTargetEntity().GetName());
            }

            EntityInstanceRule rule = new EntityInstanceRule(sourceRelationship);
            rule.SetModuleID(module);

            EntityContext ctx = new EntityContext(entity);

            if (ruleElement.GetAttributeByName(QNAME_SOURCE_SCOPE_ID) != null)
            {
                String scopeName = ruleElement.GetAttributeByName(QNAME_SOURCE_SCOPE_ID).GetValue();
                rule.SetScopeId(scopeName);
                ctx.SetCurrentScopeId(scopeName);
            }

            // Both stay null unless a matching child appears. A later duplicate child overwrites
            // an earlier one.
            Oracle.Determinations.Engine.Local.Eval.Expression condition = null;
            Oracle.Determinations.Engine.Local.Eval.Expression identity = null;

            for (XMLEvent ev = reader.NextTag(); ev.IsStartElement(); ev = reader.NextTag())
            {
                StartElement thisEvt = ev.AsStartElement();
                String localName = thisEvt.GetName().GetLocalPart();

                if ("condition".Equals(localName))
                {
                    condition = ParseRuleElement(reader, rule, ctx);
                 }
                else if ("identity".Equals(localName))
                {
                    identity = ParseRuleElement(reader, rule, ctx);
                }
                else
                {
                    throw new XMLStreamException(
                      "Unexpected element encountered when parsing entity instance rule "
                      + localName);
                }
                StAXUtilities.NextEndTag(reader);
            }

            // A rule without a condition always applies. identity, however, may still be null when
            // it reaches the option.
            if (condition == null)
            {
                condition = PremiseConstant.TRUE_VALUE;
            }

            rule.AddOption(new EntityInstanceRuleOption(identity, condition));
            rulebase.AddRule(rule);
        }

        /// <summary>
        /// Table form of the instance rule: every row child becomes one EntityInstanceRuleOption,
        /// in document order, on the same rule. The relationship and identifying-attribute checks
        /// are the same as for the single-option form.
        /// </summary>
        private void ParseTableConcludeInstance(XMLEventReader reader,
            LocalRulebase rulebase,  StartElement ruleElement,  String module)
        {
            String relId = ruleElement.GetAttributeByName(QNAME_RELATIONSHIP_ID).GetValue();
            String sourceId = ruleElement.GetAttributeByName(QNAME_SOURCE).GetValue();

            LocalEntity entity = (LocalEntity)rulebase.GetEntity(sourceId);
            if (entity == null)
            {
                throw new IllegalArgumentException("Unknown entity " + sourceId);
            }
            LocalRelationship sourceRelationship =
              (LocalRelationship)entity.GetRelationship(relId);
            if (sourceRelationship == null)
            {
                throw new IllegalArgumentException("Unknown relationship " + relId
                                                 + " on entity " + sourceId);
            }

            LocalAttribute identityAttribute = (LocalAttribute)sourceRelationship.GetTargetEntity().GetIdentifyingAttribute();
            if (identityAttribute == null)
            {
                throw new IllegalArgumentException(
                  "No identifying attribute for target entity "
                  + sourceRelationship.GetTargetEntity().GetName());
            }

            EntityInstanceRule rule =
              new EntityInstanceRule(sourceRelationship);
            rule.SetModuleID(module);

            EntityContext ctx = new EntityContext(entity);
            if (ruleElement.GetAttributeByName(QNAME_SOURCE_SCOPE_ID) != null)
            {
                String scopeName = ruleElement.GetAttributeByName(QNAME_SOURCE_SCOPE_ID).GetValue();
                rule.SetScopeId(scopeName);
                ctx.SetCurrentScopeId(scopeName);
            }

            for (XMLEvent ev = reader.NextTag(); ev.IsStartElement(); ev = reader.NextTag())
            {
                StartElement startEvt = ev.AsStartElement();
                String startLocalName = startEvt.GetName().GetLocalPart();

                if ("row".Equals(startLocalName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression condition = null;
                    Oracle.Determinations.Engine.Local.Eval.Expression identity = null;
                    // The row's own children are read by an inner loop. When it ends, ev is the
                    // row's closing tag.
                    ev = reader.NextTag();
                    for (; ev.IsStartElement(); ev = reader.NextTag())
                    {
                        startEvt = ev.AsStartElement();
                        startLocalName = startEvt.GetName().GetLocalPart();

                        if ("condition".Equals(startLocalName))
                        {
                            condition = ParseRuleElement(reader, rule, ctx);
                        }
                        else if ("identity".Equals(startLocalName))
                        {
                            identity = ParseRuleElement(reader, rule, ctx);
                        }
                        else
                        {
                          throw new XMLStreamException(
                            "Unexpected element encountered when parsing entity instance rule "
                            + startLocalName);
                        }
                        StAXUtilities.NextEndTag(reader);
                    }
                    // As in the single form, a row without a condition is given the constant true
                    // condition.
                    if (condition == null)
                    {
                        condition = PremiseConstant.TRUE_VALUE;
                    }
                    rule.AddOption(new EntityInstanceRuleOption(identity, condition));
                }
                // For a row, ev is now the row's closing tag, so the check passes. A child with
                // any other name leaves ev at its start tag, and this check rejects it.
                if (!ev.IsEndElement())
                {
                    throw new IllegalArgumentException("Expected end element in table entity instance conclusion");
                }
            }

            rulebase.AddRule(rule);
        }

        /// <summary>
        /// Builds a RuleSimpleValue that proves one attribute. The rule has a condition, a value
        /// for when the condition holds, and an optional otherwise value. Each attribute may have
        /// only one proving rule, so a second conclude or table-conclude for the same attribute
        /// throws. The parser is also called from ParseRuleElement for conclude elements nested
        /// inside expressions.
        /// </summary>
        private void ParseConclude(XMLEventReader reader, LocalRulebase rulebase, StartElement ruleElement, String module)
        {
            RuleSimpleValue rule;

            String attrId = ruleElement.GetAttributeByName(QNAME_ATTRIBUTE_ID).GetValue();
            String entityId = ruleElement.GetAttributeByName(QNAME_ENTITY_ID).GetValue();
            RBAttr heuristicAttr = ruleElement.GetAttributeByName(QNAME_HEURISTIC);
            // Heuristic only for the exact value "true". A missing attribute or any other value
            // leaves the rule non-heuristic.
            bool heuristic = heuristicAttr != null  && "true".Equals(heuristicAttr.GetValue());

            LocalEntity entity = (LocalEntity)rulebase.GetEntity(entityId);
            if (entity == null)
            {
                throw new IllegalArgumentException("Unknown entity " + entityId);
            }

            LocalAttribute attribute = entity.GetLocalAttribute(attrId);
            if (attribute == null)
            {
                throw new IllegalArgumentException("Unknown attribute " + attrId);
            }
            // Enforces one proving rule per attribute. For example, two conclude elements with the
            // same attr-id and entity-id fail on the second.
            if (attribute.HasInfluencingRule())
            {
                throw new IllegalArgumentException(
                  "The attribute " + attrId
                  + " already has a proving rule, cannot add a new rule.");
            }

            rule = new RuleSimpleValue(attribute);
            rule.SetHeuristicRule(heuristic);
            rule.SetModuleID(module);

            EntityContext ctx = new EntityContext(entity);
            // scope-id, when present, labels the rule and the context's starting node, so scope
            // references inside the rule's expressions can resolve it.
            if (ruleElement.GetAttributeByName(QNAME_SCOPE_ID) != null)
            {
                String scopeName = ruleElement.GetAttributeByName(QNAME_SCOPE_ID).GetValue();
                rule.SetScopeId(scopeName);
                ctx.SetCurrentScopeId(scopeName);
            }
            

            XMLEvent ev = reader.NextTag();
            bool haveCondition = false;

            // Child names other than condition, value and otherwise match no branch, and the loop
            // goes straight to NextEndTag for them.
            for (; ev.IsStartElement(); ev = reader.NextTag())
            {
                StartElement thisEvt = ev.AsStartElement();
                String localName = thisEvt.GetName().GetLocalPart();

                if ("condition".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression condition =   ParseRuleElement(reader, rule, ctx);
                    rule.SetCondition(condition);
                    haveCondition = true;
                }
                else if ("value".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression trueValue =
                      ParseRuleElement(reader, rule, ctx);
                    rule.SetTrueValue(trueValue);
                }
                else if ("otherwise".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression falseValue = ParseRuleElement(reader, rule, ctx);
                    rule.SetFalseValue(falseValue);
                }
                StAXUtilities.NextEndTag(reader);
            }
            // Without a condition child the rule's condition is the constant true, so the value
            // applies whenever it can be evaluated.
            if (!haveCondition)
            {
                rule.SetCondition(PremiseConstant.TRUE_VALUE);
            }

            rulebase.AddRule(rule);
        }

        /// <summary>
        /// Builds an ExpressionRule that runs an event handler on the named entity. entity-id and
        /// action are required, and the action text is split into an event name and an optional
        /// parameter. Only condition children are used. A rule without one gets the constant true
        /// condition.
        /// </summary>
        private void ParseEvent(XMLEventReader reader, LocalRulebase rulebase, StartElement ruleElement, String module)
        {
            String entityId = ruleElement.GetAttributeByName(QNAME_ENTITY_ID)
                                         .GetValue();
            String action = ruleElement.GetAttributeByName(QNAME_ACTION).GetValue();

            LocalEntity entity = (LocalEntity)rulebase.GetEntity(entityId);
            if (entity == null)
            {
                throw new IllegalArgumentException("Unknown entity " + entityId);
            }

            // The result handler is attached before the condition is parsed. Nothing in the
            // condition parsing depends on it.
            ExpressionRule rule = new ExpressionRule(entity);

            EventHandler eventCallback = ParseEventAction(action);
            rule.SetResultHandler(eventCallback);

            rule.SetModuleID(module);
            EntityContext ctx = new EntityContext(entity);

            String scopeName = null;
            if (ruleElement.GetAttributeByName(QNAME_SCOPE_ID) != null)
            {
                scopeName = ruleElement.GetAttributeByName(QNAME_SCOPE_ID).GetValue();
                rule.SetScopeId(scopeName);
                ctx.SetCurrentScopeId(scopeName);
            }

            XMLEvent ev = reader.NextTag();
            bool haveCondition = false;
            for (; ev.IsStartElement(); ev = reader.NextTag())
            {
                StartElement thisEvt = ev.AsStartElement();
                String localName = thisEvt.GetName().GetLocalPart();

                // As with ParseConclude, other child names are not matched, and NextEndTag is
                // called for them directly.
                if ("condition".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression condition =
                      ParseRuleElement(reader, rule, ctx);
                    rule.SetCondition(condition);
                    haveCondition = true;
                }
                StAXUtilities.NextEndTag(reader);
            }
            if (!haveCondition)
            {
                rule.SetCondition(PremiseConstant.TRUE_VALUE);
            }

            rulebase.AddRule(rule);
        }

        /// <summary>
        /// Splits an action into an event name and a trimmed parameter. "notify" has no '(' and
        /// becomes EventHandler("notify"). "warn( low )" gives name "warn" and parameter "low".
        /// "warn(low" has no ')' and takes the rest of the text as the parameter. LastIndexOf keeps
        /// nested parentheses, so "f(g(x))" gives parameter "g(x)".
        /// </summary>
        private static EventHandler ParseEventAction(String action)
        {
            int index = action.IndexOf('(');
            if (index < 0)
            {
                return new EventHandler(action);
            }
            String eventName = JavaString.Substring(action, 0, index);
            String parameter;
            int endIndex = action.LastIndexOf(')');
            if (endIndex < 0)
            {
                parameter = action.Substring(index + 1);
            }
            else
            {
                parameter = JavaString.Substring(action, index + 1, endIndex);
            }
            return new EventHandler(eventName, parameter.Trim());
        }

        /// <summary>
        /// Builds a RuleTableValue whose rows each pair a condition with a value, plus an optional
        /// otherwise value. The attribute must exist and must have no proving rule yet. A row is
        /// added only when it has both a value and a condition, so a row missing either is dropped
        /// without an error.
        /// </summary>
        private void ParseTableConclude(XMLEventReader reader, LocalRulebase rulebase, StartElement ruleElement, String module)
        {
            String attributeId = ruleElement.GetAttributeByName(QNAME_ATTRIBUTE_ID).GetValue();
            String entityId = ruleElement.GetAttributeByName(QNAME_ENTITY_ID).GetValue();
            RBAttr heuristicAttr = ruleElement.GetAttributeByName(QNAME_HEURISTIC);
            bool heuristic = heuristicAttr != null && "true".Equals(heuristicAttr.GetValue());
            LocalEntity entity = (LocalEntity)rulebase.GetEntity(entityId);
            if (entity == null)
            {
                throw new IllegalArgumentException("Unknown entity " + entityId);
            }
            LocalAttribute attribute = entity.GetLocalAttribute(attributeId);

            if (attribute == null)
            {
                throw new IllegalArgumentException("Unknown attribute " + attributeId);
            }
            if (attribute.HasInfluencingRule())
            {
                throw new IllegalArgumentException(
                  "The attribute " + attributeId
                  + " already has a proving rule, cannot add a new rule.");
            }

            RuleTableValue rule = new RuleTableValue(attribute);
            rule.SetHeuristicRule(heuristic);
            rule.SetModuleID(module);

            EntityContext ctx = new EntityContext(entity);

            if (ruleElement.GetAttributeByName(QNAME_SCOPE_ID) != null)
            {
                String scopeName = ruleElement.GetAttributeByName(QNAME_SCOPE_ID).GetValue();
                rule.SetScopeId(scopeName);
                ctx.SetCurrentScopeId(scopeName);
            }

            for (XMLEvent ev = reader.NextTag(); ev.IsStartElement(); ev = reader.NextTag())
            {
                StartElement startEvt = ev.AsStartElement();
                String startLocalName = startEvt.GetName().GetLocalPart();

                if ("row".Equals(startLocalName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression resultValue = null;
                    Oracle.Determinations.Engine.Local.Eval.Expression condition = null;
                    // Reads the row's children up to the row's closing tag. The last value child
                    // and the last condition child in the row are the ones kept.
                    ev = reader.NextTag();
                    for (; ev.IsStartElement(); ev = reader.NextTag())
                    {
                        startEvt = ev.AsStartElement();
                        startLocalName = startEvt.GetName().GetLocalPart();
                        if ("value".Equals(startLocalName))
                        {
                            resultValue = ParseRuleElement(reader, rule, ctx);
                        }
                        else if ("condition".Equals(startLocalName))
                        {
                            condition = ParseRuleElement(reader, rule, ctx);
                        }
                        StAXUtilities.NextEndTag(reader);
                    }
                    if (resultValue != null && condition != null)
                    {

                        rule.AddRow(condition, resultValue);
                    }
                }
                else if ("otherwise".Equals(startLocalName))
                {
                  // The otherwise element holds one expression. The following NextTag moves ev
                  // onto otherwise's closing tag, so the end-element check below passes for it as
                  // well as for a row.
                  Oracle.Determinations.Engine.Local.Eval.Expression falseValue =
                    ParseRuleElement(reader, rule, ctx);
                  rule.SetFalseValue(falseValue);
                  ev = reader.NextTag();
                }
                // After a row or otherwise branch, ev is that element's closing tag. A child with
                // any other name leaves ev at its start tag and fails here.
                if (!ev.IsEndElement())
                {
                    throw new IllegalArgumentException("Expected end element in table conclusion");
                }
            }

            rulebase.AddRule(rule);
        }

        /// <summary>
        /// Resolves an attribute element against the context's current entity. Inside for, exists
        /// and similar scopes, that entity is the relationship's target rather than the rule's
        /// entity. Silent and invisible flags on the element override the attribute's declared
        /// expressions. Only the uncertain, certain, true and false variants are read here. A plain
        /// attribute reference is returned when neither expression is set.
        /// </summary>
        static Oracle.Determinations.Engine.Local.Eval.Expression GetAttributeReference(StartElement element, 
            EntityContext ctx, AbstractRule rule)
        {
            String attrId = element.GetAttributeByName(QNAME_ATTRIBUTE_ID).GetValue();
            LocalAttribute attribute = ctx.CurrentEntity().GetLocalAttribute(attrId);

            if (attribute == null)
            {
                throw new IllegalArgumentException("Unknown attribute " +
                                                   attrId + " in entity " +
                                                   ctx.CurrentEntity().GetName());
            }

            Oracle.Determinations.Engine.Local.Eval.Expression attribRef =  new ExpressionAttributeRef(attribute);
            // Same precedence as in ParseEntity: silent overrides everything, and if-certain
            // excludes if-true and if-false. For example, silent-if-uncertain with silent-if-false
            // gives [uncertain(a), not(a)].
            List silentList = new ArrayList(3);
            if (element.GetAttributeByName(QNAME_SILENT) != null)
            {
                silentList.Add(PremiseConstant.TRUE_VALUE);
            }
            else
            {
                if (element.GetAttributeByName(QNAME_SILENT_IF_UNCERTAIN) != null)
                {
                    silentList.Add(new PremiseUncertain(attribRef));
                }
                if (element.GetAttributeByName(QNAME_SILENT_IF_CERTAIN) != null)
                {
                    silentList.Add(new PremiseCertain(attribRef));
                }
                else
                {
                    if (element.GetAttributeByName(QNAME_SILENT_IF_TRUE) != null)
                    {
                        silentList.Add(attribRef);
                    }
                    if (element.GetAttributeByName(QNAME_SILENT_IF_FALSE) != null)
                    {
                        silentList.Add(new PremiseNot(attribRef));
                    }
                }
            }

            Oracle.Determinations.Engine.Local.Eval.Expression silent;
            int sListSize = silentList.Size();
            if (sListSize > 1)
            {
                Oracle.Determinations.Engine.Local.Eval.Expression[] silentArray = new Oracle.Determinations.Engine.Local.Eval.Expression[sListSize];
                silentList.ToArray(silentArray);
                silent = new PremiseAndOr(PremiseAndOr.OR, silentArray);
            } 
            else if (sListSize == 1)
            {
                silent = (Oracle.Determinations.Engine.Local.Eval.Expression) silentList.Get(0);
            }
            else
            {
                // No flag on this element means the attribute's own silent expression from its
                // declaration applies. That expression may be null.
                silent = attribute.GetSilentExpression();
            }

            List invisibleList = new ArrayList(3);
            if (element.GetAttributeByName(QNAME_INVISIBLE) != null)
            {
                invisibleList.Add(PremiseConstant.TRUE_VALUE);
            }
            else
            {
                if (element.GetAttributeByName(QNAME_INVISIBLE_IF_UNCERTAIN) != null)
                {
                    invisibleList.Add(new PremiseUncertain(attribRef));
                }
                if (element.GetAttributeByName(QNAME_INVISIBLE_IF_CERTAIN) != null)
                {
                    invisibleList.Add(new PremiseCertain(attribRef));
                }
                else
                {
                    if (element.GetAttributeByName(QNAME_INVISIBLE_IF_TRUE) != null)
                    {
                        invisibleList.Add(attribRef);
                    }
                    if (element.GetAttributeByName(QNAME_INVISIBLE_IF_FALSE) != null)
                    {
                        invisibleList.Add(new PremiseNot(attribRef));
                    }
                }
            }

            Oracle.Determinations.Engine.Local.Eval.Expression invisible;
            int iListSize = invisibleList.Size();
            if (iListSize > 1)
            {
                Oracle.Determinations.Engine.Local.Eval.Expression[] invisibleArray = new Oracle.Determinations.Engine.Local.Eval.Expression[iListSize];
                invisibleList.ToArray(invisibleArray);
                invisible = new PremiseAndOr(PremiseAndOr.OR, invisibleArray);
            }
            else if (iListSize == 1)
            {
                invisible = (Oracle.Determinations.Engine.Local.Eval.Expression) invisibleList.Get(0);
            }
            else
            {
                // The invisible expression falls back to the attribute's declared one in the same
                // way.
                invisible = attribute.GetInvisibleExpression();
            }

            // Example: an attribute declared without flags and referenced without flags has both
            // values null and comes back as the plain reference. If either value is set, a new
            // reference carries both.
            if ((invisible == null) && (silent == null))
            {
                return attribRef;
            }
            else
            {
                return new ExpressionAttributeRef(attribute, silent, invisible);
            }
        }

        /// <summary>
        /// Parses one expression element from the next start tag and returns its Expression. Each
        /// branch reads its children by recursive calls, in a fixed order that sets operand roles
        /// (left before right, value before start before end), then consumes its own closing tag.
        /// The first letter picks a group of names. A letter with no group throws "Unknown
        /// expression element", and a known letter with an unmatched name breaks out to "Unhandled
        /// rulebase item".
        /// </summary>
        private Oracle.Determinations.Engine.Local.Eval.Expression ParseRuleElement(XMLEventReader reader,
            AbstractRule rule, EntityContext ctx)
        {
            StartElement element = StAXUtilities.NextStartTag(reader);
            String localName = element.GetName().GetLocalPart();

            char firstChar = localName[0];
            switch (firstChar)
            {
            case 'a':
                if ("attribute".Equals(localName))
                {
                    // The reference needs only the start tag's attributes, so the closing tag is
                    // consumed first.
                    StAXUtilities.NextEndTag(reader);
                    return GetAttributeReference(element, ctx, rule);
                }
                else if ("and".Equals(localName))
                {
                    // and takes any number of operands. ParseChildElements stops before the
                    // closing tag, and the next call consumes it. Unlike plus or minus, no minimum
                    // operand count is checked.
                    Oracle.Determinations.Engine.Local.Eval.Expression[] operands =
                      ParseChildElements(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new PremiseAndOr(PremiseAndOr.AND, operands);
                }
                else if ("add-seconds".Equals(localName))
                {
                    // All add-* forms read their two children in the same order. The first is
                    // passed as the date-side operand and the second as the amount. Only the unit
                    // constant differs between them.
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateNumeric(ExpressionDateNumeric.ADD_SECONDS,
                      left, right);
                }
                else if ("add-minutes".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateNumeric(ExpressionDateNumeric.ADD_MINUTES,
                      left, right);
                }
                else if ("add-hours".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateNumeric(ExpressionDateNumeric.ADD_HOURS,
                      left, right);
                }
                else if ("add-days".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateNumeric(ExpressionDateNumeric.ADD_DAYS,
                      left, right);
                }
                else if ("add-weeks".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateNumeric(ExpressionDateNumeric.ADD_WEEKS,
                      left, right);
                }
                else if ("add-months".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateNumeric(ExpressionDateNumeric.ADD_MONTHS,
                      left, right);
                }
                else if ("add-years".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateNumeric(ExpressionDateNumeric.ADD_YEARS,
                      left, right);
                }
                else if ("acos".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionUnaryNumeric(ExpressionUnaryNumeric.ACOS, argument);
                }
                else if ("asin".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionUnaryNumeric(ExpressionUnaryNumeric.ASIN, argument);
                }
                else if ("atan".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionUnaryNumeric(ExpressionUnaryNumeric.ATAN, argument);
                }
                else if ("abs".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    // abs, like negate and sqrt below, uses the numeric-or-currency expression
                    // type. The trigonometric and logarithm forms use ExpressionUnaryNumeric.
                    return new ExpressionUnaryNumericCurrency(ExpressionUnaryNumericCurrency.ABS, argument);
                }
                break;
            case 'c':
                if ( localName.Equals("current-date"))
                {
                    StAXUtilities.NextEndTag(reader);
                    // current-date and current-time take no children and are bound to the rulebase
                    // held by the context.
                    return new ExpressionCurrentDate(ctx.GetRulebase());
                }
                else if ( localName.Equals("current-time"))
                {
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionCurrentTime(ctx.GetRulebase());
                }
                else if ( localName.Equals("conclude") )
                {
                    // Inline conclude: a rule nested inside an expression. If entity-id is given,
                    // it must name the current entity. Concluding an attribute of a different
                    // entity from this point throws, with both names in the message.
                    RBAttr entityIdAttr = element.GetAttributeByName(QNAME_ENTITY_ID);
                    if( entityIdAttr != null )
                    {
                        String entityId = entityIdAttr.GetValue();
                        LocalEntity referenceEntity = (LocalEntity) ctx.GetRulebase().GetEntity(entityId);
                        if ( referenceEntity == null )
                        {
                            throw new IllegalArgumentException("Unknown entity " + entityId);
                        }
                        
                        if ( referenceEntity != ctx.CurrentEntity() )
                        {
                            String attrId = element.GetAttributeByName(QNAME_ATTRIBUTE_ID).GetValue();
                            throw new IllegalArgumentException(
                                "Cannot conclude attribute " + attrId +
                                " in entity " + entityId +
                                " from current entity " + ctx.CurrentEntity().GetName());
                        }
                    }
                    
                    // The reference is built from this element's attributes. ParseConclude then
                    // reads the element's children as a separate rule, tagged with the enclosing
                    // rule's module id, and adds it to the rulebase. No NextEndTag follows,
                    // because ParseConclude's loop stops after reading this element's closing tag.
                    Oracle.Determinations.Engine.Local.Eval.Expression conclusionAttr = GetAttributeReference(element, ctx, rule);
                    ParseConclude(reader, ctx.GetRulebase(), element, rule.GetModuleID());
                    return conclusionAttr;
                    
                }
                else if ("concatenate-datetime".Equals(localName))
                {
                    // First child is the date part, second the time part.
                    Oracle.Determinations.Engine.Local.Eval.Expression datePart = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression timePart = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionMakeDateTime(datePart, timePart);
                }
                else if ("concatenate".Equals(localName))
                {
                    // Any number of operands are joined in document order. The text element
                    // further down builds the same expression.
                    Oracle.Determinations.Engine.Local.Eval.Expression[] operands = ParseChildElements(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionConcatenate(operands);
                }
                else if ("certain".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new PremiseCertain(argument); 
                }
                else if ("contains".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression substring = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression entireString = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionContains(substring, entireString);
                }
                else if ("cos".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionUnaryNumeric(ExpressionUnaryNumeric.COS, argument);
                }
                else if ("custom-function".Equals(localName))
                {
                    // Without return-type, the function's return type is VARIABLE. Otherwise the
                    // type string is converted through HaleyType.FromString.
                    RBAttr returnTypeAttr = element.GetAttributeByName(QNAME_RETURN_TYPE);
                    sbyte returnTypeValue;
                    if (returnTypeAttr == null)
                    {
                        returnTypeValue = HaleyType.VARIABLE;
                    }
                    else
                    {
                        returnTypeValue = HaleyType.FromString(returnTypeAttr.GetValue());
                    }
                    RBAttr nameAttr = element.GetAttributeByName(QNAME_NAME);
                    String functionName = nameAttr != null ? nameAttr.GetValue() : null;

                    Oracle.Determinations.Engine.Local.Eval.Expression[] childElements = ParseChildElements(reader, rule, ctx);

                    ExpressionCustomFunction ecf = new ExpressionCustomFunction(functionName, returnTypeValue,  childElements);
                    
                    // Named form: the declaration must be in the map given to the loader, or
                    // loading stops. With the empty map used by the File overload of LoadFromXml,
                    // every named function fails here.
                    if ( functionName != null )
                    {
                        // New FunctionDeclaration represenation
                        CustomFunctionDeclaration customFunctionDecl =
                            ((CustomFunctionDeclaration)m_CustomFunctions.Get(functionName));
                        
                        if ( customFunctionDecl == null )
                        {
                            throw new IllegalArgumentException("There is no handler registered for custom function '" + functionName + "'");
                        }
                        
                        ecf.SetDeclaration(customFunctionDecl);
                    }
                    else
                    {
                        // Old style function declarations
                        functionName = (String)((Oracle.Determinations.Engine.Local.Eval.ExpressionTextConstant)childElements[0]).GetValue();
                        sbyte[] argumentTypes = new sbyte[childElements.Length - 1];
                        for ( int i = 1; i < childElements.Length; ++i )
                        {
                            argumentTypes[i-1] = childElements[i].GetValueType();
                        }
                        ecf.SetDeclaration( ctx.GetRulebase().ResolveOldCustomFunctionDecl(functionName, returnTypeValue, argumentTypes) );
                    }
                    
                    // ParseChildElements stopped at this element's closing tag without reading it,
                    // so it is consumed here.
                    StAXUtilities.NextEndTag(reader);
                    return ecf;
                }
                break;
            case 'd':
                if ("date-value".Equals(localName))
                {
                    // The text content is required and is parsed as a date. An empty date-value
                    // element throws before the closing tag is read.
                    String date = StAXUtilities.GetTextData(reader);
                    if (date == null)
                    {
                        throw new IllegalArgumentException(
                          "Expected character data for date-value");
                    }
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateConstant(Oracle.Determinations.Engine.Util.HaleyDateFormat.ParseDate(date));
                }
                else if ("datetime-value".Equals(localName))
                {
                    String dateTime = StAXUtilities.GetTextData(reader);
                    if (dateTime == null)
                    {
                        throw new IllegalArgumentException("Expected character data for datetime-value");
                    }
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateTimeConstant(Oracle.Determinations.Engine.Util.HaleyDateFormat.Parse(dateTime));
                }
                else if ("date".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionCastToDate(argument);
                }
                else if ("datetime".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionCastToDateTime(argument);
                }
                else if ("divide".Equals(localName))
                {
                    // Folds from the left. [a, b, c] becomes (a / b) / c, and a single operand is
                    // returned unchanged with no division node. integer-divide and modulo below
                    // fold the same way.
                    Oracle.Determinations.Engine.Local.Eval.Expression[] operands = ParseChildElements(reader, rule, ctx);
                    if (operands.Length == 0)
                    {
                        throw new IllegalArgumentException("Divide operator needs at least one operand");
                    }
                    Oracle.Determinations.Engine.Local.Eval.Expression divisionResult = operands[0];
                    for (int i = 1; i < operands.Length; i++)
                    {
                        Oracle.Determinations.Engine.Local.Eval.Expression dividend = divisionResult;
                        Oracle.Determinations.Engine.Local.Eval.Expression divisor = operands[i];
                        divisionResult = new ExpressionDivMod(ExpressionDivMod.DIVIDE,
                          dividend, divisor);
                    }
                    StAXUtilities.NextEndTag(reader);
                    return divisionResult;
                }
                else if ("day-difference".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    // The unit and the counting mode are combined as bit flags. The plain,
                    // -inclusive and -exclusive names differ only in the mode flag, and every
                    // *-difference element below follows this pattern.
                    return new ExpressionDateDifference(ExpressionDateDifference.DAYS | ExpressionDateDifference.DIFFERENCE_ABSOLUTE,
                      left, right);
                }
                else if ("day-difference-inclusive".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.DAYS | ExpressionDateDifference.DIFFERENCE_ABSOLUTE_INCLUSIVE,
                      left, right);
                }
                else if ("day-difference-exclusive".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.DAYS | ExpressionDateDifference.DIFFERENCE_ABSOLUTE_EXCLUSIVE,
                      left, right);
                }
                break;
            case 'e':
                if ("earliest".Equals(localName))
                {
                    StAXUtilities.NextEndTag(reader);
                    // earliest and latest return shared constant instances, not new objects.
                    return ExpressionDateConstant.EARLIEST;
                }
                else if ("ends-with".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression substring = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression entireString = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionEndsWith(substring, entireString);
                }
                else if ("exists".Equals(localName))
                {
                    // Reads the scope-id from the exists element, then the relationship child. The
                    // relationship node is pushed and then labeled, so the predicate is parsed
                    // against the target entity with the scope name on the node it applies to.
                    // Popping afterwards restores the outer context. The true flag marks
                    // existence, and for-all passes false.
                    String scopeName = GetScopeIdentifier(element);
                    RelationshipRef rel = ParseRelationshipRef(reader,
                      ctx.CurrentEntity(), rule);
                    ctx.AddNode(rel.GetRelationship());
                    if (scopeName != null)
                    {
                        ctx.SetCurrentScopeId(scopeName);
                    }
                    Oracle.Determinations.Engine.Local.Eval.Expression pred = ParseRuleElement(reader, rule, ctx);
                    ctx.PopCurrentNode();
                    StAXUtilities.NextEndTag(reader);
                    return new PremiseQuantify(rel, pred, true, scopeName);
                }
                else if ("equals".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    // The numeric comparison is used only when both sides report a number or
                    // currency type. Every other pairing, dates included, uses text equality. For
                    // example, a number compared with a text attribute becomes
                    // PremiseEqualityText.
                    if (((left.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) != 0) &&
                        ((right.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) != 0))
                    {
                        return new PremiseCompareNumeric(PremiseCompareNumeric.EQUALS, left, right);
                    }
                    else
                    {
                        return new PremiseEqualityText(PremiseEqualityText.EQUAL, left, right);
                    }
                }
                else if ("exists-in".Equals(localName))
                {
                    // exists-in tests a relationship against a named scope without parsing a
                    // predicate. scope-ref is required and must be the global scope id or a label
                    // on the context stack.
                    Entity sourceEntity = null;
                    String scopeIdent = element.GetAttributeByName(QNAME_SCOPE_REF).GetValue();
                    if (!LocalRulebase.IsGlobalScopeId(scopeIdent))
                    {
                        if (ctx.FindNodeWithScopeId(scopeIdent) == null)
                        {
                            throw new IllegalArgumentException(MessageFormat.Format("Referenced scope id {0} does not exist in the scope stack", scopeIdent));
                        }
                    }

                    String sourceEntityId = element.GetAttributeByName(QNAME_SOURCE_ENTITY_ID).GetValue();
                    RBAttr sourceIsScopeRefAttr = element.GetAttributeByName(QNAME_SOURCE_IS_SCOPE_REF);
                    // With scope-is-source="true", the relationship starts from the entity named
                    // by scope-entity-id. Otherwise it starts from the current entity, and
                    // scope-entity-id is still read as a required attribute.
                    bool sourceIsScopeRef = sourceIsScopeRefAttr != null && "true".Equals(sourceIsScopeRefAttr.GetValue());
                    if (sourceIsScopeRef)
                    {
                        sourceEntity = ctx.GetRulebase().GetEntity(sourceEntityId);
                        if (sourceEntity == null)
                        {
                            throw new IllegalArgumentException("Could not find an entity for " + sourceEntityId);
                        }
                    }
                    else
                    {
                        sourceEntity = ctx.CurrentEntity();
                    }

                    RelationshipRef rel = ParseRelationshipRef(reader, sourceEntity, rule);
                    // The relationship node is pushed and popped straight away. No child is parsed
                    // in between, so the context after this call is the same as before it.
                    ctx.AddNode(rel.GetRelationship());
                    ctx.PopCurrentNode();
                    StAXUtilities.NextEndTag(reader);
                    return new PremiseExistsInScope(rel, scopeIdent,
                                                  sourceIsScopeRef);
                }
                else if ("extract-year".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression readDate = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    // The extract-* forms take a single child and differ only in the part constant
                    // they pass.
                    return new ExpressionExtractDate(ExpressionExtractDate.YEAR, readDate);
                }
                else if ("extract-month".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression readDate = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionExtractDate(ExpressionExtractDate.MONTH, readDate);
                }
                else if ("extract-day".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression readDate = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionExtractDate(ExpressionExtractDate.DAY, readDate);
                }
                else if ("extract-hour".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression readDate = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionExtractDate(ExpressionExtractDate.HOUR, readDate);
                }
                else if ("extract-minute".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression readDate = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionExtractDate(ExpressionExtractDate.MINUTE, readDate);
                }
                else if ("extract-second".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression readDate = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionExtractDate(ExpressionExtractDate.SECOND, readDate);
                }
                else if ("extract-date".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression readDate = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionExtractDate(ExpressionExtractDate.DATE, readDate);
                }
                else if ("extract-time-of-day".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression readDate = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionExtractDate(ExpressionExtractDate.TIME_OF_DAY, readDate);
                }
                else if ("ex".Equals(localName))
                {
                    // "ex" maps to the exponential function.
                    Oracle.Determinations.Engine.Local.Eval.Expression ex = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionUnaryNumeric(ExpressionUnaryNumeric.EXP, ex);
                }
                break;
            case 'f':
                if ("false-value".Equals(localName))
                {
                    StAXUtilities.NextEndTag(reader);
                    return PremiseConstant.FALSE_VALUE;
                }
                else if ("for".Equals(localName))
                {
                    // for selects a value from related instances. The selection expression is
                    // parsed with the relationship pushed and, if present, labeled with scope-id.
                    // The node is popped before the reference is built.
                    String scopeName = GetScopeIdentifier(element);
                    RelationshipRef rel = ParseRelationshipRef(reader,
                      ctx.CurrentEntity(), rule);
                    ctx.AddNode(rel.GetRelationship());
                    if (scopeName != null)
                    {
                        ctx.SetCurrentScopeId(scopeName);
                    }
                    Oracle.Determinations.Engine.Local.Eval.Expression select = ParseRuleElement(reader, rule, ctx);
                    ctx.PopCurrentNode();
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionInstanceSelect(rel, select, scopeName);
                }
                else if ("for-all".Equals(localName))
                {
                    String scopeName = GetScopeIdentifier(element);
                    RelationshipRef rel = ParseRelationshipRef(reader,
                      ctx.CurrentEntity(), rule);
                    ctx.AddNode(rel.GetRelationship());
                    if (scopeName != null)
                    {
                        ctx.SetCurrentScopeId(scopeName);
                    }
                    Oracle.Determinations.Engine.Local.Eval.Expression pred = ParseRuleElement(reader, rule, ctx);
                    ctx.PopCurrentNode();
                    StAXUtilities.NextEndTag(reader);
                    return new PremiseQuantify(rel, pred, false, scopeName);
                }
                break;
            case 'g':
                // Comparison operators pick one of three forms by operand type. Two number or
                // currency sides give a numeric comparison, two date or datetime sides a date
                // comparison, and anything else a text comparison. For example, a date against a
                // datetime compares as dates, and a number against a date compares as text.
                if ("greater-than".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    if (((left.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) != 0) &&
                        ((right.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) != 0))
                    {
                        return new PremiseCompareNumeric(PremiseCompareNumeric.GREATER_THAN, left, right);
                    }
                    else if (((left.GetValueType() & HaleyType.DATE_OR_DATETIME) != 0)
                             && ((right.GetValueType() & HaleyType.DATE_OR_DATETIME) != 0))
                    {
                        return new PremiseCompareDate(PremiseCompareDate.GREATER_THAN, left, right);
                    }
                    else
                    {
                        return new PremiseCompareText(PremiseCompareText.GREATER_THAN, left, right);
                    }
                }
                else if ("greater-than-equals".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    if (((left.GetValueType() &  HaleyType.NUMBER_OR_CURRENCY) != 0) &&
                        ((right.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) != 0))
                    {
                        return new PremiseCompareNumeric(PremiseCompareNumeric.GREATER_THAN_EQUALS, left, right);
                    }
                    else if (((left.GetValueType() & HaleyType.DATE_OR_DATETIME) != 0)
                             && ((right.GetValueType() & HaleyType.DATE_OR_DATETIME) != 0))
                    {
                        return new PremiseCompareDate(PremiseCompareDate.GREATER_THAN_EQUALS, left, right);
                    }
                    else
                    {
                        return new PremiseCompareText(PremiseCompareText.GREATER_THAN_EQUALS, left, right);
                    }
                }
                break;
            case 'h':
                if ("hour-difference".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.HOURS | ExpressionDateDifference.DIFFERENCE_ABSOLUTE,
                      left, right);
                }
                else if ("hour-difference-inclusive".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.HOURS | ExpressionDateDifference.DIFFERENCE_ABSOLUTE_INCLUSIVE, left, right);
                }
                else if ("hour-difference-exclusive".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.HOURS | ExpressionDateDifference.DIFFERENCE_ABSOLUTE_EXCLUSIVE,
                      left, right);
                }
                break;
            case 'i':
                if ("integer-divide".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression[] operands =
                      ParseChildElements(reader, rule, ctx);
                    if (operands.Length == 0)
                    {
                        throw new IllegalArgumentException(
                          "Integer divide operator needs at least one operand");
                    }
                    Oracle.Determinations.Engine.Local.Eval.Expression divisionResult = operands[0];
                    for (int i = 1; i < operands.Length; i++)
                    {
                        Oracle.Determinations.Engine.Local.Eval.Expression dividend = divisionResult;
                        Oracle.Determinations.Engine.Local.Eval.Expression divisor = operands[i];
                        divisionResult = new ExpressionDivMod(ExpressionDivMod.INTEGER_DIVIDE, dividend,
                          divisor);
                    }
                    StAXUtilities.NextEndTag(reader);
                    return divisionResult;
                }
                else if ("instance-count".Equals(localName))
                {
                    // instance-count reads only the relationship child and counts every related
                    // instance with the constant true condition. The push and pop leave the
                    // context unchanged.
                    RelationshipRef rel = ParseRelationshipRef(reader,
                      ctx.CurrentEntity(), rule);
                    StAXUtilities.NextEndTag(reader);
                    ctx.AddNode(rel.GetRelationship());
                    ctx.PopCurrentNode();
                    return new ExpressionInstanceCount(rel,
                      PremiseConstant.TRUE_VALUE);
                }
                else if ("instance-count-if".Equals(localName))
                {
                    RelationshipRef rel = ParseRelationshipRef(reader,
                      ctx.CurrentEntity(), rule);
                    // The scope id comes from the instance-count-if element, so reading it after
                    // the relationship child makes no difference. The condition is parsed in the
                    // relationship's target context.
                    String scopeName = GetScopeIdentifier(element);
                    ctx.AddNode(rel.GetRelationship());
                    if (scopeName != null)
                    {
                        ctx.SetCurrentScopeId(scopeName);
                    }
                    Oracle.Determinations.Engine.Local.Eval.Expression condition = ParseRuleElement(reader, rule, ctx);
                    ctx.PopCurrentNode();
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionInstanceCount(rel, condition,
                      scopeName);
                }
                else if ("instance-sum".Equals(localName))
                {
                    // instance-sum has no condition child and always passes the constant true
                    // condition. The summed value is parsed in the target context.
                    String scopeName = GetScopeIdentifier(element);
                    RelationshipRef rel = ParseRelationshipRef(reader,
                      ctx.CurrentEntity(), rule);
                    ctx.AddNode(rel.GetRelationship());
                    if (scopeName != null)
                    {
                        ctx.SetCurrentScopeId(scopeName);
                    }
                    Oracle.Determinations.Engine.Local.Eval.Expression value = ParseRuleElement(reader, rule, ctx);
                    ctx.PopCurrentNode();
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionInstanceSum(rel, value, PremiseConstant.TRUE_VALUE,
                      scopeName);
                }
                else if ("instance-sum-if".Equals(localName))
                {
                    // Value first, then condition, both parsed against the related entity while
                    // the relationship node is pushed.
                    String scopeName = GetScopeIdentifier(element);
                    RelationshipRef rel = ParseRelationshipRef(reader,
                      ctx.CurrentEntity(), rule);
                    ctx.AddNode(rel.GetRelationship());
                    if (scopeName != null)
                    {
                        ctx.SetCurrentScopeId(scopeName);
                    }
                    Oracle.Determinations.Engine.Local.Eval.Expression value = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression condition = ParseRuleElement(reader, rule, ctx);
                    ctx.PopCurrentNode();
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionInstanceSum(rel, value, condition,
                      scopeName);
                }

                else if ("instance-value-if".Equals(localName))
                {
                    // Same layout as instance-sum-if (value, then condition), but builds a
                    // distinct-value expression.
                    String scopeName = GetScopeIdentifier(element);
                    RelationshipRef rel = ParseRelationshipRef(
                      reader, ctx.CurrentEntity(), rule);
                    ctx.AddNode(rel.GetRelationship());
                    if (scopeName != null)
                    {
                        ctx.SetCurrentScopeId(scopeName);
                    }
                    Oracle.Determinations.Engine.Local.Eval.Expression value = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression condition = ParseRuleElement(reader, rule, ctx);
                    ctx.PopCurrentNode();
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionInstanceDistinctValue(rel, value,
                      condition, scopeName);
                }

                else if ("instance-maximum".Equals(localName)
                         || "instance-maximum-if".Equals(localName))
                {
                    // One branch serves both names. The -if suffix adds a condition child after
                    // the value, and the constant true condition is used otherwise.
                    String scopeName = GetScopeIdentifier(element);
                    RelationshipRef rel = ParseRelationshipRef(reader,
                      ctx.CurrentEntity(), rule);
                    ctx.AddNode(rel.GetRelationship());
                    if (scopeName != null)
                    {
                        ctx.SetCurrentScopeId(scopeName);
                    }
                    Oracle.Determinations.Engine.Local.Eval.Expression value = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression condition = PremiseConstant.TRUE_VALUE;
                    if (localName.EndsWith("-if"))
                    {
                        condition = ParseRuleElement(reader, rule, ctx);
                    }
                    ctx.PopCurrentNode();
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionInstanceMinMax(ExpressionInstanceMinMax.MAXIMUM,
                      rel, value, condition, scopeName);
                }
                else if ("instance-minimum".Equals(localName)
                         || "instance-minimum-if".Equals(localName))
                {
                    String scopeName = GetScopeIdentifier(element);
                    RelationshipRef rel = ParseRelationshipRef(
                      reader, ctx.CurrentEntity(), rule);
                    ctx.AddNode(rel.GetRelationship());
                    if (scopeName != null)
                    {
                        ctx.SetCurrentScopeId(scopeName);
                    }
                    Oracle.Determinations.Engine.Local.Eval.Expression value = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression condition = PremiseConstant.TRUE_VALUE;
                    if (localName.EndsWith("-if"))
                    {
                        condition = ParseRuleElement(reader, rule, ctx);
                    }
                    ctx.PopCurrentNode();
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionInstanceMinMax(ExpressionInstanceMinMax.MINIMUM,
                      rel, value, condition, scopeName);
                }
                else if ("instance-equals".Equals(localName)
                         || "instance-not-equals".Equals(localName))
                {
                    // Two scope-ref children, each of which must name a label on the context
                    // stack. The -not-equals name negates the test.
                    String scopeOne = ParseScopeRef(reader, ctx);
                    String scopeTwo = ParseScopeRef(reader, ctx);
                    bool negated = localName.EndsWith("-not-equals");
                    StAXUtilities.NextEndTag(reader);
                    return new PremiseInstanceEquals(scopeOne, scopeTwo, negated);
                }
                else if ("interval-daily-sum".Equals(localName)
                         || "interval-daily-sum-if".Equals(localName))
                {
                    // Interval expressions do not change the context. Children are read as value,
                    // start, end and, only for the -if form, a condition.
                    Oracle.Determinations.Engine.Local.Eval.Expression value = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression end = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression condition = PremiseConstant.TRUE_VALUE;
                    if (localName.EndsWith("-if"))
                    {
                        condition = ParseRuleElement(reader, rule, ctx);
                    }
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionIntervalSum(value, start, end,
                      condition);
                }
                else if ("interval-sometimes".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression value = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression end = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    // interval-sometimes and interval-always build the same premise type through
                    // factory methods, from value, start and end.
                    return PremiseIntervalConditionTest
                      .NewIntervalSometimes(value, start, end);
                }
                else if ("interval-always".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression value = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression end = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return PremiseIntervalConditionTest.NewIntervalAlways(value,
                      start, end);
                }
                else if ("interval-consecutive-days".Equals(localName))
                {
                    // Children are read as value, count, start and end. true marks consecutive
                    // days, and interval-at-least-days passes false.
                    Oracle.Determinations.Engine.Local.Eval.Expression value = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression count = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression end = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new PremiseIntervalConditionTest(true, value,
                      count, start, end);
                }
                else if ("interval-at-least-days".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression value = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression count = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression end = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new PremiseIntervalConditionTest(false, value,
                      count, start, end);
                }
                else if ("interval-weighted-average".Equals(localName)
                         || "interval-weighted-average-if".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression value = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression end = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression condition = PremiseConstant.TRUE_VALUE;
                    if (localName.EndsWith("-if"))
                    {
                        condition = ParseRuleElement(reader, rule, ctx);
                    }

                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionIntervalAverage(value, start, end,
                      condition);
                }
                else if ("interval-maximum".Equals(localName)
                         || "interval-maximum-if".Equals(localName)
                         || "interval-minimum".Equals(localName)
                         || "interval-minimum-if".Equals(localName))
                {
                    // Chosen by position of "maximum" in the name. For example,
                    // "interval-maximum-if" finds it at index 9 and gets MAXIMUM, while
                    // "interval-minimum" gets -1 and the other constant.
                    sbyte minOrMax =
                        localName.IndexOf("maximum") > 0
                            ? ExpressionIntervalMinMax.MAXIMUM
                            : ExpressionInstanceMinMax.MINIMUM;
                    Oracle.Determinations.Engine.Local.Eval.Expression value = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression end = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression condition = PremiseConstant.TRUE_VALUE;
                    if (localName.EndsWith("-if"))
                    {
                        condition = ParseRuleElement(reader, rule, ctx);
                    }
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionIntervalMinMax(minOrMax, value, start, end, condition);
                }
                else if ("interval-count-distinct".Equals(localName)
                         || "interval-count-distinct-if".Equals(localName)
                    )
                {
                    // Same value, start, end and optional condition layout as the other interval
                    // forms.
                    Oracle.Determinations.Engine.Local.Eval.Expression value = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression end = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression condition = PremiseConstant.TRUE_VALUE;
                    if (localName.EndsWith("-if"))
                    {
                        condition = ParseRuleElement(reader, rule, ctx);
                    }
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionIntervalCountDistinct(value, start,
                      end, condition);
                }
                else if ("is-number".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression value = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionIsNumber(value);
                }
                break;
            case 'k':
                if ("known".Equals(localName))
                {
                    // known, uncertain and unknown each wrap one child expression in the matching
                    // premise.
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new PremiseKnown(argument);
                }
                break;
            case 'l':
                if ("latest".Equals(localName))
                {
                    StAXUtilities.NextEndTag(reader);
                    return ExpressionDateConstant.LATEST;
                }
                else if ("length".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression text = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionLength(text);
                }
                else if ("ln".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    // ln maps to the natural log constant and log to the base-10 constant.
                    return new ExpressionUnaryNumeric(ExpressionUnaryNumeric.LOG, argument);
                }
                else if ("log".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionUnaryNumeric(ExpressionUnaryNumeric.LOG10, argument);
                }
                else if ("less-than".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    if (((left.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) != 0) &&
                        ((right.GetValueType() &  HaleyType.NUMBER_OR_CURRENCY) != 0))
                    {
                        return new PremiseCompareNumeric(PremiseCompareNumeric.LESS_THAN, left, right);
                    }
                    else if (((left.GetValueType() & HaleyType.DATE_OR_DATETIME) != 0)
                             && ((right.GetValueType() & HaleyType.DATE_OR_DATETIME) != 0))
                    {
                        return new PremiseCompareDate(PremiseCompareDate.LESS_THAN, left, right);
                    }
                    else
                    {
                        return new PremiseCompareText(PremiseCompareText.LESS_THAN, left, right);
                    }
                }
                else if ("less-than-equals".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    if (((left.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) != 0) &&
                        ((right.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) != 0))
                    {
                        return new PremiseCompareNumeric(PremiseCompareNumeric.LESS_THAN_EQUALS, left, right);
                    }
                    else if (((left.GetValueType() & HaleyType.DATE_OR_DATETIME) != 0)
                             && ((right.GetValueType() & HaleyType.DATE_OR_DATETIME) != 0))

                    {
                        return new PremiseCompareDate(PremiseCompareDate.LESS_THAN_EQUALS, left, right);
                    }
                    else
                    {
                        return new PremiseCompareText(PremiseCompareText.LESS_THAN_EQUALS,left, right);
                    }
                }
                break;
            case 'm':
                if ("marker".Equals(localName))
                {
                    // id is required. The marker counts as a condition when is-condition is absent
                    // or exactly "true", so only an explicit other value turns that off. It
                    // records the enclosing rule's module id.
                    String id = element.GetAttributeByName(QNAME_ID).GetValue();
                    RBAttr isConditionAttr = element.GetAttributeByName(QNAME_IS_CONDITION);
                    bool isCondition = isConditionAttr == null || isConditionAttr.GetValue().Equals("true");
                    Oracle.Determinations.Engine.Local.Eval.Expression value = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionMarker(value, rule.GetModuleID(), id, isCondition);
                }
                else if ("minus".Equals(localName))
                {
                    // Folds from the left. Each step chooses its form from the running result's
                    // type, which is that of the first operand on the first step. For example,
                    // [10, 3, 2] gives (10-3)-2, [date d, 3] gives d plus -3 days, [date a, date
                    // b] gives a signed day difference built with b first, and [time t, 60] gives
                    // t plus -60 seconds. A first operand of any other type throws.
                    Oracle.Determinations.Engine.Local.Eval.Expression[] operands = ParseChildElements(reader, rule, ctx);
                    if (operands.Length == 0)
                    {
                        throw new IllegalArgumentException("Minus operator needs at least one operand");
                    }
                    Oracle.Determinations.Engine.Local.Eval.Expression differenceResult = operands[0];
                    for (int i = 1; i < operands.Length; i++)
                    {
                        Oracle.Determinations.Engine.Local.Eval.Expression minuend = differenceResult;
                        Oracle.Determinations.Engine.Local.Eval.Expression subtrahend = operands[i];
                        sbyte minuendType = minuend.GetValueType();
                        sbyte subtrahendType = subtrahend.GetValueType();
                        // A number or currency minuend always gives plain subtraction, whatever
                        // type the subtrahend has.
                        if ((minuendType & HaleyType.NUMBER_OR_CURRENCY) != 0)
                        {
                            differenceResult = new ExpressionAddSubtract(ExpressionAddSubtract.SUBTRACT, minuend, subtrahend);
                        }
                        else if ((minuendType & HaleyType.DATE_OR_DATETIME) != 0)
                        {
                          if ((subtrahendType & HaleyType.NUMBER_OR_CURRENCY) != 0)
                          {
                            subtrahend = new ExpressionUnaryNumericCurrency(ExpressionUnaryNumericCurrency.NEGATE, subtrahend);
                            differenceResult = new ExpressionDateNumeric(ExpressionDateNumeric.ADD_DAYS, minuend, subtrahend);
                          }
                          else
                          {
                              // The arguments go in as (subtrahend, minuend), the reverse of the
                              // XML order, to build a signed difference in days.
                              differenceResult =
                                new ExpressionDateDifference(ExpressionDateDifference.DAYS | ExpressionDateDifference.DIFFERENCE_SIGNED, subtrahend, minuend);
                          }
                        }
                        else if ((minuendType & HaleyType.TIME_OF_DAY) != 0)
                        {
                          if ( (subtrahendType & HaleyType.NUMBER_OR_CURRENCY) != 0)
                          {
                              subtrahend = new ExpressionUnaryNumericCurrency(ExpressionUnaryNumericCurrency.NEGATE, subtrahend);
                              differenceResult = new ExpressionDateNumeric(ExpressionDateNumeric.ADD_SECONDS, minuend, subtrahend);
                          }
                          else
                          {
                              differenceResult = new ExpressionDateDifference(ExpressionDateDifference.SECONDS | ExpressionDateDifference.DIFFERENCE_SIGNED, subtrahend, minuend);
                          }
                        }
                        else
                        {
                            throw new IllegalArgumentException("Left argument of minus expression is not number, date or time.  It is " + HaleyType.ToString(minuendType));
                        }
                    }
                    StAXUtilities.NextEndTag(reader);
                    return differenceResult;
                }
                else if ("multiply".Equals(localName))
                {
                    // Multiplication folds from the left: [a, b, c] becomes (a*b)*c, and a single
                    // operand is returned unchanged.
                    Oracle.Determinations.Engine.Local.Eval.Expression[] operands = ParseChildElements(reader, rule, ctx);
                    if (operands.Length == 0)
                    {
                        throw new IllegalArgumentException("Minus operator needs at least one operand");
                    }
                    Oracle.Determinations.Engine.Local.Eval.Expression productResult = operands[0];
                    for (int i = 1; i < operands.Length; i++)
                    {
                        Oracle.Determinations.Engine.Local.Eval.Expression multiplicand = productResult;
                        Oracle.Determinations.Engine.Local.Eval.Expression multiplier = operands[i];
                        productResult = new ExpressionMultiply(multiplicand, multiplier);
                    }
                    StAXUtilities.NextEndTag(reader);
                    return productResult;
                }
                else if ("minimum".Equals(localName))
                {
                    // minimum and maximum take exactly two children, left then right.
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionBinaryMinMax(ExpressionBinaryMinMax.MINIMUM
                      , left, right);
                }
                else if ("maximum".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionBinaryMinMax(ExpressionBinaryMinMax.MAXIMUM,
                      left, right);
                }
                else if ("modulo".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression[] operands =
                      ParseChildElements(reader, rule, ctx);
                    if (operands.Length == 0)
                    {
                        throw new IllegalArgumentException(
                          "Modulo operator needs at least one operand");
                    }
                    Oracle.Determinations.Engine.Local.Eval.Expression divisionResult = operands[0];
                    for (int i = 1; i < operands.Length; i++)
                    {
                        Oracle.Determinations.Engine.Local.Eval.Expression dividend = divisionResult;
                        Oracle.Determinations.Engine.Local.Eval.Expression divisor = operands[i];
                        divisionResult = new ExpressionDivMod(ExpressionDivMod.MODULUS,
                          dividend, divisor);
                    }
                    StAXUtilities.NextEndTag(reader);
                    return divisionResult;
                }
                else if ("make-date".Equals(localName))
                {
                    // Children are read in the order year, month, day.
                    Oracle.Determinations.Engine.Local.Eval.Expression year = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression month = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression day = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionMakeDate(year, month, day);
                }
                else if ("month-difference".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.MONTHS | ExpressionDateDifference.DIFFERENCE_ABSOLUTE,
                      left, right);
                }
                else if ("month-difference-inclusive".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.MONTHS | ExpressionDateDifference.DIFFERENCE_ABSOLUTE_INCLUSIVE, left, right);
                }
                else if ("month-difference-exclusive".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule,ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.MONTHS | ExpressionDateDifference.DIFFERENCE_ABSOLUTE_EXCLUSIVE,  left, right);
                }
                else if ("minute-difference".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.MINUTES | ExpressionDateDifference.DIFFERENCE_ABSOLUTE,
                      left, right);
                }
                else if ("minute-difference-inclusive".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.MINUTES | ExpressionDateDifference.DIFFERENCE_ABSOLUTE_INCLUSIVE, left, right);
                }
                else if ("minute-difference-exclusive".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.MINUTES | ExpressionDateDifference.DIFFERENCE_ABSOLUTE_EXCLUSIVE,
                      left, right);
                }
                break;
            case 'n':
                // The text content is required. It is parsed with the fixed pattern and US
                // symbols, and a parse failure becomes IllegalArgumentException with the offending
                // text. The closing tag is consumed before parsing, so it is read whether or not
                // parsing succeeds.
                if ("number-value".Equals(localName))
                {
                    String number = StAXUtilities.GetTextData(reader);
                    if (number == null)
                    {
                        throw new IllegalArgumentException(
                          "Expected character data for number-value");
                    }
                    StAXUtilities.NextEndTag(reader);
                    try
                    {
                        DecimalFormat format = new DecimalFormat(NUM_FORMAT,
                          new DecimalFormatSymbols(Locale.US));
                        double value = format.Parse(number).DoubleValue();

                        return new ExpressionNumberConstant(value);
                    }
                    catch (ParseException)
                    {
                        throw new IllegalArgumentException(
                          "could not parse number from  attribute " + number);
                    }
                }
                else if ("not".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new PremiseNot(argument);
                }
                else if ("negate".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionUnaryNumericCurrency(
                            ExpressionUnaryNumericCurrency.NEGATE, argument);
                }
                else if ("next-day-of-the-week".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression day = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression startDate = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionNextDoW(day, startDate);
                }
                else if ("not-equals".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    // Uses the same type rule as equals: numeric only when both sides are number
                    // or currency, text inequality in every other case.
                    if (((left.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) != 0) &&
                        ((right.GetValueType() & HaleyType.NUMBER_OR_CURRENCY) != 0))
                    {
                        return new PremiseCompareNumeric(PremiseCompareNumeric.NOT_EQUALS, left, right);
                    }
                    else
                    {
                        return new PremiseEqualityText(PremiseEqualityText.NOT_EQUAL, left, right);
                    }
                }
                else if ("next-date".Equals(localName))
                {
                    // Children are read as start, frequency and count.
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression frequency = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression count = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionNextDate(start, frequency, count);
                }
                else if ("number".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionCastToNumber(argument);
                }
                break;
            case 'o':
                if ("or".Equals(localName))
                {
                    // Like and, or accepts any number of operands and checks no minimum count.
                    Oracle.Determinations.Engine.Local.Eval.Expression[] operands = ParseChildElements(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new PremiseAndOr(PremiseAndOr.OR, operands);
                }
                break;
            case 'p':
                if ("plus".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression[] operands = ParseChildElements(reader, rule, ctx);
                    if (operands.Length == 0)
                    {
                        throw new IllegalArgumentException("Plus operator needs at least one operand");
                    }
                    // Folds from the left and checks types at each step. number+number adds, and
                    // date+number or number+date adds days with the date always passed first.
                    // time+number or number+time adds seconds. For example, [2, date d] gives d
                    // plus 2 days. Date cases are tested before time-of-day cases, and any other
                    // pairing, such as date+date, throws with both type names.
                    const sbyte numType = HaleyType.NUMBER_OR_CURRENCY;
                    const sbyte temporalType = HaleyType.DATE_OR_DATETIME;
                    const sbyte timeOfDayType = HaleyType.TIME_OF_DAY;
                    Oracle.Determinations.Engine.Local.Eval.Expression additionResult = operands[0];
                    for (int i = 1; i < operands.Length; i++)
                    {
                        Oracle.Determinations.Engine.Local.Eval.Expression nextOperand = operands[i];
                        sbyte addend1Type = additionResult.GetValueType();
                        sbyte addend2Type = nextOperand.GetValueType();
                        if ((addend1Type & numType) != 0 && (addend2Type & numType) != 0)
                        {
                            additionResult = new ExpressionAddSubtract(ExpressionAddSubtract.ADD, additionResult, nextOperand);
                        } 
                        else if ((addend1Type & temporalType) != 0 && (addend2Type & numType) != 0)
                        {
                            additionResult = new ExpressionDateNumeric(ExpressionDateNumeric.ADD_DAYS,
                              additionResult, nextOperand);
                        }
                        else if ((addend2Type & temporalType) != 0 && (addend1Type & numType) != 0)
                        {
                            additionResult = new ExpressionDateNumeric(ExpressionDateNumeric.ADD_DAYS,
                              nextOperand, additionResult);
                        }
                        else if ((addend1Type & timeOfDayType) != 0 && (addend2Type & numType) != 0)
                        {
                            additionResult = new ExpressionDateNumeric(ExpressionDateNumeric.ADD_SECONDS,
                              additionResult, nextOperand);
                        }
                        else if ((addend2Type & timeOfDayType) != 0 &&
                                 (addend1Type & numType) != 0)
                        {
                            additionResult = new ExpressionDateNumeric(ExpressionDateNumeric.ADD_SECONDS,
                              nextOperand, additionResult);
                        }
                        else
                        {
                            throw new IllegalArgumentException(
                              "Arguments of plus expression have unexpected type, left is "
                              + HaleyType.ToString(addend1Type) + ", right is: "
                              + HaleyType.ToString(addend2Type));
                        }
                    }
                    StAXUtilities.NextEndTag(reader);
                    return additionResult;
                }
                break;
            case 'r':
                if ("round".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression value = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression places = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    // value first, then the number of places. trunc below uses the same layout.
                    return new ExpressionRoundTrunc(ExpressionRoundTrunc.ROUND, value, places);
                }
                break;
            case 's':
                if ("starts-with".Equals(localName))
                {
                    // The substring to look for comes first and the whole string second. contains
                    // and ends-with use the same order.
                    Oracle.Determinations.Engine.Local.Eval.Expression substring = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression entireString = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionStartsWith(substring, entireString);
                }
                else if ("string-value".Equals(localName))
                {
                    // Unlike the other *-value elements, an empty string-value is allowed and
                    // gives the empty string.
                    String text = StAXUtilities.GetTextData(reader);
                    if (text == null)
                    {
                        text = "";
                    }
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionTextConstant(text);
                }
                else if ("substring".Equals(localName))
                {
                    // Children are read as target, begin and length.
                    Oracle.Determinations.Engine.Local.Eval.Expression target = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression begin = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression length = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionSubstring(target, begin, length);
                }
                else if ("sqrt".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionUnaryNumericCurrency(
                      ExpressionUnaryNumericCurrency.SQRT, argument);
                }
                else if ("sin".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionUnaryNumeric(ExpressionUnaryNumeric.SIN, argument);
                }
                else if ("scope-for".Equals(localName))
                {
                    // scope-for parses one child as seen from a labeled scope. If the label is on
                    // the context stack, that node is made current for the child and the previous
                    // node is restored afterwards. If it is not, the load continues only when the
                    // label is the global scope id and the target is the global entity. In that
                    // case the global entity is pushed for the child, and the earlier current node
                    // is set back.
                    String concreteEntityName = element.GetAttributeByName(QNAME_TARGET_ENTITY_ID).GetValue();
                    String scopeName = element.GetAttributeByName(QNAME_SCOPE_REF).GetValue();
                    EntityNode node = ctx.FindNodeWithScopeId(scopeName);
                    if (node == null)
                    {
                        LocalEntity globalEntity = (LocalEntity)
                          ctx.GetRulebase().GetGlobalEntity();
                        if (LocalRulebase.IsGlobalScopeId(scopeName) && concreteEntityName.Equals(
                          globalEntity.GetName()))
                        {
                            EntityNode currentNode = ctx.GetCurrentNode();
                            ctx.AddNode(globalEntity);
                            Oracle.Determinations.Engine.Local.Eval.Expression valueOrTable = ParseRuleElement(reader, rule, ctx);
                            ctx.SetCurrentNode(currentNode);
                            StAXUtilities.NextEndTag(reader);
                            return new ExpressionScopeSelect(scopeName,
                              valueOrTable);
                        }
                        // A label that is neither on the stack nor a match for the global entity
                        // stops the load.
                        throw new IllegalArgumentException(MessageFormat.Format("Referenced scope id {0} does not exist in the scope stack", scopeName));
                    }
                    EntityNode currentNode1 = ctx.GetCurrentNode();
                    ctx.SetCurrentNode(node);
                    Oracle.Determinations.Engine.Local.Eval.Expression valueOrTable1 = ParseRuleElement(reader, rule, ctx);
                    ctx.SetCurrentNode(currentNode1);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionScopeSelect(scopeName, valueOrTable1);
                }
                else if ("second-difference".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.SECONDS | ExpressionDateDifference.DIFFERENCE_ABSOLUTE,
                        left, right);
                }
                else if ("second-difference-inclusive".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.SECONDS | ExpressionDateDifference.DIFFERENCE_ABSOLUTE_INCLUSIVE, left, right);
                }
                else if ("second-difference-exclusive".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.SECONDS | ExpressionDateDifference.DIFFERENCE_ABSOLUTE_EXCLUSIVE,
                        left, right);
                }
                break;
            case 't':
                if ("true-value".Equals(localName))
                {
                    StAXUtilities.NextEndTag(reader);
                    return PremiseConstant.TRUE_VALUE;
                }
                else if ("tan".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionUnaryNumeric(ExpressionUnaryNumeric.TAN, argument);
                }
                else if ("trunc".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression value = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression places = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionRoundTrunc(ExpressionRoundTrunc.TRUNCATE, value, places);
                }
                else if ("temporal-after".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    // The temporal comparisons take one child and differ only in the
                    // TemporalCompareType they pass.
                    return new PremiseTemporalCompare(start, TemporalCompareType.GREATER_THAN);
                }
                else if ("temporal-on-or-after".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new PremiseTemporalCompare(start,
                      TemporalCompareType.GREATER_THAN_EQUALS);
                }
                else if ("temporal-before".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new PremiseTemporalCompare(start, TemporalCompareType.LESS_THAN);
                }
                else if ("temporal-on-or-before".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new PremiseTemporalCompare(start,
                      TemporalCompareType.LESS_THAN_EQUALS);
                }
                else if ("temporal-on".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new PremiseTemporalCompare(start, TemporalCompareType.EQUALS);
                }
                else if ("temporal-not-on".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new PremiseTemporalCompare(start, TemporalCompareType.NOT_EQUALS);
                }
                else if ("temporal-consecutive-days".Equals(localName))
                {
                    // Children are read as count, start and end.
                    Oracle.Determinations.Engine.Local.Eval.Expression count = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression end = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionTemporalConsecutiveDays(count, start, end);
                }
                else if ("temporal-always-days".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression count = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression start = count;
                    Oracle.Determinations.Engine.Local.Eval.Expression end = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionTemporalConsecutiveDays(count, start, end);
                }
                else if ("temporal-sometimes-days".Equals(localName))
                {
                    // The count is fixed at 1, so only start and end are read from the XML.
                    Oracle.Determinations.Engine.Local.Eval.Expression one = new ExpressionNumberConstant(1);
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule,ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression end = ParseRuleElement(reader, rule,ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionTemporalConsecutiveDays(one, start, end);
                }
                else if ("temporal-years-since".Equals(localName))
                {
                    // The *-since forms read start, then as-of, and differ only in the unit
                    // constant.
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression asOf = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionTemporalAge(ExpressionTemporalAge.YEARS, start, asOf);
                }
                else if ("temporal-months-since".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression asOf = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionTemporalAge(ExpressionTemporalAge.MONTHS, start, asOf);
                }
                else if ("temporal-weeks-since".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression asOf = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionTemporalAge(ExpressionTemporalAge.WEEKS, start, asOf);
                }
                else if ("temporal-days-since".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression asOf = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionTemporalAge(ExpressionTemporalAge.DAYS, start, asOf);
                }
                else if ("temporal-hours-since".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression asOf = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionTemporalAge(ExpressionTemporalAge.HOURS, start, asOf);
                }
                else if ("temporal-minutes-since".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression asOf = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionTemporalAge(ExpressionTemporalAge.MINUTES, start, asOf);
                }
                else if ("temporal-seconds-since".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression asOf = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionTemporalAge(ExpressionTemporalAge.SECONDS, start, asOf);
                }
                else if ("temporal-from-start-date".Equals(localName))
                {
                    // Like for, the relationship node is pushed and optionally labeled, then start
                    // and end are parsed against the related entity and the node is popped.
                    String scopeName = GetScopeIdentifier(element);
                    RelationshipRef rel = ParseRelationshipRef(reader, ctx.CurrentEntity(), rule);
                    ctx.AddNode(rel.GetRelationship());
                    if (scopeName != null)
                    {
                        ctx.SetCurrentScopeId(scopeName);
                    }
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression end = ParseRuleElement(reader, rule, ctx);
                    ctx.PopCurrentNode();
                    StAXUtilities.NextEndTag(reader);
                    return ExpressionTemporalSelect.NewTemporalFromStartDate(
                      rel, start, end, scopeName);
                }
                else if ("temporal-from-end-date".Equals(localName))
                {
                    String scopeName = GetScopeIdentifier(element);
                    RelationshipRef rel = ParseRelationshipRef(reader,
                      ctx.CurrentEntity(), rule);
                    ctx.AddNode(rel.GetRelationship());
                    if (scopeName != null)
                    {
                        ctx.SetCurrentScopeId(scopeName);
                    }
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression end = ParseRuleElement(reader, rule, ctx);
                    ctx.PopCurrentNode();
                    StAXUtilities.NextEndTag(reader);
                    return ExpressionTemporalSelect.NewTemporalFromEndDate(rel,
                      start, end, scopeName);
                }
                else if ("temporal-from-range".Equals(localName))
                {
                    String scopeName = GetScopeIdentifier(element);
                    RelationshipRef rel = ParseRelationshipRef(reader,
                      ctx.CurrentEntity(), rule);
                    ctx.AddNode(rel.GetRelationship());
                    if (scopeName != null)
                    {
                        ctx.SetCurrentScopeId(scopeName);
                    }
                    Oracle.Determinations.Engine.Local.Eval.Expression start = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression end = ParseRuleElement(reader, rule, ctx);
                    // temporal-from-range reads a third child after start and end, also in the
                    // relationship's target context.
                    Oracle.Determinations.Engine.Local.Eval.Expression rule1 = ParseRuleElement(reader, rule, ctx);
                    ctx.PopCurrentNode();
                    StAXUtilities.NextEndTag(reader);
                    return ExpressionTemporalSelect.NewTemporalFromRange(rel,
                      start, end, rule1, scopeName);
                }
                else if ("time-of-day-value".Equals(localName))
                {
                    // The text content is required and is parsed as a time of day. An empty
                    // element throws.
                    String timeOfDay = StAXUtilities.GetTextData(reader);
                    if (timeOfDay == null)
                    {
                        throw new IllegalArgumentException(
                          "Expected character data for time-of-day-value");
                    }
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionTimeOfDayConstant(Oracle.Determinations.Engine.Util.HaleyDateFormat.ParseTime(
                      timeOfDay));
                }
                else if ("time-of-day".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionCastToTimeOfDay(argument);
                }
                else if ("temporal-is-weekday".Equals(localName))
                {
                    // Children are read as day of week, then a list of days to skip.
                    Oracle.Determinations.Engine.Local.Eval.Expression dayOfWeek = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression skippedDaysList = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionTemporalIsWeekday(dayOfWeek,
                      skippedDaysList);
                }
                else if ("temporal-once-per-month".Equals(localName))
                {
                    // Children are read as day of month, the skip list, then a date.
                    Oracle.Determinations.Engine.Local.Eval.Expression dayOfMonth = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression skippedDaysList = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression date = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionTemporalOncePerMonth(dayOfMonth,
                      skippedDaysList, date);
                }
                else if ("text".Equals(localName))
                {
                    // text builds the same concatenation as the concatenate element.
                    Oracle.Determinations.Engine.Local.Eval.Expression[] strings =
                      ParseChildElements(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionConcatenate(strings);
                }
                break;
            case 'u':
                if ("uncertain-value".Equals(localName))
                {
                    StAXUtilities.NextEndTag(reader);
                    // uncertain-value returns a shared instance and takes no children.
                    return ExpressionUncertain.INSTANCE;
                }
                else if ("uncertain".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new PremiseUncertain(argument);
                }
                else if ("unknown".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new PremiseUnknown(argument);
                }
                break;
            case 'v':
                if ("value-at".Equals(localName))
                {
                    // The index comes first, then the table expression.
                    Oracle.Determinations.Engine.Local.Eval.Expression index = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression tableExpression = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionValueAt(index, tableExpression);
                }
                break;
            case 'w':
                if ("weekday-count".Equals(localName))
                {
                    // Children are read as begin date, then end date.
                    Oracle.Determinations.Engine.Local.Eval.Expression beginDate = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression endDate = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionWeekdayCount( beginDate, endDate);
                }
                else if ("week-difference".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule,ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule,ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.WEEKS | ExpressionDateDifference.DIFFERENCE_ABSOLUTE, left,
                      right);
                }
                else if ("week-difference-inclusive".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule,ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule,ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.WEEKS | ExpressionDateDifference.DIFFERENCE_ABSOLUTE_INCLUSIVE,
                            left, right);
                }
                else if ("week-difference-exclusive".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule,ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule,ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.WEEKS | ExpressionDateDifference.DIFFERENCE_ABSOLUTE_EXCLUSIVE,
                            left, right);
                }
                else if ("when-next".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression condition = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression date = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    // when-next and when-last share a layout of condition then date. The flag is
                    // false for next and true for last.
                    return new ExpressionWhen(condition, date, false);
                }
                else if ("when-last".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression condition = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression date = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionWhen(condition, date, true);
                }
                break;
            case 'x':
                if ("xy".Equals(localName))
                {
                    // x is the base and y the exponent.
                    Oracle.Determinations.Engine.Local.Eval.Expression x = ParseRuleElement(reader, rule, ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression y = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionPower(x, y);
                }
                break;
            case 'y':
                if ("year-start".Equals(localName))
                {
                    // Each name test here returns from its own branch, so the if statements that
                    // follow behave exactly like an else-if chain.
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionUnaryDate(ExpressionUnaryDate.YEAR_START, argument);
                }
                if ("year-end".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression argument = ParseRuleElement(reader, rule, ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionUnaryDate(ExpressionUnaryDate.YEAR_END, argument);
                }
                if ("year-difference".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule,ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule,ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.YEARS | ExpressionDateDifference.DIFFERENCE_ABSOLUTE,
                            left, right);
                }
                else if ("year-difference-inclusive".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule,ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule,ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.YEARS | ExpressionDateDifference.DIFFERENCE_ABSOLUTE_INCLUSIVE, left, right);
                }
                else if ("year-difference-exclusive".Equals(localName))
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression left = ParseRuleElement(reader, rule,ctx);
                    Oracle.Determinations.Engine.Local.Eval.Expression right = ParseRuleElement(reader, rule,ctx);
                    StAXUtilities.NextEndTag(reader);
                    return new ExpressionDateDifference(ExpressionDateDifference.YEARS | ExpressionDateDifference.DIFFERENCE_ABSOLUTE_EXCLUSIVE,
                            left, right);
                }
                break;
            default:
                // Reached for a name whose first letter begins no group, such as one starting with
                // 'b' or 'z'.
                throw new IllegalArgumentException("Unknown expression element "
                                                 + localName);
            }
            // Reached when the first letter matched a group but no name in that group did.
            throw new IllegalArgumentException("Unhandled rulebase item "
                                             + localName);
        }

        /// <summary>
        /// Reads the relationship child that every relationship-scoped expression starts with. The
        /// relationship is looked up by id on relEntity. Its source must be that same object, and
        /// its target's name must equal target-entity-id. Silent and invisible flags follow the
        /// first-match precedence of ParseSilentInvisibleRel, with the relationship's declared
        /// expressions used when no flag is set.
        /// </summary>
        private static RelationshipRef ParseRelationshipRef(XMLEventReader reader, Entity relEntity, AbstractRule rule)
        {
            StartElement relationshipElement = StAXUtilities
              .NextStartTag(reader);
            if (!"relationship".Equals(
              relationshipElement.GetName().GetLocalPart()))
            {
                throw new IllegalArgumentException(
                  "Expected relationship element here, got "
                  + relationshipElement.GetName());
            }
            String relationshipIdentifier = relationshipElement
              .GetAttributeByName(QNAME_RELATIONSHIP_ID).GetValue();
            String targetEntityIdentifier = relationshipElement
              .GetAttributeByName(QNAME_TARGET_ENTITY_ID).GetValue();
            LocalRelationship relationship =
              (LocalRelationship)relEntity
                .GetRelationship(relationshipIdentifier);
            if (relationship == null)
            {
                throw new IllegalArgumentException(
                  "Relationship is missing: " + relationshipIdentifier);
            }
            // A reference comparison: the relationship found by id must have exactly this entity
            // object as its source, or loading stops.
            if (!Object.ReferenceEquals(relEntity, relationship.GetSourceEntity()))
            {
                throw new IllegalArgumentException(
                  "Relationship source entity does not match expression source entity");
            }
            if (!targetEntityIdentifier.Equals(relationship
              .GetTargetEntity().GetName()))
            {
                throw new IllegalArgumentException(
                  "Target entity name does not match relationship's target entity");
            }
            RelationshipRef ref1 = new RelationshipRef(relationship);
            Oracle.Determinations.Engine.Local.Eval.Expression silent;
            if (relationshipElement
              .GetAttributeByName(QNAME_SILENT) != null)
            {
                silent = PremiseConstant.TRUE_VALUE;
            }
            else if (relationshipElement
              .GetAttributeByName(QNAME_SILENT_IF_UNKNOWN) != null)
            {
                silent = new PremiseUnknown(ref1);
            }
            else if (relationshipElement
              .GetAttributeByName(QNAME_SILENT_IF_KNOWN) != null)
            {
                silent = new PremiseKnown(ref1);
            }
            else
            {
                // No silent flag on this element means the relationship's own declared silent
                // expression, possibly null, is used.
                silent = relationship.GetSilentExpression();
            }
            Oracle.Determinations.Engine.Local.Eval.Expression invisible;
            if (relationshipElement
              .GetAttributeByName(QNAME_INVISIBLE) != null)
            {
                invisible = PremiseConstant.TRUE_VALUE;
            }
            else if (relationshipElement
              .GetAttributeByName(QNAME_INVISIBLE_IF_UNKNOWN) != null)
            {
                invisible = new PremiseUnknown(ref1);
            }
            else if (relationshipElement
              .GetAttributeByName(QNAME_INVISIBLE_IF_KNOWN) != null)
            {
                invisible = new PremiseKnown(ref1);
            }
            else
            {
                invisible = relationship.GetInvisibleExpression();
            }
            // Consumes the relationship element's closing tag, so the caller's next
            // ParseRuleElement call reads the sibling that follows, such as a predicate or value.
            StAXUtilities.NextEndTag(reader);
            // The plain reference is returned when neither expression is set. Otherwise a new
            // reference carries both.
            if ((invisible == null) && (silent == null))
            {
                return ref1;
            }
            return new RelationshipRef(relationship, silent, invisible);
        }

        /// <summary>
        /// Reads a scope-ref child and returns its id. The id must name a node on the context
        /// stack; the global scope id is not accepted here. The element's closing tag is consumed
        /// before returning.
        /// </summary>
        private static String ParseScopeRef(XMLEventReader reader, EntityContext ctx)
        {
            StartElement scopeRefElement = StAXUtilities.NextStartTag(reader);
            if (!"scope-ref".Equals(
              scopeRefElement.GetName().GetLocalPart()))
            {
                throw new IllegalArgumentException(
                  "Expected scope-ref element here, got "
                  + scopeRefElement.GetName());
            }
            String idValue = scopeRefElement.GetAttributeByName(QNAME_ID).GetValue();
            if (ctx.FindNodeWithScopeId(idValue) == null)
            {
                throw new IllegalArgumentException(
                  "Scope-ref element refers to an unknown scope id "
                  + idValue);
            }
            StAXUtilities.NextEndTag(reader);
            return idValue;
        }

        /// <summary>
        /// Returns null when scope-id is absent. Callers then skip SetCurrentScopeId and pass the
        /// null on to the expression they build.
        /// </summary>
        static String GetScopeIdentifier(StartElement element)
        {
            RBAttr scopeIdAttr = element.GetAttributeByName(QNAME_SCOPE_ID);
            if (scopeIdAttr == null)
            {
                return null;
            }
            return scopeIdAttr.GetValue();
        }

        /// <summary>
        /// Collects every child expression up to the parent's closing tag. Events that are not
        /// elements, such as whitespace text, are consumed and skipped. Each start element is
        /// parsed fully, closing tag included, by ParseRuleElement. The parent's closing tag is
        /// only peeked, so callers must consume it. For example, a plus element with three
        /// expression children returns three operands in document order.
        /// </summary>
        private Oracle.Determinations.Engine.Local.Eval.Expression[] ParseChildElements(XMLEventReader reader, AbstractRule rule,
            EntityContext ctx)
        {
            List operandList = new ArrayList(5);
            for (XMLEvent peeker = reader.Peek(); !peeker.IsEndElement(); peeker = reader.Peek())
            {
                if (peeker.IsStartElement())
                {
                    Oracle.Determinations.Engine.Local.Eval.Expression operand = ParseRuleElement(reader, rule, ctx);
                    operandList.Add(operand);
                }
                else
                {
                    reader.NextEvent();
                }
            }
            Oracle.Determinations.Engine.Local.Eval.Expression[] operandArray = new Oracle.Determinations.Engine.Local.Eval.Expression[operandList
              .Size()];
            operandList.ToArray(operandArray);
            return operandArray;
        }

        /// <summary>
        /// Must be called before Load. LoadRulebase does this on every new loader.
        /// </summary>
        internal void SetCustomFunctions(Map customFunctions)
        {
           m_CustomFunctions = customFunctions;
        }
        
        /// <summary>
        /// Every non-global entity must have a parent and a containing relationship. Together these
        /// mean that every entity is the target of exactly one containment relationship, since
        /// ParseRelationship rejects a second one. A failure throws IllegalStateException with the
        /// entity name.
        /// </summary>
        internal static void VerifyEntityHierarchy(LocalRulebase rulebase)
        {
            List entities = rulebase.GetEntities();
            for (int i = 0; i < entities.Size(); i++)
            {
                LocalEntity entity = (LocalEntity)entities.Get(i);
                if (!entity.IsGlobal())
                {
                    if (entity.GetParentEntity() == null)
                    {
                        throw new IllegalStateException(
                          "Incorrectly defined entity hierarchy - entity "
                          + entity.GetName()
                          + " has no parent entity");
                    }
                    if (entity.GetContainingRelationship() == null)
                    {
                        throw new IllegalStateException(
                          "Incorrectly defined entity hierarchy - entity "
                          + entity.GetName()
                          + " has no containment relationship");
                    }
                }
            }
        }

        /// <summary>
        /// Every relationship that reports itself as inferred must have a proving rule, such as one
        /// added by a conclude-rel element. Every relationship of every entity is checked.
        /// </summary>
        static void VerifyInferedRelationships(LocalRulebase rulebase)
        {
            List entities = rulebase.GetEntities();
            for (int i = 0; i < entities.Size(); i++)
            {
                LocalEntity entity = (LocalEntity)entities.Get(i);
                List relationships = entity.GetRelationships();
                for (int j = 0; j < relationships.Size(); j++)
                {
                    LocalRelationship relationship = (LocalRelationship)relationships.Get(j);
                    if (relationship.IsInferred()
                      && relationship.GetProvingRule() == null)
                    {
                        throw new XMLStreamException(
                          "Invalid inferred relationship, expected a proving rule: "
                          + relationship.GetName());
                    }
                }
            }
        }

        /// <summary>
        /// Every relationship in the rulebase must have a symmetric partner, or loading stops with
        /// the relationship's name.
        /// </summary>
        static void VerifyRelationshipPairs(LocalRulebase rulebase)
        {
            List relationships = rulebase.GetRelationships();
            for (int i = 0; i < relationships.Size(); i++)
            {
                LocalRelationship relationship = (LocalRelationship) relationships.Get(i);
                if (relationship.GetSymmetricRelationship() == null)
                {
                    throw new XMLStreamException(
                      "Invalid inferred relationship, no symmetric relationship defined: "
                      + relationship.GetName());
                }
            }
        }

        /// <summary>
        /// Opens the file and loads with an empty custom function map, so named custom functions
        /// cannot resolve. IOExceptions are rethrown as RulebaseLoadException with the absolute
        /// path. The stream is closed in the finally block, and errors from closing it are ignored.
        /// </summary>
        public static LocalRulebase LoadFromXml(File path)
        {
            FileInputStream stream = null;
            try 
            {
                stream = new FileInputStream(path);
                return LoadFromXml(stream, new HashMap());
            } 
            catch (IOException e)
            {
                throw new RulebaseLoadException(
                  "Can't load rulebase xml file from '" 
                  + path.GetAbsolutePath() + "': " + e.Message, e);
            }
            finally
            {
                if (stream != null)
                {
                    try
                    {
                        stream.Close();
                    }
                    catch(IOException)
                    {
                    }
                }
            }
        }

        /**
         * Loads a rulebase from an XML source, which is supplied as an InputStream.
         * 
         * @param stream
         *          The InputStream containing the Rulebase XML.
         * @param customFunctions
         *          The Map containing custom function references
         * @return the Assembled LocalRulebase
         * @throws RulebaseLoadException
         */
        public static LocalRulebase LoadFromXml(InputStream stream, Map customFunctions)
        {
            // A new factory is created for each call, with external entity support turned off
            // before the reader is created. The caller's stream is wrapped in a buffer of
            // BUFFER_SIZE bytes.
            XMLInputFactory xmlif = XMLInputFactory.NewInstance();
            xmlif.SetProperty("javax.xml.stream.isSupportingExternalEntities", Oracle.Determinations.Masquerade.Lang.Boolean.FALSE);
            BufferedInputStream bufStream = new BufferedInputStream(stream, BUFFER_SIZE);
            try
            {
                XMLEventReader parser = xmlif.CreateXMLEventReader(bufStream);
                return LoadRulebase(parser, customFunctions);
            }
            catch (XMLStreamException e)
            {
                throw new RulebaseLoadException("Caught " + e.GetType()
                                                + ": " + e.Message);
            }
            finally
            {
                // The buffered wrapper is closed whether loading succeeded or failed. A failure
                // while closing is ignored, so it cannot hide the result or the original
                // exception.
                try
                {
                    bufStream.Close();
                }
                catch (IOException)
                {
                }
            }
        }

        /**
         * Loads a rulebase from an XML-IO event reader, using a specified custom function map.
         * 
         * @param reader
         *          The XML-IO reader.
         * @param customFunctions
         *          A Map of customFunctionName to CustomFunctionDeclaration.
         *          
         * @return A LocalRulebase that presumably matches the content of the XML-IO reader.
         */
        public static LocalRulebase LoadRulebase(XMLEventReader reader, Map customFunctions)
        {
            // A new loader for each call keeps custom function maps from separate loads apart.
            // XMLStreamException and IllegalArgumentException are both rethrown as
            // RulebaseLoadException. For example, an unknown entity id gives "Error in rulebase:
            // Unknown entity person". Other exception types pass through unchanged.
            try {
                RulebaseCoreLoader rbLoader = new RulebaseCoreLoader();
                rbLoader.SetCustomFunctions(customFunctions);
                return rbLoader.Load(reader);
            }
            catch(XMLStreamException xe) {
                String message = "XML stream exception" + xe.Message;
                throw new RulebaseLoadException(message, xe);
            }
            catch(IllegalArgumentException iae) {
                String message = "Error in rulebase: " + iae.Message;
                throw new RulebaseLoadException(message, iae);
            }
        }
    }
}
