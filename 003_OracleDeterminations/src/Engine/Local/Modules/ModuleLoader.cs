/*
 * Builds one merged rulebase from a root rulebase and every module it depends on.
 * CreateUnifiedRulebase runs the stages in a fixed order. LoadModules walks the dependency graph
 * through the resolver, building each named module once. CreateVirtualRulebase then builds each
 * module's model after those of its dependencies. ValidateModel checks that every non-imported
 * contributor to a merged entity, attribute or relationship agrees with its master, and
 * WriteVirtualRulebase serialises the result into a new in-memory container. Last,
 * AddNonRulebaseFiles copies the root's other files across.
 */
using System;
using System.IO;
using Oracle.Determinations.Engine.Exceptions;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Util.Xml.Dom;

namespace Oracle.Determinations.Engine.Local.Modules
{
    public static class ModuleLoader
    {
        /// <summary>
        /// The returned container holds the generated core and metadata files, plus stxt and exs
        /// files for each supported locale. It also gets the root's flows file when one exists, and
        /// the root's remaining files except .xface and .xrbd.
        /// </summary>
        public static FilesContainer CreateUnifiedRulebase(FilesContainer rootRulebaseContainer,
            ModuleResolver resolver)
        {
            var rootModule = LoadModules(rootRulebaseContainer, resolver);
            // The map is shared across the whole recursive build and maps a module name to its
            // finished model. A module reached through several paths is therefore built once and
            // reused.
            Masquerade.Util.Map allVirtualModules = new HashMap();
            var rootRbModel = CreateVirtualRulebase(rootModule, allVirtualModules);
            // Validation runs before anything is written, so an inconsistent definition stops the
            // load with no container produced.
            ValidateModel(rootRbModel);

            var rbContainer = WriteVirtualRulebase(rootRbModel, rootModule);
            // This step runs after the generated files exist, so the HasFile check below keeps a
            // root file from replacing a generated one of the same name.
            AddNonRulebaseFiles(rootRulebaseContainer, rbContainer, rootModule);
            return rbContainer;
        }

        private static void AddNonRulebaseFiles(FilesContainer rootRulebaseContainer,
            FilesContainer unifiedRulebaseContainer, Module rootModule)
        {
            var reportFilesArray = rootRulebaseContainer.GetFiles();
            foreach (var reportFileFileName in reportFilesArray)
            {
                // Take a root named app whose container holds app.xml, app.xface and logo.png.
                // Only logo.png is copied: app.xface is excluded by extension, and app.xml was
                // already generated.
                if (!reportFileFileName.EndsWith(".xface") && !reportFileFileName.EndsWith(".xrbd") &&
                    !unifiedRulebaseContainer.HasFile(reportFileFileName))
                {
                    ((VirtualFilesContainer) unifiedRulebaseContainer).AddFile(reportFileFileName,
                        rootRulebaseContainer.GetFile(reportFileFileName));
                }
            }
        }

        private static Module LoadModules(FilesContainer rootRulebaseContainer, ModuleResolver resolver)
        {
            // Modules are deduplicated by name across the whole graph. The root is not placed in
            // this map.
            Masquerade.Util.Map allModules = new HashMap();
            // The root is the only module created with a null parent.
            var rootModule = new Module(null, rootRulebaseContainer, RulebaseLoader.GetRulebaseName(rootRulebaseContainer));
            LoadChildModules(rootModule, resolver, allModules);
            return rootModule;
        }

        private static void LoadChildModules(Module parent, ModuleResolver resolver,
            Masquerade.Util.Map allModules)
        {
            // The keys are module names, and each value is the parent's copy of that module's
            // interface as an XmlDocument, used below for validation.
            Masquerade.Util.Collection depModuleNames = parent.GetDependantModuleInterfaces()
                .KeySet();
            Masquerade.Util.Iterator itr = depModuleNames.Iterator();
            while (itr.HasNext())
            {
                var childModuleName = (string) itr.Next();
                var childModule = (Module) allModules.Get(childModuleName);
                // The flag is taken before childModule is reassigned, because it later decides
                // whether to recurse.
                var isNewModule = childModule == null;
                if (childModule == null)
                {
                    // Only the first parent to reach a module resolves its files and checks the
                    // child's interface file against that parent's expected interface. Later
                    // parents are just added to the module.
                    var childContainer = GetModuleFiles(childModuleName, resolver);
                    childModule = new Module(parent, childContainer, childModuleName);
                    ModuleValidator.ValidateInterface((XmlDocument) parent.GetDependantModuleInterfaces()
                            .Get(childModuleName)
                        , childModule.GetModuleInterfaceFile(), childModuleName);
                    allModules.Put(childModuleName, childModule);
                }
                else
                {
                    childModule.AddParent(parent);
                }

                // Dependencies are recorded in key-set iteration order, and CreateVirtualRulebase
                // later walks them in this order.
                parent.GetDependencies().Add(childModule);
                // Recurses only the first time a module is loaded, so a module reached through
                // several parents has its subtree walked once and a cycle in dependencies stops here.
                if (isNewModule)
                {
                    LoadChildModules(childModule, resolver, allModules);
                }
            }
        }

        private static FilesContainer GetModuleFiles(String name, ModuleResolver resolver)
        {
            // The stream is closed in the finally block on every path. Any exception from Close is
            // swallowed, so it cannot replace the returned container or the exception being
            // thrown.
            Masquerade.IO.InputStream zipIStream = null;
            try
            {
                zipIStream = resolver.ResolveModule(name);
                if (zipIStream == null)
                {
                    // A null stream from the resolver means the module could not be found. It is
                    // reported the same way as an I/O failure.
                    throw new UnsatisfiedModuleDependencyException(name, "resolver failed to locate module");
                }

                return new FilesContainerWithZip(zipIStream);
            }
            catch (Masquerade.IO.IOException e)
            {
                // The I/O error is rethrown with the module name attached and the original
                // exception kept as its cause.
                throw new UnsatisfiedModuleDependencyException(name, e.Message, e);
            }
            finally
            {
                try
                {
                    if (zipIStream != null)
                    {
                        zipIStream.Close();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        ///  This is the weird multiple inheritance simulator producing the virtual rulebase.
        /// </summary>
        private static VirtualRulebaseModel CreateVirtualRulebase(Module module, Masquerade.Util.Map allVirtual)
        {
            // Dependencies are built first and passed to AddAll before this module's own entities,
            // attributes and relationships are layered on. Imported items can therefore be
            // resolved against what the dependencies supplied.
            var vModel = new VirtualRulebaseModel(module);

            // Allocate dependant modules
            for (int i = 0; i < module.GetDependencies().Size(); i++)
            {
                var childModule = (Module) module.GetDependencies().Get(i);
                // Get returns null both for a name never seen and for one still being built;
                // ContainsKey tells the two apart.
                var childVModel = (VirtualRulebaseModel) allVirtual.Get(childModule.GetName()); 
                if (childVModel == null)
                {
                    // A name held without a model is still being built, so the dependencies cycle.
                    if (allVirtual.ContainsKey(childModule.GetName()))
                        throw new RulebaseLoadException("Circular dependency on module '" + childModule.GetName() + "' in module '" + module.GetName() + "'.");
                    // The null placeholder marks the module as in progress before recursing. Take
                    // A (the root) depending on B, which depends back on A. B is marked, then A,
                    // and reaching B again throws. The root is never marked, so the cycle is
                    // caught one level later.
                    allVirtual.Put(childModule.GetName(), null);
                    // Do not already exist
                    childVModel = CreateVirtualRulebase(childModule, allVirtual);
                    // Storing the finished model replaces the placeholder, so later dependants
                    // reuse this model instead of building it again.
                    allVirtual.Put(childVModel.GetName(), childVModel);
                }

                vModel.AddAll(childVModel);
            }

            // FinaliseModel is called here, after dependencies are merged, and again at the end
            // after this module's own content. The name lookups below run between the two calls.
            vModel.FinaliseModel();

            // Add entities and attributes.
            var itrEntities = module.GetEntities().Values().Iterator();
            while (itrEntities.HasNext())
            {
                var mEnt = (ModuleEntity) itrEntities.Next();
                VirtualModelEntity vEnt = null;
                // Entities named global are not rejected as duplicates. The first one found
                // creates the merged entity, and each later one from any module is added to it as
                // a contributor.
                if (mEnt.IsGlobal())
                {
                    vEnt = vModel.GetEntity(mEnt.GetName());
                    if (vEnt == null)
                    {
                        vEnt = vModel.AddEntity(mEnt);
                    }
                    else
                    {
                        vEnt.AddContributingEnt(mEnt);
                    }
                }
                else if (mEnt.IsImported())
                {
                    // An imported entity must already exist under the same name, from a dependency
                    // or an earlier global entity. Otherwise loading stops here.
                    vEnt = vModel.GetEntity(mEnt.GetName());
                    if (vEnt == null)
                    {
                        throw new RulebaseLoadException("Can not resolve reference to" +
                                                        " imported entity '" + mEnt.GetName() + "' in module '" +
                                                        module.GetName() + "'.");
                    }

                    vEnt.AddContributingEnt(mEnt);
                }
                else
                {
                    // Regular -.-
                    vEnt = vModel.AddEntity(mEnt);
                }

                var itrAttr = mEnt.GetAllAttributes().Values().Iterator();
                while (itrAttr.HasNext())
                {
                    var mAttr = (ModuleAttribute) itrAttr.Next();
                    // Attributes follow the same rule as entities. An imported attribute must
                    // already exist on the merged entity, and any other attribute is added to it.
                    if (mAttr.IsImported())
                    {
                        var vAttr = vEnt.GetAttribute(mAttr.GetName());
                        if (vAttr == null)
                        {
                            throw new RulebaseLoadException("Can not resolve reference to" +
                                                            " imported attribute '" + mAttr.GetName() + "' in module '" +
                                                            module.GetName() + "'.");
                        }

                        vAttr.AddContributingAttr(mAttr);
                    }
                    else
                    {
                        vEnt.AddAttribute(mAttr);
                    }
                }
            }

            // Add relationships.
            var itrRels = module.GetRelationships().Values().Iterator();
            while (itrRels.HasNext())
            {
                var mRel = (ModuleRelationship) itrRels.Next();
                // Relationships follow the same rule: an imported one must already exist by name
                // in the merged model, and any other is added.
                if (mRel.IsImported())
                {
                    var vRel = vModel.GetRelationship(mRel.GetName());
                    if (vRel == null)
                    {
                        throw new RulebaseLoadException("Can not resolve reference to" +
                                                        " imported attribute '" + mRel.GetName() + "' in module '" +
                                                        module.GetName() + "'.");
                    }

                    vRel.AddContributingRel(mRel);
                }
                else
                {
                    vModel.AddRelationship(mRel);
                }
            }

            vModel.FinaliseModel();

            return vModel;
        }

        /// <summary>
        /// Entities are checked first, each followed by its attributes, and then relationships. The
        /// first inconsistency throws and ends validation.
        /// </summary>
        private static void ValidateModel(VirtualRulebaseModel model)
        {
            var entitiesItr = model.GetEntities().Iterator();
            while (entitiesItr.HasNext())
            {
                var vEntity = (VirtualModelEntity) entitiesItr.Next();
                ValidateModelEntity(vEntity);
                var attributesItr = vEntity.GetAttributes().Iterator();
                while (attributesItr.HasNext())
                {
                    var vAttribute = (VirtualModelAttribute) attributesItr.Next();
                    ValidateModelAttribute(vAttribute);
                }
            }

            var relationshipItr = model.GetRelationships().Iterator();
            while (relationshipItr.HasNext())
            {
                var vRelationship = (VirtualModelRelationship) relationshipItr.Next();
                ValidateModelRelationship(vRelationship);
            }
        }

        private static void ValidateModelEntity(VirtualModelEntity vEnt)
        {
            // Every contributor is compared only against the master, never against the other
            // contributors. Imported contributors and the master itself are skipped.
            var master = vEnt.GetMaster();

            var itr = vEnt.GetContributingModuleEntities().Iterator();
            while (itr.HasNext())
            {
                var contModEnt = (ModuleEntity) itr.Next();
                if (contModEnt.IsImported() || contModEnt == master)
                {
                    continue;
                }

                // A positive sum means at least one side names an identifying attribute, and then
                // both must. With "" and "id" the sum is 2 and one side is empty, so it throws.
                // With "" and "" the check is skipped.
                if (contModEnt.GetIdentifyingAttr().Length + master.GetIdentifyingAttr().Length > 0)
                {
                    if (contModEnt.GetIdentifyingAttr().Length == 0 || master.GetIdentifyingAttr().Length == 0)
                    {
                        throw new RulebaseLoadException("Inconsistent identifying attribute definition " +
                                                        "detected. See '" +
                                                        contModEnt.GetName() + "' in module '" +
                                                        contModEnt.GetModule().GetName() +
                                                        "' and '" + master.GetName() + "' in module '" +
                                                        master.GetModule().GetName() + "'.");
                    }

                    var contAttr = contModEnt.GetAttribute(contModEnt.GetIdentifyingAttr());
                    var masterAttr = master.GetAttribute(master.GetIdentifyingAttr());

                    // The comparison is by reference on what GetModelAttribute returns. The two
                    // sides may use different attribute names as long as both resolve to the same
                    // object.
                    if (contAttr.GetModelAttribute() != masterAttr.GetModelAttribute())
                    {
                        throw new RulebaseLoadException("Inconsistent identifying attribute definition " +
                                                        "detected. See '" +
                                                        contModEnt.GetName() + "' in module '" +
                                                        contModEnt.GetModule().GetName() +
                                                        "' and '" + master.GetName() + "' in module '" +
                                                        master.GetModule().GetName() + "'.");
                    }
                }

                // custom properties
                if (!CustomPropertiesMatch(contModEnt.GetMetadataXml().SelectSingleElement("properties-list")
                    , master.GetMetadataXml().SelectSingleElement("properties-list")))
                {
                    throw new RulebaseLoadException("Inconsistent custom properties detected" +
                                                    " for entity. See '" +
                                                    contModEnt.GetName() + "' in module '" + contModEnt.GetModule().GetName() +
                                                    "' and '" + master.GetName() + "' in module '" +
                                                    master.GetModule().GetName() + "'.");
                }
            }
        }

        private static void ValidateModelAttribute(VirtualModelAttribute vAttr)
        {
            var master = vAttr.GetMaster();
            var masterEl = master.GetCoreXml();

            var itr = vAttr.GetContributingModuleAttributes().Iterator();
            while (itr.HasNext())
            {
                var contAttr = (ModuleAttribute) itr.Next();
                if (contAttr.IsImported() || contAttr == master)
                {
                    continue;
                }

                var contEl = contAttr.GetCoreXml();

                // The gender attribute uses the same sum test as the identifying attribute. Each
                // name is looked up on that side's own entity.
                if (contAttr.GetGenderAttr().Length + master.GetGenderAttr().Length > 0)
                {
                    if (contAttr.GetGenderAttr().Length == 0 || master.GetGenderAttr().Length == 0)
                    {
                        throw new RulebaseLoadException("Inconsistent gender attribute definition " +
                                                        "detected. See '" +
                                                        contAttr.GetName() + "' in module '" +
                                                        contAttr.GetModule().GetName() +
                                                        "' and '" + master.GetName() + "' in module '" +
                                                        master.GetModule().GetName() + "'.");
                    }

                    var contGenderAttr = contAttr.GetEntity().GetAttribute(contAttr.GetGenderAttr());
                    var masterGenderAttr = master.GetEntity().GetAttribute(master.GetGenderAttr());

                    if (contGenderAttr.GetModelAttribute() != masterGenderAttr.GetModelAttribute())
                    {
                        throw new RulebaseLoadException("Inconsistent gender attribute definition " +
                                                        "detected. See '" +
                                                        contAttr.GetName() + "' in module '" +
                                                        contAttr.GetModule().GetName() +
                                                        "' and '" + master.GetName() + "' in module '" +
                                                        master.GetModule().GetName() + "'.");
                    }

                    // The default gender is compared only when a gender attribute is defined,
                    // since this check sits inside the branch above.
                    if (!ModuleValidator.MatchXmlAttribute(masterEl, contEl, "gender-default"))
                    {
                        throw new RulebaseLoadException("Inconsistent default gender definition " +
                                                        "detected. See '" +
                                                        contAttr.GetName() + "' in module '" +
                                                        contAttr.GetModule().GetName() +
                                                        "' and '" + master.GetName() + "' in module '" +
                                                        master.GetModule().GetName() + "'.");
                    }
                }

                // Decision report options
                if (!ModuleValidator.MatchXmlAttribute(masterEl, contEl, "invisible") ||
                    !ModuleValidator.MatchXmlAttribute(masterEl, contEl, "invisible-if-certain") ||
                    !ModuleValidator.MatchXmlAttribute(masterEl, contEl, "invisible-if-false") ||
                    !ModuleValidator.MatchXmlAttribute(masterEl, contEl, "invisible-if-true") ||
                    !ModuleValidator.MatchXmlAttribute(masterEl, contEl, "invisible-if-uncertain") ||
                    !ModuleValidator.MatchXmlAttribute(masterEl, contEl, "invisible-if-unknown") ||
                    !ModuleValidator.MatchXmlAttribute(masterEl, contEl, "silent") ||
                    !ModuleValidator.MatchXmlAttribute(masterEl, contEl, "silent-if-certain") ||
                    !ModuleValidator.MatchXmlAttribute(masterEl, contEl, "silent-if-false") ||
                    !ModuleValidator.MatchXmlAttribute(masterEl, contEl, "silent-if-true") ||
                    !ModuleValidator.MatchXmlAttribute(masterEl, contEl, "silent-if-uncertain") ||
                    !ModuleValidator.MatchXmlAttribute(masterEl, contEl, "silent-if-unknown"))
                {
                    throw new RulebaseLoadException("Inconsistent attribute decision report " +
                                                    "options detected. See '" +
                                                    contAttr.GetName() + "' in module '" +
                                                    contAttr.GetModule().GetName() +
                                                    "' and '" + master.GetName() + "' in module '" +
                                                    master.GetModule().GetName() + "'.");
                }

                if (!CustomPropertiesMatch(
                    master.GetMetadataXml().SelectSingleElement("properties-list"),
                    contAttr.GetMetadataXml().SelectSingleElement("properties-list")))
                {
                    throw new RulebaseLoadException("Inconsistent custom properties detected" +
                                                    " for attribute. See '" +
                                                    contAttr.GetName() + "' in module '" + contAttr.GetModule().GetName() +
                                                    "' and '" + master.GetName() + "' in module '" +
                                                    master.GetModule().GetName() + "'.");
                }
            }
        }

        private static void ValidateModelRelationship(VirtualModelRelationship vRel)
        {
            var master = vRel.GetMaster();
            var masterEl = master.GetCoreXml();

            var itr = vRel.GetContributingModuleRelationships().Iterator();
            while (itr.HasNext())
            {
                var contRel = (ModuleRelationship) itr.Next();
                if (contRel.IsImported() || master == contRel)
                {
                    continue;
                }

                var contEl = contRel.GetCoreXml();

                // Decision report options
                if (!ModuleValidator.MatchXmlAttribute(masterEl, contEl, "silent-if-known") ||
                    !ModuleValidator.MatchXmlAttribute(masterEl, contEl, "invisible-if-known"))

                {
                    throw new RulebaseLoadException("Inconsistent relationship decision report " +
                                                    "options detected. See '" +
                                                    contRel.GetName() + "' in module '" +
                                                    contRel.GetModule().GetName() +
                                                    "' and '" + master.GetName() + "' in module '" +
                                                    master.GetModule().GetName() + "'.");
                }

                if (!CustomPropertiesMatch(
                    contRel.GetMetadataXml().SelectSingleElement("properties-list"),
                    master.GetMetadataXml().SelectSingleElement("properties-list")))
                {
                    throw new RulebaseLoadException("Inconsistent custom properties detected" +
                                                    " for relationship. See '" +
                                                    contRel.GetName() + "' in module '" + contRel.GetModule().GetName()
                                                    + "' and '" + master.GetName() + "' in module '" +
                                                    master.GetModule().GetName() + "'.");
                }
            }
        }

        /// <summary>
        /// Two elements match when both are absent, or when both have the same number of property
        /// children and each key in the second maps to the same inner text in the first. Order is
        /// ignored: {x:1, y:2} matches {y:2, x:1}. {x:1, z:2} does not, because z is not in the
        /// first.
        /// </summary>
        private static bool CustomPropertiesMatch(XmlElement propsAEl, XmlElement propsBEl)
        {
            if (propsAEl == null && propsBEl == null) return true;
            if (propsAEl == null || propsBEl == null) return false;

            var propAElList = propsAEl.SelectElements("property");
            var propBElList = propsBEl.SelectElements("property");

            if (propAElList.Size() != propBElList.Size()) return false;

            // The map is built from the first list, and a repeated key there keeps only its last
            // value.
            var propMap = new HashMap(propAElList.Size());

            Masquerade.Util.Iterator itr = propAElList.Iterator();
            while (itr.HasNext())
            {
                var el = (XmlElement) itr.Next();
                propMap.Put(el.GetAttribute("key"), el.GetInnerText());
            }

            itr = propBElList.Iterator();
            while (itr.HasNext())
            {
                var el = (XmlElement) itr.Next();
                var value = (String) propMap.Get(el.GetAttribute("key"));
                if (value == null || !value.Equals(el.GetInnerText()))
                {
                    return false;
                }
            }

            return true;
        }

        private static FilesContainer WriteVirtualRulebase(VirtualRulebaseModel vRulebase,
            Module rootModule)
        {
            var virtualRulebasecontainer = new VirtualFilesContainer();
            // Every generated file name is derived from the root module's name, whatever the
            // dependencies are called.
            var coreFileName = new StringBuffer().Append(rootModule.GetName()).Append(
                ".xml").ToString();
            var metadataFileName = new StringBuffer().Append(rootModule.GetName()).
                Append(".metadata").ToString();
            AddToVirtualFilesContainer(virtualRulebasecontainer, coreFileName,
                VirtualRulebaseCoreWriter.CreateRulebaseXmlFile(vRulebase));
            AddToVirtualFilesContainer(virtualRulebasecontainer, metadataFileName,
                VirtualRulebaseMetadataWriter.CreateMetadata(vRulebase));

            var locales = rootModule.GetSupportedLocales();
            foreach (var locale in locales)
            {
                var localeQualifier = rootModule.GetName();
                // The default locale uses the bare name, and other locales add their code. For a
                // root named app with default en and locales en and fr, this yields app.stxt,
                // app.exs, app.fr.stxt and app.fr.exs.
                if (!locale.Equals(rootModule.GetDefaultLocale()))
                {
                    localeQualifier = new StringBuffer().Append(localeQualifier).Append(
                        ".").Append(locale).ToString();
                }

                var stxtFileName = new StringBuffer().Append(localeQualifier).Append(".stxt").ToString();
                var exsFileName = new StringBuffer().Append(localeQualifier).Append(".exs").ToString();
                AddToVirtualFilesContainer(virtualRulebasecontainer, stxtFileName,
                    VirtualRulebaseStxtWriter.CreateStxt(vRulebase, locale, rootModule.GetRegion()));
                AddToVirtualFilesContainer(virtualRulebasecontainer, exsFileName,
                    VirtualRulebaseExsWriter.CreateExs(vRulebase, rootModule, locale));
            }

            var flowsFileName = new StringBuffer().Append(rootModule.GetName()).Append(".flows").ToString();
            // The flows file is taken only from the root module's container and copied byte for
            // byte. Dependencies' flows files are not read.
            if (rootModule.GetContainer().HasFile(flowsFileName))
            {
                virtualRulebasecontainer.AddFile(flowsFileName, rootModule.GetContainer().GetFile(flowsFileName));
            }

            return virtualRulebasecontainer;
        }

        private static void AddToVirtualFilesContainer(VirtualFilesContainer container, String fileName,
            XmlDocument doc)
        {
            // Each document is serialised into memory and stored as a byte array. Failures from
            // Flush or Close are ignored, and the bytes are read afterwards.
            var baos = new ByteArrayOutputStream();
            doc.Save(baos);
            try
            {
                baos.Flush();
                baos.Close();
            }
            catch (Exception)
            {
            }

            container.AddFile(fileName, baos.ToByteArray());
        }
    }
}
