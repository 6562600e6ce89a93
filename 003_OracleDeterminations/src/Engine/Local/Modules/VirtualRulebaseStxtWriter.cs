/*
 * Builds one merged sentence-text XML document for a virtual rulebase. CreateStxt fills a
 * "sentence-text" root with three things in turn: event text gathered from the root module and
 * everything it depends on, a copy of each virtual attribute's master text, and the forward and
 * reverse texts of each relationship. Each copied element is renamed with the virtual model names.
 * ReWriteTokens then replaces attribute references inside %...% tokens with model attribute names,
 * so the text matches the virtual model.
 */
namespace Oracle.Determinations.Engine.Local.Modules
{
    using System;
    using Masquerade.Util;
    using Masquerade.Lang;
    using Oracle.Determinations.Util.Xml.Dom;

    /// <summary>
    /// Access to the internal .er6 XML structure.
    /// </summary>
    internal static class VirtualRulebaseStxtWriter
    {
        internal static XmlDocument CreateStxt(VirtualRulebaseModel vRulebase,
            String locale, String region)
        {
            XmlDocument document = new XmlDocument();
            XmlElement stxtRootEl = document.AppendChild(document.CreateElement("sentence-text"));
            stxtRootEl.SetAttribute("xml:lang", locale);
            stxtRootEl.SetAttribute("region", region);

            // The fresh map records the modules already visited, so event text is copied only once
            // per module name across the whole dependency graph.
            CopyEventText(stxtRootEl, vRulebase.GetRootModule(), locale, new HashMap()); //only need event text once

            Iterator it = vRulebase.GetEntities().Iterator();
            while (it.HasNext())
            {
                VirtualModelEntity vEnt = (VirtualModelEntity) it.Next();

                Iterator it2 = vEnt.GetAttributes().Iterator();
                while (it2.HasNext())
                    WriteAttribute(stxtRootEl, vEnt, (VirtualModelAttribute) it2.Next(), locale);
            }

            Iterator it3 = vRulebase.GetRelationships().Iterator();
            while (it3.HasNext())
            {
                VirtualModelRelationship vRel = (VirtualModelRelationship) it3.Next();
                WriteRelationship(stxtRootEl, vRel, locale);
            }

            return document;
        }

        private static void CopyEventText(XmlElement stxtRootEl, Module module, String locale,
            HashMap allModulesByName) // name-->ModuleImpl
        {
            // Keying on the module name also ends recursion on cyclic dependencies. A second
            // module with the same name is skipped entirely.
            if (!allModulesByName.ContainsKey(module.GetName()))
            {
                allModulesByName.Put(module.GetName(), module);

                XmlDocument stxtDoc = module.GetStxtFile(locale);
                // Only direct "event-text" children of the module's "sentence-text" root are
                // copied, and each one keeps its "key" attribute and inner text.
                List eventEls = stxtDoc.SelectElements("/sentence-text/event-text");
                Iterator it = eventEls.Iterator();
                while (it.HasNext())
                {
                    XmlElement eventEl = (XmlElement) it.Next();
                    XmlElement newEl = stxtRootEl.AppendChildElement(stxtRootEl.GetOwnerDocument().CreateElement("event-text"));
                    newEl.SetAttribute("key", eventEl.GetAttribute("key"));
                    newEl.SetInnerText(eventEl.GetInnerText());
                }

                // Dependencies are walked only for modules not seen before, so each module is
                // visited once.
                Iterator it2 = module.GetDependencies().Iterator();
                while (it2.HasNext())
                    CopyEventText(stxtRootEl, (Module) it2.Next(), locale, allModulesByName);
            }

        }

        private static void WriteAttribute(XmlElement parentEl, VirtualModelEntity vEnt,
            VirtualModelAttribute vAttr, String locale)
        {
            XmlElement masterStxtEl = vAttr.GetMaster().GetStxt(locale);
            // The master's element is deep-imported into this document. The copy can then be
            // relabelled without changing the master.
            XmlElement newStxtEl = (XmlElement) parentEl.GetOwnerDocument().ImportNode(masterStxtEl, true);
            parentEl.AppendChildElement(newStxtEl);
            newStxtEl.SetAttribute("attr-id", vAttr.GetModelName());
            newStxtEl.SetAttribute("entity", vEnt.GetModelName());

            // Token names are resolved against the master attribute's entity, which is the entity
            // the source text was written for.
            ReWriteTokens(newStxtEl, vAttr.GetMaster().GetEntity());
        }

        private static void WriteRelationship(XmlElement parentEl, VirtualModelRelationship vRel, String locale)
        {
            // Forward and reverse texts are each optional. Each is written only when the master
            // relationship has one for this locale.
            XmlElement masterStxtEl = vRel.GetMaster().GetForwardStxt(locale);
            XmlElement newStxtEl;
            if (masterStxtEl != null)
            {
                newStxtEl = (XmlElement) parentEl.GetOwnerDocument().ImportNode(masterStxtEl, true);
                parentEl.AppendChildElement(newStxtEl);
                newStxtEl.SetAttribute("relationship-id", vRel.GetModelName());
                newStxtEl.SetAttribute("entity", vRel.GetModelSource().GetModelName());
                // Forward text is labelled with the virtual source entity and resolved against the
                // master's source entity.
                ReWriteTokens(newStxtEl, vRel.GetMaster().GetSource());
            }

            masterStxtEl = vRel.GetMaster().GetReverseStxt(locale);
            if (masterStxtEl != null)
            {
                newStxtEl = (XmlElement) parentEl.GetOwnerDocument().ImportNode(masterStxtEl, true);
                parentEl.AppendChildElement(newStxtEl);
                newStxtEl.SetAttribute("relationship-id", vRel.GetModelReverseName());
                newStxtEl.SetAttribute("entity", vRel.GetModelTarget().GetModelName());
                // Reverse text uses the reverse relationship name and the target entity on both
                // the virtual and the master side.
                ReWriteTokens(newStxtEl, vRel.GetMaster().GetTarget());
            }
        }

        private static void ReWriteTokens(XmlElement txtEl, ModuleEntity context)
        {
            String name = txtEl.GetLocalName();
            // Only these leaf text elements hold token text. Any other element is treated as a
            // container, and its children are rewritten recursively in the else branch.
            if (name.Equals("positive") || name.Equals("negative") || name.Equals("question") ||
                name.Equals("uncertain") || name.Equals("unknown") || name.Equals("text"))
            {
                String[] phrases = SubstitutionUtils.GetTokens(txtEl.GetInnerText());
                StringBuffer sb = new StringBuffer();
                for (int i = 0; i < phrases.Length; i++)
                {
                    String ph = phrases[i];

                    // The loop puts a '%' between every pair of adjacent phrases, so the
                    // delimiters removed by splitting come back in the same places.
                    if (i > 0) sb.Append('%');

                    // Even positions are literal text and are copied unchanged. Odd positions are
                    // token bodies.
                    if (i % 2 == 0)
                        sb.Append(ph);
                    else if (ph.Length == 0)
                    {
                        // An empty token that is the last phrase gets a closing '%' appended, so
                        // the trailing delimiter is kept.
                        if (i == phrases.Length - 1)
                            sb.Append('%');
                    }
                    else
                    {
                    /* A token reference may be of three forms:
                     *    %myattr%
                     *    %myattr?text=Test%
                     *    %myint:###%
                     * All we need is myattr...
                     */
                        String attrName = ph;
                        int index = ph.IndexOf('?');
                        if (index > -1)
                            attrName = JavaString.Substring(ph, 0, index);
                        else
                        {
                            index = ph.IndexOf(':');
                            if (index > -1)
                                attrName = JavaString.Substring(ph, 0, index);
                        }

                        // An empty name1 means no entity in the chain declares the attribute.
                        String name1 = "";
                        ModuleEntity entCtx = context;
                        // The search starts at the context entity and walks up through its
                        // parents. The first entity that declares the attribute supplies the model
                        // name.
                        while (entCtx != null)
                        {
                            ModuleAttribute modAttr = entCtx.GetAttribute(attrName);
                            if (modAttr != null)
                            {
                                name1 = modAttr.GetModelAttribute().GetModelName();
                                break;
                            }
                            entCtx = entCtx.GetParent();
                        }

                        if (name1.Length > 0)
                        {
                            sb.Append(name1);
                            if (index > -1)
                            {
                                // The original suffix is kept. For example, ["Hi ",
                                // "myattr?text=Test", " x"] becomes "Hi %M?text=Test% x", where M
                                // is the resolved model name.
                                sb.Append(ph.Substring(index));
                            }
                            if (i == phrases.Length - 1)
                            {
                                sb.Append('%');
                            }
                        }
                        else
                        {
                            // When the attribute is not resolved, the token body is written back
                            // unchanged.
                            sb.Append(ph);
                        }
                    }
                }
                // The rebuilt string replaces the element's whole text content.
                txtEl.SetTextContent(sb.ToString());
            }
            else
                for (Iterator it = txtEl.GetChildElements().Iterator(); it.HasNext();)
                {
                    ReWriteTokens((XmlElement)it.Next(), context);
                }
        }

    }
}
