/*
 * Checks that a module's published XML interface (the child) still matches the interface a caller
 * expects (the parent), and throws UnsatisfiedModuleDependencyException at the first difference
 * found. ValidateInterface walks the parent's entities and pairs each one with a child entity by
 * 'ref' or 'id'. It compares key fields of each pair, passes the pair to the attribute check, and
 * passes the entity's outgoing relationships to the relationship check. A count mismatch or an
 * element with no partner goes to one of the Report methods, which list names from both sides and
 * always throw. Nothing is returned on success.
 */
using Oracle.Determinations.Engine.Exceptions;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Util.Xml.Dom;

namespace Oracle.Determinations.Engine.Local.Modules
{
    /// <summary> 
    /// This class validates that one XML interface is compatible with another. 
    /// </summary> 
    internal static class ModuleValidator
    {
        /// <summary> 
        /// Validates that the child interface can is compatible with the parent interface. 
        /// </summary> 
        /// <param name="parentIntf">the interface expected by the caller</param> 
        /// <param name="childIntf">the interface provided by the callee</param> 
        /// <exception cref="DeterminationsEngineException">if either interface is in an invalid format</exception> 
        /// <exception cref="UnsatisfiedModuleDependencyException">if these interfaces don't match up</exception> 
        public static void ValidateInterface(XmlDocument parentIntf, XmlDocument childIntf, string moduleName)
        {
            // Only elements at these fixed paths under /root take part in the comparison.
            List parentEnts = parentIntf.SelectElements("/root/entities/entity");
            List childEnts = childIntf.SelectElements("/root/entities/entity");

            List parentRels = parentIntf.SelectElements("/root/relationships/relationship");
            List childRels = childIntf.SelectElements("/root/relationships/relationship");

            // Counts are compared before any pairing. The report always throws, so the loop below
            // runs only when both sides declare the same number of entities.
            if (parentEnts.Size() != childEnts.Size())
            {
                ReportUnexpectedEntities(parentEnts, childEnts, moduleName);
            }

            // Compares relationship totals across the whole document. Per-entity counts are
            // checked again for each entity pair in ValidateRulebaseRelationships.
            if (parentRels.Size() != childRels.Size())
            {
                ReportUnexpectedRelationships(parentRels, childRels, moduleName);
            }

            Iterator iter = parentEnts.Iterator();
            while (iter.HasNext())
            {
                XmlElement parentEntity = (XmlElement)iter.Next();
                string parentEntityId;
                XmlElement childEntity;

                // A parent entity with 'ref' is paired only with a child whose 'ref' has the same
                // value, and an entity without 'ref' is paired by 'id'. A reference on one side
                // therefore never pairs with a declaration on the other.
                bool isReference = parentEntity.HasAttribute("ref");

                if (isReference)
                {
                    parentEntityId = parentEntity.GetAttribute("ref");
                    childEntity = FindXmlElementByAttribute(childEnts, "ref", parentEntityId);
                }
                else
                {
                    parentEntityId = parentEntity.GetAttribute("id");
                    childEntity = FindXmlElementByAttribute(childEnts, "id", parentEntityId);
                }

                // Equal counts but no partner means the sets differ. Example: parent {A, B} and
                // child {A, C}; the report names B as missing and C as unexpected, then throws.
                if (childEntity == null)
                {
                    ReportUnexpectedEntities(parentEnts, childEnts, moduleName);
                }

                else if (!isReference)
                {
                    // Identity fields are compared only for declared entities. For a 'ref' entity
                    // these fields are skipped, but its attributes and relationships below are
                    // still checked.
                    if (!MatchXmlAttribute(parentEntity, childEntity, "name") ||
                        !MatchXmlAttribute(parentEntity, childEntity, "public-id") ||
                        !MatchXmlAttribute(parentEntity, childEntity, "containment-relationship-id") ||
                        !MatchXmlAttribute(parentEntity, childEntity, "containment-parent-id") ||
                        !MatchXmlAttribute(parentEntity, childEntity, "is-base"))
                    {
                        string entityName = parentEntity.GetAttribute("name");

                        // The message names the entity by the parent's 'name', whichever of the
                        // five fields differed.
                        throw new UnsatisfiedModuleDependencyException(
                            moduleName,
                            "the provided interface does not match the expected interface. The following " +
                            "entity has changed: " + entityName + ". You may need to update any rulebase or " + 
                            "module that relies on this module.");
                    }
                }
                // Reached only with a non-null childEntity, because every failure above throws.
                ValidateRulebaseAttributes(parentEntity, childEntity, moduleName);
                // Both sides are filtered by the value that paired the entities, so each list
                // holds the relationships whose 'source' names this entity.
                List parentRulebaseRels = FilterListByXmlAttribute(parentRels, "source", parentEntityId);
                List childRulebaseRels = FilterListByXmlAttribute(childRels, "source", parentEntityId);
                ValidateRulebaseRelationships(parentRulebaseRels, childRulebaseRels, moduleName);
            }
        }

        /// <summary>
        /// Builds two comma-separated name lists using the same ref/id pairing as
        /// ValidateInterface. Parent entities with no child partner are missing, and child entities
        /// with no parent partner are unexpected. It throws in every case, and picks the message by
        /// which lists are empty: nothing missing gives the 'unexpected' message; otherwise nothing
        /// unexpected gives the 'missing' message; otherwise both lists appear.
        /// </summary>
        private static void ReportUnexpectedEntities(List parentEnts, List childEnts, string moduleName)
        {
            // If here, we didn't have a 1-1 match on entities. Let's report on 
            // what's missing or unexpected. 

            StringBuffer missingEntities = new StringBuffer();
            StringBuffer unexpectedEntities = new StringBuffer();

            Iterator i = parentEnts.Iterator();
            while (i.HasNext())
            {
                XmlElement parentEntity = (XmlElement)i.Next();
                string entityName = parentEntity.GetAttribute("name");
                string parentEntityId;

                XmlElement childEntity = null;
                bool isReference = parentEntity.HasAttribute("ref");

                if (isReference)
                {
                    parentEntityId = parentEntity.GetAttribute("ref");
                    childEntity = FindXmlElementByAttribute(childEnts, "ref", parentEntityId);
                }
                else
                {
                    parentEntityId = parentEntity.GetAttribute("id");
                    childEntity = FindXmlElementByAttribute(childEnts, "id", parentEntityId);
                }

                if (childEntity == null)
                {
                    // A separator goes in only after the first name, so "A, B" never starts with a
                    // comma.
                    if (missingEntities.Length > 0)
                    {
                        missingEntities.Append(", ");
                    }
                    missingEntities.Append(entityName);
                }
            }

            Iterator j = childEnts.Iterator();
            while (j.HasNext())
            {
                XmlElement childEntity = (XmlElement)j.Next();
                XmlElement parentEntity = null;
                string childEntityId;
                // Names come from the 'name' attribute even for 'ref' entities.
                string entityName = childEntity.GetAttribute("name");

                if (childEntity.HasAttribute("ref"))
                {
                    childEntityId = childEntity.GetAttribute("ref");
                    parentEntity = FindXmlElementByAttribute(parentEnts, "ref", childEntityId);
                }
                else
                {
                    childEntityId = childEntity.GetAttribute("id");
                    parentEntity = FindXmlElementByAttribute(parentEnts, "id", childEntityId);
                }

                if (parentEntity == null)
                {
                    if (unexpectedEntities.Length > 0)
                    {
                        unexpectedEntities.Append(", ");
                    }
                    unexpectedEntities.Append(entityName);
                }
            }

            // Checked first, so when neither list gains a name (as happens when counts differ only
            // through repeated ids), the 'unexpected' message is thrown with an empty list.
            if (missingEntities.Length == 0)
            {
                throw new UnsatisfiedModuleDependencyException(
                    moduleName,
                    "the provided interface does not match the expected interface. The following entities are unexpected: " +
                    unexpectedEntities.ToString() + ". You may need to update any rulebase or module that relies on this module.");
            }
            else if (unexpectedEntities.Length == 0)
            {
                throw new UnsatisfiedModuleDependencyException(
                    moduleName,
                    "the provided interface does not match the expected interface. The following entities are missing: " +
                    missingEntities.ToString() + ". You may need to update any rulebase or module that relies on this module.");
            }

            throw new UnsatisfiedModuleDependencyException(
                moduleName,
                "the provided interface does not match the expected interface. The following entities are missing: " + 
                missingEntities.ToString() + "; the following entities are unexpected: " + 
                unexpectedEntities.ToString() + ". You may need to update any rulebase or module that relies on this module.");
        }

        /// <summary>
        /// Compares the relationships whose source is one matched entity. A count difference or a
        /// relationship with no 'public-id' partner is sent to ReportUnexpectedRelationships.
        /// Otherwise nine attributes of each pair must be equal.
        /// </summary>
        private static void ValidateRulebaseRelationships(List parentEntRels, List childEntRels, string moduleName)
        {
            if (parentEntRels.Size() != childEntRels.Size())
            {
                ReportUnexpectedRelationships(parentEntRels, childEntRels, moduleName);
            }

            Iterator i = parentEntRels.Iterator();
            while (i.HasNext())
            {
                XmlElement parentEntRel = (XmlElement)i.Next();
                string parentEntRelPublicId = parentEntRel.GetAttribute("public-id");
                XmlElement childEntRel = 
                    FindXmlElementByAttribute(childEntRels, "public-id", parentEntRelPublicId);

                // ReportUnexpectedRelationships always throws, so the comparison below never runs
                // with a null childEntRel.
                if (childEntRel == null)
                {
                    ReportUnexpectedRelationships(parentEntRels, childEntRels, moduleName);
                }

                // 'public-id' is compared again although it was the lookup key. The first
                // differing attribute ends the chain, and the message names the relationship by
                // the parent's 'text'.
                if (!MatchXmlAttribute(parentEntRel, childEntRel, "public-id") ||
                    !MatchXmlAttribute(parentEntRel, childEntRel, "reverse-public-id") ||
                    !MatchXmlAttribute(parentEntRel, childEntRel, "text") ||
                    !MatchXmlAttribute(parentEntRel, childEntRel, "reverse-text") ||
                    !MatchXmlAttribute(parentEntRel, childEntRel, "source") ||
                    !MatchXmlAttribute(parentEntRel, childEntRel, "target") ||
                    !MatchXmlAttribute(parentEntRel, childEntRel, "type") ||
                    !MatchXmlAttribute(parentEntRel, childEntRel, "is-containment") ||
                    !MatchXmlAttribute(parentEntRel, childEntRel, "is-base"))
                {
                    string relationshipText = parentEntRel.GetAttribute("text");

                    throw new UnsatisfiedModuleDependencyException(
                        moduleName,
                        "the provided interface does not match the expected interface. The following " +
                        "relationship has changed: " + relationshipText + ". You may need to update any rulebase or " + 
                        "module that relies on this module.");
                }
            }
        }

        /// <summary>
        /// Uses the same missing/unexpected scheme as ReportUnexpectedEntities, but pairs by
        /// 'public-id' and lists each relationship's 'text'. It is called with the whole-document
        /// lists or with one entity's filtered lists, and every branch throws.
        /// </summary>
        private static void ReportUnexpectedRelationships(List parentRels, List childRels, string moduleName)
        {
            // If here, we didn't have a 1-1 match on rulebase relationships. let's report on 
            // what's missing or unexpected. 

            StringBuffer missingRelationships = new StringBuffer();
            StringBuffer unexpectedRelationships = new StringBuffer();

            Iterator i = parentRels.Iterator();
            while (i.HasNext())
            {
                XmlElement parentRel = (XmlElement)i.Next();

                string relText = parentRel.GetAttribute("text");
                string relPublicId = parentRel.GetAttribute("public-id");

                XmlElement childRel = FindXmlElementByAttribute(childRels, "public-id", relPublicId);

                if (childRel == null)
                {
                    if (missingRelationships.Length > 0)
                    {
                        missingRelationships.Append(", ");
                    }
                    missingRelationships.Append(relText);
                }
            }

            Iterator j = childRels.Iterator();
            while (j.HasNext())
            {
                XmlElement childRel = (XmlElement)j.Next();

                string relText = childRel.GetAttribute("text");
                string relPublicId = childRel.GetAttribute("public-id");

                XmlElement parentRel = FindXmlElementByAttribute(parentRels, "public-id", relPublicId);

                if (parentRel == null)
                {
                    if (unexpectedRelationships.Length > 0)
                    {
                        unexpectedRelationships.Append(", ");
                    }
                    unexpectedRelationships.Append(relText);
                }
            }

            if (missingRelationships.Length == 0)
            {
                throw new UnsatisfiedModuleDependencyException(
                    moduleName,
                    "the provided interface does not match the expected interface. The following " +
                    "relationships are unexpected: " + unexpectedRelationships.ToString() + ". You may need to " + 
                    "update any rulebase or module that relies on this module.");
            }
            else if (unexpectedRelationships.Length == 0)
            {
                throw new UnsatisfiedModuleDependencyException(
                    moduleName,
                    "the provided interface does not match the expected interface. The following " +
                    "relationships are missing: " + missingRelationships.ToString() + ". You may need to " + 
                    "update any rulebase or module that relies on this module.");
            }

            throw new UnsatisfiedModuleDependencyException(
                moduleName,
                "the provided interface does not match the expected interface. The following " +
                "relationships are missing: " + missingRelationships.ToString() + 
                "; the following relationships are unexpected: " + unexpectedRelationships.ToString() + 
                ". You may need to " + 
                "update any rulebase or module that relies on this module.");
        }

        /// <summary>
        /// Pairs the attribute elements of two matched entities by 'public-name'. It then checks,
        /// in order, 'is-base', 'type' and the inner text of text/base. Because of this order, a
        /// change to both base status and type is reported as a base/inferred change.
        /// </summary>
        private static void ValidateRulebaseAttributes(XmlElement parentEntity, XmlElement childEntity, string moduleName)
        {
            List parentAttrs = parentEntity.GetElementsByTagName("attribute");
            List childAttrs = childEntity.GetElementsByTagName("attribute");

            // Quick sanity check on number of attributes. 

            if (parentAttrs.Size() != childAttrs.Size())
            {
                // Throws, so the loop only runs when the attribute counts agree.
                ReportUnexpectedAttributes(parentAttrs, childAttrs, moduleName);
            }

            Iterator iter = parentAttrs.Iterator();
            while (iter.HasNext())
            {
                XmlElement parentAttr = (XmlElement)iter.Next();
                string parentAttrPublicName = parentAttr.GetAttribute("public-name");
                XmlElement childAttr = 
                    FindXmlElementByAttribute(childAttrs, "public-name", parentAttrPublicName);

                // The report always throws, so childAttr is non-null from here on.
                if (childAttr == null)
                {
                    ReportUnexpectedAttributes(parentAttrs, childAttrs, moduleName);
                }

                // At this point, we have the two attributes we need to compare. 

                if (!MatchXmlAttribute(parentAttr, childAttr, "is-base"))
                {
                    throw new UnsatisfiedModuleDependencyException(
                        moduleName,
                        "the provided interface does not match the expected interface. The following " +
                        "attribute has changed its base/inferred status: "
                        + parentAttrPublicName + ". You may need to update any rulebase or " + 
                        "module that relies on this module.");
                }

                if (!MatchXmlAttribute(parentAttr, childAttr, "type"))
                {
                    throw new UnsatisfiedModuleDependencyException(
                        moduleName,
                        "the provided interface does not match the expected interface. The following " +
                        "attribute has changed its type: " + parentAttrPublicName + 
                        ". You may need to update any rulebase or " + 
                        "module that relies on this module.");
                }

                // The two inner texts are compared as plain strings with Equals, so any difference
                // in characters or case counts as a change.
                string parentAttrValueType = parentAttr.SelectSingleElement("text/base").GetInnerText();
                string childAttrValueType = childAttr.SelectSingleElement("text/base").GetInnerText();

                if (!parentAttrValueType.Equals(childAttrValueType))
                {
                    throw new UnsatisfiedModuleDependencyException(
                        moduleName,
                        "the provided interface does not match the expected interface. The following " +
                        "attribute has changed: " + parentAttrPublicName + 
                        ". You may need to update any rulebase or " + 
                        "module that relies on this module.");
                }
            }

            return;
        }

        /// <summary>
        /// Lists the public names of attributes with no partner on the other side. It throws with a
        /// message chosen the same way as for entities and relationships: unexpected-only,
        /// missing-only, or both.
        /// </summary>
        private static void ReportUnexpectedAttributes(List parentAttrs, List childAttrs, string moduleName)
        {
            // If here, we didn't have a 1-1 match on rulebase attributes. let's report on 
            // what's missing or unexpected. 

            StringBuffer missingAttributes = new StringBuffer();
            StringBuffer unexpectedAttributes = new StringBuffer();

            Iterator i = parentAttrs.Iterator();
            while (i.HasNext())
            {
                XmlElement parentAttr = (XmlElement)i.Next();
                string parentAttrPublicName = parentAttr.GetAttribute("public-name");
                XmlElement childAttr = 
                    FindXmlElementByAttribute(childAttrs, "public-name", parentAttrPublicName);

                if (childAttr == null)
                {
                    if (missingAttributes.Length > 0)
                    {
                        missingAttributes.Append(", ");
                    }
                    missingAttributes.Append(parentAttrPublicName);
                }
            }

            Iterator j = childAttrs.Iterator();
            while (j.HasNext())
            {
                XmlElement childAttr = (XmlElement)j.Next();
                string childAttrPublicName = childAttr.GetAttribute("public-name");
                XmlElement parentAttr = 
                    FindXmlElementByAttribute(parentAttrs, "public-name", childAttrPublicName);

                if (parentAttr == null)
                {
                    if (unexpectedAttributes.Length > 0)
                    {
                        unexpectedAttributes.Append(", ");
                    }
                    unexpectedAttributes.Append(childAttrPublicName);
                }
            }

            if (missingAttributes.Length == 0)
            {
                throw new UnsatisfiedModuleDependencyException(
                    moduleName,
                    "the provided interface does not match the expected interface. The following attributes are unexpected: " + 
                    unexpectedAttributes.ToString() + ". You may need to update any rulebase or " + 
                    "module that relies on this module.");
            }
            else if (unexpectedAttributes.Length == 0)
            {
                throw new UnsatisfiedModuleDependencyException(
                    moduleName,
                    "the provided interface does not match the expected interface. The following " +
                    "attributes are missing: " + missingAttributes.ToString() + ". You may need to " + 
                    "update any rulebase or module that relies on this module.");
            }

            throw new UnsatisfiedModuleDependencyException(
                moduleName,
                "the provided interface does not match the expected interface. The following " +
                "attributes are missing: " + missingAttributes.ToString() + "; the following " +
                "attributes are unexpected: " + unexpectedAttributes.ToString() + ". You may need to " + 
                "update any rulebase or module that relies on this module.");
        }

        /// <summary>
        /// Returns a new list of the elements whose attrName value equals attrValue, kept in their
        /// original order; the input list is not changed.
        /// </summary>
        private static List FilterListByXmlAttribute(List list, string attrName, string attrValue)
        {
            List filteredList = new ArrayList();

            Iterator iter = list.Iterator();
            while (iter.HasNext())
            {
                XmlElement elem = (XmlElement)iter.Next();
                if (elem.GetAttribute(attrName).Equals(attrValue))
                {
                    filteredList.Add(elem);
                }
            }

            return filteredList;
        }

        /// <summary>
        /// Compares one named attribute on two elements with string Equals. It is internal rather
        /// than private, so other types in the assembly can call it.
        /// </summary>
        internal static bool MatchXmlAttribute(XmlElement elem1, XmlElement elem2, string attrName)
        {
            string attr1 = elem1.GetAttribute(attrName);
            return elem2.GetAttribute(attrName).Equals(attr1);
        }

        /// <summary>
        /// A linear scan that returns the first element whose attribute equals attrVal, or null.
        /// With duplicate values, later elements are never returned, and each pairing above costs a
        /// full pass over the other list.
        /// </summary>
        private static XmlElement FindXmlElementByAttribute(List elemList, string attrName, string attrVal)
        {
            Iterator i = elemList.Iterator();
            while (i.HasNext())
            {
                XmlElement elem = (XmlElement)i.Next();
                if (elem.GetAttribute(attrName).Equals(attrVal))
                {
                    return elem;
                }
            }
            return null;
        }
    }
}
