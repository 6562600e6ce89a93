/*
 * Builds a fresh rulebase core XML document from a virtual model. It copies the root module's
 * region and compile version onto a new rulebase element. It then imports each entity, attribute
 * and relationship element from its master module and renames it to the model's names. Finally it
 * appends the rules of the root module and of every module it depends on. Rule elements are
 * imported whole and walked recursively, so that entity, attribute and relationship references
 * written in module-local ids are rewritten to model names. Any reference that is not found in its
 * module stops the build with a RulebaseLoadException.
 */
using System;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine.Exceptions;
using XmlNode = Oracle.Determinations.Util.Xml.Dom.XmlNode;
using XmlElement = Oracle.Determinations.Util.Xml.Dom.XmlElement;
using XmlDocument = Oracle.Determinations.Util.Xml.Dom.XmlDocument;

namespace Oracle.Determinations.Engine.Local.Modules
{
	/// <summary> Class for manufacturing rulebase core xml from a <code>VirtualRulebaseModel</code>.
	/// 
	/// </summary>
	static class VirtualRulebaseCoreWriter
	{
		/// <summary> Creates the core xml document for a <code>VirtualRulebaseModel</code>.
		/// 
		/// N.B. This method is all static - it doesn't maintain any state
		/// after the method call.
		/// 
		/// </summary>
		/// <param name="vRulebase">the model to write.
		/// </param>
		/// <returns> an <code>XmlDocument</code> containing the new core xml document.
		/// 
		/// </returns>
		internal static XmlDocument CreateRulebaseXmlFile(VirtualRulebaseModel vRulebase)
		{
			Module module = vRulebase.GetRootModule();
			XmlElement oldRootEl = module.GetRulebaseCoreRootElement();
			// The region is read from the root module's existing core element, and the product
			// version also comes only from the root module.
			System.String region = oldRootEl.GetAttribute("region");
			XmlDocument coreDoc = new XmlDocument();
			XmlElement rootEl = coreDoc.AppendChild(coreDoc.CreateElement("rulebase"));
			rootEl.SetAttribute("product-version", module.GetCompileVersion());
			rootEl.SetAttribute("region", region);
			Iterator eIt = vRulebase.GetEntities().Iterator();
			while (eIt.HasNext())
			{
				VirtualModelEntity ent = (VirtualModelEntity)eIt.Next();
				WriteEntity(rootEl, ent);
			}
			Iterator rIt = vRulebase.GetRelationships().Iterator();
			while (rIt.HasNext())
			{
				VirtualModelRelationship rel = (VirtualModelRelationship)rIt.Next();
				WriteRelationship(rootEl, rel);
			}
			WriteRules(rootEl, module, new HashSet());
			return coreDoc;
		}

		private static void WriteEntity(XmlElement entsEl, VirtualModelEntity ent)
		{
			ModuleEntity mEnt = ent.GetMaster();
			// This import passes false where the attribute and relationship imports pass true. The
			// entity's attributes are appended below from the model's own attribute list.
			XmlElement coreEntElement = (XmlElement)entsEl.GetOwnerDocument().ImportNode(mEnt.GetCoreXml(), false);
			entsEl.AppendChildElement(coreEntElement);
			coreEntElement.SetAttribute("name", ent.GetModelName());
			// An empty identifying-attribute name means none is set. Otherwise the attribute's
			// module name is replaced by its model name.
			if (mEnt.GetIdentifyingAttr().Length > 0)
			{
				VirtualModelAttribute iAttr = mEnt.GetAttribute(mEnt.GetIdentifyingAttr()).GetModelAttribute();
				coreEntElement.SetAttribute("identifying-attribute-name", iAttr.GetModelName());
			}
			Iterator attrIt = ent.GetAttributes().Iterator();
			while (attrIt.HasNext())
			{
				VirtualModelAttribute attr = (VirtualModelAttribute)attrIt.Next();
				WriteAttribute(coreEntElement, attr);
			}
		}

		private static void WriteAttribute(XmlElement entEl, VirtualModelAttribute attr)
		{
			ModuleAttribute mAttr = attr.GetMaster();
			XmlElement coreAttrElement = (XmlElement)entEl.GetOwnerDocument().ImportNode(mAttr.GetCoreXml(), true);
			entEl.AppendChildElement(coreAttrElement);
			coreAttrElement.SetAttribute("name", attr.GetModelName());
			// The gender reference is looked up in the attribute's own module entity and written
			// under its model name.
			if (mAttr.GetGenderAttr().Length > 0)
			{
				ModuleAttribute gAttr = mAttr.GetEntity().GetAttribute(mAttr.GetGenderAttr());
				coreAttrElement.SetAttribute("gender-ref", gAttr.GetModelAttribute().GetModelName());
			}
		}

		private static void WriteRelationship(XmlElement relsEl, VirtualModelRelationship rel)
		{
			ModuleRelationship mRel = rel.GetMaster();
			XmlElement coreRelElement = (XmlElement)relsEl.GetOwnerDocument().ImportNode(mRel.GetCoreXml(), true);
			relsEl.AppendChildElement(coreRelElement);
			coreRelElement.SetAttribute("relationship-id", rel.GetModelName());
			coreRelElement.SetAttribute("reverse-relationship-id", rel.GetModelReverseName());
			coreRelElement.SetAttribute("source", rel.GetModelSource().GetModelName());
			coreRelElement.SetAttribute("target", rel.GetModelTarget().GetModelName());
		}

		/// <summary>
		/// Writes one rules element per module, then recurses into dependencies depth-first. A
		/// module reached through two paths has its rules written once.
		/// </summary>
		private static void WriteRules(XmlElement rootEl, Module module, Set written)
		{
			// Add returns false for a name that is already present. This prevents writing a
			// module's rules twice and also stops endless recursion if dependencies loop back.
			if (!written.Add(module.GetName()))
				return;
			XmlElement rulesEl = rootEl.CreateChildElement("rules");
			rulesEl.SetAttribute("module", module.GetUniqueName());
			Iterator ruleIt = module.GetRules().GetChildElements().Iterator();
			while (ruleIt.HasNext())
			{
				XmlElement csRuleEl = (XmlElement)ruleIt.Next();
				XmlElement ruleEl = (XmlElement)rulesEl.GetOwnerDocument().ImportNode(csRuleEl, true);
				rulesEl.AppendChildElement(ruleEl);
				// Each imported rule is wrapped in a one-element list so that ResolveRuleRefs can
				// treat it as a sibling list. Resolution starts in the "global" context.
				List ruleList = new ArrayList(1);
				ruleList.Add(ruleEl);
				ResolveRuleRefs(ruleList, module, "global");
			}
			Iterator subIt = module.GetDependencies().Iterator();
			while (subIt.HasNext())
			{
				WriteRules(rootEl, (Module)subIt.Next(), written);
			}
		}

		/// <summary>
		/// Walks the sibling elements in order and rewrites module-local ids to model names.
		/// newContext carries the current entity id from one sibling to the next and into each
		/// node's children. For example, an attribute with entity-id "a" sets the context to "a",
		/// and a following attribute with no entity-id is then resolved in entity "a".
		/// </summary>
		private static void ResolveRuleRefs(List siblingElements, Module module, System.String context)
		{
			System.String newContext = context;
			Iterator childNodeIt = siblingElements.Iterator();
			while (childNodeIt.HasNext())
			{
				XmlElement ruleNode = (XmlElement)childNodeIt.Next();
				System.String ruleNodeName = ruleNode.GetLocalName();
				if (ruleNodeName.Equals("attribute") || ruleNodeName.Equals("conclude") || ruleNodeName.Equals("table-conclude"))
				{
					ModuleEntity ent = null;
					System.String entId = ruleNode.GetAttribute("entity-id");
					if (entId.Length > 0)
					{
						ent = module.GetEntity(entId);
						if (ent == null)
						{
							throw new RulebaseLoadException("entity '" + entId + "' does not exist in module '" + module.GetName() + "'");
						}
						// newContext keeps the module-local id rather than the model name just
						// written, because later lookups go through module.GetEntity.
						ruleNode.SetAttribute("entity-id", ent.GetModelEntity().GetModelName());
						newContext = entId;
					}
					else
					{
						// With no entity-id, the attribute is resolved in the current context
						// entity. In the initial context, this means the module entity with id
						// "global".
						ent = module.GetEntity(newContext);
						if (ent == null)
						{
							throw new RulebaseLoadException("entity '" + newContext + "' does not exist in module '" + module.GetName() + "'");
						}
					}
					System.String attrid = ruleNode.GetAttribute("attr-id");
					ModuleAttribute attr = ent.GetAttribute(attrid);
					if (attr == null)
					{
						throw new RulebaseLoadException(
							"attribute '" + attrid + "' does not exist in entity '" + ent.GetName() + "' in module '" + module.GetName() + "'");
					}
					ruleNode.SetAttribute("attr-id", attr.GetModelAttribute().GetModelName());
				}
				else if (ruleNodeName.Equals("conclude-rel") || ruleNodeName.Equals("conclude-instance") || ruleNodeName.Equals("table-conclude-instance"))
				{
					System.String relid = ruleNode.GetAttribute("relationship-id");
					System.String sourceid = ruleNode.GetAttribute("source");
					if (sourceid.Length > 0)
					{
						ModuleEntity sourceEnt = module.GetEntity(sourceid);
						if (sourceEnt == null)
						{
							throw new RulebaseLoadException("entity '" + sourceid + "' does not exist in module '" + module.GetName() + "'");
						}
						ruleNode.SetAttribute("source", sourceEnt.GetModelEntity().GetModelName());
					}
					// Here GetRelationship is called with false, while relationship and select
					// nodes call it with true and then check whether the id matched the reverse
					// name.
					ModuleRelationship rel = module.GetRelationship(relid, false);
					if (rel == null)
					{
						throw new RulebaseLoadException("relationship '" + relid + "' does not exist in module '" + module.GetName() + "'");
					}
					ruleNode.SetAttribute("relationship-id", rel.GetModelRelationship().GetModelName());
					// conclude-rel moves the context to the relationship's target entity, while
					// the instance forms move it to the source entity.
					if (ruleNodeName.Equals("conclude-rel"))
					{
						newContext = rel.GetTarget().GetName();
					}
					else
					{
						newContext = rel.GetSource().GetName();
					}
				}
				else if (ruleNodeName.Equals("exists-in"))
				{
					// An empty scope-entity-id is left unchanged, and exists-in never changes the
					// context.
					System.String scopeid = ruleNode.GetAttribute("scope-entity-id");
					if (scopeid.Length > 0)
					{
						ModuleEntity scopeEnt = module.GetEntity(scopeid);
						if (scopeEnt == null)
						{
							throw new RulebaseLoadException("entity '" + scopeid + "' does not exist in module '" + module.GetName() + "'");
						}
						ruleNode.SetAttribute("scope-entity-id", scopeEnt.GetModelEntity().GetModelName());
					}
				}
				else if (ruleNodeName.Equals("scope-for"))
				{
					// The target entity becomes the context only for the scope-for's children.
					// Because of the continue, the siblings keep the earlier context and the
					// shared recursion at the end of the loop is skipped.
					System.String entId = ruleNode.GetAttribute("target-entity-id");
					ResolveRuleRefs(ruleNode.GetChildElements(), module, entId);
					// The children are done in the scope-for's own context; go on with the
					// siblings.
					continue;
				}
				else if (ruleNodeName.Equals("relationship") || ruleNodeName.Equals("select"))
				{
					System.String entId = ruleNode.GetAttribute("target-entity-id");
					System.String relid = ruleNode.GetAttribute("relationship-id");
					ModuleRelationship rel = module.GetRelationship(relid, true);
					if (rel != null)
					{
						// When the given id is the reverse name, the reverse model name is
						// written, so the node keeps pointing in the same direction.
						bool isReverse = rel.GetReverseName().Equals(relid);
						if (isReverse)
						{
							ruleNode.SetAttribute("relationship-id", rel.GetModelRelationship().GetModelReverseName());
						}
						else
						{
							ruleNode.SetAttribute("relationship-id", rel.GetModelRelationship().GetModelName());
						}
					}
					else
					{
						throw new RulebaseLoadException("relationship '" + relid + "' does not exist in module '" + module.GetName() + "'");
					}
					// A non-empty target entity-id also moves the context to that entity for later
					// siblings and for the children. An empty one leaves the context unchanged.
					if (entId.Length > 0)
					{
						ModuleEntity ent = module.GetEntity(entId);
						if (ent == null)
						{
							throw new RulebaseLoadException("entity '" + entId + "' does not exist in module '" + module.GetName() + "'");
						}
						ruleNode.SetAttribute("target-entity-id", ent.GetModelEntity().GetModelName());
						newContext = entId;
					}
				}
				else if (ruleNodeName.Equals("event"))
				{
					System.String entId = ruleNode.GetAttribute("entity-id");
					ModuleEntity ent = module.GetEntity(entId);
					if (ent == null)
					{
						throw new RulebaseLoadException("entity '" + entId + "' does not exist in module '" + module.GetName() + "'");
					}
					ruleNode.SetAttribute("entity-id", ent.GetModelEntity().GetModelName());
					newContext = entId;
				}
				// Every node except scope-for recurses into its children with the context as it
				// stands after that node. This includes nodes whose names match none of the
				// branches above.
				ResolveRuleRefs(ruleNode.GetChildElements(), module, newContext);
			}
		}
	}
}
